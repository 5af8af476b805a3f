/*
 * Each time the object is enabled it draws its rays to the target, moves the hit marker there and
 * activates the target, then deactivates itself after hideIn seconds.
 */
using UnityEngine;
using System.Collections;

public class RayController : MonoBehaviour {

	public Transform[] rays;
	public Transform hit;
	public Transform target;
	public float hideIn = 1f;
	
	/// <summary>
	/// Sets the end point (index 1) of every ray's LineRenderer, converting the world point into
	/// that ray's local space.
	/// </summary>
	private void PositionRay(Vector3 point, Vector3 normal){
		foreach(Transform t in rays ){
			( t.GetComponent<LineRenderer>() ).SetPosition (1, t.InverseTransformPoint( point ) );
		}
	}
	
	void OnEnable(){
		StartCoroutine (ShowCoroutine());
	}
	
	IEnumerator ShowCoroutine(){
		Show (true);
		yield return new WaitForSeconds(hideIn);
		gameObject.SetActiveRecursively(false);
	}
	
	public void Show(bool show){
		if( target != null ){
			PositionRay (target.position, target.up);
		}
		hit.position = target.position;
		target.gameObject.SetActiveRecursively( show );
	}
}
