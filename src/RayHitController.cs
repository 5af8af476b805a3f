/*
 * On enable, turns the light off after showLightFor seconds and the object off once delay seconds
 * have passed in total, e.g. at 0.3 then 1.0; the second wait never drops below 0.
 */
using UnityEngine;
using System.Collections;

public class RayHitController : MonoBehaviour {

	public Light lightSource;
	public float delay = 1f;
	public float showLightFor = 1f;

	void OnEnable(){
		StartCoroutine ("ShowCoroutine");
	}
	
	IEnumerator ShowCoroutine(){
		yield return new WaitForSeconds( showLightFor );
		lightSource.gameObject.SetActiveRecursively( false );
		yield return new WaitForSeconds( Mathf.Max(delay - showLightFor, 0) );
		gameObject.SetActiveRecursively( false );
	}

}
