   using UnityEngine;
using System.Collections;

public class DoorScript : TriggerableObject {
    public enum States { opening, closing, opened, closed };
    public AudioClip accessSound;
    public AudioClip deniedSound;
    public AudioClip openingSound;
    public AudioClip closingSound;
    public string openWith = string.Empty;
    public string deniedMessage = string.Empty;
    protected States currentState = States.closed;
    Callback toDoNext;

    protected override void OnEnter(Transform other) {
        // An empty openWith needs no item, so the || skips the PlayerLogic lookup and any entering
        // object opens the door.
        if (openWith == string.Empty || (openWith != string.Empty && other.GetComponent<PlayerLogic>().HasItem(openWith))) {
            PlayOpening();
        }
        else {
            // Skipping while a sound is playing stops repeated entries from stacking the denied
            // clip.
            if (!Sound.IsPlaying(gameObject)) {
                Sound.PlaySound(gameObject, deniedSound);
            }
            if (deniedMessage != string.Empty) {
                Game.ShowMessage(deniedMessage);
            }
        }
    }

    protected override void OnExit(Transform other) {
        // Exit closes the door whether or not access was given; a door that never opened is
        // already closed, so this does nothing.
        PlayClosing();
    }

    public void PlayOpening() {
        toDoNext = null;
        if (currentState == States.opening || currentState == States.opened) {
            return;
        }
        else if (currentState == States.closing) {
            toDoNext = PlayOpening;
        }
        else {
            StartCoroutine("OpeningCoroutine");
        }
    }

    public void PlayClosing() {
        toDoNext = null;
        if (currentState == States.closing || currentState == States.closed) {
            return;
        }
        else if (currentState == States.opening) {
            toDoNext = PlayClosing;
        }
        else {
            StartCoroutine("ClosingCoroutine");
        }
    }

    IEnumerator OpeningCoroutine() {
        currentState = States.opening;
        // Keyed doors first play the access clip and wait for its full length before the door
        // animation starts.
        if (openWith != string.Empty) {
            Sound.PlaySound(gameObject, accessSound);
            yield return new WaitForSeconds(accessSound.length);
        }
        Sound.PlaySound(gameObject, openingSound);
        Animator.Play(gameObject, "open");
        yield return new WaitForSeconds(animation.clip.length);
        currentState = States.opened;
        yield return null;
        if (toDoNext != null) {
            toDoNext();
        }
    }

    IEnumerator ClosingCoroutine() {
        currentState = States.closing;
        Sound.PlaySound(gameObject, closingSound);
        Animator.Play(gameObject, "close");
        yield return new WaitForSeconds(animation.clip.length);
        currentState = States.closed;
        yield return null;
        if (toDoNext != null) {
            toDoNext();
        }
    }
}
