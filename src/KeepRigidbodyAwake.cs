/*
 * Wakes the rigidbody on every physics step so the physics engine keeps simulating it.
 */
using UnityEngine;

public class KeepRigidbodyAwake : MonoBehaviour 
{
    void FixedUpdate()
    {
        rigidbody.WakeUp();    
    }
}
