// Stand-in for HOTween (Holoville.HOTween V1): what Tweener and Sequence share.
namespace Holoville.HOTween {
	public abstract class ABSTweenComponent : IHOTweenComponent {
		internal bool isNested;
		internal bool isKilled;
		internal bool complete;

		// Starts or resumes it. A finished or killed one stays as it is; one inside a Sequence plays only with it.
		public void Play() {
			if (isKilled || complete) {
				return;
			}
			if (!isNested) {
				HOTween.AddTween(this);
			}
		}

		public void Kill() {
			isKilled = true;
			HOTween.RemoveTween(this);
		}

		// Length in seconds of one pass, delays included.
		internal abstract float Duration { get; }

		// Moves it on by p_time seconds; once it completes, returns the part of p_time it did not use.
		internal abstract float Advance(float p_time);

		// Back to its beginning for another loop, keeping the start values it read.
		internal abstract void Rewind();
	}
}
