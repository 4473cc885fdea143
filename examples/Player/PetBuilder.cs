/*
 * Builds the pet object tree for the scenes that show a pet. pet makes the root and one view per
 * VIEWS entry through _view, which fills a PetSpriteLoader with body-part sprites and a LookView
 * with clothing holders from _single, _top and _bottom, each slot made by _item. The views must
 * exist before the root's components are wired, since PetView takes all five and PetExpression
 * borrows the front view's face sprites.
 */
using UnityEngine;
using UI;
using UI.PCC.Looks;
using Utils;
using Utils.Sprites;

namespace Host {
	/// <summary>
	/// The pet as the scenes hold it: a root with PetView, PetExpression, an Animator and a collider, and five view
	/// children (front, quarter, side, three, back), each drawing the body parts (PetSpriteLoader) and the clothes (LookView).
	/// </summary>
	public static class PetBuilder {
		/// <summary>
		/// Order matters: index 0 becomes front and starts active, index 4 becomes back, and each
		/// entry is passed on as the spriteView key.
		/// </summary>
		private static readonly string[] VIEWS = { "front", "quarter", "side", "three", "back" };

		public static GameObject pet(string name, GameObject parent, float x = 0f, float y = 0f) {
			GameObject root = Ui.obj(name, parent, x, y);
			GameObject[] views = new GameObject[VIEWS.Length];
			for (int i = 0; i < VIEWS.Length; i++) {
				views[i] = _view(VIEWS[i], root);
				// Only the front view starts active; find and show in Player skip the other four
				// because they check active state.
				views[i].SetActive(i == 0);
			}
			// DanceHeroScene and PCCScene both look this up with transform.Find("Effects") for
			// PetPoser, so renaming it makes their .gameObject call throw.
			Ui.obj("Effects", root);

			PetView petView = root.AddComponent<PetView>();
			petView.front = views[0];
			petView.quarter = views[1];
			petView.side = views[2];
			petView.three = views[3];
			petView.back = views[4];

			// PetExpression's eyes, mouth and Dirt all come from the front view only.
			PetSpriteLoader front = views[0].GetComponent<PetSpriteLoader>();
			PetExpression expression = root.AddComponent<PetExpression>();
			expression.leftEye = front.leftEye;
			expression.rightEye = front.rightEye;
			expression.mouth = front.mouth;
			expression.dirt = Ui.sprite("Dirt", views[0]);

			// Player's show prints an animator only when its state differs from defaultState, so a
			// pet in Pet Idle adds nothing.
			root.AddComponent<Animator>().defaultState = "Pet Idle";
			BoxCollider2D collider = root.AddComponent<BoxCollider2D>();
			collider.size = new Vector2(2f, 3f);
			collider.isTrigger = true;
			return root;
		}

		/// <summary>
		/// The leg and face sprites are given the Legs and Head objects as parent rather than go;
		/// PetSpriteLoader and LookView get the same view string.
		/// </summary>
		private static GameObject _view(string view, GameObject root) {
			GameObject go = Ui.obj(StringUtils.Capitalize(view), root);
			PetSpriteLoader loader = go.AddComponent<PetSpriteLoader>();
			loader.spriteView = view;
			loader.shadow = Ui.sprite("Shadow", go);
			loader.tail = Ui.sprite("Tail", go);
			loader.legs = Ui.obj("Legs", go);
			loader.leftUpperLeg = Ui.sprite("Left Upper Leg", loader.legs);
			loader.leftLowerLeg = Ui.sprite("Left Lower Leg", loader.legs);
			loader.leftFoot = Ui.sprite("Left Foot", loader.legs);
			loader.rightUpperLeg = Ui.sprite("Right Upper Leg", loader.legs);
			loader.rightLowerLeg = Ui.sprite("Right Lower Leg", loader.legs);
			loader.rightFoot = Ui.sprite("Right Foot", loader.legs);
			loader.body = Ui.sprite("Body", go);
			loader.leftUpperArm = Ui.sprite("Left Upper Arm", go);
			loader.leftLowerArm = Ui.sprite("Left Lower Arm", go);
			loader.leftHand = Ui.sprite("Left Hand", go);
			loader.rightUpperArm = Ui.sprite("Right Upper Arm", go);
			loader.rightLowerArm = Ui.sprite("Right Lower Arm", go);
			loader.rightHand = Ui.sprite("Right Hand", go);
			loader.head = Ui.sprite("Head", go);
			loader.leftEye = Ui.sprite("Left Eye", loader.head);
			loader.rightEye = Ui.sprite("Right Eye", loader.head);
			loader.mouth = Ui.sprite("Mouth", loader.head);

			LookView look = go.AddComponent<LookView>();
			look.spriteView = view;
			// Only the hat gets a head mask; the shoes carry Left and Right so the two can be told
			// apart.
			look.head = _single("Hat", go, Side.None, true);
			look.body = _top(go);
			look.legs = _bottom(go);
			look.leftFoot = _single("Left Shoe", go, Side.Left, false);
			look.rightFoot = _single("Right Shoe", go, Side.Right, false);
			return go;
		}

		private static GameObject _single(string name, GameObject parent, Side side, bool headMask) {
			GameObject holder = Ui.obj(name, parent);
			holder.AddComponent<SingleClothingView>().singleItem = _item("Item", holder, side, null);
			if (headMask) {
				Ui.obj("Head Mask", holder).AddComponent<SpriteMask>();
			}
			return holder;
		}

		private static GameObject _top(GameObject parent) {
			GameObject holder = Ui.obj("Top", parent);
			TopClothingView top = holder.AddComponent<TopClothingView>();
			// Left and right pieces of a kind share one component key and differ only by Side;
			// _bottom follows the same pattern with hips and leg keys.
			top.body = _item("Body", holder, Side.None, "body");
			top.leftSleeve = _item("Left Sleeve", holder, Side.Left, "upperarm");
			top.rightSleeve = _item("Right Sleeve", holder, Side.Right, "upperarm");
			top.leftLowerSleeve = _item("Left Lower Sleeve", holder, Side.Left, "lowerarm");
			top.rightLowerSleeve = _item("Right Lower Sleeve", holder, Side.Right, "lowerarm");
			return holder;
		}

		private static GameObject _bottom(GameObject parent) {
			GameObject holder = Ui.obj("Bottoms", parent);
			BottomClothingView bottom = holder.AddComponent<BottomClothingView>();
			bottom.hips = _item("Hips", holder, Side.None, "hips");
			bottom.leftUpperBottoms = _item("Left Upper Bottoms", holder, Side.Left, "upperleg");
			bottom.rightUpperBottoms = _item("Right Upper Bottoms", holder, Side.Right, "upperleg");
			bottom.leftLowerBottoms = _item("Left Lower Bottoms", holder, Side.Left, "lowerleg");
			bottom.rightLowerBottoms = _item("Right Lower Bottoms", holder, Side.Right, "lowerleg");
			return holder;
		}

		/// <summary>
		/// Every slot gets the same Main, None and Alt layers; component is null for the hat and
		/// shoes that come from _single.
		/// </summary>
		private static GameObject _item(string name, GameObject parent, Side side, string component) {
			GameObject go = Ui.obj(name, parent);
			ClothingItemView item = go.AddComponent<ClothingItemView>();
			item.mainLayer = Ui.sprite("Main", go);
			item.noneLayer = Ui.sprite("None", go);
			item.altLayer = Ui.sprite("Alt", go);
			item.side = side;
			item.component = component;
			return go;
		}
	}
}
