/*
 * At Start, logs the object's name and calls each receiver's method through Invoke with zero
 * delay.
 */
using UnityEngine;

public class StartTrigger : MonoBehaviour
{
	public Receiver[] listeners = new Receiver[0];

	void Start()
	{
		Debug.Log(gameObject.name + " starting");

		foreach(Receiver l in listeners)
		{
			l.listener.Invoke(l.method, 0);
		}
	}
}
