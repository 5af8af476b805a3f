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
			DoStuff ();
			curtime = 0f;
		}
	}
	
	void DoStuff ()
	{
		// Flips this object's active state and its children's, so the beam blinks once per period.
		gameObject.SetActiveRecursively(!gameObject.active);
		// The player takes 10 damage when its collider lies on the forward ray at the moment of
		// the toggle.
		if (player.collider.bounds.IntersectRay (new Ray(transform.position, transform.forward)))
		{
			player.GetComponent<PlayerLogic>().OnHit (new HitInfo(10f));
		}
	}
}
