/*
 * Calls each receiver's method through Invoke with zero delay when a collider whose parent is the
 * Player-tagged object leaves the trigger.
 */
using UnityEngine;

public class ExitTrigger : MonoBehaviour 
{
	
	[SerializeField] GameObject player;

	public Receiver[] listeners = new Receiver[0];

	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}

	void OnTriggerExit(Collider other)
	{
		if(other.transform.parent == null || other.transform.parent.gameObject != player) return;

		foreach(Receiver r in listeners) r.listener.Invoke(r.method, 0);
	}
}
