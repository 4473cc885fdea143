/*
 * Scripted tutorial that walks through OnboardingState in order, with messages and messageHeights
 * indexed by state, twelve entries for the twelve states before Complete. Update reacts once per
 * state change: it calls the base update, then sets up that step, for example by highlighting a
 * button, showing panels or buying the tee. doNext waits after the Feed step, hides the food and
 * looks buttons, then calls completeNext. done records that the user has seen onboarding. The
 * okActive, lightBackground and right flags are chosen per state.
 */
using UnityEngine;
using System.Collections;
using UI.PCC.Shop;
using Model;
using UI.PCC.Looks;
using Soomla.Store;
using Utils;

namespace UI.PCC {
	public class Onboarding : BaseOnboarding {

	public GameObject foodDrag;
	public GameObject spongeDrag;
	public GameObject pet;
	public GameObject foodButton;
	public GameObject spongeButton;
	public GameObject foodPanel;
	public GameObject looksButton;
	public GameObject looksPanel;
	public GameObject looksDetail;
	public GameObject incredibleButton;
	public GameObject petwalkButton;
	public GameObject danceButton;
	public GameObject uI;

	/// <summary>
	/// The order matters, because each value's integer is its index into the message arrays and is
	/// compared with state.
	/// </summary>
	private enum OnboardingState {
		Welcome,
		Clean,
		Cleaned,
		OpenFood,
		Feed,
		Fed,
		OpenLooks,
		SelectLook,
		SelectColour,
		Incredible,
		Dance,
		Petwalk,
		Complete
	};
	/// <summary>
	/// Seconds that doNext waits before leaving the Feed state.
	/// </summary>
	private const float FEED_PAUSE = 2.0f;
	
	private const string WELCOME = "Welcome to Incredipets!\n\nYour pet is looking a bit dirty after the journey...\nBath time!";
	private const string CLEAN = "Drag the sponge over the pet to wash them.";
	private const string CLEANED = "Great! Now they are sparkling clean AND you won some KIPPs.\n\nTime for some food...";
	private const string OPEN_FOOD = "Click on the shopping basket...";
	private const string FEED = "Drag some food to your pets mouth...";
	private const string FED = "Ah that's better! Now to get dressed.";
	private const string OPEN_LOOKS = "Click on the coat hanger...";
	private const string SELECT_LOOK = "Select the tee shirt.";
	private const string SELECT_COLOUR = "Now pick a funky colour and click 'BUY NOW' and it's yours!";
	private const string INCREDIBLE = "Click 'Go Incredible' to access your magic clothing and super powers...";
	private const string DANCE = "Become a Dance Hero with this mini-game!";
	private const string PETWALK = "One more thing! When you've got yourself a great outfit, why not enter a Petwalk fashion show!\n\nHave fun!";

	protected override int finalState() {
		return (int) OnboardingState.Complete;
	}

	/// <summary>
	/// Store item id bought at the Incredible step.
	/// </summary>
	private const string TEE_SHIRT = "tee";
	
	void Start() {
		
		messages = new string[] { WELCOME, CLEAN, CLEANED, OPEN_FOOD, FEED, FED, OPEN_LOOKS, SELECT_LOOK, SELECT_COLOUR, INCREDIBLE, DANCE, PETWALK };
		messageHeights = new float[] { 500f, 250f, 500f, 250f, 250f, 300f, 200f, 200f, 300f, 500f, 300f, 500f };

		// Start of game setup
		state = 0;
		// Starting lastState at Complete makes it differ from state 0, so the first Update runs
		// the Welcome pass.
		lastState = (int) OnboardingState.Complete;
		
		ShopView foodShop = foodPanel.GetComponent("ShopView") as ShopView;
		foodShop.load("food", ItemType.Normal);
		
		ShopView looksShop = looksPanel.GetComponent("ShopView") as ShopView;
		looksShop.onboarding = gameObject;
		looksShop.load("looks", ItemType.Normal);

		start();
	}
	
