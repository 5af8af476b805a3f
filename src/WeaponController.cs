/*
 * Runs a repeating three-phase fire cycle for one weapon. A coroutine started on enable waits out
 * the cooldown, then runs a pre-shot phase, a shot phase and a cooldown phase. Each phase lasts
 * its configured time or its clip's length. The shot phase reports to the owning weapon and fires
 * the laser ray built in Awake. The cooldown phase turns the ray off and stamps the time that
 * gates the next cycle.
 */
using UnityEngine;
using System.Collections;

public class WeaponController : UnityBehaviour
{
	[System.Serializable]
	public class ShotSettings
	{
		public bool absorbable = false;
		public float damage = 0;
		public float impulse = 0;
	}
	[System.Serializable]
	public class ShotPhaseInfo
	{
		public AudioClip sound;
		public float time;
		public bool syncToSound;
		
		/// <summary>
		/// With a clip set and syncing on, this overwrites time with the clip length, so the phase
		/// lasts exactly as long as its sound; otherwise time stays as configured.
		/// </summary>
		public bool IsInSync()
		{
			if(sound != null && syncToSound)
			{
				time = sound.length;
				return true;
			}
			return false;
		}
	}
	
	public Weapon weapon;
	
	public ShotSettings shotInfo = new ShotSettings();
	public ShotPhaseInfo delay = new ShotPhaseInfo();
	public ShotPhaseInfo shot = new ShotPhaseInfo();
	public ShotPhaseInfo cooldown = new ShotPhaseInfo();
	public Transform[] positions = new Transform[0];
	public Transform forward;
	
	protected LaserRayController laser;
	
	private bool isFiring;
	private float lastShotTime;
	
	private void Awake()
	{
		if(laser == null)
		{
			laser = LaserRayController.CreateRay(positions, forward, 0.1f);
			laser.distanceMin = 3f;
			laser.distanceMax = 15f;
		}
		
		// Backdating by one cooldown lets the first cycle start as soon as Time.time is above
		// zero.
		lastShotTime = -cooldown.time;
	}
	
	private void OnEnable()
	{
		StartCoroutine("FireCoroutine");
	}
	private void OnDisable()
	{
		if(laser != null)
		{
			laser.enabled = false;
		}
	}
	
	private IEnumerator FireCoroutine()
	{
 		while(enabled)
		{
			// Example: with delay 0.5, shot 0.2 and cooldown 1, a cycle starting at t=2 fires at
			// 2.5 and stamps lastShotTime at 2.7; the next cycle passes this check only after 3.7.
			if(!isFiring && Time.time > lastShotTime + cooldown.time)
			{
				isFiring = true;
				
				// A phase with no synced clip and a time of zero or less is skipped, and so is its
				// hook.
				if(delay.IsInSync() || delay.time > 0){
					OnShotBegin();
					yield return new WaitForSeconds(delay.time);
				}
				
				if(shot.IsInSync() || shot.time > 0){
					OnShot();
					yield return new WaitForSeconds(shot.time);
				}
				
				isFiring = false;
				
				if(cooldown.IsInSync() || cooldown.time > 0){
					OnShotEnd();
					yield return new WaitForSeconds(cooldown.time);
				}
			}
			yield return null;
		}
	}
	
	protected virtual void OnShotBegin()
	{
		if(delay.sound != null)
		{
			Sound.PlaySound(gameObject, delay.sound);
		}
	}
	protected virtual void OnShot()
	{
		weapon.OnFire(this);
		
		if(shot.sound != null)
		{
			Sound.PlaySound(gameObject, shot.sound);
		}
		
		laser.enabled = true;
		laser.Hit();
	}
	protected virtual void OnShotEnd()
	{
		lastShotTime = Time.time;
		
		if(cooldown.sound != null)
		{
			Sound.PlaySound(gameObject, cooldown.sound);
		}
		laser.enabled = false;
	}
}
