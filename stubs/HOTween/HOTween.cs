// Stand-in for HOTween (Holoville.HOTween V1): a small tween engine driven by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween {
	public static class HOTween {
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		static HOTween() {
			EngineHost.FrameUpdate += Update;
		}

		// A new Tweener plays by itself, unless it is paused or appended to a Sequence.
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) {
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			AddTween(tweener);
			return tweener;
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal) {
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		internal static void AddTween(ABSTweenComponent p_tween) {
			if (!tweens.Contains(p_tween)) {
				tweens.Add(p_tween);
			}
		}

		internal static void RemoveTween(ABSTweenComponent p_tween) {
			tweens.Remove(p_tween);
		}

		static void Update() {
			float deltaTime = Time.deltaTime;
			// Callbacks may add, kill or pause tweens: those added now start on the next frame.
			foreach (ABSTweenComponent tween in tweens.ToArray()) {
				if (!tweens.Contains(tween)) {
					continue;
				}
				try {
					tween.Advance(deltaTime);
				} catch (Exception e) {
					// As Unity does with a script's exception: logged, and the rest go on. The tween ends there.
					Debug.LogException(e);
					tween.isKilled = true;
				}
				if (tween.complete || tween.isKilled) {
					tweens.Remove(tween);
				}
			}
		}
	}
}
