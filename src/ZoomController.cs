/*
 * Animates a scope zoom by interpolating the weapon camera's field of view between its starting
 * value and the zoom camera's value, copying the result to the player camera every frame. Enable
 * and Disable restart the clock and swap between the zoom and unzoom coroutines. Near the zoomed
 * end, the gun model is hidden and the scope is shown.
 */
using UnityEngine;
using System.Collections;

public class ZoomController : UnityBehaviour, IEnable
{
	public Camera PlayerCamera;
	public Camera WeaponCamera;
	
	public Camera ZoomCamera;
	
	public GameObject scopeObject;
	public Renderer gunRenderer;
	
	public GameObject animationTarget;
	public float zoomTime = 1;
	
	public Weapon mainScript;
	
	private float oldFOV;
	private float targetFOV;
	
	private bool zoomed;
	private float zoomStart;
	
	void Awake()
	{
		targetFOV = ZoomCamera.fov;
		oldFOV = WeaponCamera.fov;
		scopeObject.active = false;
		
		if(PlayerCamera == null){
			PlayerCamera = Utility.GetPlayerCamera();		
		}
	}
	
	public void Enable()
	{
		// Zoom requests are ignored while the weapon is hidden.
		if(mainScript.hidden){ return; }
		
		enabled = true;
		zoomStart = Time.time;
		zoomed = false;
		
		StopCoroutine("UnzoomCoroutine");
		StartCoroutine("ZoomCoroutine");
	}
	public void Disable()
	{
		if(mainScript.hidden){ return; }
		
		// enabled stays true here so the unzoom loop keeps running; that loop turns the component
		// off itself when it finishes.
		enabled = true;
		zoomStart = Time.time;
		zoomed = true;
		
		StopCoroutine("ZoomCoroutine");
		StartCoroutine("UnzoomCoroutine");
	}
	
	private IEnumerator ZoomCoroutine()
	{
		animationTarget.animation.CrossFade("zoom", 0.1F);
		
		while(enabled)
		{
			// Mathf.Lerp clamps its progress, so after zoomTime the field of view holds at the
			// target while the loop keeps running; with zoomTime 1, the scope appears 0.8 s in.
			float progress = ((Time.time - zoomStart) / zoomTime);
			WeaponCamera.fov = Mathf.Lerp(oldFOV, targetFOV, progress);
			PlayerCamera.fov = WeaponCamera.fov;
			
			if(progress >= 0.8f)
			{
				SetZoomed(true);
			}
			
			if(progress >= 1)
			{
				zoomed = true;
			}
			yield return null;
		}
	}
	private IEnumerator UnzoomCoroutine()
	{
		animationTarget.animation.CrossFade("unzoom", 0.1F);
		
		while(enabled)
		{
			// Progress runs backwards from 1; with zoomTime 1, the gun reappears once more than
			// 0.2 s has passed.
			float progress = 1 - ((Time.time - zoomStart) / zoomTime);
			WeaponCamera.fov = Mathf.Lerp(oldFOV, targetFOV, progress);
			PlayerCamera.fov = WeaponCamera.fov;
			
			if(progress < 0.8f)
			{
				SetZoomed(false);
			}
			
			if(progress <= 0)
			{
				zoomed = false;
				enabled = false;
			}
			yield return null;
		}
	}
	
	private void SetZoomed(bool zoomed)
	{
		// This acts only when the requested state differs from what the gun renderer currently
		// shows, so repeated per-frame calls do nothing.
		if( (zoomed && gunRenderer.enabled) ||
		    (!zoomed && !gunRenderer.enabled) )
		{
			gunRenderer.enabled = !zoomed;
			
			scopeObject.active = zoomed;
			
			mainScript.zoom = zoomed;
		}
	}
}
