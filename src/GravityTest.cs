/*
 * Debug control for gravity. When a numeric keypad key is released, gravity points along one of
 * six axis directions at strength 9.8, and the change is announced through Messenger. The scene
 * gizmo draws the current gravity vector from this object.
 */
using UnityEngine;

public class GravityTest : MonoBehaviour 
{
    void Update()
    {
        // The else-if chain handles only one key per frame, and earlier keys win when several are
        // released together.
        if (Input.GetKeyUp(KeyCode.Keypad2))
        {
            SwitchGravity(Vector3.down);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad8))
        {
            SwitchGravity(Vector3.up);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad4))
        {
            SwitchGravity(Vector3.left);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad6))
        {
            SwitchGravity(Vector3.right);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad5))
        {
            SwitchGravity(Vector3.forward);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad3))
        {
            SwitchGravity(Vector3.back);
        }
    }

    /// <summary>
    /// Gravity takes the game's strength of 9.8 along the direction.
    /// </summary>
    void SwitchGravity(Vector3 direction)
    {
        Physics.gravity = direction * 9.8f;
        // Physics.gravity is set before the message goes out, so listeners that read it, such as
        // Gravity.OnGravityChanged, see the new value.
        Messenger.Invoke("OnGravityChanged");
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawRay(new Ray(this.transform.position, Physics.gravity));
    }
}
