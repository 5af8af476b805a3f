/*
 * Base weapon component that shows or hides a weapon model through WeaponAnimation, keeps a
 * screen-centre crosshair in step with that state, and toggles separate primary and secondary fire
 * behaviours. Update deactivates the crosshair while the game is paused; otherwise it runs
 * UpdateGun, which handles the H toggle, sets the idle animation speed and retextures the
 * crosshair from a camera raycast. Animated Show and Hide hand WeaponAnimation a callback that
 * completes the state change when the clip ends, while the immediate overloads set hidden at once.
 */
using System;
using System.Collections;

using UnityEngine;

using ExtensionMethods;

public class Weapon : MonoBehaviour
{
	/// <summary>
	/// True while the weapon is put away; the fire start entry points return early while it is set.
	/// </summary>
	public bool hidden;
	public bool zoom;
	public bool firing;

	/// <summary>
	/// Inspector-editable crosshair. Create builds the object, and the other methods change only
	/// its texture or tint alpha, so Create must run first.
	/// </summary>
	[Serializable]
	public class CrosshairSettings
	{
		public bool show;
		public GameObject crosshair;

		// crosshair textures
		public Texture2D crosshairTexture;
		public Texture2D deniedTexture;
		public Texture2D pickupTexture;
		public Texture2D interactTexture;

		public void Create()
		{
			crosshair = new GameObject("Crosshair", typeof(GUITexture));
			crosshair.layer = Layers.Weapon;
			// A GUITexture is placed in viewport space, so (0.5, 0.5) is screen centre; with zero
			// x and y scale, the pixel inset makes it a 32x32 pixel square centred there.
			crosshair.transform.position = new Vector3(0.5f, 0.5f, 0);
			crosshair.transform.localScale = new Vector3(0, 0, 1);
			crosshair.guiTexture.texture = crosshairTexture;
			crosshair.guiTexture.pixelInset = new Rect(-16, -16, 32, 32);
		}
		
		public void Show()
		{
			// Show and Hide change only the alpha, 0.5 versus 0, and leave the texture as it is.
			crosshair.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}

		public void Hide()
		{
			crosshair.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0);
		}

		/// <summary>
		/// The timed variants stop any running tween on the crosshair first, so only the latest
		/// fade runs over time seconds.
		/// </summary>
		public void Hide(float time)
		{
			iTween.Stop(crosshair);
			iTween.ColorTo(crosshair, new Color(0.5f, 0.5f, 0.5f, 0), time);
		}

		public void Show(float time)
		{
			iTween.Stop(crosshair);
			iTween.ColorTo(crosshair, new Color(0.5f, 0.5f, 0.5f, 0.5f), time);
		}

		public void Switch(Texture newTexture)
		{
			crosshair.guiTexture.texture = newTexture;
		}

		public void Default()
		{
			crosshair.guiTexture.texture = crosshairTexture;
		}

