/*
 * Builds a legacy AnimationClip at runtime from the curves in animations, plays it on the object's
 * Animation component, and tears itself down through an event at the clip's end. If the object had
 * no Animation, one is added and later destroyed; an existing one is only stopped. The static
 * helpers play, cross-fade, stop and measure clips on any object, adding an Animation when absent.
 * Float and MaterialColor fill animations with linear material curves and call StartAnimation
 * directly, so the clip already exists when Start runs, and Start then skips its own build.
 */
using UnityEngine;
using System.Collections;

public class Animator : MonoBehaviour {

    /// <summary>
    /// Describes one curve. path is the child transform path, and empty targets this object. type
    /// is a component type name without the UnityEngine prefix. property is the animated field,
    /// such as a color channel like _Color.r.
    /// </summary>
    [System.Serializable]
    public class AnimationInfo {
        public string path = string.Empty;
        public string type = "Transform";
        public string property = string.Empty;
        /// <summary>
        /// The default is a flat zero curve over one second.
        /// </summary>
        public AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0.0f);

        public AnimationInfo(string p, string t, string r, AnimationCurve c) {
            path = p;
            type = t;
            property = r;
            curve = c;
        }
    }

    public AnimationInfo[] animations = new AnimationInfo[0];

    private AnimationClip clip;
    /// <summary>
    /// Records whether an Animation was present before StartAnimation, so RemoveMe stops that one
    /// but destroys one it added itself.
    /// </summary>
    private bool objectUsesAnimation;

    void Start () {
        if(clip == null) StartAnimation();
    }

    private void StartAnimation() {
	    if(animation == null) {
            objectUsesAnimation = false;
            gameObject.AddComponent<Animation>();
        }
        else {
            objectUsesAnimation = true;
        }

        // The clip is built only while clip is null, so on a component that has already started,
        // new entries in animations are not read and the existing clip is replayed.
        if(clip == null) {
            AnimationClip temp = new AnimationClip();
            temp.name = "animator";
            foreach(AnimationInfo info in animations) {
                SetCurve(ref temp, info);
            }
            clip = temp;
        }

        // The RemoveMe event fires when playback reaches the clip's length and removes this
        // component; each call adds another such event to the same clip.
        AnimationEvent e = new AnimationEvent();
        e.time = clip.length;
        e.functionName = "RemoveMe";
        clip.AddEvent(e);
        
        animation.AddClip(clip, clip.name);
        animation.clip = clip;
        animation.Play(clip.name);
    }

    private void StopAnimation() {
        animation.Stop();
        RemoveMe();
    }

    private void SetCurve(ref AnimationClip clip, AnimationInfo info) {
        // An entry whose type name does not resolve is skipped; for example, type Material is
        // looked up as UnityEngine.Material.
        if(Library.Command.GetType("UnityEngine." + info.type) != null) {
            clip.SetCurve(info.path, Library.Command.GetType("UnityEngine." + info.type), info.property, info.curve);
			// Each valid entry overwrites the clip's wrap mode, so the last one decides it;
			// Float's Loop curve makes its clip loop.
			clip.wrapMode = info.curve.postWrapMode;
        }
    }

    private static Animation GetAnimation(GameObject target) {
        // Unlike GetClipLength, this adds an Animation when none exists, so the Play and CrossFade
        // helpers always have a component to drive.
        if(target.animation == null) target.AddComponent<Animation>();
        return target.animation;
    }

    private static Animator GetAnimator(GameObject target) {
        Animator anim = target.GetComponent<Animator>();
        return anim == null ? target.AddComponent<Animator>() : anim;
    }

    private void RemoveMe() {
        // Destroy is deferred to the end of the frame, so the Animation handling below still runs.
        Destroy(this);
        if(objectUsesAnimation) animation.Stop();
        else Destroy(animation);
    }

    public static void Play(GameObject target, AnimationClip clip) {
        Animation anim = GetAnimation(target);
        anim.clip = clip;
        anim.Play();
    }
	
  	public static void Play(GameObject target, AnimationClip clip, bool inverse) {
		Play(target, clip);
		if(inverse) {
			foreach(AnimationState state in target.animation) {
				// Every state on the target is reversed, not only the played clip: speed is
				// negated and time is set to the end, so playback runs backward from the last
				// frame.
				state.speed = -state.speed;
				state.time = state.length;
			}
		}
    }	
	
    public static void Play(GameObject target, string clipName) {
        AnimationClip clip = GetClipByName(GetAnimation(target), clipName);
        // An unknown name gives a null clip, and nothing plays.
        if(clip != null) Play(target, clip);
    }

    public static void Play(GameObject target, string clipName, bool inverse) {
        AnimationClip clip = GetClipByName(GetAnimation(target), clipName);
        if(clip != null) Play(target, clip, inverse);
    }

    /// <summary>
    /// Reads the keys target (a GameObject), skip, clip, name, speed and time. Values are unboxed,
    /// so speed and time must be boxed floats; an int or double throws InvalidCastException.
    /// </summary>
    public static void Play(System.Collections.Hashtable args)
    {
        Animation anim = GetAnimation((GameObject)args["target"]);
        if (anim != null) {
            // When something is already playing, skip true leaves it running and returns, while
            // skip false stops it before the new clip starts.
            if (args.ContainsKey("skip") && anim.isPlaying) {
                if ((bool)args["skip"]) return;
                else anim.Stop();
            }

            if (args.ContainsKey("clip")) anim.clip = (AnimationClip)args["clip"];
            // name is applied after clip, so it wins when both are given.
            if (args.ContainsKey("name")) anim.clip = anim.GetClip(args["name"].ToString());

            anim.Play();

            // Speed and time go to every state after Play; for example, speed -1 with time at the
            // clip's length plays it backward.
            if (args.ContainsKey("speed")) SetAnimationSpeed(anim, (float)args["speed"]);
            if (args.ContainsKey("time")) SetAnimationTime(anim, (float)args["time"]);
        }

    }

    public static void CrossFade(GameObject target, string clipName) {
        Animation anim = GetAnimation(target);
        anim.CrossFade(clipName);
    }

    public static void Stop(GameObject target) {
        if(GetAnimation(target)) GetAnimation(target).Stop();
        // An Animator on the target is torn down too, which stops the Animation again and then
        // stops or destroys it.
        if(target.GetComponent<Animator>() != null) target.GetComponent<Animator>().StopAnimation();
    }

    private static void SetAnimationSpeed(Animation anim, float speed) {
        foreach(AnimationState state in anim)
        {
            state.speed = speed;
        }
    }

    private static void SetAnimationTime(Animation anim, float time)
    {
        foreach(AnimationState state in anim)
        {
            state.time = time;
        }
    }

    public static float GetClipLength(GameObject target, string clipName) {
        // Returns 0 when the object has no Animation or no clip of that name, and never adds a
        // component.
        if(target.animation == null) return 0;
        AnimationClip clip = GetClipByName(target.animation, clipName);
        return clip != null ? clip.length : 0;
    }

    public static AnimationClip GetClipByName(Animation animation, string clipName) {
        return animation.GetClip(clipName);
    }
	
	public static void MaterialFloat(GameObject target, string property, float value, float time) {
		Float(target, "Material", property, value, time);
    }
	
	public static void Float(GameObject target, string type, string property, float value, float time) {
        Animator anim = GetAnimator(target);
		
        float from = target.renderer.material.GetFloat(property);
        float timeStart = 0; 
		// The curve runs from the current value at time 0 to the new value at time; for example,
		// 0.2 to 1 over 2 seconds reads 0.6 at one second.
		float timeEnd = timeStart + time; 
		float toValue = value;
		
		// Create animation curves
		AnimationCurve curve = AnimationCurve.Linear(timeStart, from, timeEnd, toValue);
		
		// Apply curve mode
		curve.postWrapMode = WrapMode.Loop;
		
		// Wrap curves into animation info structs
		AnimationInfo xCurve = new AnimationInfo(string.Empty, type, property, curve);
		
		// Apply to the animator
		anim.animations = new AnimationInfo[] { xCurve };
		
		// Start animation
		anim.StartAnimation();
    }
	
	public static void MaterialColor(GameObject target, string property, Color color, float time) {
        Animator anim = GetAnimator(target);
		
        Color from = target.renderer.material.GetColor(property);
        float timeStart = 0; 
		float timeEnd = timeStart + time; 
		Color toValue = color;
		
		// Create animation curves
		AnimationCurve curveR = AnimationCurve.Linear(timeStart, from.r, timeEnd, toValue.r);
		AnimationCurve curveG = AnimationCurve.Linear(timeStart, from.g, timeEnd, toValue.g);
		AnimationCurve curveB = AnimationCurve.Linear(timeStart, from.b, timeEnd, toValue.b);
		AnimationCurve curveA = AnimationCurve.Linear(timeStart, from.a, timeEnd, toValue.a);
		
		// Wrap curves into animation info structs
		AnimationInfo xCurve = new AnimationInfo(string.Empty, "Material", property + ".r", curveR);
		AnimationInfo yCurve = new AnimationInfo(string.Empty, "Material", property + ".g", curveG);
		AnimationInfo zCurve = new AnimationInfo(string.Empty, "Material", property + ".b", curveB);
		AnimationInfo wCurve = new AnimationInfo(string.Empty, "Material", property + ".a", curveA);
		
		// Apply to the animator
		anim.animations = new AnimationInfo[] { xCurve, yCurve, zCurve, wCurve };
		
		// Start animation
		anim.StartAnimation();
    }

    // Adds a new event on an animation, potentially with an object parameter
    public static void AddEvent(AnimationClip clip, float time, string callback, Object parameter) {
        // time is in seconds from the clip start; when playback passes it, Unity calls the method
        // named callback on the object's scripts with the set parameter.
        AnimationEvent e = new AnimationEvent();
        e.time = time;
        e.functionName = callback;
        e.objectReferenceParameter = parameter;
        clip.AddEvent(e);
    }

    // Adds a new event on an animation, potentially with an integer parameter
    public static void AddEvent(AnimationClip clip, float time, string callback, int parameter) {
        AnimationEvent e = new AnimationEvent();
        e.time = time;
        e.functionName = callback;
        e.intParameter = parameter;
        clip.AddEvent(e);
    }

    // Adds a new event on an animation, potentially with a float parameter
    public static void AddEvent(AnimationClip clip, float time, string callback, float parameter) {
        AnimationEvent e = new AnimationEvent();
        e.time = time;
        e.functionName = callback;
        e.floatParameter = parameter;
        clip.AddEvent(e);
    }

    // Adds a new event on an animation, potentially with a string parameter
    public static void AddEvent(AnimationClip clip, float time, string callback, string parameter) {
        AnimationEvent e = new AnimationEvent();
        e.time = time;
        e.functionName = callback;
        e.stringParameter = parameter;
        clip.AddEvent(e);
    }

    // Adds a new event on an animation
    public static void AddEvent(AnimationClip clip, float time, string callback) {
        AnimationEvent e = new AnimationEvent();
        e.time = time;
        e.functionName = callback;
        clip.AddEvent(e);
    }
}
