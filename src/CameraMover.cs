/*
 * Moves a camera transform along a chain of waypoint transforms over moveDuration seconds when
 * StartMovie arrives, and releases it on StopMovie. While objectToMove is set, Update counts
 * currentTime down from moveDuration and places the object on the iTween curve through path at the
 * matching fraction. It blends the rotation between the two waypoints of the current segment. With
 * alignWaypointDirection, CreateHelperPath builds one look target per waypoint, and iTween moves a
 * single lookTarget along those targets. JumpToEnd and JumpToStart snap to the last or first
 * waypoint.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
	public Transform objectToMove;
	private Transform lookTarget;
	public Transform[] path = new Transform[0];
	[System.NonSerialized] public Transform[] lookTargetPath = new Transform[0];
	public float moveDuration = 10f;
	public bool alignWaypointDirection = true;
	/// <summary>
	/// A negative value marks idle; OnStartMoving sets it to moveDuration and OnStopMoving sets it
	/// back to -100.
	/// </summary>
	private float currentTime = -100f;
	
	public void StartMovie(Transform camera)
	{
		objectToMove = camera;
		StartMoving();
	}

	public void StartMovie(GameObject camera)
	{
		objectToMove = camera.transform;
		StartMoving();
	}
	
	public void StopMovie()
	{
		iTween.Stop(objectToMove.gameObject);
		objectToMove = null;
	}

	// Start moving an object (characterController) through the points
	public void StartMoving()
	{
		// Without a target, or without at least one waypoint, there is nothing to move.
		if (objectToMove == null || path == null || path.Length == 0)
		{
			return;
		}

		// Snaps to the first waypoint, so the move starts from there and not from the camera's
		// previous pose.
		objectToMove.transform.position = path[0].position;
		objectToMove.transform.rotation = path[0].rotation;

		if (alignWaypointDirection)
		{
			CreateHelperPath();
			// In this mode the camera itself is not tweened; only the look target travels along
			// the helper path.
			iTween.MoveTo(lookTarget.gameObject, iTween.Hash("time", moveDuration, "path", lookTargetPath, "movetopath", false, "oncomplete", "OnStopMoving", "easetype", iTween.EaseType.linear));
		}
		else
		{
			iTween.MoveTo(objectToMove.gameObject, iTween.Hash("time", moveDuration, "path", path, "movetopath", false, "oncomplete", "OnStopMoving", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
		}
		
		OnStartMoving();
	}

	private void Update()
	{
		if (objectToMove != null)
		{
			if (currentTime > 0f)
			{
				currentTime -= Time.deltaTime;
			}
			else
			{
				// Once time runs out it stays at 0. That gives percent 1, which holds the object
				// at the end of the path.
				currentTime = 0f;
			}
			
			// Fraction of the move already done: with moveDuration 10 and 7.5 seconds left,
			// percent is 0.25.
			float percent = (moveDuration - currentTime) / moveDuration;
			// With 5 waypoints, percent 0.25 gives segment 1 and ratio 0; percent 0.3 gives 4 ×
			// 0.3 = 1.2, so segment 1 and ratio 0.2.
			int segment = GetSegment(path, percent);
			float segmentRatio = GetSegmentRatio(path, percent);

			// At percent 1 the segment equals the last index, which has no following waypoint, so
			// the end pose is used directly.
			if (segment < path.Length - 1)
			{
				Transform[] points = GetSegmentPoints(path, segment);
				Quaternion rot = Quaternion.Lerp(path[segment].rotation, path[segment + 1].rotation, segmentRatio);
			
				objectToMove.rotation = rot;
				objectToMove.position = iTween.PointOnPath(path, percent);
			}
			else
			{
				objectToMove.rotation = path[path.Length - 1].rotation;
				objectToMove.position = iTween.PointOnPath(path, 1f);
			}
		}
	}
	
	// moves the object to the end of the path and fire the stop event
	public void JumpToEnd()
	{
		iTween.Stop(objectToMove.gameObject);
		
		if (alignWaypointDirection)
		{
			iTween.Stop(lookTarget.gameObject);
		}
		
		Transform lastPoint = path[path.Length - 1];
		objectToMove.position = lastPoint.position;
		objectToMove.rotation = lastPoint.rotation;
		// Setting the idle marker makes Update clamp the time to 0, which keeps the object at the
		// end of the path.
		OnStopMoving();
	}
	
	// moves the object to the start, in case we want to run through the movement later again
	public void JumpToStart()
	{
		Transform firstPoint = path[0];
		objectToMove.position = firstPoint.position;
		objectToMove.rotation = firstPoint.rotation;
	}
	
	private void OnStartMoving()
	{
		currentTime = moveDuration;
	}
	
	private void OnStopMoving()
	{
		currentTime = -100f;
	}
	
	public void CreateHelperPath()
	{
		// Helper targets are built only once and a non-empty lookTargetPath is reused, so call
		// ClearHelperPath to rebuild them after the waypoints change.
		if (lookTargetPath == null || lookTargetPath.Length == 0)
		{
			lookTargetPath = new Transform[path.Length];
			
			for (var i = 0; i < path.Length; i++)
			{
				GameObject go = new GameObject("WaipointTarget" + i);
				// Each helper sits 3 units along its waypoint's forward axis: a waypoint at the
				// origin facing +z gets a target at (0,0,3).
				Vector3 pos = path[i].position + path[i].forward * 3f;
				go.gameObject.transform.position = pos;
				go.AddComponent<WaypointCameraTarget>();
				lookTargetPath[i] = go.transform;
				go.transform.parent = gameObject.transform;
				// Each waypoint is expected to carry a WaypointCamera, which then keeps looking at
				// this target.
				path[i].GetComponent<WaypointCamera>().target = go.transform;
			}
		}
		
		if (lookTarget == null)
		{
			lookTarget = new GameObject().transform;
			lookTarget.name = "CameraWaypointTarget";
			// The moving look target starts at the first helper point.
			lookTarget.position = lookTargetPath[0].position;
			lookTarget.parent = transform;
		}
	}
	
	public void ClearHelperPath()
	{
		if (lookTargetPath != null)
		{
			foreach(Transform look in lookTargetPath)
			{
				DestroyImmediate(look.gameObject);
			}
			
			// An empty array lets CreateHelperPath build a fresh set on its next call.
			lookTargetPath = new Transform[0];
		}
		
		if (lookTarget != null)
		{
			DestroyImmediate(lookTarget.gameObject);
		}
	}
	
	
	private void OnDrawGizmos()
	{
		if (path == null || path.Length <= 1)
		{
			return;
		}
		
		iTween.DrawPath(path);
		
		if (lookTargetPath != null && lookTargetPath.Length > 0)
		{
			iTween.DrawPath(lookTargetPath, new Color(1.0f, 0.0f, 0.0f, 1.0f));
		}
	}
	
	//----------------
	// Path functions
	//
	// get segment id for the given percentage
	int GetSegment(Transform[] path, float percent)
	{
		// Scales percent by the number of segments: 4 segments at 0.6 give floor(2.4) = 2.
		return Mathf.FloorToInt((path.Length - 1) * percent);
	}
	
	// gets the ratio of that segment between start and end
	float GetSegmentRatio(Transform[] path, float percent)
	{
		// Fractional part of the same product: 2.4 gives 0.4 of the way through segment 2.
		return ((path.Length - 1) * percent) % 1f;
	}
	
	// gets the points that are coresponding the the given segment
	Transform[] GetSegmentPoints(Transform[] path, int index)
	{
		if (index > path.Length - 1)
		{
			return null;
		}

		
		Transform[] returnPoints = new Transform[2];
		
		returnPoints[0] = path[index];
		returnPoints[1] = path[index + 1];
		
		return returnPoints;
	}
	
	// gets the length of a specific segment
	float GetSegmentLenght(Transform[] path, int index)
	{
		if (index > path.Length - 1)
		{
			return 0f;
		}
		
		return Vector3.Distance(path[index].position, path[index + 1].position);
	}
	// gets the lenght of the whole path, not used yet
	float GetPathLenght(Transform[] path)
	{
		float totalLenght = 0f;
		
		for (var i = 0; i < path.Length - 1; i++)
		{
			totalLenght += GetSegmentLenght(path, i);
		}
		
		return totalLenght;
	}
}
