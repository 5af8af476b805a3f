using UnityEngine;

public class PhysicalObject : MonoBehaviour
{
	public float mass = 1f;
	public Vector3 moveVector = Vector3.one;
	
	public float allowedOffset = 10f;
	Vector3 initialPosition = Vector3.zero;
	
	void Start ()
	{
		initialPosition = transform.position;
	}
	
	void FixedUpdate ()
	{
		if (GUIMainObject.paused)
			return;
		
		// Drifts along gravity per second, masked per axis by moveVector and scaled by mass, until
		// it is allowedOffset from where it started.
		if ((initialPosition - transform.position).magnitude < allowedOffset)
			transform.position += Vector3.Scale (Physics.gravity, moveVector) * mass * Time.deltaTime;
	}
}
