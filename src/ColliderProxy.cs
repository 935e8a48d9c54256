/*
 * Forwards this object's Unity trigger, collision and mouse callbacks to public delegate fields,
 * so other components can react to this collider's events. A callback does nothing while its
 * delegate is null. SetColliderEnabled switches the attached Collider on or off and does nothing
 * if there is none.
 */
using UnityEngine;

public class ColliderProxy : MonoBehaviour
{
    public delegate void TriggerDelegate(Collider other);
    /// <summary>
    /// Subscribe with += to keep the handlers already attached; plain assignment replaces all of
    /// them.
    /// </summary>
    public TriggerDelegate onTriggerEnter;
    public TriggerDelegate onTriggerExit;

    public delegate void CollisionDelegate(Collision collision);
    public CollisionDelegate onCollisionEnter;
    public CollisionDelegate onCollisionExit;

    public delegate void MouseDelegate();
    public MouseDelegate onMouseDown;
    public MouseDelegate onMouseUp;

    private void OnTriggerEnter(Collider other)
    {
        if (onTriggerEnter != null)
            onTriggerEnter(other);
    }

    private void OnTriggerExit(Collider other)
    {
        if (onTriggerExit != null)
            onTriggerExit(other);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEnter != null)
            onCollisionEnter(collision);
    }

    private void OnCollisionExit(Collision collision)
    {
        if (onCollisionExit != null)
            onCollisionExit(collision);
    }

    private void OnMouseDown()
    {
        if (onMouseDown != null)
            onMouseDown();
    }

    private void OnMouseUp()
    {
        if (onMouseUp != null)
            onMouseUp();
    }

    public void SetColliderEnabled(bool enable = true)
    {
        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = enable;
        }
    }
}
