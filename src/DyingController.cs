using UnityEngine;
using System.Collections;

/// <summary>
/// DyingController agrupa las funcionalidades necesarias para ejecutar el estado de morir de algún 
/// enemigo AI. Este script participa con BasicAI y necesita de un Animator que ejecute la animación 
/// de Revivir correspondiente al tipo de enemigo.
/// </summary>
public class DyingController : AIBehaviour {
	public int health = 100;
	public float reviveTimeout = 5;
	
	protected override IEnumerator EnableCoroutine () {
		// Waits for the die clip plus reviveTimeout, then plays revive and waits a fixed second
		// before handing control back.
		Animator.Play(gameObject, "die");
		AI.PowerTo(BasicAI.RimScale_Dead);
		yield return new WaitForSeconds(animation.clip.length + reviveTimeout);
		Animator.Play(gameObject, "revive");
		AI.PowerTo(BasicAI.RimScale_Idle);
		yield return new WaitForSeconds(1f);
		AI.OnRevive();
		// Disables itself, so the next Die call can enable it and run the sequence again.
		enabled = false;
	}
	
	public void OnDamage(int damage) {
		health -= damage;
		if(health <= 0) {
			SendMessage("OnDeath");
		}
	}
	
	public void RestoreHealth() {
		health = 100;
	}
}
