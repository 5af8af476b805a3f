/*
 * Fires the laser in bursts while doFire is set. A coroutine started on enable waits shotDelay,
 * shows the laser for shotDuration, then waits cooldownTime before checking again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Controla el armamento que tendrán disponible los enemigos tipo Droide
/// </summary>
public class WeaponAIController : UnityBehaviour {
	public GameObject rayPrefab;
	public AudioClip shotSound;

	public Transform[] positions = new Transform[0];
	 
	public float shotDuration	= 1;
	public float cooldownTime 	= 1;
	public float shotDelay;
	
	public Transform forward;
	
	[HideInInspector]
	public bool doFire = false;
	
	LineRenderer[] rays = new LineRenderer[0];
	
	RaycastHit hit;
	
	bool isInFireMode = false;
	float lastShotTime;
	LaserRayController laser;
		
	void Awake() {
		 if(laser == null) {
			laser = LaserRayController.CreateRay(positions, forward, 0.1f);
		}
		
		// Starting at minus cooldownTime lets the first burst begin as soon as doFire is set.
		lastShotTime = -cooldownTime;
	}
			
	void OnEnable() {
		StartCoroutine("FireCoroutine");
	}
	
	void OnDisable() {
		if(laser != null) {
			laser.enabled = false;
		}
		
		// Clearing doFire and hiding the laser means a burst cut short by disabling leaves no beam
		// on.
		doFire = false;
		StopCoroutine("FireCoroutine");
	}
	
	IEnumerator FireCoroutine() {
		while(enabled) {
			if(doFire && Time.time > lastShotTime + cooldownTime) {
				log ("doing fire...");
				yield return new WaitForSeconds(shotDelay);
				log ("Fire!!!");
				laser.enabled = true;
				yield return new WaitForSeconds(shotDuration);
				log ("Stop!!!");
				lastShotTime = Time.time;
				laser.enabled = false;
				yield return new WaitForSeconds(cooldownTime);
				log ("ending fire...");
			}
			yield return null;
		}
	}
}
