/*
 * Builds the pet home, wiring one ShopPanels and one Store on the scene UI to everything they
 * open. The onboarding layer repeats several menu buttons with the same actions, Food and Looks
 * also calling onboarding.next, and its copies are hidden at the end. Shop cells and KIPP packs
 * come from templates made by _cell, whose CellName renames each copy in Start after what it
 * holds. The food lambda closes over foodDrag before it is assigned, so the food drag must be
 * created before any tap can run it.
 */
using IAP;
using UI;
using UI.IAP;
using UI.PCC;
using UI.PCC.Emotions;
using UI.PCC.Food;
using UI.PCC.Looks;
using UI.PCC.Moves;
using UI.PCC.Shop;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace Host {
	/// <summary>
	/// The pet's home: its feelings, the pet (tap to tickle, a mouth to feed), the food to drag and the sponge, the shops and
	/// their detail panels, the wallet and KIPP store, the tutorial layer and the way out to the other scenes. The shops
	/// sit low on the left, away from the pet, so a drag only meets the pet where it ends.
	/// </summary>
	public static class PCCScene {
		public static void build() {
			GameObject ui = Ui.scene();
			SceneLoader loader = ui.GetComponent<SceneLoader>();
			ShopPanels panels = ui.AddComponent<ShopPanels>();
			Store store = ui.AddComponent<Store>();
			AdMob adMob = ui.AddComponent<AdMob>();
			// Stays null until the FoodDrag sprite is made below; the lambda reads the variable
			// when it runs, not when it is created.
			GameObject foodDrag = null;
			// The tutorial hides the dragged food once the pet is fed; opening the food shop brings it back.
			UnityAction food = () => foodDrag.SetActive(true);
			UnityAction dance = () => loader.LoadScene("DanceHero");
			UnityAction petwalk = () => loader.LoadScene("Petwalk");

			// The tutorial layer comes first: while it shows a button, that copy is the one a tap reaches.
			GameObject layer = Ui.obj("Onboarding", ui);
			Onboarding onboarding = layer.AddComponent<Onboarding>();
			onboarding.background = Ui.image("Background", layer);
			onboarding.message = Ui.panel("Message", layer);
			onboarding.messageText = Ui.text("Text", onboarding.message);
			onboarding.okButton = Ui.button("OK", onboarding.message, "OK", onboarding.next);
			onboarding.highlighter = Ui.image("Highlighter", layer);
			onboarding.foodButton = Ui.button("Food", layer, "FOOD", panels.openFood, food, onboarding.next);
			onboarding.looksButton = Ui.button("Looks", layer, "LOOKS", panels.openLooks, onboarding.next);
			// Unlike Food and Looks, the GoIncredible, DanceHero and Petwalk copies do not call
			// onboarding.next.
			onboarding.incredibleButton = Ui.button("GoIncredible", layer, "GO INCREDIBLE", panels.toggleIncredible);
			onboarding.danceButton = Ui.button("DanceHero", layer, "DANCE HERO", adMob.showInterstitial, dance);
			onboarding.petwalkButton = Ui.button("Petwalk", layer, "PETWALK", petwalk);
			onboarding.uI = ui;

			EmotionsView emotions = Ui.obj("Emotions", ui, -6f, 6f).AddComponent<EmotionsView>();
			emotions.moodIconImage = Ui.image("MoodIcon", emotions.gameObject);
			emotions.moodTitleImage = Ui.image("MoodTitle", emotions.gameObject);
			emotions.happiness = _bar("Happiness", emotions.gameObject);
			emotions.hungriness = _bar("Hungriness", emotions.gameObject);
			emotions.cleanliness = _bar("Cleanliness", emotions.gameObject);
			emotions.sleepiness = _bar("Sleepiness", emotions.gameObject);

			GameObject balance = Ui.text("Balance", ui, "0");
			balance.AddComponent<Wallet>().sound = Ui.audio("WalletSound", ui);

			GameObject voice = Ui.audio("Voice", ui);
			GameObject pet = PetBuilder.pet("Pet", ui, 0f, 2f);
			pet.GetComponent<Animator>().triggerSeconds = 2f;
			pet.AddComponent<PetPoser>().effects = pet.transform.Find("Effects").gameObject;
			pet.AddComponent<PetTickle>().voice = voice;
			// The mouth is its own trigger object, given pet as parent and holding PetEat; PetEat
			// is pointed at the food once foodDrag exists.
			GameObject mouth = Ui.obj("Mouth", pet);
			mouth.AddComponent<BoxCollider2D>().isTrigger = true;
			PetEat eat = mouth.AddComponent<PetEat>();
			eat.pet = pet;
			eat.uI = ui;
			eat.voice = voice;
			onboarding.pet = pet;

			foodDrag = Ui.sprite("FoodDrag", ui);
			// Tagged Food and given a trigger collider, like the mouth; Food also gets the
			// onboarding layer, as the sponge does.
			foodDrag.tag = "Food";
			foodDrag.AddComponent<BoxCollider2D>().isTrigger = true;
			foodDrag.AddComponent<Food>().onboarding = layer;
			eat.food = foodDrag;
			onboarding.foodDrag = foodDrag;

			GameObject sponge = Ui.sprite("Sponge", ui, 4f, -2f);
			sponge.AddComponent<BoxCollider2D>();
			Sponge scrub = sponge.AddComponent<Sponge>();
			scrub.pet = pet;
			scrub.onboarding = layer;
			onboarding.spongeDrag = sponge;
			// The sponge serves the tutorial as both spongeDrag and spongeButton.
			onboarding.spongeButton = sponge;

			GameObject menu = Ui.obj("Menu", ui, 0f, -6f);
			Ui.button("Food", menu, "FOOD", panels.openFood, food);
			Ui.button("Looks", menu, "LOOKS", panels.openLooks);
			Ui.button("Moves", menu, "MOVES", panels.openMoves);
			Ui.button("GoIncredible", menu, "GO INCREDIBLE", panels.toggleIncredible);
			Ui.button("Petwalk", menu, "PETWALK", petwalk);
			Ui.button("DanceHero", menu, "DANCE HERO", adMob.showInterstitial, dance);
			Ui.button("Pets", menu, "PETS", () => loader.LoadScene("PetSelect"));
			Ui.button("Wallet", menu, "KIPP STORE", store.showPurchase);
			Ui.button("Send", menu, "SEND", store.showSendKippsHome).AddComponent<SendButton>();

			// One template serves all three shops; priceText is the cell itself, made by _cell.
			GameObject item = _cell("Item", typeof(ShopItemView));
			ShopItemView view = item.GetComponent<ShopItemView>();
			view.icon = Ui.image("Icon", item);
			view.priceText = item;
			view.nameText = Ui.text("Name", item);
			view.tick = Ui.text("Tick", item, "✓");
			Engine.MakePrefab(item);
			// Onboarding is given the food and looks panels, not moves.
			onboarding.foodPanel = panels.foodPanel = _shop("FoodPanel", ui, item, panels);
			onboarding.looksPanel = panels.looksPanel = _shop("LooksPanel", ui, item, panels);
			panels.movesPanel = _shop("MovesPanel", ui, item, panels);

			LooksDetail looks = Ui.panel("LooksDetail", ui).AddComponent<LooksDetail>();
			looks.instructions = Ui.text("Instructions", looks.gameObject);
			looks.mainColorPicker = _picker("MainColour", looks.gameObject, true);
			looks.altColorPicker = _picker("AltColour", looks.gameObject, false);
			// Buying a look also calls onboarding.next; the moves OK button does not.
			Ui.button("OK", looks.gameObject, "BUY NOW", looks.ok, onboarding.next);
			Ui.button("Cancel", looks.gameObject, "CANCEL", looks.cancel);
			onboarding.looksDetail = panels.looksDetail = looks.gameObject;

			MovesDetail moves = Ui.panel("MovesDetail", ui).AddComponent<MovesDetail>();
			moves.moveIcon = Ui.image("MoveIcon", moves.gameObject);
			Ui.button("OK", moves.gameObject, "BUY NOW", moves.ok);
			Ui.button("Cancel", moves.gameObject, "CANCEL", moves.cancel);
			panels.movesDetail = moves.gameObject;

			_iap(ui, store, menu);

			looks.gameObject.SetActive(false);
			moves.gameObject.SetActive(false);
			onboarding.highlighter.SetActive(false);
			// With all copies off, the shared names resolve to the Menu buttons.
			foreach (GameObject copy in new[] { onboarding.foodButton, onboarding.looksButton, onboarding.incredibleButton, onboarding.danceButton, onboarding.petwalkButton }) {
				copy.SetActive(false);
			}
		}

		/// <summary>
		/// The KIPP store: the packs to buy (smallest first), sending KIPPs home with a slider, the sending cover and the error.
		/// </summary>
		private static void _iap(GameObject ui, Store store, GameObject menu) {
			store.iap = Ui.panel("IAP", ui);
			store.purchase = Ui.panel("Purchase", store.iap);
			PackagesView packs = store.purchase.AddComponent<PackagesView>();
			GameObject scroll = Ui.panel("Scroll", store.purchase);
			scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 320f);
			packs.grid = Ui.panel("Grid", scroll);
			packs.objectsToDisable = new[] { menu };
			Ui.button("SendHome", store.purchase, "SEND KIPPS HOME", store.showSendKippsHome);

			GameObject pack = _cell("Pack", typeof(PackageView));
			PackageView package = pack.GetComponent<PackageView>();
			package.kipps = pack;
			package.image = Ui.image("Image", pack);
			package.buy = Ui.button("Buy", pack, "");
			packs.itemPrefab = Engine.MakePrefab(pack);

			store.sendKippsHome = Ui.panel("SendKippsHome", store.iap);
			store.kippsText = Ui.text("Amount", store.sendKippsHome, "0");
			Slider slider = Ui.obj("SendSlider", store.sendKippsHome).AddComponent<Slider>();
			// Starts at half; the listener drops the new value and calls kippSliderChanged, so
			// slide commands reach the store too.
			slider.value = 0.5f;
			slider.onValueChanged.AddListener(value => store.kippSliderChanged());
			store.kippsSlider = slider.gameObject;
			// SendKippsButton shares the Amount text with the store.
			Ui.button("SendKipps", store.sendKippsHome, "SEND", store.sendKipps).AddComponent<SendKippsButton>().kippsText = store.kippsText;
			store.version = Ui.text("Version", store.sendKippsHome);
			store.loading = Ui.text("Loading", store.iap, "Sending...");
			store.error = Ui.panel("Error", store.iap);
			Ui.text("Text", store.error);
			Ui.button("Close", store.iap, "CLOSE", store.hideIAP);

			// Purchase is left active, so it is what shows inside the store when IAP is turned on.
			store.sendKippsHome.SetActive(false);
			store.loading.SetActive(false);
			store.error.SetActive(false);
			store.iap.SetActive(false);
		}

		private static GameObject _bar(string name, GameObject parent) {
			// One object holds both the Slider and the EmotionView that points back at it, so show
			// prints it as a bar with its value.
			GameObject bar = Ui.obj(name, parent);
			bar.AddComponent<Slider>();
			bar.AddComponent<EmotionView>().emotionSlider = bar;
			return bar;
		}

		private static GameObject _cell(string name, System.Type viewType) {
			// Made with null where the other calls pass a parent; viewType must be a component
			// type, and CellName expects a ShopItemView or PackageView on the same object.
			GameObject cell = Ui.text(name, null);
			cell.AddComponent(viewType);
			cell.AddComponent<CellName>();
			return cell;
		}

		private static GameObject _shop(string name, GameObject ui, GameObject item, ShopPanels panels) {
			GameObject panel = Ui.panel(name, ui);
			panel.transform.position = new Vector3(-6f, -3f, 0f);
			// ShopView receives only the item template; the Scroll and Grid panels are not stored.
			Ui.panel("Grid", Ui.panel("Scroll", panel));
			panel.AddComponent<ShopView>().itemPrefab = item;
			Ui.button("Close", panel, "X", panels.closeAll);
			panel.SetActive(false);
			return panel;
		}

		private static GameObject _picker(string name, GameObject parent, bool main) {
			GameObject picker = Ui.obj(name, parent);
			Tinter tinter = picker.AddComponent<Tinter>();
			tinter.main = main;
			// Each picker gets its own new Material.
			tinter.material = new Material();
			// The Text gives show a line naming which colour the picker sets; colour commands
			// target MainColour or AltColour.
			picker.AddComponent<Text>().text = main ? "Main colour" : "Alt colour";
			return picker;
		}

		/// <summary>
		/// Names a shop cell or KIPP pack after what it holds, so a person can point at it as they would by sight.
		/// </summary>
		private class CellName : MonoBehaviour {
			/// <summary>
			/// Runs in Start, so a copy keeps whatever name it was made with until then; a shop
			/// item with a null itemId is named Strip, others take their capitalised id, and a pack
			/// becomes Pack plus its currency amount, e.g. Pack500.
			/// </summary>
			private void Start() {
				ShopItemView view = GetComponent<ShopItemView>();
				if (view != null) {
					name = view.item.itemId == null ? "Strip" : StringUtils.Capitalize(view.item.itemId);
				} else {
					// Without a ShopItemView this assumes a PackageView; on any other object
					// GetComponent returns null and this throws.
					name = "Pack" + GetComponent<PackageView>().pack.CurrencyAmount;
				}
			}
		}
	}
}
