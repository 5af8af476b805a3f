/*
 * Plays a timed sequence of movie events. Update adds up elapsed time and fires entries of events
 * strictly in array order once each start has passed: it switches the camera to a listener, calls
 * a Receiver, or fades the screen through iTween. currentEventId is the cursor into events. Start
 * adds the iTween fade overlay and, unless escapeKey is None, launches CheckForEscape. On a key
 * press that coroutine calls JumpToEnd, which applies the last event and disables the component.
 */
using UnityEngine;
using System.Collections;

public class CameraManager : MonoBehaviour
{
	public enum KeyToEscape
	{
		Any,
		Selected,
		None,
	}

	public Transform movieCamera;
	public MovieEvent[] events = new MovieEvent[0];
	public KeyToEscape escapeKey;
	public KeyCode key = KeyCode.Space;
	private int currentEventId;
	private MovieEvent oldEvent;
	private MovieEvent currentEvent;
	private float currentTime;
	private float fadeTime = 1f;
	private bool checkForKey = true;
	
	private void Start()
	{
		GameObject canvas = iTween.CameraFadeAdd();

		if (escapeKey != KeyToEscape.None)
		{
			StartCoroutine("CheckForEscape");
		}
	}
	
	private void Update()
	{
		currentTime += Time.deltaTime;
		
		// At most one event fires per frame: with starts 1 and 1.5 and a time of 2, the second one
		// fires on the next frame.
		if (currentEventId < events.Length && events[currentEventId].start < currentTime)
		{
			currentEvent = events[currentEventId];
			
			switch(currentEvent.type)
			{
				case movieEventType.cameraSwitch:
					// The last camera switch that fired is stopped, if it has a listener.
					if (oldEvent != null && oldEvent.listener != null)
					{
						oldEvent.listener.SendMessage("StopMovie", SendMessageOptions.DontRequireReceiver);
					}

					currentEvent.listener.SendMessage("StartMovie", movieCamera, SendMessageOptions.DontRequireReceiver);
					// Remembered so that the next camera switch, or JumpToEnd, can send it
					// StopMovie.
					oldEvent = currentEvent;
				break;

				case movieEventType.callScript:
					currentEvent.receiver.Call();
				break;

				case movieEventType.fadeIn:
					FadeIn(events[currentEventId].duration);
				break;

				case movieEventType.fadeOut:
					FadeOut(events[currentEventId].duration);
				break;

				case movieEventType.fadeInOut:
					FadeInOut(events[currentEventId].duration);
				break;
			}
		
			currentEventId++;
		}
	}

	// Functions
	public void FadeIn()
	{
		iTween.CameraFadeTo(iTween.Hash("alpha", 0.5f, "time", fadeTime, "oncomplete", "FadedIn", "oncompletetarget", gameObject));
	}

	public void FadeIn(float time)
	{
		iTween.CameraFadeTo(iTween.Hash("alpha", 0.5f, "time", time, "oncomplete", "FadedIn", "oncompletetarget", gameObject));
	}

	public void FadeInDelay()
	{
		Invoke("FadeIn", 2f);
	}

	public void FadeOut()
	{
		iTween.CameraFadeTo(iTween.Hash("alpha", 0, "time", fadeTime, "oncomplete", "FadedOut", "oncompletetarget", gameObject));
	}

	public void FadeOut(float time)
	{
		iTween.CameraFadeTo(iTween.Hash("alpha", 0, "time", time, "oncomplete", "FadedOut", "oncompletetarget", gameObject));
	}

	public void FadeInOut()
	{
		FadeIn();
		Invoke("FadeOut", fadeTime + 1f);
	}

	public void FadeInOut(float time)
	{
		// Splits the duration in two: a time of 4 fades in over 2 seconds and schedules FadeOut 2
		// seconds later. fadeTime becomes 2, so any fade that reads fadeTime uses the same length.
		float halfTime = time / 2f;
		FadeIn(halfTime);
		fadeTime = halfTime;
		Invoke("FadeOut", halfTime);
	}

	private IEnumerator CheckForEscape()
	{
		// wait 1 frame before check
		yield return null;

		// Polls once per frame until a matching key press; clearing checkForKey ends the loop for
		// good.
		while (checkForKey)
		{
			if (escapeKey == KeyToEscape.Selected && Input.GetKeyDown(key) ||
			    escapeKey == KeyToEscape.Any && Input.anyKeyDown)
			{
				checkForKey = false;
				JumpToEnd();
				break;
			}
		
			yield return null;
		}
	}
	
	/// <summary>
	/// Applies only the last entry of events and skips every entry between the cursor and it;
	/// assumes events is non-empty.
	/// </summary>
	private void JumpToEnd()
	{
		currentEvent = events[events.Length - 1];
	
		if (currentEvent.type == movieEventType.cameraSwitch)
		{
			// Before the last switch has fired, the shot playing (the last switch fired) stops and the
			// last one takes the camera.
			if (currentEventId < events.Length)
			{
				if (oldEvent != null)
				{
					oldEvent.listener.SendMessage("StopMovie", SendMessageOptions.DontRequireReceiver);
				}

				currentEvent.listener.SendMessage("StartMovie", movieCamera, SendMessageOptions.DontRequireReceiver);
			}

			currentEvent.listener.SendMessage("JumpToEnd", SendMessageOptions.DontRequireReceiver);
		}
		else if(currentEvent.type == movieEventType.fadeIn)
		{
			FadeIn();
		}
		else if (currentEvent.type == movieEventType.callScript)
		{
			currentEvent.receiver.Call();
		}
		
		// Disabling the component stops Update, so no further events fire after the jump.
		enabled = false;
	}
}
