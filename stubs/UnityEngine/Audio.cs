// Engine stand-in (UnityEngine): AudioClip, AudioSource, AudioListener (playback timing only, no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		int m_Samples, m_Frequency = 44100;
		AudioClip() { }
		public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
	}

	public sealed class AudioListener : Behaviour {
		static float s_Volume = 1;
		static AudioListener() { Engine.Resetting += () => s_Volume = 1; }
		public static float volume { get => s_Volume; set => s_Volume = value; }
	}

	public sealed class AudioSource : Behaviour {
		AudioClip m_Clip;
		float m_Volume = 1, m_Pitch = 1;
		bool m_Loop, m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing, m_Paused, m_TimeSet, m_Touched, m_Awake;
		[NonSerialized] float m_Time;
		[NonSerialized] List<float> m_OneShots = new List<float>();

		// Assigning another clip stops the clip that was playing (one-shots go on).
		public AudioClip clip { get => m_Clip; set { if (!ReferenceEquals(value, m_Clip)) { m_Playing = false; m_Time = 0; } m_Clip = value; } }
		public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
		public float pitch { get => m_Pitch; set => m_Pitch = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public float time { get => m_Time; set { m_Time = Math.Clamp(value, 0f, m_Clip != null ? m_Clip.length : 0f); m_TimeSet = true; } }
		public bool isPlaying => !m_Paused && (m_Playing || m_OneShots.Count > 0);

		// Play resumes a paused source, restarts a playing one, and otherwise starts at time (0 unless set).
		public void Play() {
			m_Touched = true;
			if (m_Paused) { m_Paused = false; if (m_Playing) return; }
			if (m_Clip == null) return;
			if (m_Playing && !m_TimeSet) m_Time = 0;
			m_Playing = true; m_TimeSet = false;
		}
		public void Stop() { m_Touched = true; m_Playing = m_Paused = false; m_Time = 0; m_OneShots.Clear(); }
		public void Pause() { m_Touched = true; if (isPlaying) m_Paused = true; }
		/// <summary>
		/// volumeScale is ignored and a one-shot only counts down its clip's length, while Unity
		/// scales that one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { m_Touched = true; if (clip != null && clip.length > 0) m_OneShots.Add(clip.length); }

		internal static void UpdateAll(float unscaledDeltaTime) {
			foreach (var s in Engine.Active<AudioSource>().ToArray())
				if (s.enabled) s.Tick(unscaledDeltaTime);
		}

		void Tick(float dt) {
			if (!m_Awake) { m_Awake = true; if (m_PlayOnAwake && !m_Touched && m_Clip != null) Play(); }
			if (m_Paused) return;
			float p = Math.Abs(m_Pitch);
			if (m_Playing) {
				float len = m_Clip != null ? m_Clip.length : 0;
				m_Time += dt * p;
				if (m_Time >= len) {
					if (m_Loop && len > 0) m_Time %= len;
					else { m_Playing = false; m_Time = 0; }
				}
			}
			for (int i = m_OneShots.Count - 1; i >= 0; i--)
				if ((m_OneShots[i] -= dt * p) <= 0) m_OneShots.RemoveAt(i);
		}
	}
}
