   using UnityEngine;
using System.Collections;

public class DoorBase : MonoBehaviour {
    public enum States { opening, closing, opened, closed };
    public AudioClip openingSound;
    public AudioClip closingSound;
    protected States currentState = States.closed;
    Callback toDoNext;

    public void Open() {
        // Clearing first means the latest request wins: calling Close and then Open while the door
        // is opening leaves nothing queued.
        toDoNext = null;
        if (currentState == States.opening || currentState == States.opened) {
            return;
        }
        else if (currentState == States.closing) {
            toDoNext = Open;
        }
        else {
            StartCoroutine("OpeningCoroutine");
        }
    }

    public void Close() {
        toDoNext = null;
        if (currentState == States.closing || currentState == States.closed) {
            return;
        }
        else if (currentState == States.opening) {
            toDoNext = Close;
        }
        else {
            StartCoroutine("ClosingCoroutine");
        }
    }

    IEnumerator OpeningCoroutine() {
        currentState = States.opening;
        if (openingSound != null) {
            Sound.PlaySound(gameObject, openingSound);
        }
        Animator.Play(gameObject, "open");
        // Both directions wait for the length of the Animation component's default clip.
        yield return new WaitForSeconds(animation.clip.length);
        currentState = States.opened;
        // One frame passes in the end state before the queued request runs.
        yield return null;
        if (toDoNext != null) {
            toDoNext();
        }
    }

    IEnumerator ClosingCoroutine() {
        currentState = States.closing;
        if (closingSound != null) {
            Sound.PlaySound(gameObject, closingSound);
        }
        Animator.Play(gameObject, "close");
        yield return new WaitForSeconds(animation.clip.length);
        currentState = States.closed;
        yield return null;
        if (toDoNext != null) {
            toDoNext();
        }
    }
}
