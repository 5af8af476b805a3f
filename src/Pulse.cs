using UnityEngine;

public class Pulse : MonoBehaviour
{
	public float period = 1.0f;
	float curtime;
	[SerializeField]
	GameObject player;
	
	void Start ()
	{
		player = GameObject.FindGameObjectWithTag ("Player");
	}
	
	void Update ()
	{
		if (GUIMainObject.paused)
			return;
		
		// Time accumulates until it passes period, then the object toggles and the timer resets.
		if (curtime < period)
		{
			curtime += Time.deltaTime;		
		}
		else
		{
			Blink ();
			curtime = 0f;
		}
	}
	
	void Blink ()
	{
		// Flips the children's active state, so the beam blinks once per period; this object stays
		// active, since an inactive object gets no Update to switch it back on.
		foreach (Transform child in transform) child.gameObject.SetActiveRecursively(!child.gameObject.active);
		// The player takes 10 damage when its collider lies on the forward ray at the moment of
		// the toggle.
		if (player.GetComponentInChildren<Collider>().bounds.IntersectRay (new Ray(transform.position, transform.forward)))
		{
			player.GetComponent<PlayerLogic>().OnHit (new HitInfo(10f));
		}
	}
}
