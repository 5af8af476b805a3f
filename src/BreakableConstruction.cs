/*
 * Frees a chosen set of joints at once through BreakAll, optionally pushing each freed body along
 * gravity. Start lowers those bodies' sleep thresholds, and the editor marks every joint anchor.
 */
using UnityEngine;

public class BreakableConstruction : MonoBehaviour {
	
	
	
	public float addForce = 0;
	public ForceMode mode = ForceMode.Force;
	
	public Joint[] joints = new Joint[0];
	public Joint[] breakables = new Joint[0];
	
	// Use this for initialization
	void Start () {
		foreach(Joint j in breakables) {
			j.rigidbody.sleepVelocity = 0.0035f;
			j.rigidbody.sleepAngularVelocity = 0.0035f;
		}
	}
	
	
	public void BreakAll() {
		foreach(Joint j in breakables) {
			Destroy(j);
			// Destroy is deferred to the end of the frame, so j.rigidbody is still reachable here.
			if(addForce > 0) j.rigidbody.AddForce(Physics.gravity * addForce, mode);	
		}			
	}
	
	void OnDrawGizmos() {
		joints = GetComponents<Joint>();
		
		foreach(Joint j in joints) {
			Vector3 pos = transform.TransformPoint(j.anchor);
			Gizmos.DrawWireSphere(pos, 0.2f);
		}
	}
}
