/*
 * Each frame eases this object toward gravity-up, then gives parent materialOn while me and parent
 * have up axes within angleThreshold degrees of each other, and materialOff otherwise.
 */
using UnityEngine;

/// <summary>
/// Simple script para alinear paneles a la gravedad. No usado recientemente
/// </summary>
public class AlignToGravity : MonoBehaviour {
	public Transform parent;
	public Transform me;
	public Material materialOff;
	public Material materialOn;
	
	public float alignSpeed = 1.0f;
	public float angleThreshold = 1.0f;
	
	private void KeepMeUp() {
		Quaternion toRotation = Quaternion.FromToRotation(Vector3.up, -Physics.gravity);
		transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, alignSpeed * Time.deltaTime);
	}
	
	void Update() {
		KeepMeUp();
		
		if(Vector3.Angle(me.up, parent.up) < angleThreshold) {
			// The sharedMaterial check skips the assignment when the wanted material is already
			// set.
			if(parent.renderer.sharedMaterial != materialOn) {
				parent.renderer.material = materialOn;
			}
		}
		else {
			if(parent.renderer.sharedMaterial != materialOff) {
				parent.renderer.material = materialOff;
			}
		}
	}
}
