/*
 * Does the same gravity-driven slide as Translate, but the box spans from the starting position to
 * that position plus limit, and pausing is read from Game.pause.
 */
using UnityEngine;

public class TranslateEx : MonoBehaviour 
{
	public float speed;
	public Vector3 limit = Vector3.zero;

	private Bounds box = new Bounds();

	void Awake()
	{
		// Min and Max sort the corners, so negative limits work: position (0,0,0) with limit
		// (-2,3,0) gives min (-2,0,0) and max (0,3,0).
		var min = Vector3.Min(transform.position + limit, transform.position);
		var max = Vector3.Max(transform.position + limit, transform.position);

		box.SetMinMax(min, max);
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		
		// The gizmo follows the current position, while box stays where Awake placed it.
		Gizmos.DrawWireCube(transform.position + (limit / 2), limit);
	}
	
	void FixedUpdate () 
	{
		if(Game.pause) return;
		
		var ga = Physics.gravity;
		
		if(IsInside())
		{
			var p = transform.position + ga.normalized * speed * Time.deltaTime;
			
			p.x = Mathf.Clamp(p.x, box.min.x, box.max.x);
			p.y = Mathf.Clamp(p.y, box.min.y, box.max.y);
			p.z = Mathf.Clamp(p.z, box.min.z, box.max.z);
			
			transform.position = p;
		}
	}
	
	bool IsInside()
	{
		if(transform.position.x >= box.min.x && transform.position.x <= box.max.x)
		{
			if(transform.position.y >= box.min.y && transform.position.y <= box.max.y)
			{
				if(transform.position.z >= box.min.z && transform.position.z <= box.max.z)
				{
					return true;
				}
			}
		}
		
		return false;
	}
}
