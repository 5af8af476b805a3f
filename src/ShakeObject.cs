/*
 * Uses iTween to punch the object's position by shakeVector, starting a new punch every
 * shakePeriod seconds; each punch lasts that same period.
 */
using UnityEngine;
using System.Collections;

public class ShakeObject : MonoBehaviour
{
	public Vector3 shakeVector = Vector3.one;
	public float shakePeriod = 1f;

	void Start ()
	{
		StartCoroutine (UpdateCoroutine());
		
		// Prints four InverseLerp results, which clamp to 0..1. Example: (0,10,5) gives 0.5,
		// (2,25,10) gives about 0.348, (21,2,3) gives about 0.947, and (2,23,0) gives 0.
		print (Mathf.InverseLerp(2, 25, 10));
		print (Mathf.InverseLerp(0, 10, 5));
		print (Mathf.InverseLerp(21, 2, 3));
		print (Mathf.InverseLerp(2, 23, 0));
	}
	
	IEnumerator UpdateCoroutine ()
	{
		while (true)
		{
			iTweenPunch ();
			yield return new WaitForSeconds (shakePeriod);
		}
	}
	
	void iTweenPunch ()
	{
		iTween.PunchPosition(gameObject, shakeVector, shakePeriod);
	}
	
	void iTweenShake ()
	{
		iTween.ShakePosition(gameObject, shakeVector, shakePeriod);
	}
}
