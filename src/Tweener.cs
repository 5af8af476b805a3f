/*
 * Component-based tween: the static helpers add a Tweener to a target, set a mode of color, move
 * or value, and enable it. On enable it waits one frame and turns time into an estimated step
 * count from that frame's deltaTime. A coroutine then advances one step per frame, or per fixed
 * update for moves of rigidbodies, until the count is reached, writes the final value and destroys
 * the component. Rigidbodies are made kinematic for the tween and turned back to non-kinematic on
 * removal.
 */
using UnityEngine;
using System.Collections;

public class Tweener : MonoBehaviour
{
    public string mode = string.Empty;
	
	/// <summary>
	/// Planned number of steps, from time divided by one frame's deltaTime, so the real duration
	/// follows the actual frame rate.
	/// </summary>
	private float estimated;
	
	[SerializeField]
	private float current = 0;
	public float valueFrom = 0;
	public float valueTo = 0;	
	private float newValue = 0;
	
	public Color colorFrom = Color.white;
    public Color colorTo = Color.white;
	private Color newColor = Color.white;
	
	public Vector3 vectorFrom = Vector3.zero;
    public Vector3 vectorTo = Vector3.zero;
	private Vector3 newVector = Vector3.zero;
	
	public string callback = string.Empty;
	public float time = 1;

    void OnEnable()
    {
        StartCoroutine("Restart");
    }

    void OnDisable()
    {
        StopCoroutine("Restart");
        StopCoroutine("UpdateCoroutine");
    }

    IEnumerator Restart()
    {
        yield return null;
        // Example: time 1 at deltaTime 0.02 gives 50 steps, so current/estimated reaches 1 on the
        // fiftieth step.
        estimated = time/Time.deltaTime;
        current = 0;
        StartCoroutine("UpdateCoroutine");

        // Kinematic lets MovePosition drive the body without gravity or collisions pushing it;
        // Remove turns physics back on.
        if (HasPhysics())
        {
            rigidbody.isKinematic = true;
        }
    }

    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (mode == "move")
            {
                UpdateVector3();
            }

            if (mode == "color")
            {
                UpdateColor();
            }

            if (mode == "value")
            {
                UpdateValue();
            }

            // Moves of rigidbodies step after each fixed update, where MovePosition applies; every
            // other case steps once per rendered frame.
            if (mode == "move" && HasPhysics())
            {
                yield return new WaitForFixedUpdate();
            }
            else
            {
                yield return null;
            }
        }
    }

    bool HasPhysics()
    {
        return gameObject.rigidbody != null;
    }

    void UpdateColor()
    {
        // When current reaches estimated, the final color is written and the component disables
        // and destroys itself. The step below still applies newColor, so the target ends exactly
        // on colorTo.
        if (estimated > current)
        {
            current++;
            newColor = Color.Lerp(colorFrom, colorTo, current / estimated);
        }
        else
        {
            newColor = colorTo;
            enabled = false;
            Remove(this);
        }

        // A GUITexture and a renderer's material are both tinted when present.
        if (gameObject.guiTexture != null)
        {
            gameObject.guiTexture.color = newColor;
        }

        if (gameObject.renderer != null)
        {
            gameObject.renderer.material.color = newColor;
        }
    }

    void UpdateVector3()
    {
        if (estimated > current)
        {
            current++;
            newVector = Vector3.Lerp(vectorFrom, vectorTo, current / estimated);
        }
        else
        {
            newVector = vectorTo;
            enabled = false;
            Remove(this);
        }

        if (HasPhysics())
        {
            rigidbody.MovePosition(newVector);
        }
        else
        {
            gameObject.transform.position = newVector;
        }   
    }

    void UpdateValue()
    {
        if (estimated > current)
        {
            current++;
            newValue = Mathf.Lerp(valueFrom, valueTo, current / estimated);
        }
        else
        {
            newValue = valueTo;
            enabled = false;
            Remove(this);
        }

        // The value goes by SendMessage to the named callback on this object, and a missing
        // receiver is ignored.
        gameObject.SendMessage(callback, newValue, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Only objects with a GUITexture get a tween, but the recursion walks every descendant, so a
    /// whole GUI hierarchy fades together.
    /// </summary>
    public static void ColorTo(GameObject target, Color color, float time)
    {
        if (target.guiTexture != null)
        {
            Tweener tween = target.AddComponent<Tweener>();
            tween.colorFrom = target.guiTexture.color;
            tween.colorTo = color;
            tween.time = time;
            tween.mode = "color";
            tween.enabled = true;
        }

        
        foreach (Transform t in target.transform)
        {
            ColorTo(t.gameObject, color, time);
        }
    }

    public static void ColorFrom(GameObject target, Color color, float time)
    {
        if (target.guiTexture != null)
        {
            Tweener tween = target.AddComponent<Tweener>();
            // The ends are swapped: the tween starts at the given color and returns to the
            // texture's current one.
            tween.colorTo = target.guiTexture.color;
            tween.colorFrom = color;
            tween.time = time;
            tween.mode = "color";
            tween.enabled = true;
        }

        foreach (Transform t in target.transform)
        {
            ColorFrom(t.gameObject, color, time);
        }
        
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        // AddComponent enables the new Tweener at once, and the one-frame wait in Restart lets the
        // fields set below take effect before the first step.
        Tweener tween = target.AddComponent<Tweener>();
        tween.vectorFrom = target.transform.position;
        tween.vectorTo = position;
        tween.time = time;
        tween.mode = "move";
        tween.enabled = true;
    }

    public static void ValueTo(GameObject target, float from, float to, string callback, float time)
    {
        Tweener tween = target.AddComponent<Tweener>();
        tween.valueFrom = from;
        tween.valueTo = to;
        tween.time = time;
        tween.mode = "value";
        tween.callback = callback;
        tween.enabled = true;
    }

    public static void Remove(GameObject target)
    {
        // GetComponent returns a single Tweener, so only one is removed even when several are
        // attached.
        Remove(target.GetComponent<Tweener>());
    }

    static void Remove(Tweener tween)
    {
        if (tween.HasPhysics())
        {
            tween.rigidbody.isKinematic = false;
        }

        // Destroy takes effect at the end of the frame, so the current step still finishes.
        Destroy(tween);
    }

    /// <summary>
    /// Disabling stops each tween's coroutines through OnDisable, but leaves the components and the
    /// kinematic state in place.
    /// </summary>
    public static void Stop(GameObject target)
    {
        Tweener[] tweeners = target.GetComponents<Tweener>();
        foreach (Tweener tween in tweeners)
        {
            tween.enabled = false;
        }
    }
}
