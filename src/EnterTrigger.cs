/*
 * Player-only entry trigger. An entry counts only when the entering collider's parent is the
 * object tagged Player, found in Start, and each accepted entry calls all receivers and listeners.
 */
using UnityEngine;

public class EnterTrigger : MonoBehaviour 
{
	
	[SerializeField] GameObject player;

	public bool useOnce = false;
	bool used = false;

	public Listener [] objects = new Listener[0];
	public Receiver[] listeners = new Receiver[0];

	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	void OnTriggerEnter(Collider other)
	{
		// With useOnce, the first accepted entry sets used and every later entry is ignored.
		if(useOnce && used) return;

		if(other.transform.parent == null || other.transform.parent.gameObject != player) return;

		if(listeners.Length > 0)
		{
			foreach(Receiver r in listeners)
			{
				r.listener.Invoke(r.method, 0);
			}
		}

		if(objects.Length > 0)
		{
			foreach(Listener l in objects) l.Call();
		}

		used = true;
	}
}
