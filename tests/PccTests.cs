/*
 * Drives the pet-home scene through scripted taps, drags and waits, then checks the text dump from
 * "show" and the shared User, Emotions and StoreInventory state. Most tests start from _pcc, which
 * selects the first pet, sets the onboarding flag and starts Player before the first wait. The
 * wallet and send tests instead log in against Servers through _login. Prices are inferred from a
 * starting balance of 2,500: the tee takes it to 2,400, the sandwich to 2,380, and the apple plus
 * tee to 2,350.
 */
using System.Collections.Generic;
using Host;
using IAP;
using Model;
using Model.Shops;
using Network;
using Soomla.Store;
using UI;
using UnityEngine;
using Xunit;

namespace Tests {
	public class PccTests {
		/// <summary>
		/// Hue 0 at full saturation and value is pure red, so "colour MainColour 0 1 1" should
		/// leave exactly this tint.
		/// </summary>
		private static readonly Color RED = new Color(1f, 0f, 0f);

		/// <summary>
		/// A player who owns the Bear opens the game and lands in the pet's home.
		/// </summary>
		private static Game _pcc(bool tutorial = false) {
			// Everything after this reads and writes the User.Instance singleton, so the pet is
			// selected and the onboarding flag set before Player.start, and one second is waited
			// so the scene is ready before the test's first command.
			Game game = new Game(false);
			User.Instance.tempSelected = 0;
			User.Instance.addTempSelectedPet();
			// With tutorial true the flag stays false, so the onboarding steps run instead of the
			// plain home.
			User.Instance.hasSeenOnboarding = !tutorial;
			Player.start();
			game.run("wait 1");
			return game;
		}

		/// <summary>
		/// Registers and logs in on the server, then hands the returned avatarId and token to
		/// User.login. The last step reads API.Instance.response, so it must come straight after
		/// the server login.
		/// </summary>
		private static void _login(string username) {
			List<string> avatarName = new List<string> { "Red", "Happy", "Fox" };
			Game.play(runner => API.Instance.register("device", username, "secret1", "", "bear", avatarName, new List<string> { "Little", "Fluffy", "Bear" }));
			Game.play(runner => API.Instance.login("device", username, "secret1"));
			Game.play(runner => User.Instance.login(username, API.Instance.response["avatarId"], API.Instance.response["token"]));
		}

		/// <summary>
		/// Read on every use, so it follows the current pet across restarts.
		/// </summary>
		private static Emotions _emotions {
			get { return User.Instance.pet.emotions; }
		}

		[Fact]
		public void theBarsMoodFaceAndDirtFollowThePetAndStayOnARestartStraightAway() {
			using (Game game = _pcc()) {
				string shown = game.run("wait 1", "show");
				Assert.Contains("Happiness [bar 0.30]", shown);
				Assert.Contains("Hungriness [bar 0.25]", shown);
				Assert.Contains("Cleanliness [bar 0.20]", shown);
				Assert.Contains("Sleepiness [bar 0.50]", shown);
				Assert.Equal(Utils.Moods.STINKY, _emotions.mood);
				Assert.Equal(Expression.Sad, Player.find("Pet").GetComponent<PetExpression>().expression);
				Assert.NotNull(Player.find("Dirt"));

				// Restarting and checking straight away confirms the bars and mood come back from
				// storage rather than being rebuilt from fresh defaults.
				game.restart();
				shown = game.run("wait 2", "show");
				Assert.Contains("Happiness [bar 0.30]", shown);
				Assert.Contains("Cleanliness [bar 0.20]", shown);
				Assert.Equal(Utils.Moods.STINKY, _emotions.mood);
			}
		}

