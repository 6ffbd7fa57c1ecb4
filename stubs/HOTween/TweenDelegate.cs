// Stand-in for HOTween (Holoville.HOTween V1): the callback types.
namespace Holoville.HOTween {
	public class TweenDelegate {
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}
