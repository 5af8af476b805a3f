/*
 * When the Player-tagged object enters the trigger, plays open. While it stays and no animation is
 * playing, turns the laser on and plays fire on each physics step. On exit, hides the laser and
 * plays close. Open and close queue behind a running animation instead of cutting it off.
 */
using UnityEngine;

public class TurretBase : MonoBehaviour
{
	public GameObject laser;

	protected virtual void Start ()
	{
		animation.Play ("close");
		laser.SetActiveRecursively (false);
	}

	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			if (!animation.isPlaying)
				animation.Play ("open");
			else animation.PlayQueued ("open");
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		if (other.tag == "Player")
		{
			if (!animation.isPlaying) 
			{
				laser.SetActiveRecursively (false);
				animation.Play ("close");
			}
			else 
			{
				laser.SetActiveRecursively (false);
				animation.PlayQueued ("close");
			}
		}
	}
	
	void OnTriggerStay (Collider other)
	{
		if (other.tag == "Player" && !animation.isPlaying) 
		{
			laser.SetActiveRecursively (true);
			animation.Play ("fire");
		}
	}
}
