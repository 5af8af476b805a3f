/*
 * Any collider entering broadcasts HideWeapon through Messenger and resets gravity through Game.
 */
using UnityEngine;

public class TransitionZoneTrigger : MonoBehaviour
{
	void OnTriggerEnter()
	{
		Messenger.Invoke("HideWeapon");
		Game.ResetGravity();
	}
}
