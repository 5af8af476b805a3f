using UnityEngine;

/// <summary>
/// Carries a body for the player: input picks up the body under the camera's hit and holds it in
/// front of the camera, input again drops it. PlayerLogic sets input from use.
/// </summary>
public class DragRigidbody : MonoBehaviour
{
	public bool input;
	public float distance = 1.5f;
	public float followSpeed = 10f;

	Rigidbody body;

	void LateUpdate()
	{
		if (!input) return;
		// Each press acts once.
		input = false;

		if (IsDragging())
			body = null;
		else
			body = ShotHandler.CameraHit().rigidbody;
	}

	void FixedUpdate()
	{
		if (!IsDragging()) return;

		Transform cam = Camera.main.transform;
		Vector3 holdPoint = cam.position + cam.forward * distance;
		// Moves the body toward the hold point, covering the gap in about 1/followSpeed seconds.
		body.velocity = (holdPoint - body.position) * followSpeed;
	}

	public bool IsDragging()
	{
		return body != null;
	}

	public GameObject GetDraggedObject()
	{
		return IsDragging() ? body.gameObject : null;
	}
}
