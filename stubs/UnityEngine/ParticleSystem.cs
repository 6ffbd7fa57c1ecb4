// Stand-in for UnityEngine (Unity 4): particle systems that count their particles in engine time (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		public bool loop = true;
		public bool playOnAwake = true;
		[SerializeField] private float m_Duration = 5f;

		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private double m_PlayStart;
		[NonSerialized] private double m_LastUpdate;
		[NonSerialized] private double m_EmitCarry;
		[NonSerialized] private readonly List<double> m_Deaths = new List<double>();

		public bool isPlaying {
			get {
				Advance();
				return m_Playing && (loop || EngineState.time < m_PlayStart + m_Duration || m_Deaths.Count > 0);
			}
		}

		public int particleCount {
			get {
				Advance();
				return m_Deaths.Count;
			}
		}

		private IEnumerable<ParticleSystem> Systems(bool withChildren) {
			if (!withChildren) return new ParticleSystem[] { this };
			return GetComponentsInChildren<ParticleSystem>(true);
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren) {
			foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf();
		}

		private void PlaySelf() {
			Advance();
			if (m_Playing && !m_Paused) return;
			m_Paused = false;
			m_Playing = true;
			m_PlayStart = EngineState.time;
			m_LastUpdate = EngineState.time;
		}

		public void Stop() { Stop(true); }

		// Stops emitting; the particles already out live on.
		public void Stop(bool withChildren) {
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ps.Advance();
				ps.m_Playing = false;
				ps.m_Paused = false;
			}
		}

		public void Emit(int count) {
			Advance();
			for (int i = 0; i < count; i++) m_Deaths.Add(EngineState.time + startLifetime);
		}

		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

		// Fast-forwards by t seconds and leaves the system paused there.
		public void Simulate(float t, bool withChildren, bool restart) {
			foreach (ParticleSystem ps in Systems(withChildren)) ps.SimulateSelf(t, restart);
		}

		private void SimulateSelf(float t, bool restart) {
			if (restart) m_Deaths.Clear();
			double now = EngineState.time;
			float emitting = loop ? t : Math.Min(t, m_Duration);
			int count = (int)(emitting * emissionRate);
			for (int k = 0; k < count; k++) {
				double age = t - k / emissionRate;
				if (age < startLifetime) m_Deaths.Add(now + startLifetime - age);
			}
			m_Playing = true;
			m_Paused = true;
			m_PlayStart = now - t;
			m_LastUpdate = now;
		}

		// Emits at emissionRate while playing and drops the particles whose lifetime is over.
		private void Advance() {
			double now = EngineState.time;
			if (m_Playing && !m_Paused) {
				double from = Math.Max(m_LastUpdate, m_PlayStart);
				double until = loop ? now : Math.Min(now, m_PlayStart + m_Duration);
				if (until > from) {
					m_EmitCarry += (until - from) * emissionRate;
					int n = (int)m_EmitCarry;
					m_EmitCarry -= n;
					for (int i = 0; i < n; i++) m_Deaths.Add(now + startLifetime);
				}
			}
			m_Deaths.RemoveAll(d => d <= now);
			if (!m_Paused) m_LastUpdate = now;
		}

		internal override void EngineEnable() {
			if (playOnAwake) PlaySelf();
		}

		internal override void EngineDisable() {
			m_Playing = false;
			m_Paused = false;
			m_Deaths.Clear();
		}
	}
}
