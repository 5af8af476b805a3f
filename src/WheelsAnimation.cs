/*
 * Each frame moves the rigidbody toward target on the plane across its up axis, eases its facing
 * toward the target, spins its wheels by the distance moved and eases it upright against gravity,
 * with no distance band or sight check.
 */
using UnityEngine;

/// <summary>
/// Script no implementado, en su lugar utiliza sólo el ataque de los droids. Se puede quitar.
/// </summary>
public class WheelsAnimation : UnityBehaviour {
	public Transform[] wheels;
	
	public Transform target;
	public Vector3 inputVelocity;
	
	public float speed 			= 0.1f;
	public float traceSpeed		= 10f;
	public float alignSpeed		= 1.0f;
	
	private float wheelRadius = 1;
	
	private Vector3 lastPosition;
	private Vector3 frameVelocity;
	
	void Start() {
		lastPosition = transform.position;
		
		// The radius is half the z extent of the first wheel's mesh, so wheels needs an entry with
		// a MeshFilter.
		Bounds wheelBounds = wheels[0].gameObject.GetComponent<MeshFilter>().sharedMesh.bounds;
		wheelRadius = (wheelBounds.max.z - wheelBounds.min.z) / 2;
	}
	
	void Update() {
		if(target != null) {
			Vector3 playerDirection = target.position - transform.position;
			playerDirection = SubstractVectorValue(playerDirection, transform.up);
			
			Vector3 deltaPosition = playerDirection * speed * Time.deltaTime;
			rigidbody.MovePosition(rigidbody.position + deltaPosition);
			Quaternion toRotation = Quaternion.LookRotation(playerDirection, transform.up);
			// At traceSpeed 10 and a 0.02 s frame, this moves the rotation a fifth of the way
			// toward the target.
			transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, Time.deltaTime * traceSpeed);
		
			foreach(Transform wheel in wheels) {
				float speed = RotationSpeed(deltaPosition.magnitude);
				wheel.Rotate(speed, 0, 0);
			}
		}
		KeepMeUp();
	}
	
	void UpdateFunction() {
		
	}
	
	private void KeepMeUp() {
		Quaternion toRotation = Quaternion.FromToRotation(Vector3.up, -Physics.gravity);
		transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, alignSpeed * Time.deltaTime);
	}

	private Vector3 SubstractVectorValue(Vector3 vector1, Vector3 vector2) {
		// Removes the part of vector1 along vector2: (3,4,0) against (0,1,0) gives (3,0,0).
		return vector1 - Vector3.Project(vector1, vector2);
	}
	
	private float RotationSpeed(float velocity) {
		return 360 / ((2*Mathf.PI * wheelRadius) / velocity);
	}
}
