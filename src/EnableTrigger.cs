/*
 * Lets IEnable callers switch this component on or off, sending the matching Sender event just
 * before the enabled flag changes.
 */
using UnityEngine;

public class EnableTrigger : MonoBehaviour, IEnable
{
	public Sender onEnable = new Sender();
	public Sender onDisable = new Sender();

	public void Enable()
	{
		onEnable.Send(this);

		enabled = true;
	}

	public void Disable()
	{
		onDisable.Send(this);

		enabled = false;
	}
}
