using UnityEngine;

public class FinishTrigger : MonoBehaviour
{
	/// <summary>
	/// The name of the next level.
	/// </summary>
	public string nextLevel = string.Empty;

	void OnTriggerEnter(Collider other)
	{
		// Tag "Player" is required; the player's collider sits on a child of the object holding
		// PlayerInputController.
		if(other.tag == "Player")
		{
			//Block player input
			other.transform.parent.GetComponent<PlayerInputController>().PlayerLock(true, true);
			
			Fader.FadeOut();

			// The one-second wait lets the fade finish before the level changes.
			Invoke("LoadNext", 1.0f);
		}
	}

	void LoadNext()
	{
		// An empty name leaves the player locked on a faded screen.
		if(nextLevel != string.Empty)
		{
			Game.LoadLevel(nextLevel);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "FinishPoint.tif");
	}
}
