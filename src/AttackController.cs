using UnityEngine;
using System.Collections;

/// <summary>
/// Template para todos los tipos de ataque de los distintos enemigos. Asume que al
/// hacer Disable() el estado de Weapon AI asociado dejará de disparar; ya que el 
/// patrón de disparo en distinto para cada tipo de enemigo este manejo se diferencia 
/// en cada EnemyAttack
/// </summary>
public class AttackController : AIBehaviour {
	public WeaponAIController weaponScript;
	
	/// <summary>
	/// This base version enables the weapon at once. Subclasses replace it with a timed opening
	/// sequence.
	/// </summary>
	protected override IEnumerator EnableCoroutine() {
		log("AttackController : enable");
		StopCoroutine("DisableCoroutine");
		weaponScript.enabled = true;
		yield return null;
	}
	
	protected override void Disable () {
		log("AttackController: disable");
		StopCoroutine("EnableCoroutine");
		weaponScript.enabled = false;
	}
}
