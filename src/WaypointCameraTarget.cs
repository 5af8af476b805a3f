/*
 * Draws the camera target icon at this object's position among the scene gizmos.
 */
using UnityEngine;

public class WaypointCameraTarget : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "CameraTarget.tif");
	}
}
