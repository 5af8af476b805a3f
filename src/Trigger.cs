/*
 * Trigger zone that, on enter or exit, logs the entrant and calls the matching deprecated Listener
 * array with one warning per listener. It then sends its Sender.
 */
using UnityEngine;

public class Trigger : TriggerableObject
{
	public Sender onEnter;
	public Sender onExit;

	public Listener[] enterListeners = new Listener[0];
	public Listener[] exitListeners = new Listener[0];

	protected override void OnEnter(Transform other)
	{
		// Only the Transform overloads are overridden, so other is the entering collider's parent.
		log("entered by: {0}", other.name);

		foreach(Listener l in enterListeners)
		{
			Debug.LogWarning(gameObject.name + ": 'Enter Listeners' are deprecated! Use 'On Enter' instead", gameObject);

			l.Call();
		}

		onEnter.Send(this);
	}

	protected override void OnExit(Transform other)
	{
		log("leaved by: {0}", other.name);

		foreach(Listener l in exitListeners)
		{
			Debug.LogWarning(gameObject.name + ": 'Exit Listeners' are deprecated! Use 'On Exit' instead", gameObject);

			l.Call();
		}

		onExit.Send(this);
	}
}
