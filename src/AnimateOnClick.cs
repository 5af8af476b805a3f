/*
 * Plays clip on targetObject at the first mouse release here; later releases are ignored.
 */
using UnityEngine;

public class AnimateOnClick : MonoBehaviour {
	
	public GameObject targetObject;
	public string clip = string.Empty;
	private bool done = false;
	
	void OnMouseUp() {
		if(!done) {
			targetObject.animation.Play(clip);
			done = true;
		}
	}
}
