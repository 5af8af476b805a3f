/*
 * Drives a rigidbody from mouse and keyboard: Update reads input into a yaw angle, a movement
 * vector and a jump flag, and FixedUpdate applies them to the body. Movement and jumping happen
 * only while grounded, which any collision sets and a jump clears. While enabled it listens for
 * OnGravityChanged to pick an alignment axis.
 */
using UnityEngine;

public class RigidbodyManipulation : MonoBehaviour {

	public Vector3 movedirection = Vector3.zero;
	public ForceMode mode;
	public float speed = 1;
	public float force = 1;
	public float rotationSpeed = 1;
	public float rotationSmoothing = 0.9f;

	public float gravityAlignSpeed = 1.5f;
	
	private bool inputJump;
	private bool grounded;
	private float gravityAngle;
	private float AngleY;
	private Vector3 gravityAlignmentAxis = Vector3.zero;
	
	private void OnEnable(){		
		Messenger.AddListener("OnGravityChanged", new Callback ( OnGravityChanged ));
	}
	
	private void OnDisable(){
		Messenger.RemoveListener("OnGravityChanged", new Callback ( OnGravityChanged ));
	}
	
	private void Update () {
		
		AngleY += (Input.GetAxis ("Mouse X") * rotationSpeed) * Time.deltaTime;
		AngleY = ClampAngle (AngleY, -360, 360);
		
		Vector3 e = transform.localRotation.eulerAngles;
			
		Quaternion rotationY = Quaternion.Euler (e.x, AngleY, e.z);
		
		// With rotationSmoothing 0.9 the yaw covers 90% of the remaining gap each frame; a value
		// of 1 snaps.
		rotationY = Quaternion.Lerp (transform.localRotation, rotationY, rotationSmoothing);
		
		transform.localRotation = rotationY;
		
		if(grounded){
			movedirection = new Vector3(Input.GetAxis ("Horizontal"), 0 , Input.GetAxis ("Vertical"));
		}else{
			movedirection = Vector3.zero;
		}
		
		
		// GetKeyDown is true for a single frame only, so the press is caught here and handed to
		// FixedUpdate through inputJump.
		if(Input.GetKeyDown (KeyCode.Space) && grounded ){
			inputJump = true;		
		}
		
	
	}
	
	private void FixedUpdate () {
		// The offset is not scaled by time, so speed is distance per physics step.
		rigidbody.MovePosition(rigidbody.position + transform.TransformDirection( movedirection * speed ) );

		if(inputJump){
			rigidbody.AddForce( Vector3.up * force, mode );
			grounded = false;
			inputJump = false;
		}
		
	}
	
	private void OnCollisionEnter () {
		grounded = true;
	}
	
	#region Keep me upright, Daddy Cool
	
	private void OnGravityChanged () {
		// Rounded to whole degrees so an exact 180 (upside down) or 90 picks an axis; any other
		// angle keeps the previous one.
		gravityAngle = Mathf.Round (Vector3.Angle(transform.up, -Physics.gravity ));
		
		if( Mathf.Abs(gravityAngle) == 180 ){
			gravityAlignmentAxis = transform.forward;
		}else if( Mathf.Abs(gravityAngle) == 90 ){
			gravityAlignmentAxis = transform.right;
		}
		
	}

	private void KeepMeUp () {
		
		Quaternion tilt = Quaternion.FromToRotation(Vector3.up, -Physics.gravity );
		if(Vector3.Angle(transform.up, -Physics.gravity ) > 1 ){
			transform.rotation = Quaternion.Lerp(transform.rotation, tilt, gravityAlignSpeed * Time.deltaTime);
		}else{
			transform.rotation = tilt;
		}
		
	}
	
	Vector3 SubstractVectorValue(Vector3 vector1, Vector3 vector2){
		// Both helpers return the part of the vector perpendicular to the second one: (1,1,0)
		// against (0,1,0) gives (1,0,0).
		return vector1 - Vector3.Project(vector1, vector2);
	}
	
    Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal){
        return v - Vector3.Project(v, normal);
    }
	
	
	#endregion
	
	
	private static float ClampAngle (float angle, float min, float max) {
		// Wraps once by 360, then clamps; for example, 370 becomes 10.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
			return Mathf.Clamp (angle, min, max);
	}

}
