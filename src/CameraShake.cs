/*
 * Shakes the object around the position captured in Start, adding three curve offsets scaled by
 * shakeScale. Shake resets to that rest position and restarts the timer. Update advances the timer
 * unless Game.pause is set, and stops after one pass unless loop is on.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public float duration;
	public bool shaking = false;
	public bool loop = false;
	public bool isLocal = false;
	
	private float time = 0;
	
	public AnimationCurve offsetX = new AnimationCurve();
	public AnimationCurve offsetY = new AnimationCurve();
	public AnimationCurve offsetZ = new AnimationCurve();
	
	public Vector3 offset = new Vector3();
	
	private Vector3 initialPosition = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		if(isLocal) initialPosition = transform.localPosition;
		else initialPosition = transform.position;
	}
	
	float shakeScale = 1;
	
	void Shake() {
		shakeScale = 1;
		
		if(isLocal) transform.localPosition = initialPosition;
		else transform.position = initialPosition;
		
		time = 0;
		shaking = true;
	}
	
	void Shake(float scale) {
		
		Debug.Log("Shaking");
		shakeScale = scale;
		
		if(isLocal) transform.localPosition = initialPosition;
		else transform.position = initialPosition;
		
		time = 0;
		shaking = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Game.pause) return;
		
		// If we are shaking
		if(shaking) {
			time += Time.deltaTime;
			
			// Curves are sampled at time divided by duration, so they are meant to span 0 to 1;
			// with duration 2 and 0.5 seconds elapsed, each curve is read at 0.25.
			float x = offsetX.Evaluate(time/duration);
			float y = offsetY.Evaluate(time/duration);
			float z = offsetZ.Evaluate(time/duration);
			
			// Add shake to camera position
			if(isLocal) transform.localPosition = initialPosition + (new Vector3(x, y, z) * shakeScale);
			else transform.position = initialPosition + (new Vector3(x, y, z) * shakeScale);
			
			// Stop shaking if not looped and past duration
			if(!loop && (time / duration) >= 1) {
				// The last offset stays applied when shaking stops; the object returns to rest
				// only on the next Shake.
				shaking = false;
			} 
		}
	}
}