		[Fact]
		public void foodDraggedToTheMouthIsEatenAndPaidAndTooDearFoodOpensTheStore() {
			using (Game game = _pcc()) {
				string shown = game.run("tap Food", "show");
				Assert.Contains("Apple \"50\"", shown);
				Assert.Contains("Banquet \"3,000\"", shown);

				// The sandwich raises hungriness from 0.25 to 0.45 and costs 120, taking the
				// balance from 2,500 to 2,380. The food list closes, so Apple no longer shows.
				shown = game.run("press Sandwich", "drag Sandwich to Mouth", "wait 0.3", "show");
				Assert.Contains("Pet (Eat)", shown);
				Assert.Contains("Balance \"2,380\"", shown);
				Assert.DoesNotContain("Apple", shown);
				Assert.Equal(0.45f, _emotions.hungriness, 3);

				// The banquet costs 3,000, more than the 2,380 left, so the store's SendHome
				// button appears and neither the balance nor hungriness changes.
				shown = game.run("tap Food", "press Banquet", "wait 0.3", "show");
				Assert.Contains("SendHome [button]", shown);
				Assert.DoesNotContain("Apple", shown);
				Assert.Equal(2380, User.Instance.kipps);
				Assert.Equal(0.45f, _emotions.hungriness, 3);
			}
		}

		[Fact]
		public void theSpongeWashesThePetAndATapTicklesIt() {
			using (Game game = _pcc()) {
				// Cleanliness goes from 0.20 to 0.45, the dirt object is removed, and the sponge
				// returns to its rest position at (4, -2, 0).
				game.run("press Sponge", "drag Sponge to Pet", "release Sponge", "wait 0.5");
				Assert.Equal(0.45f, _emotions.cleanliness, 3);
				Assert.Null(Player.find("Dirt"));
				Assert.Equal(new Vector3(4f, -2f, 0f), Player.find("Sponge").transform.position);

				// A tickle raises happiness from 0.30 to 0.40 and sleepiness from 0.50 to 0.70.
				Assert.Contains("Pet (Tickle)", game.run("press Pet", "show"));
				Assert.Equal(0.4f, _emotions.happiness, 3);
				Assert.Equal(0.7f, _emotions.sleepiness, 3);
			}
		}

		[Fact]
		public void looksAreTriedOnTintedBoughtOrPutBackAndStripped() {
			using (Game game = _pcc()) {
				// The tee offers two colours, so the alternate colour picker and the plural prompt
				// appear; the hoodie later shows only one.
				string shown = game.run("tap Looks", "tap Tee", "show");
				Assert.Contains("\"Pick your colours!\"", shown);
				Assert.Contains("AltColour", shown);
				game.run("colour MainColour 0 1 1", "colour AltColour 0.33 1 1", "tap OK");
				Outfit outfit = User.Instance.pet.outfit;
				Assert.Equal("tee", outfit.top.itemId);
				Assert.Equal(RED, outfit.topTint.main);
				Assert.Equal(2400, User.Instance.kipps);
				Assert.True(StoreInventory.IsVirtualGoodEquipped("tee"));

				// A try-on changes outfit.top immediately, before OK or Cancel is tapped.
				shown = game.run("tap Looks", "tap Hoodie", "colour MainColour 0.66 1 1", "show");
				Assert.Contains("\"Pick your colour!\"", shown);
				Assert.DoesNotContain("AltColour", shown);
				Assert.Equal("hoodie", outfit.top.itemId);
				// Cancel restores the tee and its red tint, and the hoodie is never bought.
				game.run("tap Cancel");
				Assert.Equal("tee", outfit.top.itemId);
				Assert.Equal(RED, outfit.topTint.main);
				Assert.Equal(0, StoreInventory.GetItemBalance("hoodie"));

				game.run("tap Looks", "tap Strip");
				Assert.Null(User.Instance.pet.outfit);

				// Going incredible swaps the looks list to incredible items, so the cape shows and
				// the tee does not.
				shown = game.run("tap GoIncredible", "tap Looks", "show");
				Assert.Contains("Cape \"1,200\"", shown);
				Assert.DoesNotContain("Tee", shown);
				Assert.Equal(ItemType.Incredible, User.Instance.pet.outfitType);
			}
		}

