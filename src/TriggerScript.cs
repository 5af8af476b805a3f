/*
 * Trigger volume that calls Listener arrays on enter and exit, optionally for Player-tagged
 * colliders only. It also draws an editor icon and a box outline.
 */
using UnityEngine;


public class TriggerScript : MonoBehaviour
{
	public bool useOnce = false;
	public bool activated = true;
	public bool playerOnly = true;

	public Listener[] onEnterListeners = new Listener[0];
	public Listener[] onExitListeners = new Listener[0];

	void OnTriggerEnter(Collider other)
	{
		if(activated == false) return;

		if(playerOnly && other.tag != "Player") return;

		foreach(Listener l in onEnterListeners) l.Call();
	}

	void OnTriggerExit(Collider other)
	{
		if(activated == false) return;

		if(playerOnly && other.tag != "Player") return;

		// useOnce deactivates the trigger on the first accepted exit, so one enter and exit pair
		// runs and later events are ignored.
		if(useOnce) activated = false;

		foreach(Listener l in onExitListeners) l.Call();
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "trigger.tif");

		// The box is drawn only when the collider is a BoxCollider; another collider type draws
		// no box.
		if(gameObject.GetComponent<BoxCollider>() == null) return;

		BoxCollider target = gameObject.GetComponent<BoxCollider>();

		Gizmos.color = Color.magenta;

		// The centre is added along world axes, and the size is padded by 0.05 so the outline sits
		// just outside the collider.
		Gizmos.DrawWireCube(target.center + transform.position, target.size + Vector3.one * 0.05f);
	}
}
