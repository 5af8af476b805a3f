using UnityEngine;
using System.Collections;

/// <summary>
/// Script para añadir sonidos/voz para enemigos (y que no son el mismo sonido de seres humanos)
/// Se agregó el sonido de los droids
/// </summary>
public class VoiceController : MonoBehaviour {
	
	private int _state = -1;
	
	public AudioClip[] toAttackSounds;
	public AudioClip[] attackSounds;
	public AudioClip[] toIdleSounds;
	public AudioClip[] idleSounds;
	
	// Se llama desde BasicAI y determina qué tipo de sonido idle obtener
	public void SetState(int newState)
	{
		_state = newState;
	}
	
	/// <summary>
	/// Mode 0 plays an attack clip and mode 1 an idle clip. Any other mode, including the -1 from
	/// before SetState, plays nothing.
	/// </summary>
	public int PlayVoice(int mode) {
		int selectedIndex = -1;
		switch(mode) 
		{
		case 0:
			Sound.PlaySound(gameObject, ArrayOps.RandomSelect(attackSounds));
			break;
		case 1:
			Sound.PlaySound(gameObject, ArrayOps.RandomSelect(idleSounds));
			break;
		}
		return selectedIndex;
	}
	
	void OnEnable() {
		StartCoroutine("VoiceCoroutine");
	}

	void OnDisable() {
		StopCoroutine("VoiceCoroutine");
	}
	
	IEnumerator VoiceCoroutine()
	{
		// Waits a random 10 to 20 seconds after the current sound has finished before speaking
		// again.
		while(enabled) {
			if(!Sound.IsPlaying(gameObject))
			{
				float delay = Random.Range(10.0f, 20.0f);
				yield return new WaitForSeconds(delay);
				PlayVoice(this._state);
			}
			yield return null;
		}
	}
}
