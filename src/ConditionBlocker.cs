/*
 * Fires onConditionVerifed once, the first time its ConditionContainer evaluates true, and
 * rechecks whenever ConditionHUB reports a change. Awake checks immediately, so
 * ConditionHUB.Singleton must already be set; once satisfied, the component unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;

public class ConditionBlocker : MonoBehaviour
{
    [SerializeField] private ConditionContainer conditionContainer;
    [SerializeField] private UnityEvent onConditionVerifed;

    private void Awake()
    {
        ConditionHUB.Singleton.onChange += UpdateState;
        UpdateState();
    }

    private void UpdateState()
    {
        if(conditionContainer.GetState())
        {
            onConditionVerifed.Invoke();
            ConditionHUB.Singleton.onChange -= UpdateState;
        }
    }

    private void OnDestroy()
    {
        if (ConditionHUB.Singleton != null)
            ConditionHUB.Singleton.onChange -= UpdateState;
    }
}
