// Stand-in for HOTween (Holoville.HOTween V1): a tween of one target's fields or properties.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween {
	public class Tweener : ABSTweenComponent {
		readonly object target;
		readonly float duration;
		readonly float delay;
		readonly EaseType easeType;
		readonly List<PlugProperty> props = new List<PlugProperty>();
		readonly TweenDelegate.TweenCallbackWParms onComplete;
		readonly object[] onCompleteParms;
		float elapsed;
		bool propsStarted;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms) {
			target = p_target;
			duration = p_duration;
			delay = p_parms.delay;
			easeType = p_parms.easeType;
			onComplete = p_parms.onComplete;
			onCompleteParms = p_parms.onCompleteParms;
			foreach (PlugProperty prop in p_parms.props) {
				props.Add(prop.Bind(p_target));
			}
		}

		public void Pause() {
			HOTween.RemoveTween(this);
		}

		internal override float Duration {
			get { return delay + duration; }
		}

		internal override float Advance(float p_time) {
			// A destroyed target (Unity's null) ends the tween quietly.
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if ((object)unityTarget != null && unityTarget == null) {
				isKilled = true;
				return 0f;
			}

			elapsed += p_time;
			if (elapsed < delay) {
				return 0f;
			}
			if (!propsStarted) {
				propsStarted = true;
				foreach (PlugProperty prop in props) {
					prop.Startup();
				}
			}

			float t = duration > 0f ? (elapsed - delay) / duration : 1f;
			if (t < 1f) {
				Apply(Ease(easeType, t));
				return 0f;
			}

			Apply(1f);
			complete = true;
			if (onComplete != null) {
				onComplete(new TweenEvent(onCompleteParms));
			}
			return elapsed - delay - duration;
		}

		internal override void Rewind() {
			elapsed = 0f;
			complete = false;
		}

		void Apply(float p_fraction) {
			foreach (PlugProperty prop in props) {
				prop.Apply(p_fraction);
			}
		}

		static float Ease(EaseType p_easeType, float t) {
			switch (p_easeType) {
			case EaseType.EaseInSine:
				return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.EaseOutSine:
				return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.EaseInOutSine:
				return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			default:
				return t;
			}
		}
	}
}
