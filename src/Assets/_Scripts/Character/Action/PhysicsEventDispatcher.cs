/*
 * Relays Unity's collision and trigger messages on this GameObject to C# events, so other
 * components can react without sharing its script. Action's sight, for instance, subscribes to the
 * trigger enter and exit events. Unity only sends these messages to an object with a collider or
 * Rigidbody. Each relay calls its event only when it has subscribers.
 */
using UnityEngine;

public class PhysicsEventDispatcher : MonoBehaviour 
{

    #region Types
    /// <summary>
    /// `Collision` carries the contact details, while trigger handlers receive only the other
    /// collider.
    /// </summary>
    public delegate void CollisionHandler(Collision collision);
    public delegate void TriggerHandler(Collider other);
    #endregion


    #region Events
    public event CollisionHandler CollisionEnterHandler;
    public event CollisionHandler CollisionStayHandler;
    public event CollisionHandler CollisionExitHandler;
    public event TriggerHandler TriggerEnterHandler;
    public event TriggerHandler TriggerStayHandler;
    public event TriggerHandler TriggerExitHandler;
    private void OnCollisionEnter(Collision collision)
    {
        if (CollisionEnterHandler != null)
        {
            CollisionEnterHandler(collision);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (CollisionStayHandler != null)
        {
            CollisionStayHandler(collision);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (CollisionExitHandler != null)
        {
            CollisionExitHandler(collision);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The null check skips the call when nothing is subscribed.
        if (TriggerEnterHandler != null)
        {
            TriggerEnterHandler(other);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (TriggerStayHandler != null)
        {
            TriggerStayHandler(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (TriggerExitHandler != null)
        {
            TriggerExitHandler(other);
        }
    }
    #endregion
}
