/*
 * Plays named clips on this object's legacy Animation component. Open and close are guarded by the
 * opened flag, so each plays only from the other state. Open, close and idle queue behind a clip
 * that is already playing, while default interrupts at once.
 */
using UnityEngine;

public class AnimationScript : MonoBehaviour {
    private bool opened = false;

    public void PlayOpening() {
        // Only play opening animation if we're not open already
        if (!opened)
        {
            if (animation.isPlaying)
            {
                animation.PlayQueued("open");
            }
            else
            {
                animation.Play("open");
            }
			// The flag flips when the clip is started or queued, not when it finishes, so a close
			// right after an open queues behind it.
			opened = true;
        }
    }

    public void PlayClosing()
    {
        // Only play closing animation if we're open
        if (opened)
        {
            if (animation.isPlaying)
            {
                animation.PlayQueued("close");
            }
            else
            {
                animation.Play("close");
            }
			opened = false;
        }
    }
	
	public void PlayIdle()
    {
        if (animation.isPlaying)
        {
            animation.PlayQueued("idle");
        }
        else
        {
            animation.Play("idle");
        }
    }
	
	public void PlayDefault() {
		animation.Play ("default");
	}
}
