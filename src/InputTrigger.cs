/*
 * Sends to its listeners on key press, on release and on every held frame, each enabled
 * separately.
 */
using UnityEngine;

public class InputTrigger : MonoBehaviour
{
	public bool triggerOnHold = false;
	public KeyCode key = KeyCode.Space;
	public bool triggerOnDown = true;
	public bool triggerOnUp = true;

	public Sender listeners = new Sender();
	
	void Update ()
	{
		// With down and hold both on, the press frame sends twice, since GetKey is also true on
		// that frame.
		if(triggerOnDown && Input.GetKeyDown(key)) listeners.Send(this);

		if(triggerOnUp && Input.GetKeyUp(key)) listeners.Send(this);
		
		if(triggerOnHold && Input.GetKey(key)) listeners.Send(this);
	}
}
