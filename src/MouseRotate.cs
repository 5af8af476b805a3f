/*
 * Rotates the object about its own up and right axes by mouse movement each frame.
 */
using UnityEngine;

public class MouseRotate : MonoBehaviour {
	
	public float sensitivityX = 1;
	public float sensitivityY = 1;
	
	public float inertiaX = 1;
	public float inertiaY = 1;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Lerp clamps its factor, so with inertia 1 at 60 fps the sensitivity drops by about 1.7
		// percent, and it is zero once inertia times frame time reaches 1.
		float finalSensitivityX = Mathf.Lerp(sensitivityX, 0, inertiaX * Time.deltaTime);
		float finalSensitivityY = Mathf.Lerp(sensitivityY, 0, inertiaY * Time.deltaTime);
		
		transform.RotateAround (transform.position, transform.up, Input.GetAxis ("Mouse X") * finalSensitivityX * Time.deltaTime);
		transform.RotateAround(transform.position, transform.right, Input.GetAxis ("Mouse Y") * finalSensitivityY * Time.deltaTime);
	}
}
