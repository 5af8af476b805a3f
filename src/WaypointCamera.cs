using UnityEngine;

// Gizmos for the waypoint ingame to make it more handy to see the path and its target
[ExecuteInEditMode]
public class WaypointCamera : MonoBehaviour
{
	public Transform target;
	
	/// <summary>
	/// Runs in edit mode too, so waypoints turn to face their target while the scene is being
	/// edited.
	/// </summary>
	private void Update()
	{
		if (target != null)
		{
			transform.LookAt(target);
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "CameraWaypoint.tif");
	}
	
	private void OnDrawGizmosSelected()
	{
		// Renders a small preview from this waypoint with the main camera, then restores its pose
		// and full viewport. Throws if there is no main camera.
		Camera gizCam = Camera.main;
		Vector3 pos = gizCam.transform.position;
		Quaternion rot = gizCam.transform.rotation;
		gizCam.transform.position = transform.position;
		gizCam.transform.rotation = transform.rotation;
		gizCam.rect = new Rect(0.04f, 0.04f, 0.2f, 0.2f);
		gizCam.Render();
		// The viewport is reset to full screen, not to its previous value.
		gizCam.rect = new Rect(0, 0, 1, 1);
		gizCam.transform.position = pos;
		gizCam.transform.rotation = rot;
	}
}
