// Stand-in for HOTween (Holoville.HOTween V1): the ease curves the game uses.
namespace Holoville.HOTween {
	public enum EaseType {
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine
	}
}
