// Stand-in for UnityEngine (Unity 4): audio that plays silently in engine time.
using System;

namespace UnityEngine {

	public enum AudioRolloffMode {
		Logarithmic = 0,
		Linear = 1
	}

	// A silent clip: a name, a length and no samples.
	public sealed class AudioClip : Object {
		private readonly float m_Length;
		private readonly int m_Frequency;

		internal AudioClip(string name, float length, int frequency) {
			this.name = name;
			m_Length = length;
			m_Frequency = frequency;
		}

		public float length { get { return m_Length; } }
		public int frequency { get { return m_Frequency; } }
		public int samples { get { return (int)(m_Length * m_Frequency); } }
	}

	// Playing lasts clip.length / pitch of engine time, or until stopped; a looping source plays until stopped.
	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float pan;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;
		public float spread;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;

		[NonSerialized] private bool m_Playing;
		[NonSerialized] private double m_StartTime;
		[NonSerialized] private float m_StartOffset;
		[NonSerialized] private float m_Time;

		// Kept between 0 and 1.
		public float volume {
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch {
			get { return m_Pitch; }
			set {
				if (m_Playing && EngineState.time > m_StartTime) {
					m_StartOffset = Elapsed();
					m_StartTime = EngineState.time;
				}
				m_Pitch = value;
			}
		}

		// Clip seconds played since Play, unwrapped.
		private float Elapsed() {
			double since = Math.Max(0.0, EngineState.time - m_StartTime);
			return m_StartOffset + (float)(since * m_Pitch);
		}

		// A finished one-shot counts as stopped.
		private void Refresh() {
			if (!m_Playing) return;
			if (clip == null || (!loop && Elapsed() >= clip.length && EngineState.time >= m_StartTime)) {
				m_Playing = false;
				m_Time = 0f;
			}
		}

		public bool isPlaying {
			get {
				Refresh();
				return m_Playing;
			}
		}

		public float time {
			get {
				Refresh();
				if (!m_Playing) return m_Time;
				float t = Elapsed();
				if (loop && clip.length > 0f) t %= clip.length;
				return t;
			}
			set {
				m_Time = value;
				if (m_Playing) {
					m_StartOffset = value;
					if (m_StartTime < EngineState.time) m_StartTime = EngineState.time;
				}
			}
		}

		public int timeSamples {
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set {
				if (clip != null) time = (float)value / clip.frequency;
			}
		}

		public void Play() {
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay) {
			if (clip == null) return;
			Refresh();
			if (m_Playing) m_Time = 0f;
			m_Playing = true;
			m_StartTime = EngineState.time + delay;
			m_StartOffset = m_Time;
		}

		public void Stop() {
			m_Playing = false;
			m_Time = 0f;
		}

		internal override void EngineEnable() {
			if (playOnAwake && clip != null) Play();
		}

		internal override void EngineDisable() {
			Stop();
		}
	}
}
