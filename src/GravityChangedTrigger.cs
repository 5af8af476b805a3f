/*
 * Fires the TriggerBase event on each OnGravityChanged message, subscribed only while the
 * component is enabled.
 */
using UnityEngine;

public class GravityChangedTrigger
: TriggerBase
{
	void OnEnable()
	{
		Messenger.AddListener("OnGravityChanged", TriggerEvent);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("OnGravityChanged", TriggerEvent);
	}
}
