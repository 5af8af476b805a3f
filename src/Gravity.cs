/*
 * Wraps Physics.gravity in a static property and keeps static direction vectors beside it. As a
 * gravity listener, each instance copies the current physics gravity into its own vector field
 * when OnGravityChanged is called on it.
 */
using UnityEngine;

public class Gravity : MonoBehaviour, IGravityListener
{
	static public Vector3 gravity
	{
        get
        {
            return Physics.gravity; 
        }

        set
        {
            Physics.gravity = value;  
        } 
    }

    static public Vector3 defaultGravity = Vector3.down * 9.8f;

    static public Vector3 player = Vector3.down;
   
    static public Vector3 custom = Vector3.down;

    public Vector3 vector = Vector3.down;

    public void OnGravityChanged()
    {
        vector = Physics.gravity;
    }

    void OnGravityReset()
    {
        Physics.gravity = defaultGravity;
    }
}
