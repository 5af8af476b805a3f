/*
 * Zone that swaps the scene fog for its own settings while something is inside and damages the
 * entrant's PlayerLogic, once or repeatedly. On exit it restores the saved fog and stops all
 * scheduled damage.
 */
using UnityEngine;
using System;

public class DamageTrigger : TriggerableObject
{
	public float delay = 0.5f;
	public float period = 1.0f;

	public int damage = 10;

	PlayerLogic health;

	[Serializable]
	public class FogSettings
	{
		public bool fog;
		public FogMode mode;
		public Color color;
		public float density;
		public float startDistance;
		public float endDistance;
	}

	public FogSettings triggerFog = new FogSettings();
	FogSettings currentFog = new FogSettings();

	protected override void OnEnter(Transform other)
	{
		// Saving before applying lets OnExit put back the fog the scene had on entry.
		SaveFogSettings();
		SetFogSettings(triggerFog);

		health = other.GetComponent<PlayerLogic>();

		// With delay 0.5 and period 1, hits land at 0.5 s, 1.5 s, 2.5 s and so on. A positive
		// delay with period 0 hits once, and a delay of 0 or less hits immediately, once, ignoring
		// period.
		if(delay > 0.0f)
		{
			if(period > 0.0f)
			{
				InvokeRepeating("Damage", delay, period);
			}
			else
			{
				Invoke("Damage", delay);
			}
		}
		else
		{
			Damage();
		}
	}

	protected override void OnExit(Transform other)
	{
		SetFogSettings(currentFog);

		health = null;

		// CancelInvoke with no name stops every pending Invoke on this component, which covers
		// both scheduling forms.
		CancelInvoke();
	}

	void Damage()
	{
		if(health != null)
		{
			health.OnHit(new HitInfo(gameObject, damage));
		}
	}

	void SaveFogSettings()
	{
		currentFog.fog 				= RenderSettings.fog;
		currentFog.color 			= RenderSettings.fogColor;
		currentFog.density 			= RenderSettings.fogDensity;
		currentFog.mode 		    = RenderSettings.fogMode;
		currentFog.startDistance 	= RenderSettings.fogStartDistance;
		currentFog.endDistance 		= RenderSettings.fogEndDistance;
	}

	void SetFogSettings(FogSettings settings)
	{
		RenderSettings.fog 				  = settings.fog;
		RenderSettings.fogColor 		  = settings.color;
		RenderSettings.fogDensity 		  = settings.density;
		RenderSettings.fogMode 			  = settings.mode;
		RenderSettings.fogStartDistance   = settings.startDistance;
		RenderSettings.fogEndDistance     = settings.endDistance;
	}
}
