using UnityEngine;
using System.Collections;

/// <summary>
/// Template para todos los comportamientos cuando los AI se encuentran inactivos
/// En el caso de estar cerrados, activan sus collider de nuevo.
/// </summary>
public class IdleController : AIBehaviour {
	public float colliderActivationRatio = 0.5f;
	
	protected override IEnumerator EnableCoroutine() {
		// The collider turns off partway through the close. OnIdle is called only at the end of
		// the clip.
		animation.CrossFade("close");
		AI.PowerTo(BasicAI.RimScale_Idle);
		yield return new WaitForSeconds(animation.clip.length * colliderActivationRatio);
		AI.hitCollider.enabled = false;
		yield return new WaitForSeconds(animation.clip.length * (1f - colliderActivationRatio));
		AI.OnIdle();
	}
}
