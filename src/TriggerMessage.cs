/*
 * When an allowed collider enters, shows messageText on message through the GUI popup after delay
 * seconds.
 */
using UnityEngine;

public class TriggerMessage : TriggerableObject
{
	public GUIMainObject gui;

	public Transform message;
	public float delay = 0.0f;

	public string messageText = string.Empty;

	protected override void OnEnter(Collider other)
	{
		Invoke("ShowMessage", delay);
	}

	void ShowMessage()
	{
		gui.PopupMessage(message, messageText);
	}
}
