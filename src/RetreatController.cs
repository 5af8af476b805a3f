using UnityEngine;
using System.Collections;

/// <summary>
/// Comportamiento en Idle específico para los "WallDroids". Sólo cierra su puerta
/// volviendo luego al estado de inactividad. También disminuye su potencia IR.
/// </summary>
public class RetreatController : IdleController {
	public float toIdleTime = 1;
	
	/// <summary>
	/// No close animation is played. Only the power and the collider follow toIdleTime.
	/// </summary>
	protected override IEnumerator EnableCoroutine() {
		AI.PowerTo(BasicAI.RimScale_Idle, toIdleTime);
		yield return new WaitForSeconds(toIdleTime * colliderActivationRatio);
		AI.hitCollider.enabled = false;
		yield return new WaitForSeconds(toIdleTime * (1 - colliderActivationRatio));
		AI.OnIdle();
	}
}
