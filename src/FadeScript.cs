   /*
    * Tweens this object's color with iTween. FadeIn heads to colorFinish and then notifies
    * fadeins; FadeOut heads to colorStart and then notifies fadeouts. ToStart and ToFinish set the
    * GUITexture color at once, with no tween.
    */
   using UnityEngine;
using System.Collections;

public class FadeScript : MonoBehaviour {
    public Color colorStart = Color.grey;
    public Color colorFinish = Color.grey;
    public Listener[] fadeins = new Listener[0];
    public Listener[] fadeouts = new Listener[0];

    public IEnumerator DoFadeIn(float time) {
        // Stopping any running tween first means only the new fade drives the color.
        if (iTween.Count(gameObject) != 0) {
            iTween.Stop(gameObject);
        }
        iTween.ColorTo(gameObject, colorFinish, time);
        // Listeners are called after the set time, unless the opposite fade has started since.
        yield return new WaitForSeconds(time);
        foreach (Listener l in fadeins) {
            l.Call();
        }
    }

    public IEnumerator DoFadeOut(float time) {
        if (iTween.Count(gameObject) != 0) {
            iTween.Stop(gameObject);
        }
        iTween.ColorTo(gameObject, colorStart, time);
        yield return new WaitForSeconds(time);
        foreach (Listener l in fadeouts) {
            l.Call();
        }
    }

    public void FadeIn(float time) {
        // StopCoroutine by name affects only coroutines started by name, and both fades are
        // started with a string.
        StopCoroutine("DoFadeOut");
        StartCoroutine("DoFadeIn", time);
    }

    public void FadeOut(float time) {
        StopCoroutine("DoFadeIn");
        StartCoroutine("DoFadeOut", time);
    }

    public void ToStart() {
        gameObject.guiTexture.color = colorStart;
    }

    public void ToFinish() {
        gameObject.guiTexture.color = colorFinish;
    }
}
