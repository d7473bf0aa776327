/*
 * Invokes its event in Start and then deactivates its own GameObject. Start runs once per
 * instance, so the event does too.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeOnAwake : MonoBehaviour
{
    public string id;
    public UnityEvent @event;

    private bool isInvoked;
    
    public void Start()
    {
        if(!isInvoked)
        {
            @event.Invoke();
            gameObject.SetActive(false);
            isInvoked = true;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
