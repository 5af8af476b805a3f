/*
 * Base for trigger zones. It filters colliders, then calls OnEnter or OnExit twice, once with the
 * collider and once with its parent transform, so subclasses override whichever form they need.
 */
using UnityEngine;

public class TriggerableObject : UnityBehaviour
{
	public bool triggerOnce;
	bool triggered;

	public bool playerOnly = true;
	
	void OnTriggerEnter(Collider other)
	{
		// With playerOnly set, only Player-tagged colliders count, and only while
		// Game.IsPlayerAlive() is true.
		if(!playerOnly || (playerOnly && other.tag == "Player" && Game.IsPlayerAlive()))
		{
			if(triggerOnce && triggered) return;

			OnEnter(other);
			OnEnter(other.transform.parent);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(!playerOnly || (playerOnly && other.tag == "Player" && Game.IsPlayerAlive()))
		{
			if(triggerOnce && triggered) return;

			OnExit(other);
			OnExit(other.transform.parent);

			// triggered is set only after an exit, so triggerOnce allows one full enter and exit
			// until ResetTrigger is called.
			triggered = true;
		}
	}

	protected virtual void OnEnter(Collider other) {}
	protected virtual void OnEnter(Transform target) {}

	protected virtual void OnExit(Collider other) {}
	protected virtual void OnExit(Transform target) {}

	public void ResetTrigger()
	{
		triggered = false;
	}
}
