/*
 * On each shot, takes the laser's raycast and, if it struck something, sends that object OnHit
 * with the hit point and normal.
 */
using UnityEngine;

public class GravityGunPrimary : WeaponController
{
	protected override void OnShot()
	{
		base.OnShot();
		
		RaycastHit hit = laser.GetRaycast();
		
		Transform target = hit.transform;

		if(target != null)
		{
			log(target.name);
			target.gameObject.SendMessage("OnHit", new HitInfo(gameObject, hit.point, hit.normal, 0f), SendMessageOptions.DontRequireReceiver);
		}
	}
}
