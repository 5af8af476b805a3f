/*
 * Drives a weapon's Animation clips named show, hide, idle and fire, plus its renderer, and runs
 * weaponCallback when a show settles into idle or a hide finishes.
 */
using UnityEngine;

public class WeaponAnimation : MonoBehaviour 
{

	public Animation target;
	public Renderer graphics;
	public PhysicalWalker player;
	public Callback weaponCallback;
	public float animationSpeed = 1.0f;
	[HideInInspector] public float speedModifier = 1.0f;
	
	void Awake()
	{
		if(player == null)
		{
			player = Game.player.GetComponent<PhysicalWalker>();
		}
	}
	
	public void UpdateAnimation()
	{
		if(player.isStanding)
		{
			// With animationSpeed 1, the idle speed is 0.1 while standing; when moving, the
			// walker's movementModifier scales it instead.
			speedModifier = animationSpeed * 0.1f;
		}
		else
		{
			speedModifier = animationSpeed * player.movementControl.movementModifier;
		}

		target["idle"].speed = speedModifier;
	}
	
	public void Show()
	{
		graphics.enabled = true;

		target.CrossFade("show", 0.1f);
		
		// Show and Hide cancel each other's pending end step so a reversed transition never runs
		// the old one's finish.
		CancelInvoke("OnHidden");

		Invoke("Idle", target["show"].length);

	}
	
	public void Hide()
	{
		target.CrossFade("hide", 0.1f);
		
		CancelInvoke("Idle");

		Invoke("OnHidden", target["hide"].length);

	}
	
	public void ShowNow()
	{
		graphics.enabled = true;
		CancelInvoke("OnHidden");
		Idle();
	}
	
	public void HideNow()
	{
		target.Stop();
		CancelInvoke("Idle");
		
		// Sampling the hide clip at its last frame poses the model fully hidden without playing
		// the clip.
		AnimationState state = target["hide"];
		
		state.enabled = true;
		state.weight = 1;
		state.normalizedTime = 1;
		
		target.Sample();

		OnHidden();
	}

	public void Idle()
	{
		target.CrossFade("idle", 0.1f);
		
		if(weaponCallback != null) weaponCallback();

	}

	public void Fire()
	{
		// The target weight is 1 plus speedModifier, for example 1.1 while standing at
		// animationSpeed 1, and it is reached over 0.25 s.
		target.Blend("fire", 1 + speedModifier, 0.25f);
	}

	void OnHidden()
	{
		graphics.enabled = false;

		if(weaponCallback != null) weaponCallback();
	}

}
