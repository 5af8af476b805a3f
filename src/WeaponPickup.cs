/*
 * Handles a one-time weapon pickup: the first trigger entry plays a sound, hides the item, passes
 * the prefab (or no argument) to the entering object's PlayerLogic, then marks the pickup used.
 */
using UnityEngine;

public class WeaponPickup : TriggerableObject
{
	public GameObject prefab;
	
	public GameObject item;
	public AudioClip pickupSound;
	
	protected bool used = false;
		
	protected override void OnEnter(Transform other)
	{
		if(!used)
		{
			HandleItem(other);
		}
	}
	
	private void HandleItem(Transform player)
	{
		Sound.PlaySound(gameObject, pickupSound);
		item.SetActiveRecursively(false);
		
		if(prefab != null){
			player.GetComponent<PlayerLogic>().OnWeaponPickup(prefab);
		}else{
			player.GetComponent<PlayerLogic>().OnWeaponPickup();				
		}
		
		used = true;		
	}
}
