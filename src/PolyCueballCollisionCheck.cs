/*
 * Forwards Unity's 2D collision-enter and trigger-enter messages to callbacks set by other code;
 * an unset callback means the event is ignored.
 */
using UnityEngine;
public class PolyCueballCollisionCheck : MonoBehaviour {

    public System.Action<Collision2D> OnCollisionEnterCallback;
    public System.Action<Collider2D> OnTriggerEnterCallback;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (OnCollisionEnterCallback != null)
        {
            OnCollisionEnterCallback(collision);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (OnTriggerEnterCallback != null)
        {
            OnTriggerEnterCallback(collision);
        }
    }
}
