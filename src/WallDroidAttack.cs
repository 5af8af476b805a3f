using UnityEngine;
using System.Collections;

/// <summary>
/// Atacante específico para un "WallDroid". Estos enemigos aparecen de la nada pero siempre con la misma "tapa"
/// cerrada. Al verificar la cercanía con el jugador estos enemigos abren esta tapa, se orientan hacia el jugador
/// y determinan sorpresivamente un pequeño ataque de ráfaga.
/// </summary>
public class WallDroidAttack : AttackController {
	public BoxCollider sensorArea;
	public Transform aimHelper;
	
	public float traceSpeed		= 10f;
	
	public float colliderActivationRatio = 0.5f;

	protected override void UpdateFunction () {
		aimHelper.forward = Vector3.Lerp(aimHelper.forward, (player.position - me.position).normalized, Time.deltaTime * traceSpeed);
		
		RaycastHit hit = ShotHandler.Hit(aimHelper.position, aimHelper.forward);
		
		if(hit.transform != null && hit.transform == player) {
			weaponScript.doFire = true;
		}
		else {
			weaponScript.doFire = false;
		}
	}
	
	protected override IEnumerator EnableCoroutine() {
		log("WallDroidAttack : enable");
		animation.CrossFade("open", 0.01f);
		AI.PowerTo(BasicAI.RimScale_Attack);
		yield return new WaitForSeconds(animation.clip.length * colliderActivationRatio);
		AI.hitCollider.enabled = true;
		yield return new WaitForSeconds(animation.clip.length * (1f - colliderActivationRatio));
		weaponScript.enabled = true;
		AI.OnAttack();
		
		yield return null;
	}
}
