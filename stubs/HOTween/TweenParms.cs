// Stand-in for HOTween (Holoville.HOTween V1): the settings of a Tweener, built by chained calls.
using System.Collections.Generic;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween {
	public class TweenParms {
		internal readonly List<PlugProperty> props = new List<PlugProperty>();
		internal EaseType easeType = EaseType.Linear;
		internal float delay;
		internal TweenDelegate.TweenCallbackWParms onComplete;
		internal object[] onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal) {
			return Prop(p_propName, p_endVal, false);
		}

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative) {
			props.Add(new PlugProperty(p_propName, p_endVal, p_isRelative));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) {
			easeType = p_easeType;
			return this;
		}

		public TweenParms Delay(float p_delay) {
			delay = p_delay;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) {
			onComplete = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}
}
