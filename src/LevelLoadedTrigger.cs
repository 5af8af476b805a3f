/*
 * Fires the TriggerBase event once, in Start.
 */
using UnityEngine;

public class LevelLoadedTrigger
: TriggerBase
{
	void Start()
	{
		TriggerEvent();
	}
}
