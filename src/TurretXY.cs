/*
 * TurretBase that also yaws rroot toward the Player-tagged object on each unpaused frame. The
 * target is levelled to rroot's height, so the turret turns around the vertical axis only.
 */
using UnityEngine;

public class TurretXY : TurretBase
{
	GameObject player;
	public Transform rroot;
	
	protected override void Start ()
	{
		base.Start ();
		player = GameObject.FindGameObjectWithTag ("Player");
	}
	
	void Update ()
	{
		if (GUIMainObject.paused)
			return;
		
		Vector3 pos = player.transform.position;
		pos.y = rroot.position.y;
		rroot.LookAt(pos);
	}
	
	Vector3 GetVectorRotation (Vector3 vector)
	{
		float yaw = Vector3.Angle (vector, new Vector3(0, vector.y, vector.z));
		float roll = Vector3.Angle (vector, new Vector3(vector.x, vector.y, 0));
		float pitch = Vector3.Angle (vector, new Vector3(vector.x, 0, vector.z));
		return new Vector3 (yaw, roll, pitch);
	}
}
