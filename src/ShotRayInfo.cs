using UnityEngine;

/// <summary>
/// Data class that is used to pass shot information
/// </summary>

public class ShotRayInfo 
{ 
	public Vector3 origin = Vector3.zero; 
	public Vector3 direction = Vector3.forward;
	public LineRenderer ray;
	/// <summary>
	/// Not set by either constructor.
	/// </summary>
	public float period; 
	
	public ShotRayInfo()
	{
		origin = Vector3.zero; 
		direction = Vector3.forward; 
		ray = null; 
	}

	/// <summary>
	/// Direction is used as the ray direction and need not be normalized.
	/// </summary>
	public ShotRayInfo(Vector3 start, Vector3 vector, LineRenderer line)
	{
		origin = start; 
		direction = vector; 
		ray = line;
	}
}
