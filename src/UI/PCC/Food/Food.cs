/*
 * A draggable food item built on DragReturn. Eating it feeds the pet through the user model,
 * records the purchase and advances onboarding when that panel is shown. The fire methods let UI
 * events drive the inherited drag handlers, growing the item on press and shrinking it on release.
 */
using UnityEngine;

namespace UI.PCC.Food {
	public class Food : DragReturn {
		private const float GROW_SCALE = 1.3f;

		public Model.Shops.FoodItem foodItem;

		public GameObject onboarding;

		public void eat() {
			Model.User.Instance.eat(foodItem);
			foodItem.buy();

			if (onboarding.activeSelf) {
				Onboarding onboardingView = onboarding.GetComponent("Onboarding") as Onboarding;
				onboardingView.next();
			}
		}

		protected override void complete() {
			// When a drag completes, the sprite is cleared and the item is moved back to the
			// origin.
			gameObject.GetComponent<SpriteRenderer>().sprite = null;
			transform.position = new Vector3(0f, 0f, 0f);
		}

		public void fireMouseDown() {
			grow(GROW_SCALE);
			onMouseDown();
		}

		public void fireMouseDrag() {
			onMouseDrag();
		}

		public void fireMouseUp() {
			shrink();
			onMouseUp();
		}
	}
}
