using UnityEngine;
using System.Collections;

/// <summary>
/// Atacante específico para un "FloorDroid". Estos enemigos aparecen de la nada y abren sus tapas
/// según donde se encuentre el jugador indicando esto en un "aimHelper" etiquetado como AimHelper.
/// </summary>
public class FloorDroidAttack : AttackController {
	public Collider sensorArea;
	public Transform aimHelper;
		
	public float traceSpeed		= 10f;
	
	public float colliderActivationRatio = 0.5f;
	
	protected override void UpdateFunction () {
		// Normalized before the y part is cleared, so the aim direction is flat but can be shorter
		// than unit length.
		Vector3 playerDirection = (player.position - me.position).normalized;
		playerDirection.y = 0;
		aimHelper.forward = Vector3.Lerp(aimHelper.forward, playerDirection, Time.deltaTime * traceSpeed);
		
		// Fires while the player's position is inside the sensor bounds. Aim alignment is not
		// checked.
		if(sensorArea.bounds.Contains(player.position)) {
			weaponScript.doFire = true;
			log("I See You Player!");
		}
		else {
			weaponScript.doFire = false;
		}
	}
	
	protected override IEnumerator EnableCoroutine () {
		log ("WallDroidAttack : enable");
		animation.CrossFade("open", 0.01f);
		AI.PowerTo(BasicAI.RimScale_Attack);
		// Both waits use animation.clip, the default clip, which may not be the open clip.
		yield return new WaitForSeconds(animation.clip.length * colliderActivationRatio);
		AI.hitCollider.enabled = true;
		yield return new WaitForSeconds(animation.clip.length * (1 - colliderActivationRatio));
		weaponScript.enabled = true;
		AI.OnAttack();
		
		yield return null;
	}
}
