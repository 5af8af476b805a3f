/*
 * At start, fades the color of every EditorOnly-tagged object to black over ten seconds, through
 * Animator or iTween.
 */
using UnityEngine;

public class TestAnimator : MonoBehaviour {

    public bool useAnimator = true;

	// Use this for initialization
	void Start () {
        GameObject[] objects = GameObject.FindGameObjectsWithTag("EditorOnly");
        foreach(GameObject o in objects) {
            if(useAnimator) Animator.MaterialColor(o, "_Color", Color.black, 10.0f);
            else iTween.ColorTo(o, Color.black, 10.0f);
        }
	}
}
