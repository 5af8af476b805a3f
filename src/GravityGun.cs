/*
 * Weapon whose fire hooks all defer to Weapon, which enables or disables the primary and secondary
 * fire behaviours.
 */
using UnityEngine;

public class GravityGun : Weapon
{
	public ObjectPoolClass particles;

	public override void PrimaryStart()
	{
		base.PrimaryStart();
	}

	public override void PrimaryStop()
	{
		base.PrimaryStop();
	}

	public override void SecondaryStart()
	{
		base.SecondaryStart();
	}

	public override void SecondaryStop()
	{
		base.SecondaryStop();
	}
}
