/*
 * Spins the object each frame around RotationAxis at RotationSpeed degrees per second, in the
 * chosen space.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

	public Vector3 RotationAxis = Vector3.zero;
	public float RotationSpeed = 1f;
	public Space RotationSpace = Space.Self;

	private void Update () {
		transform.Rotate(RotationAxis, RotationSpeed * Time.deltaTime, RotationSpace);
	}

}
