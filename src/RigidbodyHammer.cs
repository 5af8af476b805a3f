/*
 * On each OnGravityChanged message while enabled, wakes the rigidbody and pushes it along the new
 * gravity, scaled by initialForce, using mode. Every collision sends Shake to the main camera
 * (ignored if nothing receives it) and plays collisionSound.
 */
using UnityEngine;

public class RigidbodyHammer : MonoBehaviour, IGravityListener
{
	public float initialForce = 10.0f;
	public ForceMode mode;
	public AudioClip collisionSound;
	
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
		rigidbody.AddForce (Physics.gravity * initialForce, mode);
	}
	
	void OnCollisionEnter ()
	{
		Camera.main.gameObject.SendMessage ("Shake", SendMessageOptions.DontRequireReceiver);
		Sound.PlaySound(gameObject, collisionSound);
	}
}
