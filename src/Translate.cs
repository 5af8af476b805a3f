/*
 * Moves the object along the current gravity direction at speed units per second while it is
 * inside the box from LimitMin to LimitMax. Each step is clamped to that box, and paused frames
 * are skipped.
 */
using UnityEngine;

public class Translate : MonoBehaviour 
{
	public float speed;
	public Vector3 LimitMin = Vector3.zero;
	public Vector3 LimitMax = Vector3.zero;
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		
		// For example, min (0,0,0) and max (2,4,2) give centre (1,2,1) and size (2,4,2).
		Gizmos.DrawWireCube(((LimitMax - LimitMin) / 2) + LimitMin, LimitMax - LimitMin);
	}
	
	void FixedUpdate () 
	{
		if(GUIMainObject.paused) return;
		
		var ga = Physics.gravity;
		
		// Bounds are inclusive, and once the object is outside the box this script no longer moves
		// it.
		if(IsInside())
		{
			var p = transform.position + ga.normalized * speed * Time.deltaTime;
			
			p.x = Mathf.Clamp(p.x, LimitMin.x, LimitMax.x);
			p.y = Mathf.Clamp(p.y, LimitMin.y, LimitMax.y);
			p.z = Mathf.Clamp(p.z, LimitMin.z, LimitMax.z);
			
			transform.position = p;
		}
	}
	
	bool IsInside()
	{
		if(transform.position.x >= LimitMin.x && transform.position.x <= LimitMax.x)
		{
			if(transform.position.y >= LimitMin.y && transform.position.y <= LimitMax.y)
			{
				if(transform.position.z >= LimitMin.z && transform.position.z <= LimitMax.z)
				{
					return true;
				}
			}
		}
		
		return false;
	}
}