		[Fact]
		public void aMovePlaysEveryFourSecondsOkKeepsItAndCancelStopsIt() {
			using (Game game = _pcc()) {
				// The test adds its own inactive "wave" child under Pet/Effects so it can see
				// whether choosing the move switches the effect on.
				GameObject effect = new GameObject("wave");
				effect.transform.SetParent(Player.find("Pet/Effects").transform);
				effect.SetActive(false);
				Assert.Contains("Pet (wave)", game.run("tap Moves", "tap Wave", "wait 0.3", "show"));
				Assert.True(effect.activeSelf);
				// At 2.5 s the move has stopped; at 4.3 s it plays again, which matches a
				// four-second cycle.
				Assert.DoesNotContain("(wave)", game.run("wait 2.2", "show"));
				Assert.Contains("Pet (wave)", game.run("wait 1.8", "show"));

				game.run("tap OK");
				Assert.Equal("Wave", User.Instance.pet.pose.name);
				Assert.True(StoreInventory.IsVirtualGoodEquipped("wave"));
				Assert.Equal(2400, User.Instance.kipps);

				// Cancel has to switch the effect off, leave no pose and leave the clap unbought,
				// even after waiting past a full cycle.
				game.run("tap Moves", "tap Clap", "tap Cancel", "wait 4.5");
				Assert.False(effect.activeSelf);
				Assert.Null(User.Instance.pet.pose);
				Assert.DoesNotContain("(clap)", game.run("show"));
				Assert.Equal(0, StoreInventory.GetItemBalance("clap"));
			}
		}

		[Fact]
		public void theWalletStartsWithKippsListsPacksAndSendsKippsHome() {
			using (new Servers())
			using (Game game = new Game(false)) {
				_login("Sender1");
				User.Instance.hasSeenOnboarding = true;
				Player.start();
				string shown = game.run("wait 1", "tap Wallet", "wait 0.3", "show");
				Assert.Contains("Balance \"2,500\"", shown);
				// Both positions must be found, and each pack must appear before the next larger
				// one in the dump.
				int small = shown.IndexOf("Pack1000 \"1,000\""), next = shown.IndexOf("Pack5000 \"5,000\"");
				Assert.True(small > 0 && small < next && next < shown.IndexOf("Pack12000") && shown.IndexOf("Pack12000") < shown.IndexOf("Pack25000"));
				Assert.Contains("Buy [button] \"0.99\"", shown);

				// The purchase is not completed, so the balance stays at 2,500.
				Assert.Contains("not paid", game.run("tap Pack1000/Buy"));
				Assert.Equal(2500, User.Instance.kipps);

				// Kept so the test can check that a successful send leaves User holding a
				// different token.
				string token = User.Instance.token;
				shown = game.run("tap Send", "slide SendSlider 0.5", "show");
				Assert.Contains("Amount \"1,200\"", shown);
				Assert.Contains("Version \"Version 1.0.0\"", shown);
				// Sending 1,200 leaves 1,300, and the send panel closes.
				shown = game.run("tap SendKipps", "wait 0.3", "show");
				Assert.Contains("Balance \"1,300\"", shown);
				Assert.DoesNotContain("SendKipps", shown);
				Assert.NotEqual(token, User.Instance.token);
			}
		}

