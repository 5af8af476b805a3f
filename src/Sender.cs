/*
 * Calls every Listener in receivers; when once is set, only the first Send does this.
 */
using UnityEngine;

[System.Serializable]
public class Sender
{
	public bool once;
	private bool done;
	public Listener[] receivers = new Listener[0];
	
	public void Send(MonoBehaviour sender)
	{	
		if( !once || !done)
		{
			foreach(Listener listener in receivers)
			{
				listener.Call(sender); 
			}

			done = true;
		}
	}
} 
