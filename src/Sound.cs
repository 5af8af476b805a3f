/*
 * Static audio helper built on the Singleton base. The mute and volume properties sit on top of
 * AudioListener.volume, holding the unmuted level aside while muted. The PlaySound overloads make
 * sure the target has an AudioSource, adding one when missing, then play a clip either as the
 * source's clip or as a one-shot; the Hashtable overload takes its options by key, and Hash builds
 * such tables from alternating keys and values. Music fades go to the first AudioPlayer found in
 * the scene.
 */
using UnityEngine;
using System.Collections;

public class Sound : Singleton<Sound> {

	private static bool isMuted = false;
	/// <summary>
	/// Holds the level to restore while muted and also takes volume changes made during mute.
	/// </summary>
	private static float oldVolume = 0;

	public static float volume {
		get {
			return isMuted ? oldVolume : AudioListener.volume;
		}
		set {
			// While muted a new volume is only remembered, so it is heard once mute is turned off.
			if (isMuted) oldVolume = value;
			else AudioListener.volume = value;
		}
	}

	public static bool mute {
		get { return isMuted; }
		set {
			// Setting the state it already has changes nothing, so the held volume is kept.
			if (value == isMuted) return;
			if (value) {
				// Order matters: isMuted is still false here, so the volume read is the live
				// listener level and setting volume to 0 reaches AudioListener; isMuted changes
				// only at the end.
				oldVolume = volume;
				volume = 0;
			} else {
				AudioListener.volume = oldVolume;
				oldVolume = 0;
			}
			isMuted = value;
		}
	}

	public static void PlaySound(GameObject target) {
		Play(GetAudio(target));
	}
	
	public static void PlaySound(GameObject target, AudioClip clip) {
		Play(GetAudio(target), clip, false);
	}

	public static void PlaySound(GameObject target, AudioClip clip, bool playOneShot) {
		Play(GetAudio(target), clip, playOneShot);
	}

	public static void PlaySound(GameObject target, AudioClip clip, float volume, bool playOneShot) {
		AudioSource audio = GetAudio(target);
		audio.volume = volume;
		Play(audio, clip, playOneShot);
	}
	
	public static void PlaySound(GameObject target, AudioClip clip, float volume, float pitch, bool playOneShot) {
		AudioSource audio = GetAudio(target);
		audio.pitch = pitch;
		audio.volume = volume;
		Play(audio, clip, playOneShot);
	}
	
	/// <summary>
	/// Expects "target" and "clip"; optional keys are skip, oneshot, volume, pitch, loop and time.
	/// Values are unboxed with direct casts, so volume must be a boxed float, not a double or int,
	/// or the cast throws.
	/// </summary>
	public static void PlaySound(Hashtable args) {
		AudioSource audio = GetAudio((GameObject)args["target"]);

		if (audio != null) {
			
			// skip only matters while the source is playing: true leaves the current sound alone,
			// false stops it and plays the new clip.
			if (args.ContainsKey("skip") && audio.isPlaying) {
				if ((bool)args["skip"]) return;
				else audio.Stop();
			}

			AudioClip clip = (AudioClip)args["clip"];
			if (args.ContainsKey("oneshot") && (bool)args["oneshot"]) {
				if (args.ContainsKey("volume")) {
					// When muted the one-shot plays at volume 0 rather than being skipped.
					audio.PlayOneShot(clip, mute ? 0f : (float)args["volume"]);
				} else {
					audio.PlayOneShot(clip, mute ? 0 : 1);
				}
			} else {
				audio.clip = clip;
				if (args.ContainsKey("volume")) audio.volume = (float)args["volume"];
				if (args.ContainsKey("pitch")) audio.pitch = (float)args["pitch"];
				if (args.ContainsKey("loop")) audio.loop = (bool)args["loop"];
				if (args.ContainsKey("time")) audio.time = (float)args["time"];
				audio.Play();
			}
		}
	}
	
	public static void StopSound(GameObject target) {
		if (target.audio != null && target.audio.isPlaying)
			target.audio.Stop();
	}

	public static Hashtable Hash(params object[] args) {
		// Counts whole key-value pairs; with five arguments it makes two pairs and drops the last
		// one. A repeated key makes Hashtable.Add throw.
		int hashSize = (args.Length-args.Length%2)/2;
		Hashtable hashTable = new Hashtable(hashSize);
		for (int i=0;i<hashSize;i++){
			hashTable.Add(args[i*2], args[i*2+1]);
		}
		return hashTable;
	}

	public static bool IsPlaying(GameObject target) {
		if (target.audio != null && target.audio.isPlaying)
			return true;
		return false;
	}

	public static float GetSoundLength(GameObject target) {
		if (target.audio != null && target.audio.isPlaying)
			return target.audio.clip.length;
		return 0;
	}

	public static void PlaySoundPitch(GameObject target, AudioClip clip, bool playOneShot, float pitch) {
		AudioSource audio = GetAudio(target);
		audio.pitch = pitch;
		Play(audio, clip, playOneShot);
	}
	
	private static void Play(AudioSource audio) {
		// Without a clip nothing is played.
		if (audio.clip != null)
			audio.Play();
	}
	
	private static void Play(AudioSource audio, AudioClip clip, bool playOneShot) {
		if (playOneShot) {
			audio.PlayOneShot(clip, mute ? 0 : 1);
		} else {
			audio.clip = clip;
			audio.Play();
		}
	}

	public static void FadeMusicOut() {
		AudioPlayer player = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));
		if (player != null) {
			player.FadeMusicOut();
		}
	}

	public static void FadeMusicIn() {
		AudioPlayer player = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));
		if (player != null) {
			player.FadeMusicIn();
		}
	}
	
	private static AudioSource GetAudio(GameObject target) {
		AudioSource audio = target.audio;
		if (audio == null) audio = target.AddComponent<AudioSource>();
		return audio;
	}
}

/// <summary>
/// Plain data holder for a clip with its playback time, loop flag and volume.
/// </summary>
public class AudioSourceInfo {
	public AudioClip clip;
	public float time;
	public bool loop;
	public float volume = 1;
}
