/*
 * Raises its inspector-assigned event every time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnableTrigger : MonoBehaviour
{
    [SerializeField] private UnityEvent onEnable;

    private void OnEnable()
    {
        onEnable.Invoke();
    }
}
