/*
 * Uses iTween to move the object linearly from its Awake position to that position plus
 * moveToPoint and back, pausing waitFor seconds at each end. OnEnable starts the coroutine by
 * name, which lets OnDisable stop it by the same name. After each round trip, DoLoop starts
 * another only if loop is set.
 */
using UnityEngine;
using System.Collections;

public class MovingPlatform : MonoBehaviour
{
	public bool isMoving = false;

	public Vector3 moveToPoint = Vector3.zero;
	public float speed = 1f;
	public float waitFor = 1f;
	public bool loop = true;
	Vector3 startPosition = Vector3.zero;
	Vector3 endPosition = Vector3.zero;

	void Awake ()
	{	
		startPosition = transform.position;
		endPosition = startPosition + moveToPoint;
	}

	void OnEnable ()
	{
		StartCoroutine("MoveCoroutine");
	}

	void OnDisable ()
	{
		StopCoroutine("MoveCoroutine");
	}

	void DoLoop ()
	{
		if (loop) 
		{
			StartCoroutine("MoveCoroutine");
		}
	}

	IEnumerator MoveCoroutine ()
	{
		// Travel time is distance divided by speed. Example: a 4-unit offset at speed 2 takes 2
		// seconds, so with waitFor 1 each leg waits 3 seconds.
		float time = Vector3.Distance (endPosition, startPosition) / speed;
		iTween.MoveTo (gameObject, iTween.Hash("position", endPosition, "time", time, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(time + waitFor);
		iTween.MoveTo (gameObject, iTween.Hash("position", startPosition, "time", time, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(time + waitFor);
		DoLoop ();
	}
}
