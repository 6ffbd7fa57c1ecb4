// Stand-in for HOTween (Holoville.HOTween V1): tweens played one after another.
using System.Collections.Generic;

namespace Holoville.HOTween {
	public class Sequence : ABSTweenComponent {
		readonly List<ABSTweenComponent> items = new List<ABSTweenComponent>();
		readonly TweenDelegate.TweenCallbackWParms onComplete;
		readonly object[] onCompleteParms;
		int index;
		int completedLoops;
		bool started;

		// How many times it plays; -1 is forever.
		public int loops = 1;

		public Sequence() {
		}

		public Sequence(SequenceParms p_parms) {
			onComplete = p_parms.onComplete;
			onCompleteParms = p_parms.onCompleteParms;
		}

		public bool isComplete {
			get { return complete; }
		}

		public bool hasStarted {
			get { return started; }
		}

		// Adds a tween after the ones already there; it no longer plays by itself. Returns the sequence's length.
		public float Append(IHOTweenComponent p_twMember) {
			ABSTweenComponent member = (ABSTweenComponent)p_twMember;
			member.isNested = true;
			HOTween.RemoveTween(member);
			items.Add(member);
			return Duration;
		}

		internal override float Duration {
			get {
				float total = 0f;
				foreach (ABSTweenComponent item in items) {
					total += item.Duration;
				}
				return total;
			}
		}

		internal override float Advance(float p_time) {
			started = true;
			bool rewound = false;
			while (!isKilled) {
				if (index == items.Count) {
					completedLoops++;
					if (loops < 0 || completedLoops < loops) {
						RewindItems();
						// At most one new pass a frame, so a sequence that takes no time cannot spin.
						if (p_time <= 0f || rewound) {
							return 0f;
						}
						rewound = true;
						continue;
					}
					complete = true;
					if (onComplete != null) {
						onComplete(new TweenEvent(onCompleteParms));
					}
					return p_time;
				}

				ABSTweenComponent item = items[index];
				if (item.isKilled) {
					index++;
					continue;
				}
				p_time = item.Advance(p_time);
				if (item.isKilled) {
					// Its target was destroyed: the whole sequence stops.
					Kill();
					return 0f;
				}
				if (!item.complete) {
					return 0f;
				}
				index++;
			}
			return 0f;
		}

		internal override void Rewind() {
			RewindItems();
			completedLoops = 0;
			complete = false;
		}

		void RewindItems() {
			foreach (ABSTweenComponent item in items) {
				item.Rewind();
			}
			index = 0;
		}
	}
}
