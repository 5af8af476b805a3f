/*
 * On each unpaused frame, turns bone toward player around the vertical axis only, because the
 * target is levelled to the bone's height. Each frame it eases by smooth times deltaTime.
 */
using UnityEngine;

public class LookAtController : MonoBehaviour 
{
	public Transform bone;
	public Transform player;
	public float smooth = 1.0f;
	
	void Update () 
	{
		if (GUIMainObject.paused)
			return;
		
		Vector3 position = bone.position;
		Vector3 targetPos = player.position;
		targetPos.y = position.y;
		Quaternion targetRot = Quaternion.LookRotation (targetPos - position);
		
		bone.rotation = Quaternion.Slerp(bone.rotation, targetRot, smooth * Time.deltaTime);
	}
}
