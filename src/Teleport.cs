/*
 * Trigger pad that teleports an entering object when this pad is on and linked to a partner that
 * is also on. After a 0.5 second screen fade, the object lands one unit in front of the partner.
 * The partner's busy flag is set on arrival and cleared when the object leaves, which blocks an
 * instant jump back. The particle and mesh effects show only while a pad is both linked and on.
 */
using UnityEngine;
using System.Collections;

public class Teleport : TriggerableObject
{
	public Teleport TeleportTo;
	public ParticleSystem effect;
	public Transform meshEffect;
	public Material materialOff, materialOn;
	public AudioClip soundStart, soundEnd, soundProcess;
	public bool isOn;
	bool busy = false;
	public Color teleportEffectColor = Color.white;
	
	protected override void OnEnter (Transform other)
	{
		if (TeleportTo != null && !busy && isOn && TeleportTo.isOn)
		{
			Debug.Log ("Teleporting...");
			StartCoroutine("TeleportCoroutine", other);
		}
	}

	protected override void OnExit (Transform other)
	{
		busy = false;
	}
	
	void Start()
	{
		Fader.Init();
		if (isOn) renderer.material = materialOn;
		else renderer.material = materialOff;
		HandleEffect();
	}
	
	void TeleportPlayer (Transform player)
	{
		busy = true;
		player.position = transform.position + transform.forward;
		player.gameObject.SendMessage("OnCollisionExit");
	}
	
	/// <summary>
	/// Enable(true) points the partner back at this pad, and Enable(false) clears the partner's
	/// link, which turns the partner's effects off through its HandleEffect.
	/// </summary>
	void Enable (bool enable)
	{
		isOn = enable;
		if (isOn) 
		{
			renderer.material = materialOn;
			if (TeleportTo != null)
				TeleportTo.SetTeleportTo(this);
		}
		else 
		{
			renderer.material = materialOff;
			if (TeleportTo != null)
				TeleportTo.SetTeleportTo(null);
		}
		HandleEffect ();
	}
	
	IEnumerator TeleportCoroutine (Transform player)
	{
		Sound.PlaySound (gameObject, soundStart);
		// Sequence: start sound, 0.5 second fade-in, move, process sound on the player, a 0.1
		// second hold, 0.5 second fade-out, then the end sound at the partner.
		Fader.FadeFromTo(new Color(0.5f, 0.5f, 0.5f, 0f), teleportEffectColor, 0.5f);
		yield return new WaitForSeconds(0.5f);
		TeleportTo.TeleportPlayer (player);
		Sound.PlaySound (player.gameObject, soundProcess);
		yield return new WaitForSeconds(0.1f);
		Fader.FadeFromTo(teleportEffectColor, new Color(0.5f, 0.5f, 0.5f, 0f), 0.5f);
		Sound.PlaySound (TeleportTo.gameObject, TeleportTo.soundEnd);
	}
	
	public void SetTeleportTo (Teleport other)
	{
		TeleportTo = other;
		HandleEffect();
	}
	
	public void HandleEffect ()
	{
		print ("effect: " + transform.name);
		if (TeleportTo != null)
		{
			if (isOn)
			{
				effect.Play();
				meshEffect.renderer.enabled = true;
			}
			else 
			{
				effect.Stop ();
				effect.Clear ();
				meshEffect.renderer.enabled = false;
			}
		}
		else
		{
			effect.Stop ();
			effect.Clear ();
			meshEffect.renderer.enabled = false;
		}
	}
}