		public void Denied()
		{
			crosshair.guiTexture.texture = deniedTexture;
		}
		
	}

	/// <summary>
	/// Components enabled and disabled by the default fire hooks; either may be null, which makes
	/// that hook do nothing.
	/// </summary>
	public MonoBehaviour primaryFireBehaviour;
	public MonoBehaviour secondaryFireBehaviour;
	public WeaponAnimation weaponAnimator;

	public LayerMask layerMask = new LayerMask();
	/// <summary>
	/// Holds the last camera raycast, refreshed on every UpdateCrosshair call.
	/// </summary>
	[HideInInspector] public RaycastHit hitInfo = new RaycastHit();

	public CrosshairSettings crosshair = new CrosshairSettings();
	
	/// <summary>
	/// Create runs in Awake so the crosshair exists before Start, Update or any Show or Hide call
	/// touches it.
	/// </summary>
	protected void Awake()
	{
		crosshair.Create();
	}
	
	void Start()
	{
		// Start applies the serialized hidden flag instantly, without animations or fades.
		if(!hidden)
		{
			weaponAnimator.ShowNow();

			crosshair.Show();
		}
		else 
		{
			weaponAnimator.HideNow();

			crosshair.Hide();
		}
	}

	protected void Update()
	{
		// Paused frames deactivate the crosshair object and skip UpdateGun, so no input, animation
		// speed or raycast is processed.
		if(Game.pause)
		{
			crosshair.crosshair.active = false;
			return;
		}
		else
		{
			crosshair.crosshair.active = true;
		}

		UpdateGun();
	}
	
	public virtual void UpdateGun()
	{
		// Show leaves hidden true until OnShowed runs, so a second H press while the show clip
		// plays calls Show again.
		if(Input.GetKeyUp(KeyCode.H))
		{
			if(!hidden) Hide();
			else Show();
		}

		weaponAnimator.UpdateAnimation();

		UpdateCrosshair();
	}
	
	void UpdateCrosshair()
	{
		// Default needs a hit on a surface that Utility.IsGravitySurface accepts; a miss or any
		// other surface shows the denied texture.
		var hit = hitInfo = ShotHandler.CameraHit();
		
		if(hit.transform != null && Utility.IsGravitySurface(hit.transform))
		{
			crosshair.Default();
		}
		else
		{
			crosshair.Denied();
		}
	}

	/// <summary>
	/// Starts are refused while hidden, but the stop calls always go through, so a behaviour
	/// enabled before hiding can still be switched off.
	/// </summary>
	protected void FirePrimaryStart()
	{
		if(hidden) return;
		
		PrimaryStart();
	}
	
	protected void FirePrimaryEnd()
	{
		PrimaryStop();
	}
	
	protected void FireSecondaryStart()
	{
		if(hidden) return;
		
		SecondaryStart();
	}
	
	protected void FireSecondaryEnd()
	{
		SecondaryStop();
	}
	
	public virtual void PrimaryStart()
	{
		if(primaryFireBehaviour != null) primaryFireBehaviour.enabled = true;
	}
	
	public virtual void PrimaryStop()
	{
		if(primaryFireBehaviour != null) primaryFireBehaviour.enabled = false;
	}
	
	public virtual void SecondaryStart()
	{
		// A behaviour that implements IEnable gets Enable or Disable, so it can send its own
		// events, instead of a plain change to enabled.
		if(secondaryFireBehaviour != null)
		{
			if(secondaryFireBehaviour is IEnable) 
			{
				((IEnable)secondaryFireBehaviour).Enable();
			}
			else secondaryFireBehaviour.enabled = true;
		}
	}
	
	public virtual void SecondaryStop()
	{
		if(secondaryFireBehaviour != null)
		{
			if(secondaryFireBehaviour is IEnable)
			{
				((IEnable)secondaryFireBehaviour).Disable();
			}
			else secondaryFireBehaviour.enabled = false;
		}
	}

	/// <summary>
	/// The fire animation is skipped while zoom is set.
	/// </summary>
	public void OnFire(MonoBehaviour sender)
	{
		if(!zoom) weaponAnimator.Fire();
	}

	/// <summary>
	/// Runs only from the hidden state. weaponAnimator.Show only schedules Idle, so OnShowed is
	/// already assigned when Idle fires and clears hidden.
	/// </summary>
	public void Show()
	{
		if(hidden)
		{
			crosshair.Show(0.5f);
			
			weaponAnimator.Show();

			weaponAnimator.weaponCallback = OnShowed;
		}
	}

	/// <summary>
	/// hidden is set at once, which blocks firing during the hide clip; OnHidden later confirms it
	/// and clears the callback.
	/// </summary>
	public void Hide()
	{
		if(!hidden)
		{
			hidden = true;

			crosshair.Hide(0.5f);
			
			weaponAnimator.Hide();

			weaponAnimator.weaponCallback = OnHidden;
		}
	}

	/// <summary>
	/// Passing true skips the animation and fade and sets hidden immediately.
	/// </summary>
	public void Show(bool immediate)
	{
		if(!immediate) Show();
		else ShowWeaponImmediate();
	}

	public void Hide(bool immedate)
	{
		if(!immedate)
		{
			Hide();
		}
		else
		{
			HideWeaponImmediate();
		}
	}

	/*** CALLBACKS ***/
	
	void OnHidden()
	{
		// Both callbacks clear weaponCallback so a later Idle or OnHidden from WeaponAnimation
		// does not run them again.
		hidden = true;
		weaponAnimator.weaponCallback = null;
	}

	void OnShowed()
	{
		hidden = false;
		weaponAnimator.weaponCallback = null;
	}
	
	IEnumerator ShowWeaponCoroutine()
	{
		float length = animation["show"].length;
		
		crosshair.Show(length);
		
		gameObject.animation["show"].speed = 1;
		
		gameObject.animation.Play("show");
		
		yield return new WaitForSeconds(length);

		animation.Play("idle");
		
		hidden = false;
	}
	
	IEnumerator HideWeaponCoroutine()
	{
		float length = animation["hide"].length;
		
		crosshair.Hide(length);
		
		gameObject.animation["hide"].speed = 1;
		
		gameObject.animation.Play("hide");
		
		yield return new WaitForSeconds(animation["hide"].length);
		
		animation.Stop();
		
		hidden = true;
	}

	void HideWeaponImmediate()
	{
		Debug.Log("immediate");

		weaponAnimator.HideNow();

		hidden = true;

		crosshair.Hide();
	}
	
	void ShowWeaponImmediate()
	{
		weaponAnimator.ShowNow();

		hidden = false;
		
		crosshair.Show();
	}

	/// <summary>
	/// Depth-first search below root, excluding root itself. Each child is tested, then each of its
	/// children, then that grandchild's subtree; the first match wins and null means no match.
	/// </summary>
	public static Transform FindTransform(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
				return child;

			foreach (Transform grand in child)
			{
				if (grand.name == name)
					return grand;

				Transform result = FindTransform(grand, name);

				if (result != null)
					return result;
			}
		}

		return null;
	}
}
