/*
 * Raises its inspector-assigned event whenever this component or its object is disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class DisableTrigger : MonoBehaviour
{
    [SerializeField] private UnityEvent onDisable;

    private void OnDisable()
    {
        onDisable.Invoke();
    }
}
