/*
 * A door that exposes its current state and logs it on each query.
 */
using UnityEngine;

public class LiftAgent : DoorScript 
{
    public DoorScript.States GetState()
    {
        Debug.Log(this.currentState.ToString());
        return this.currentState;
    }
}
