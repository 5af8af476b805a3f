/*
 * Invokes a named method on a MonoBehaviour after delay seconds through Unity's Invoke.
 */
using UnityEngine;

[System.Serializable]
public class Receiver
{
	public MonoBehaviour listener;
	public string method = string.Empty;
	public float delay = 0;
	
	public void Call()
	{
		listener.Invoke(method, delay);
	}
}
