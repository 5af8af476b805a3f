/*
 * Casts physics rays for shots and plays impact particles chosen by the hit collider's physic
 * material. Every Hit overload writes into one shared static RaycastHit: the returned struct is a
 * copy, but the field is overwritten by the next cast. CameraHit casts from the main camera at
 * most once per frame, with IsSameFrame as the guard. HandleHit reads hitInfos from the singleton
 * and takes pooled particle objects; Start fills the pool with ten per entry.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handles shot categories
/// casts ray depending on shot category
/// </summary>
public class ShotHandler : Singleton<ShotHandler>
{ 
	public ShotInfo[] hitInfos = new ShotInfo[0]; 
	static ArrayList activeRays = new ArrayList();
	static RaycastHit hit = new RaycastHit(); 
	static RaycastHit cameraHit = new RaycastHit();
	static int frameId = -1; 

	void Start()
	{		
		// create object pool
		foreach(ShotInfo info in hitInfos)
		{
			ObjectPool.SetObject(info.particles.gameObject, 10); 
		}
	}

	//***** ray functions
	public static void Ray(MonoBehaviour sender, ShotRayInfo info)
	{
		info.ray.SetPosition(0, info.origin);
		info.ray.SetPosition(1, Hit(new Ray(info.origin, info.direction)).point);

		sender.SendMessage("OnRayCreated");
	}

	public static void UpdateRay(ShotRayInfo info)
	{
		info.ray.SetPosition(0, info.origin);
		info.ray.SetPosition(1, Hit(new Ray(info.origin, info.direction)).point);
	}

	public static bool IsSameFrame()
	{
		// Returns false only for the first call in a frame and records that frame; later calls in
		// the same frame return true.
		if(Time.frameCount > frameId)
			{frameId = Time.frameCount;
			return false;} else return true;
	}


	//Shooting with one ray
	public static RaycastHit Hit(Vector3 origin, Vector3 direction)
	{
		Physics.Raycast(origin, direction, out hit);
		 return hit;
	}
	
	public static RaycastHit Hit(Vector3 origin, Vector3 direction, float distance)
	{
		Physics.Raycast(origin, direction, out hit, distance); 
		return hit;
	}
	
	public static RaycastHit Hit(Ray ray)
	{
		Physics.Raycast(ray, out hit);
		return hit;
	}
	
	
	public static RaycastHit Hit(Ray ray, float distance)
	{
		Physics.Raycast(ray, out hit, distance);
		return hit;
	}

	//Shooting from camera on same frame costs us one cast
	public static RaycastHit CameraHit()
	{
		if(!IsSameFrame())
		{
			Transform trans = Camera.main.transform; 
			Physics.Raycast(trans.position, trans.forward, out hit);
			cameraHit = hit;
		}
		
		return cameraHit; 
	}


	public static RaycastHit CameraHit(float distance)
	{
		// The frame check is shared with CameraHit(), so after another camera cast in the same
		// frame this distance is not applied.
		if(!IsSameFrame())
		{
			Transform trans = Camera.main.transform; 	
			Debug.DrawRay(trans.position, trans.forward);
			Physics.Raycast(trans.position, trans.forward, out hit, distance);
			cameraHit = hit;
		}

		return cameraHit; 
	}


	// Handles what all to do on the hit
	public static void HandleHit(RaycastHit hit)
	{			
		// Nothing is played for a miss, or for a collider without a shared physic material.
		if(hit.collider == null || hit.collider.sharedMaterial == null)
		{
			return; 
		}
				
		// Every matching entry plays, so a material listed twice spawns two effects.
		foreach(ShotInfo info in Singleton<ShotHandler>.Instance.hitInfos)
		{
			if(hit.collider.sharedMaterial == info.material)
			{
				Transform fx = ObjectPool.GetObject(info.particles.gameObject).transform;
				fx.position = hit.point;
				fx.forward = hit.normal;
				fx.particleSystem.Play();
			}
		}
	}
	
	static public void HandleHit(Vector3 position, Vector3 forward)
	{
		// This overload and the Ray overload below check the static hit from the latest Hit or
		// CameraHit call; only the placement comes from the arguments.
		if(hit.collider == null || hit.collider.sharedMaterial == null)
		{
			return; 
		}
		
		foreach(ShotInfo info in Singleton<ShotHandler>.Instance.hitInfos)
		{
			if(hit.collider.sharedMaterial == info.material)
			{
				Transform fx = ObjectPool.GetObject(info.particles.gameObject).transform;
				fx.position = position;
				fx.forward = forward;
				fx.particleSystem.Play();
			}
		}
	}
	
	public static void HandleHit(Ray hitpoint)
	{
		if(hit.collider == null || hit.collider.sharedMaterial == null)
		{
			return; 
		}
		
		foreach(ShotInfo info in Singleton<ShotHandler>.Instance.hitInfos)
		{
			if(hit.collider.sharedMaterial == info.material)
			{
				Transform fx = ObjectPool.GetObject(info.particles.gameObject).transform;
				fx.position = hitpoint.origin;
				fx.forward = hitpoint.direction;
				fx.particleSystem.Play();
			}
		}
	}

	//*** CLASSES
	[System.Serializable]
	public class ShotInfo
	{
		public PhysicMaterial material;
		public ParticleSystem particles; 
	}
}
