using UnityEngine;

/// <summary>
/// Extender con más información sobre la salud del usuario/enemigo
/// </summary>
public class HealthController : UnityBehaviour {
	public int health = 100;
	
	public void OnDamage(int damage) {
		health -= damage;
		// OnDeath is sent every time damage lands at zero or below. BasicAI ignores it unless the
		// state is Attack, Idle, Opening or Closing.
		if(health <= 0) {
			SendMessage("OnDeath");
		}
	}
	
	public void RestoreHealth() {
		health = 100;
	}
}
