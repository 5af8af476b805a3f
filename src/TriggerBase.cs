/*
 * Shared firing path for triggers: subclasses call TriggerEvent, which calls every legacy Listener
 * with a warning each time and then sends onTrigger.
 */
using UnityEngine;

public class TriggerBase : MonoBehaviour
{
	public Listener[] listeners = new Listener[0];

	public Sender onTrigger = new Sender();

	public void TriggerEvent()
	{
		foreach(Listener l in listeners) 
		{
			Debug.LogWarning(name + ": Listener class is deprecated use Sender class instead", gameObject);
			
			l.Call();
		}

		onTrigger.Send(this);

	}
}
