// Stand-in for HOTween (Holoville.HOTween V1): the settings of a Sequence.
namespace Holoville.HOTween {
	public class SequenceParms {
		internal TweenDelegate.TweenCallbackWParms onComplete;
		internal object[] onCompleteParms;

		public SequenceParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) {
			onComplete = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}
}
