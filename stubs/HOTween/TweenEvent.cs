// Stand-in for HOTween (Holoville.HOTween V1): the data handed to an OnComplete callback.
namespace Holoville.HOTween {
	public class TweenEvent {
		readonly object[] _parms;

		internal TweenEvent(object[] parms) {
			_parms = parms;
		}

		// Exactly the objects given to OnComplete, in order.
		public object[] parms {
			get { return _parms; }
		}
	}
}
