   /*
    * Keeps the camera at its starting offset from parentTarget and eases its rotation toward the
    * target's, so turns lag behind while moves do not.
    */
   using UnityEngine;

public class DelayedCamera : MonoBehaviour {
    public float delay;
    public Transform parentTarget;
    Vector3 offset = Vector3.zero;

    void Start() {
        offset = transform.localPosition - parentTarget.localPosition;
    }

    void Update() {
        transform.localPosition = parentTarget.localPosition + offset;
        // t = delay × deltaTime, e.g. 5 × 0.02 = 0.1 of the remaining turn per frame; Lerp clamps
        // t at 1, which snaps.
        transform.rotation = Quaternion.Lerp(transform.rotation, parentTarget.rotation, delay * Time.deltaTime);
    }
}