	void Update() {
		
		// Setup runs once per change of state, not every frame.
		if (state != lastState) {
			
			update();

			switch ((OnboardingState) state) {
			case OnboardingState.Clean:
				highlight(spongeButton);
				break;
			case OnboardingState.Cleaned:
				unhighlight();
				// The pet's collider stays off from Cleaned until the Petwalk step turns it back
				// on.
				pet.GetComponent<BoxCollider2D>().enabled = false;
				break;
			case OnboardingState.OpenFood:
				foodButton.SetActive(true);
				highlight(foodButton);
				break;
			case OnboardingState.Feed:
				unhighlight();
				foodPanel.SetActive(true);
				foodDrag.SetActive(true);
				// During Feed the drag sprite draws on the Overlay sorting layer; the Fed step
				// puts it back on UI.
				foodDrag.GetComponent<SpriteRenderer>().sortingLayerName = "Overlay";
				break;
			case OnboardingState.Fed:
				foodDrag.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
				foodPanel.SetActive(false);
				foodDrag.SetActive(false);
				break;
			case OnboardingState.OpenLooks:
				looksButton.SetActive(true);
				highlight(looksButton);
				break;
			case OnboardingState.SelectLook:
				unhighlight();
				looksPanel.SetActive(true);
				break;
			case OnboardingState.SelectColour:
				// Reaches the tee's item view by a fixed child path (first child, then its first
				// child, then that one's second child), so changing the looks panel hierarchy
				// breaks this step; pointerClick stands in for the user's tap.
				ShopItemView pickBaseItemView = looksPanel.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.GetComponent("ShopItemView") as ShopItemView;
				pickBaseItemView.pointerClick();
				ShopPanels shopPanels = uI.GetComponent("ShopPanels") as ShopPanels;
				shopPanels.closeAll();
				looksPanel.SetActive(false);
				looksDetail.SetActive(true);
				LooksDetail details = looksDetail.GetComponent("LooksDetail") as LooksDetail;
				details.update();
				break;
			case OnboardingState.Incredible:
				// buy t-shirt and bring up incredible button
				StoreInventory.BuyItem(TEE_SHIRT);
				
				looksDetail.SetActive(false);
				incredibleButton.SetActive(true);
				highlight(incredibleButton);
				break;
			case OnboardingState.Dance:
				incredibleButton.SetActive(false);
				danceButton.SetActive(true);
				highlight(danceButton);
				break;
			case OnboardingState.Petwalk:
				danceButton.SetActive(false);
				petwalkButton.SetActive(true);
				highlight(petwalkButton);
				pet.GetComponent<BoxCollider2D>().enabled = true;
				break;
			}
			
			lastState = state;
		}
	}
		
		
		/// <summary>
		/// The sponge works only during the Clean step.
		/// </summary>
		public bool spongeActive {
			get {
				return state == (int) OnboardingState.Clean;
			}
		}
		
		protected override System.Collections.IEnumerator doNext() {
			if (state == (int) OnboardingState.Feed) {
				yield return new WaitForSeconds(FEED_PAUSE);
			}
			// Both buttons are hidden on every advance; the OpenFood and OpenLooks steps turn
			// their button back on in Update.
			foodButton.SetActive(false);
			looksButton.SetActive(false);
			completeNext();
		}
		
		protected override void done() {
			Singleton<User>.Instance.hasSeenOnboarding = true;
		}
		
		/// <summary>
		/// The six states listed show OK; the other six before Complete are exactly those that
		/// lightBackground lists.
		/// </summary>
		protected override bool okActive {
			get {
				return (state == (int) OnboardingState.Welcome || state == (int) OnboardingState.Cleaned || state == (int) OnboardingState.Fed || state == (int) OnboardingState.Incredible || state == (int) OnboardingState.Dance || state == (int) OnboardingState.Petwalk);
			}
		}
		
		protected override bool lightBackground {
			get {
				return (state == (int) OnboardingState.Clean || state == (int) OnboardingState.OpenFood || state == (int) OnboardingState.Feed || state == (int) OnboardingState.OpenLooks || state == (int) OnboardingState.SelectLook || state == (int) OnboardingState.SelectColour);
			}
		}
		
		protected override bool right {
			get {
				return (state == (int) OnboardingState.Welcome || state == (int) OnboardingState.Clean || state == (int) OnboardingState.Cleaned || state == (int) OnboardingState.Fed || state == (int) OnboardingState.Incredible || state == (int) OnboardingState.Dance);
			}
		}
	}
}
