/*
 * While enabled, wakes this object's rigidbody on every OnGravityChanged message, so a sleeping
 * body reacts to the new gravity.
 */
using UnityEngine;

public class RegisterRigidbody : MonoBehaviour, IGravityListener
{
	void OnEnable ()
	{
		Messenger.AddListener("OnGravityChanged", OnGravityChanged);
	}

	void OnDisable ()
	{
		Messenger.RemoveListener("OnGravityChanged", OnGravityChanged);
	}

	public void OnGravityChanged ()
	{
		rigidbody.WakeUp ();
	}
}
