/*
 * Pushes its rigidbody away from the player, with the direction projected onto the plane across
 * gravity, passed through Utility.AlignToAxis and scaled by force.
 */
using UnityEngine;

public class PushableObject : UnityBehaviour
{
    public float force = 1.0f;
    public ForceMode mode;
    
    private void Push()
    {
        Vector3 direction = this.transform.position - Game.player.transform.position;
        direction = Utility.ProjectOntoPlane(direction, -Physics.gravity);
        direction = Utility.AlignToAxis(direction);
        this.rigidbody.AddForce(direction * this.force, this.mode);
    }
}
