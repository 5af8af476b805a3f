/*
 * Standalone turret that runs open and close on hRotator's first child and fire on vRotator's
 * first child, switching laser the same way TurretBase does. Each unpaused frame, hRotator yaws
 * toward the player, levelled to its own height. Start finds the player by tag, replacing any
 * inspector value.
 */
using UnityEngine;

public class TurretXYZ : MonoBehaviour
{
	public GameObject laser;
	public GameObject player;
	public Transform hRotator;
	public Transform vRotator;
	
	void Start ()
	{

		player = GameObject.FindGameObjectWithTag ("Player");
		hRotator.GetChild (0).animation.Play ("close");
		laser.SetActiveRecursively (false);
	}

	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			if (!hRotator.GetChild (0).animation.isPlaying)
				hRotator.GetChild (0).animation.Play ("open");
			else hRotator.GetChild (0).animation.PlayQueued ("open");
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		if (other.tag == "Player")
		{
			// The laser turns off on exit either way. Close plays at once, or queues behind a
			// running open.
			if (!hRotator.GetChild (0).animation.isPlaying) 
			{
				laser.SetActiveRecursively (false);
				hRotator.GetChild (0).animation.Play ("close");
			}
			else 
			{
				laser.SetActiveRecursively (false);
				hRotator.GetChild (0).animation.PlayQueued ("close");
			}
		}
	}
	
	void OnTriggerStay (Collider other)
	{
		// Fires only once open or close (hRotator's child) has finished, and not while fire
		// (vRotator's child) still plays.
		if (other.tag == "Player" && !hRotator.GetChild (0).animation.isPlaying && !vRotator.GetChild (0).animation.isPlaying) 
		{
			laser.SetActiveRecursively (true);
			
			vRotator.GetChild (0).animation.Play ("fire");
		}
	}
	
	void Update ()
	{
		if (GUIMainObject.paused)
			return;
		
		Vector3 pos = player.transform.position;
		pos.y = hRotator.position.y;
		hRotator.LookAt(pos);
	}
	
	Vector3 GetVectorRotation (Vector3 vector)
	{
		// Each angle is measured between vector and a copy with one component zeroed. Example:
		// (1,0,1) gives yaw 45, roll 45 and pitch 0.
		float yaw = Vector3.Angle (vector, new Vector3(0, vector.y, vector.z));
		float roll = Vector3.Angle (vector, new Vector3(vector.x, vector.y, 0));
		float pitch = Vector3.Angle (vector, new Vector3(vector.x, 0, vector.z));
		return new Vector3 (yaw, roll, pitch);
	}
}
