using UnityEngine;
using Model;

namespace UI.PCC {
	/// <summary>
	/// The sponge: each pass of a drag over the pet washes it once (it puffs up while it scrubs), and during the tutorial's
	/// Clean step the wash moves the tutorial on. It goes back to its place when let go.
	/// </summary>
	public class Sponge : DragReturn {
		private const float SCRUB_SCALE = 1.3f;

		public GameObject pet;
		public GameObject onboarding;

		private void OnTriggerEnter2D(Collider2D other) {
			if (dragging && other.gameObject == pet) {
				Singleton<User>.Instance.pet.emotions.clean();
				grow(SCRUB_SCALE);

				Onboarding tutorial = onboarding.GetComponent("Onboarding") as Onboarding;
				if (tutorial.spongeActive) {
					tutorial.next();
				}
			}
		}

		protected override void complete() {
			shrink();
		}
	}
}
