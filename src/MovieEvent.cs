/*
 * Serializable record of a timed event: its type, listener, start, receiver and duration.
 */
using UnityEngine;
using System;

[Serializable]
public class MovieEvent {

	public movieEventType type;
	public GameObject listener;
	public float start;
	public Listener receiver = new Listener();
	public float duration = 1;

}