		[Fact]
		public void theTutorialGoesFromWelcomeToCompleteInOrderAndIsRemembered() {
			using (Game game = _pcc(true)) {
				// Each row holds commands joined by '|' and text that must appear once they have
				// run. The order matters, because each step only works once the tutorial has
				// reached it.
				string[,] steps = {
					{ "show", "Welcome to Incredipets!" },
					{ "tap OK", "Drag the sponge over the pet" },
					{ "press Sponge|drag Sponge to Pet|release Sponge", "sparkling clean" },
					{ "tap OK", "Click on the shopping basket" },
					{ "tap Food", "Drag some food" },
					{ "press Apple|drag Apple to Mouth|wait 2", "Ah that's better!" },
					{ "tap OK", "Click on the coat hanger" },
					{ "tap Looks", "Select the tee shirt." },
					{ "tap Hoodie", "pick a funky colour" },
					{ "tap OK", "Click 'Go Incredible'" },
					{ "tap OK", "Become a Dance Hero" },
					{ "tap OK", "One more thing!" }
				};
				for (int step = 0; step < steps.GetLength(0); step++) {
					game.run(steps[step, 0].Split('|'));
					Assert.Contains(steps[step, 1], game.run("show"));
					// At the sponge step the highlighter sits exactly on the sponge.
					if (step == 1) {
						Assert.Equal(Player.find("Sponge").transform.position, Player.find("Highlighter").transform.position);
					}
					// Tapping Hoodie at the colour step still leaves the tee being tried on.
					if (step == 8) {
						Assert.Equal("tee", User.Instance.pet.outfit.tryingOn.itemId);
					}
				}
				// 2,500 less 50 for the apple and 100 for the tee gives 2,350.
				Assert.Equal(2350, User.Instance.kipps);
				Assert.True(StoreInventory.IsVirtualGoodEquipped("tee"));

				game.run("tap OK");
				Assert.Null(Player.find("Onboarding"));
				Assert.True(User.Instance.hasSeenOnboarding);
				Assert.Contains("Food [button]", game.run("show"));

				// After a restart the welcome must not come back, because hasSeenOnboarding was
				// stored.
				game.restart();
				Assert.DoesNotContain("Welcome", game.run("wait 1", "show"));
			}
		}

		[Fact]
		public void danceHeroShowsAnInterstitialOnTheWayToTheGame() {
			using (Game game = _pcc()) {
				Assert.Contains("Ad: interstitial YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID shown", game.run("tap DanceHero"));
				Assert.Equal("DanceHero", Application.loadedLevelName);
			}
		}

		[Fact]
		public void whatCanBeBoughtFollowsTheBalanceAndOwnedLooksStayOpen() {
			using (Game game = _pcc()) {
				// Taking 2,400 of the starting 2,500 leaves 100: enough for the tee but not the
				// hoodie, so the store opens instead of the instructions.
				StoreInventory.TakeItem(StoreAssets.KIPP_CURRENCY_ITEM_ID, 2400);
				string shown = game.run("tap Looks", "tap Hoodie", "show");
				Assert.Contains("SendHome [button]", shown);
				Assert.DoesNotContain("Instructions", shown);

				ShopItem hoodie = Shops.Instance.looksItems.Find(item => item.itemId == "hoodie");
				Assert.False(hoodie.isAffordable);
				// Calling buy directly on an unaffordable item must not mark it as purchased.
				hoodie.buy();
				Assert.False(hoodie.hasPurchased);

				// Buying the tee uses the last 100, and since the tee is now owned, reopening it
				// goes to the instructions rather than the store.
				game.run("tap Close", "tap Looks", "tap Tee", "tap OK");
				Assert.Equal(0, User.Instance.kipps);
				Assert.Contains("Instructions", game.run("tap Looks", "tap Tee", "show"));
			}
		}

		[Fact]
		public void equippingALookUnequipsTheOtherLooksButNotTheMoves() {
			using (Game game = _pcc()) {
				// Items are given directly, so use() is tested without going through a purchase.
				foreach (string id in new[] { "tee", "jeans", "wave" }) {
					StoreInventory.GiveItem(id, 1);
				}
				List<ShopItem> looks = Shops.Instance.looksItems;
				looks.Find(item => item.itemId == "tee").use();
				Shops.Instance.movesItems.Find(item => item.itemId == "wave").use();
				// Equipping the jeans unequips the tee but leaves the wave move equipped.
				looks.Find(item => item.itemId == "jeans").use();
				Assert.False(StoreInventory.IsVirtualGoodEquipped("tee"));
				Assert.True(StoreInventory.IsVirtualGoodEquipped("jeans"));
				Assert.True(StoreInventory.IsVirtualGoodEquipped("wave"));
			}
		}

