/*
 * While the object lies inside the box spanned by LimitMin and LimitMax, moves it along the
 * gravity direction at speed units per second. Each axis is clamped to that box.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
	public float speed;
	public Transform LimitMin, LimitMax;
	Bounds limits = new Bounds();
	
	void OnDrawGizmos ()
	{
		if (LimitMin != null && LimitMax != null)
		{
			Gizmos.color = Color.blue;			
			Gizmos.DrawWireCube(limits.center, limits.size);
		}
	}
	
	void FixedUpdate ()
	{
		if (GUIMainObject.paused)
			return;
		Vector3 dir = Physics.gravity;
		// The box is rebuilt every step so the limit transforms can move. The 0.0001 margin lets
		// an object sitting exactly on a limit still count as inside.
		limits.min = LimitMin.position + Vector3.one * -0.0001f;
		limits.max = LimitMax.position + Vector3.one * 0.0001f;
		if (limits.Contains(transform.position)) 
		{
			Vector3 pos = transform.position + dir.normalized * speed * Time.deltaTime;
			pos.x = Mathf.Clamp(pos.x, limits.min.x, limits.max.x);
			pos.y = Mathf.Clamp(pos.y, limits.min.y, limits.max.y);
			pos.z = Mathf.Clamp(pos.z, limits.min.z, limits.max.z);
			transform.position = pos;
		}
	}
}
