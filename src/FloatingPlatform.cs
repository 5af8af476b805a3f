   /*
    * Makes an object hover about floatingOffset above whatever lies in the gravity direction. It
    * moves against gravity when the ray hits something within that distance, and along gravity
    * otherwise.
    */
   using UnityEngine;

public class FloatingPlatform : MonoBehaviour {
    public float speed;
    public float floatingOffset = 1f;

    void FixedUpdate() {
        if (GUIMainObject.paused) {
            return;
        }
        Vector3 gravity = Physics.gravity;
        Debug.DrawRay(transform.position, gravity.normalized * floatingOffset);
        if (Physics.Raycast(new Ray(transform.position, gravity.normalized), floatingOffset)) {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so speed 2 at 0.02 s moves the
            // object 0.04 units per step.
            transform.position -= gravity.normalized * speed * Time.deltaTime;
        }
        else {
            transform.position += gravity.normalized * speed * Time.deltaTime;
        }
    }
}
