/*
 * Accumulates mouse movement into a target pitch and yaw, clamping pitch to plus or minus 90. The
 * applied rotation eases toward them with SmoothDamp, in local or world space. The angles property
 * reads and writes the targets rather than the smoothed values, so setting it makes the view glide
 * there over roughly smoothing seconds.
 */
using UnityEngine;

public class MouseLookScript : MonoBehaviour {

    public bool localRotation = false;

    [SerializeField]
    private float xRotation = 0;
    private float yRotation = 0;
    public Vector2 angles {
        get { return new Vector2(xRotation, yRotation); }
        set { xRotation = value.x; yRotation = value.y; }
    }

    [SerializeField]
    private float currentXRotation = 0;
    private float currentYRotation = 0;
    private float xTemp = 0;
    private float yTemp = 0;

    public float sensitivity = 5.0f;
    public float smoothing = 1.0f;
	
	// Update is called once per frame
	void LateUpdate () {
        xRotation -= Input.GetAxis("Mouse Y") * sensitivity;
        yRotation += Input.GetAxis("Mouse X") * sensitivity;

        xRotation = Mathf.Clamp(xRotation, -90, 90);

        currentXRotation = Mathf.SmoothDamp(currentXRotation, xRotation, ref xTemp, smoothing);
        currentYRotation = Mathf.SmoothDamp(currentYRotation, yRotation, ref yTemp, smoothing);

        if(localRotation) transform.localRotation = Quaternion.Euler(currentXRotation, currentYRotation, 0);
        else transform.rotation = Quaternion.Euler(currentXRotation, currentYRotation, 0);
	}
}
