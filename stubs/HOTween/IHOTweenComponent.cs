// Stand-in for HOTween (Holoville.HOTween V1): what a Sequence can append.
namespace Holoville.HOTween {
	public interface IHOTweenComponent {
	}
}
