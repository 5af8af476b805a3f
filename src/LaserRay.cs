/*
 * Draws a laser as a two-point LineRenderer running from an origin to where a ShotHandler raycast
 * along the direction lands. One constructor instantiates a copy of a source object; the other
 * draws on an existing transform's object. Both add a LineRenderer if none is present. Update
 * casts again and moves both endpoints.
 */
using UnityEngine;

public class LaserRay
{
	LineRenderer renderer; 
	Transform transform;
	GameObject gameObject; 
	Material material; 

	public Vector3 origin = Vector3.zero; 
	public Vector3 direction = Vector3.forward;
	public Vector3 end = Vector3.zero + Vector3.forward; 

	public LaserRay(Vector3 origin, Vector3 direction, GameObject source)
	{
		// The laser draws on this copy; the source object is not changed.
		gameObject = (GameObject)GameObject.Instantiate(source); 
		transform = gameObject.transform;
		LineRenderer line = gameObject.GetComponent<LineRenderer>(); 
		
		if(line == null)line = gameObject.AddComponent<LineRenderer>(); 

		renderer = line; 

		Update(origin, direction); 

	}
	
	public LaserRay(Vector3 origin, Vector3 direction, Transform transform)
	{
		this.origin = origin; 
		this.direction = direction; 

		end = ShotHandler.Hit(new Ray(origin, direction)).point; 

		gameObject = transform.gameObject; 
		this.transform = transform;
		LineRenderer line = gameObject.GetComponent<LineRenderer>(); 
		
		if(line == null)line = gameObject.AddComponent<LineRenderer>(); 
		
		renderer = line; 
		
		this.renderer.SetPosition(0, this.origin);
		this.renderer.SetPosition(1, this.end);
	}
	
	public void Update(Vector3 newPosition, Vector3 newDirection)
	{
		origin = newPosition; 
		direction = newDirection; 

		end = ShotHandler.Hit(new Ray(origin, direction)).point;

		renderer.SetPosition(0, origin);
		renderer.SetPosition(1, end);
	}
}
