/*
 * Plays a footstep clip chosen by the surface's physic material when the object receives OnStep or
 * OnLand. The material comes from the last collision, replaced by the material of whatever a ray
 * along the object's down axis hits, when that collider has one.
 */
using UnityEngine;


[System.Serializable]
public class MaterialImpact {
	public PhysicMaterial physicMaterial;
	public AudioClip playerFootstepSounds;

    public MaterialImpact() { }
}

public class StepHandler : MonoBehaviour {
	public MaterialImpact[] materials;

	private PhysicMaterial material;
	
	public StepHandler(){
		
	}
	
	private void OnCollisionEnter ( Collision collision){
		material = collision.collider.sharedMaterial;
	}

	private void PlaySound () {
		if(audio == null) return;
		
		RaycastHit hit = new RaycastHit();
		// Casts along the player's own down, so on a wall it finds the wall.
		Physics.Raycast(transform.position, -transform.up, out hit);
		if(hit.collider != null && hit.collider.sharedMaterial != null)
			material = hit.collider.sharedMaterial;
				
		if(material != null){
			for(int i=0 ; i<materials.Length; i++){
				// Matches by material reference; every matching entry plays, each with two random
				// factors in 0.8–1.2 and 0.78–1.22.
				if(materials[i].physicMaterial == material){
					Sound.PlaySound(gameObject, materials[i].playerFootstepSounds, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.78f, 1.22f), true);
				}
			}
		}		
	}
	
	private void OnStep () {
		PlaySound ();
	}
	
	private void OnLand () {
		PlaySound ();
	}

	private void OnLand (float velocity) {
		PlaySound ();
	}
	
	
	
}
