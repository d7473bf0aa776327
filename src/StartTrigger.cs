/*
 * Raises its event in OnEnable, so it fires on every enable rather than only the first start.
 */
using UnityEngine;
using UnityEngine.Events;

public class StartTrigger : MonoBehaviour
{
    [SerializeField] private UnityEvent onStart;

    private void OnEnable()
    {
        onStart.Invoke();
    }
}
