/*
 * Tracks the player's health and items and drives the use and pickup prompts. Start caches the
 * walker's capsule and the DragRigidbody and launches a per-frame coroutine. That coroutine
 * updates the crosshair for whatever the camera hits within 2 units, and calls Die when IsCrashed
 * finds a heavy rigidbody close around the capsule. Hits subtract damage and flash the Damage
 * overlay. Die acts only once until Revive clears isDying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerLogic : UnityBehaviour
{
	Inventory inventory = new Inventory();
	
	public GameObject damageTexture;
	[SerializeField]
	int health = 100;
	[SerializeField]
	public int healthMax = 100;
	[HideInInspector]
	public bool hasGun = false;
	const string PICKUP = "Pick up [E]";
	const string DROP = "Drop [E]";
	const string INTERACTIVE = "Interact [E]";
	const string OPENABLE = "Open [E]";
	public AudioClip deathClip;
	bool isDying = false;

	public bool use = false;
	CapsuleCollider capsule;
	Camera playerCamera;
	DragRigidbody dragger;
	
	void Start ()
	{
		// Found by name at start, replacing any inspector value. Its alpha starts at 0, so the
		// overlay stays invisible until a hit.
		damageTexture = GameObject.Find ("Damage");
		if (damageTexture != null)
			damageTexture.guiTexture.color = new Color(1f, 0.3f, 0.3f, 0f);
		// PhysicalWalker and DragRigidbody must be on this object, because the per-frame checks
		// use both.
		capsule = GetComponent<PhysicalWalker> ().capsule;
		dragger = GetComponent<DragRigidbody> ();
	
		StartCoroutine(UpdateCoroutine());
	}
	
	void OnEnable ()
	{
		Messenger.AddListener("HideWeapon", WeaponHide);
	}

	void OnDisable ()
	{
		Messenger.RemoveListener("HideWeapon", WeaponHide);
	}

	public void OnWeaponPickup ()
	{
		// Uses the first Weapon found in the scene. It stays hidden while something is being
		// dragged, but hasGun is set either way, so later WeaponShow and WeaponHide calls act on
		// it.
		Weapon wep = FindObjectOfType (typeof(Weapon)) as Weapon;
		if (wep != null && !dragger.IsDragging())
			wep.Show ();
		hasGun = true;
	}
	
	public void OnWeaponPickup (GameObject weaponPrefab)
	{

	}

	void WeaponHide ()
	{
		if (!hasGun) return;
		Weapon wep = FindObjectOfType (typeof(Weapon)) as Weapon;
		if (wep != null)
			wep.Hide ();
	}
	
	void WeaponShow ()
	{
		if (!hasGun) return;
		Weapon wep = FindObjectOfType (typeof(Weapon)) as Weapon;
		if (wep != null)
			wep.Show ();
	}

	void OnHealthPickup ()
	{
		health += 50;
		// Example: health 80 with healthMax 100 becomes 130, then clamps to 100.
		health = Mathf.Clamp (health, 0, healthMax);
	}
	
	IEnumerator Damage ()
	{
		Fader.FadeTo (damageTexture, new Color (0.8f, 0f, 0f, 0.5f), 0.25f);
		yield return new WaitForSeconds(0.25f);
		Fader.FadeTo (damageTexture, new Color(1f, 0.3f, 0.3f, 0f), 0.75f);
		yield return null;
	}
	
	public void OnHit (HitInfo damage)
	{
		// Because Damage is restarted by name, a new hit cuts off the running flash and starts
		// again from the red fade.
		StopCoroutine("Damage");
		StartCoroutine("Damage");
		// Damage is truncated toward zero, so 9.9 costs 9. Health may drop below zero, and the
		// shooter is recorded before Die runs.
		health -= (int)damage.damage;
		if (health <= 0) 
		{
			Game.killer = damage.shooter;
			Die ();
		}
	}

	IEnumerator Dying ()
	{
		Sound.FadeMusicOut();
		gameObject.GetComponent<PlayerInputController> ().weaponObject.SendMessage("Hide");
		gameObject.GetComponent<PlayerInputController> ().PlayerLock (true);
		Sound.PlaySound (Game.Hash("target", gameObject, "skip", true, "clip", deathClip, "volume", 1.0f));
		GUIMainObject.ShowMouseRestart();
		yield return null;
	}

	void Die ()
	{
		// This guard stops repeated hits and per-frame crash checks from replaying the death sound
		// and lock. Revive re-arms it.
		if (!isDying)
		{
			isDying = true;
			Sound.FadeMusicOut();
			if (gameObject.GetComponent<PlayerInputController> ().weaponObject != null)
				gameObject.GetComponent<PlayerInputController> ().weaponObject.SendMessage("Hide");
			gameObject.GetComponent<PlayerInputController> ().locked = true;
			Sound.PlaySound (Game.Hash("target", gameObject, "skip", true, "clip", deathClip, "volume", 1.0f));
			GUIMainObject.ShowMouseRestart();
		}
	}

	public void AddItem (string name)
	{
		// Stores type "default", while Inventory.Add(string) uses "none". HasItem matches on name
		// alone, so both are found.
		inventory.Add(new Item(name, "default"));
	}

	public void AddItem (string name, string type)
	{
		inventory.Add(new Item(name, type));
	}

	public void RemoveItem (string name)
	{
		inventory.Remove(name);
	}

	public bool HasItem (string name)
	{
		if (inventory.Contains(name))
			return true;
		else return false;
	}

	bool IsCrashed ()
	{
		RaycastHit hit = new RaycastHit();
		// Vertical rays reach height/2 - 0.3 and horizontal rays reach radius - 0.3. Example:
		// height 2 and radius 0.5 give 0.7 and 0.2.
		float ccheight = capsule.height / 2f - 0.3f;
		float ccradius = capsule.radius - 0.3f;
		// Only a rigidbody heavier than 10000 counts. The six local directions are tried in order,
		// and the first match returns true.
		if (Physics.Raycast(transform.position, transform.up, out hit, ccheight))
			if (hit.rigidbody != null && hit.rigidbody.mass > 10000f)
			{
				log ("from above");
				return true;
			}
		if (Physics.Raycast(transform.position, -transform.up, out hit, ccheight))
			if (hit.rigidbody != null && hit.rigidbody.mass > 10000f)
			{
				log ("from below");
				return true;
			}
		if (Physics.Raycast(transform.position, transform.forward, out hit, ccradius))
			if (hit.rigidbody!= null && hit.rigidbody.mass > 10000f)
			{
				log ("from front");
				return true;
			}
		if (Physics.Raycast(transform.position, -transform.forward, out hit, ccradius))
			if (hit.rigidbody!= null && hit.rigidbody.mass > 10000f)
			{
				log ("from back");
				return true;
			}
		if (Physics.Raycast(transform.position, transform.right, out hit, ccradius))
			if (hit.rigidbody!= null && hit.rigidbody.mass > 10000f)
			{
				log ("from right");
				return true;
			}
		if (Physics.Raycast(transform.position, -transform.right, out hit, ccradius))
			if (hit.rigidbody!= null && hit.rigidbody.mass > 10000f)
			{
				log ("from left");
				return true;
			}
		return false;
	}
	
	public bool IsAlive ()
	{
		return health > 0;
	}

	public void Revive ()
	{
		health = healthMax;
		isDying = false;
	}
	
	bool CanBeUsed ()
	{
		RaycastHit hit = ShotHandler.CameraHit ();
		// With nothing hit, or a hit beyond 2 units, the prompt clears and any pending use is
		// dropped. A nearby plain object clears the prompt but leaves use unchanged.
		if (hit.transform != null && hit.distance < 2)
		{
			GameObject go = hit.transform.gameObject;
			if (go != null)
			{
				if (Utility.IsPickable(go))
				{
					if (dragger.IsDragging())
					{
						GUIMainObject.SetCrosshairText(DROP);
					}
					else GUIMainObject.SetCrosshairText(PICKUP);
					// Each frame a pickable object is aimed at, the current use flag is copied to
					// the dragger's input.
					dragger.input = use;
				}
				else if (Utility.IsInteractive(go))
				{
					InteractiveObject io = Utility.GetInteractive(go);
					if (io.GetMessage() != string.Empty) GUIMainObject.SetCrosshairText(io.GetMessage());
					else GUIMainObject.SetCrosshairText(INTERACTIVE);
					// OnUsed is sent every frame while use stays true; OnUsedDone clears it.
					if (use) go.SendMessage("OnUsed", this);
				}
				else
				{
					GUIMainObject.SetCrosshairText(string.Empty);
				}
				return true;
			}
		}
		else
		{
			GUIMainObject.SetCrosshairText(string.Empty);	
			use = false;
		}
		
		return false;
	}

	void OnUsedDone ()
	{
		use = false;
	}

	public GameObject GetDraggedObject ()
	{
		return dragger.GetDraggedObject ();
	}
	
	IEnumerator UpdateCoroutine ()
	{
		while (true)
		{
			CanBeUsed();
			if(IsCrashed())
				Die ();
			yield return null;
		}
	}
}
