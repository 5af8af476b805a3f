/*
 * Plain data object describing a shot's hit: who fired it, damage, impulse, contact point, surface
 * normal and shot direction. Each constructor sets a growing subset of these and leaves the rest
 * at null, 0 or Vector3.zero.
 */
using UnityEngine;

public class HitInfo {

	public GameObject shooter = null; 

	public float damage = 0; // total damage 
	public float impulse  = 0; // power
	public Vector3 point = Vector3.zero; //  position in space where we hit
	public Vector3 normal = Vector3.zero; // normal (direction)
	public Vector3 direction = Vector3.zero; // shot direction

	public HitInfo(){}
	public HitInfo(float shotDamage){
		damage = shotDamage;  
	}
	public HitInfo(GameObject instigator, float shotDamage){
		shooter = instigator; 
		damage = shotDamage; 
	}

	public HitInfo(GameObject instigator, Vector3 shotPosition, float shotDamage){
		shooter = instigator; 
		point = shotPosition;
		damage = shotDamage; 
	}
	
	public HitInfo(GameObject instigator, Vector3 shotPosition, Vector3 shotNormal, float shotDamage){
		shooter = instigator; 
		point = shotPosition;
		normal = shotNormal;
		damage = shotDamage; 
	}
	
	/// <summary>
	/// Only this overload sets direction and impulse.
	/// </summary>
	public HitInfo(GameObject instigator, Vector3 shotPosition, Vector3 shotNormal, Vector3 shotDirection, float shotDamage, float shotImpulse){
		shooter = instigator; 
		point = shotPosition;
		normal = shotNormal;
		direction = shotDirection;
		damage = shotDamage; 
		impulse = shotImpulse;
	}


}