		[Fact]
		public void cancellingATryOnInAnEmptySlotEmptiesItAndPutsItsTintBack() {
			using (Game game = _pcc()) {
				// The tee fills the top slot while the hat slot stays empty, and the cap is then
				// tried on and tinted red.
				game.run("tap Looks", "tap Tee", "tap OK", "tap Looks", "tap Cap", "colour MainColour 0 1 1");
				Assert.Equal(RED, User.Instance.pet.outfit.headTint.main);
				game.run("tap Cancel");
				Assert.Null(User.Instance.pet.outfit.hat);
				// Cancelling empties the hat slot and resets the head tint to a fresh Tint's
				// default main colour.
				Assert.Equal(new Tint().main, User.Instance.pet.outfit.headTint.main);
			}
		}

		[Theory]
		[InlineData(2500, 0.5f, "1,200")]
		[InlineData(1000, 1f, "900")]
		[InlineData(2500, 0f, "0")]
		[InlineData(100, 0.5f, "100")]
		public void theSendAmountDropsFiftyAndRoundsDownToHundreds(int kipps, float share, string sent) {
			using (Game game = _pcc()) {
				User.Instance.token = "token";
				// Lowers the starting 2,500 to the row's balance. For example, a balance of 1,000
				// with the slider at 1 gives 1,000 less 50, which is 950, rounded down to 900.
				StoreInventory.TakeItem(StoreAssets.KIPP_CURRENCY_ITEM_ID, 2500 - kipps);
				// InvariantCulture keeps the decimal point as '.' in the command, whatever the
				// machine's culture.
				string shown = game.run("tap Wallet", "tap SendHome", "slide SendSlider " + share.ToString(System.Globalization.CultureInfo.InvariantCulture), "show");
				Assert.Contains("Amount \"" + sent + "\"", shown);
			}
		}

		[Fact]
		public void sendingNeedsAnAccountAndAWorkingToken() {
			using (Game game = _pcc()) {
				// Without a login, Send is disabled, and SendHome goes to the Join scene.
				Assert.Contains("Send can't be pressed.", game.run("tap Send"));
				game.run("tap Wallet", "tap SendHome");
				Assert.Equal("Join", Application.loadedLevelName);
			}
			using (new Servers())
			using (Game game = new Game(false)) {
				_login("Sender2");
				// This second server login is not passed on to User, so the send is expected to
				// fail with the network message and leave the balance at 2,500.
				Game.play(runner => API.Instance.login("device", "Sender2", "secret1"));
				User.Instance.hasSeenOnboarding = true;
				Player.start();
				string shown = game.run("wait 1", "tap Send", "tap SendKipps", "wait 0.3", "show");
				Assert.Contains("\"Could not send KIPPs - please check your network settings\"", shown);
				Assert.Contains("Balance \"2,500\"", shown);
			}
		}

		[Fact]
		public void theSpongeMovesTheTutorialOnOnlyAtTheCleanStep() {
			using (Game game = _pcc(true)) {
				// During the welcome step the sponge still cleans, but the tutorial stays on the
				// welcome text.
				game.run("press Sponge", "drag Sponge to Pet", "release Sponge", "wait 0.5");
				Assert.Equal(0.45f, _emotions.cleanliness, 3);
				Assert.Contains("Welcome to Incredipets!", game.run("show"));

				game.run("tap OK", "press Sponge", "drag Sponge to Pet", "release Sponge");
				Assert.Contains("sparkling clean", game.run("show"));
				// Once the tutorial is at the clean step, pressing the pet gets no response.
				Assert.Contains("Pet doesn't respond to that.", game.run("press Pet"));
			}
		}
	}
}
