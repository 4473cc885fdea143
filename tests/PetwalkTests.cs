/*
 * Runs the Petwalk scene against local Servers and checks both the scene's text dump and the
 * server's own answers. Seeding goes through _call, which drives a single API coroutine to its end
 * and captures API.Instance.response at once. _player signs in and equips the device's player,
 * _fan adds loves from other accounts, and _enter puts the pet into the running show.
 * _untilShowEnds sleeps in real time past the server's remaining seconds, so shows can end and the
 * next one begin. The Servers constructor arguments set up each test's scenario and are passed as
 * they stand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Host;
using Model;
using Model.Petwalk;
using Model.Shops;
using Network;
using SimpleJSON;
using Soomla.Store;
using UI.PetwalkUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
	public class PetwalkTests {
		/// <summary>
		/// Runs one API call to its end and takes its answer straight away, before the scene's own calls can replace it.
		/// </summary>
		private static JSONNode _call(IEnumerator call) {
			// Filled by the callback when the call ends; it stays null if the play loop finishes
			// without reaching that point.
			JSONNode answer = null;
			Game.play(runner => _answer(call, node => answer = node));
			return answer;
		}

		private static IEnumerator _answer(IEnumerator call, Action<JSONNode> take) {
			// The response is read right after the call finishes, because API.Instance.response is
			// shared and any later request overwrites it.
			yield return call;
			take(API.Instance.response);
		}

		private static JSONNode _account(string username) {
			// The register answer is discarded; only the login answer, with avatarId and token, is
			// returned.
			_call(API.Instance.register("device", username, "secret1", "", "bear", new List<string> { "Red", "Happy", "Fox" }, new List<string> { "Little", "Fluffy", "Bear" }));
			return _call(API.Instance.login("device", username, "secret1"));
		}

		/// <summary>
		/// The player on this device: signed in, with KIPPs, those moves bought and a tee shirt on.
		/// </summary>
		private static JSONNode _player(params string[] moves) {
			JSONNode account = _account("Walker");
			// Passes the login answer to User, so the rest of the setup works on the signed-in
			// player's pet.
			Game.play(runner => User.Instance.login("Walker", account["avatarId"], account["token"]));
			// Initialize runs only once per process, so later tests reuse the store that is
			// already set up.
			if (!SoomlaStore.Initialized) {
				SoomlaStore.Initialize(new IAP.StoreAssets());
			}
			// 1,000 KIPPs are given first, so each BuyItem below has funds to pay for its move.
			StoreInventory.GiveItem(IAP.StoreAssets.KIPP_CURRENCY_ITEM_ID, 1000);
			foreach (string move in moves) {
				StoreInventory.BuyItem(move);
			}
			// Tries the tee on and leaves the pet in a normal outfit, which the join tests rely
			// on.
			User.Instance.pet.tryOn((LooksItem)Shops.Instance.looksItems.Find(item => item.itemId == "tee"));
			return account;
		}

		/// <summary>
		/// Another player loves that entrant, or the first one the server gives them.
		/// </summary>
		private static void _fan(string username, string entrantId = null) {
			JSONNode fan = _account(username);
			// With no id given, the fan loves whichever entrant the server offers to that avatar.
			entrantId = entrantId ?? _call(API.Instance.entrant(fan["avatarId"]))["entrantId"];
			_call(API.Instance.love(fan["avatarId"], fan["token"], entrantId));
		}

		/// <summary>
		/// The player's pet enters the running show, and the game remembers it.
		/// </summary>
		private static Show _enter(JSONNode account) {
			Show show = new Show(_call(API.Instance.show()));
			// The entry uses the pet's current name and lookJson, and enterShow records the show
			// and the new entrantId on User.
			JSONNode entry = _call(API.Instance.enter(show.showId, account["avatarId"], account["token"], User.Instance.pet.name, User.Instance.pet.lookJson));
			User.Instance.enterShow(show, entry["entrantId"]);
			return show;
		}

		private static void _untilShowEnds() {
			// Sleeps for the server's remaining seconds plus a 200 ms margin, so the show has
			// ended when the next request is made.
			Thread.Sleep(_call(API.Instance.show())["remaining"].AsInt * 1000 + 200);
		}

		private static string _petwalk(Game game) {
			// Reloads the scene on each call, so every check starts from a fresh load of the
			// current server state.
			Application.LoadLevel("Petwalk");
			return game.run("wait 1.2", "show");
		}

		[Fact]
		public void watchingShowsEachEntrantInTheShowsTheme() {
			using (new Servers(4, 0))
			using (Game game = new Game()) {
				_player();
				_fan("Fan1");
				_fan("Fan2");
				string shown = _petwalk(game);
				Assert.Contains("Music (playing petwalk_theme)", shown);
				Assert.Contains("Pet (headlean)", shown);
				Assert.Contains("PetName \"Princess Twinkle Bunny\"", shown);
				Assert.Contains("AvatarName \"Styled by / Happy Cosmic Dragon\"", shown);
				Assert.Equal("Bunny", Player.find("Pet").GetComponent<UI.PetView>().pet.baseName);
				// 3 loves from the other entrants and 2 from the fans, over 4 entrants.
				Assert.Equal(1f, Player.find("FlashesLeft").GetComponent<ParticleSystem>().emissionRate);
				Assert.Equal("Join a Show", Player.find("Join/Label").GetComponent<Text>().text);

				// Next moves on to a different entrant in the same show.
				Assert.Contains("PetName \"Captain Zippy Dog\"", game.run("tap Next", "show"));

				_untilShowEnds();
				shown = _petwalk(game);
				Assert.Contains("Music (playing super_theme)", shown);
				// After the show ends, the scene moves to the incredible show within five seconds,
				// the shown entrant wears an incredible top, and the flashes stop.
				game.run("wait 5");
				Assert.Equal(ItemType.Incredible, Petwalk.Instance.entrant.outfit.top.itemType);
				Assert.Equal(0f, Player.find("FlashesLeft").GetComponent<ParticleSystem>().emissionRate);
			}
		}

		[Fact]
		public void withTheServerDownTheErrorSaysSo() {
			using (Game game = new Game()) {
				// The servers are disposed at once, so the scene's requests fail and it shows its
				// network error.
				new Servers().Dispose();
				Assert.Contains("Message \"" + PetwalkUI.NETWORK_ERROR + "\"", _petwalk(game));
			}
		}

		[Fact]
		public void aLoveCountsOnceAndNotForOnesOwnEntrant() {
			using (new Servers())
			using (Game game = new Game()) {
				_enter(_player());
				_petwalk(game);
				// The second tap finds Love disabled, so a love counts only once.
				Assert.Contains("Love can't be pressed.", game.run("tap Love", "tap Love"));
				Assert.Contains("LoveHearts (particles)", game.run("show"));
				JSONNode fan = _account("Fan");
				Assert.Equal(4, _call(API.Instance.entrant(fan["avatarId"]))["loves"].AsInt);

				// Four taps on Next reach the player's own entrant, where Love cannot be pressed.
				string shown = game.run("tap Next", "tap Next", "tap Next", "tap Next", "show");
				Assert.Contains("PetName \"Little Fluffy Bear\"", shown);
				Assert.Contains("Love [button, can't be pressed]", shown);
			}
		}

		[Fact]
		public void joiningEntersThePetWithItsLookAndPose() {
			using (new Servers())
			using (Game game = new Game()) {
				JSONNode account = _player("wave", "clap");
				_petwalk(game);
				string shown = game.run("tap Join", "show");
				Assert.Contains("CurrentType \"Normal show\"", shown);
				// The character classes allow for seconds that pass between the join and the dump.
				Assert.Matches("CurrentTime \"Ends in 00:01:[45]\\d\"", shown);
				Assert.Contains("CurrentPrize \"Prize: 100 KIPPs\"", shown);
				Assert.Contains("NextType \"Incredible show\"", shown);
				Assert.Matches("NextTime \"Starts in 00:02:[0-3]\\d\"", shown);
				Assert.Contains("NextPrize \"Prize: 300 KIPPs\"", shown);

				Assert.Contains("PoseName \"Wave\"", game.run("tap JoinCurrent", "wait 0.5", "show"));
				Assert.Equal(Petwalk.Instance.show.showId, Player.find("Poses").GetComponent<PoseSelector>().showId);
				// The first NextPose moves from Wave to Clap, and the second finds the button
				// disabled, which is how Clap comes to be the last pose.
				shown = game.run("tap NextPose", "tap NextPose", "wait 0.5", "show");
				Assert.Contains("NextPose can't be pressed.", shown);
				Assert.Contains("PoseName \"Clap\"", shown);

				game.run("tap Enter", "wait 0.5");
				Assert.Equal(Petwalk.Instance.show.showId, User.Instance.lastShowId);
				Assert.Equal("Shows", Player.find("Join/Label").GetComponent<Text>().text);
				JSONNode entrant = null;
				// The server is asked up to six times until it returns the entrant that was just
				// created, since an earlier answer may still carry another entrant.
				for (int i = 0; i < 6 && (entrant == null || (string)entrant["entrantId"] != User.Instance.lastEntrantId); i++) {
					entrant = _call(API.Instance.entrant(account["avatarId"]));
				}
				Assert.Equal("tee", (string)entrant["look"]["top"]["itemId"]);
				Assert.Equal("clap", (string)entrant["look"]["pose"]["itemId"]);
			}
		}

		[Fact]
		public void resultsShowTheLeaderboardAndThePetsHistory() {
			using (new Servers(3, 30))
			using (Game game = new Game()) {
				_enter(_player());
				_fan("Fan1", User.Instance.lastEntrantId);
				_fan("Fan2", User.Instance.lastEntrantId);
				_untilShowEnds();
				_petwalk(game);
				string shown = game.run("tap Results", "wait 0.5", "show");
				Assert.Contains("Player1 \"Happy Cosmic Dragon\"", shown);
				Assert.Contains("Player1Loves \"3\"", shown);
				Assert.Contains("Player3 \"Red Happy Fox\"", shown);
				Assert.Contains("Player3Loves \"2\"", shown);
				Assert.Contains("Loves \"Your pets have had 2 loves!\"", shown);
				Assert.Contains("Position \"That makes you 3rd in the world!\"", shown);
				// The 2 loves of 8 in the show place the pet third of five, winning a fifth of the prize fund of 100.
				Assert.Matches("Date \"\\d\\d/\\d+/\\d{4}\"\\s+Type \"Normal\"\\s+Percent \"25%\"\\s+Place \"3rd\"\\s+Kipps \"20\"", shown);
			}
		}

		[Fact]
		public void theRoundUpShowsTheTopPlacesThenGoesOnOrToTheLooksShop() {
			using (new Servers(3, 30))
			using (Game game = new Game()) {
				Show show = _enter(_player());
				_untilShowEnds();
				string shown = _petwalk(game);
				Assert.Matches("First \"Princess Twinkle Bunny\"\\s+FirstLoves \"3 loves\"\\s+Second \"Captain Zippy Dog\"\\s+SecondLoves \"2 loves\"\\s+"
					+ "Third \"Lady Snuggly Cat\"\\s+ThirdLoves \"1 love\"", shown);

				shown = game.run("tap Continue", "wait 0.5", "show");
				// Continue clears lastShowId, and the scene shows only the next show to join.
				Assert.Null(User.Instance.lastShowId);
				Assert.DoesNotContain("FirstLoves", shown);
				Assert.DoesNotContain("CurrentType", shown);
				Assert.Contains("NextType \"Incredible show\"", shown);

				// An id the server does not know gives no round-up, so the normal theme plays.
				User.Instance.lastShowId = "gone";
				Assert.Contains("Music (playing petwalk_theme)", _petwalk(game));
				User.Instance.lastShowId = show.showId;
				_petwalk(game);
				game.run("tap GetChanged", "wait 0.5");
				Assert.Equal("PCC", Application.loadedLevelName);
				Assert.NotNull(Player.find("LooksPanel"));
			}
		}

		[Fact]
		public void outstandingPrizeAndOwnEntrantFollowTheLastEntry() {
			using (new Game(false)) {
				// With no show stored, the first check is false. Once lastShowId is "2", the
				// checks shown are true only when it equals neither argument.
				Assert.False(User.Instance.hasOutstandingPrize("2", "3"));
				User.Instance.lastShowId = "2";
				Assert.False(User.Instance.hasOutstandingPrize("2", "3"));
				Assert.False(User.Instance.hasOutstandingPrize("1", "2"));
				Assert.True(User.Instance.hasOutstandingPrize("3", "4"));

				// An entrant counts as mine only when lastEntrantId equals its entrantId.
				Entrant entrant = new Entrant(JSON.Parse("{\"entrantId\":\"e5\",\"petName\":[\"Bear\"],\"avatarName\":[\"Fox\"],\"look\":{}}"), ItemType.Normal);
				Assert.False(entrant.isMine);
				User.Instance.lastEntrantId = "e6";
				Assert.False(entrant.isMine);
				User.Instance.lastEntrantId = "e5";
				Assert.True(entrant.isMine);
			}
		}

		[Fact]
		public void roundUpOnlyOnceThePlayersShowHasEnded() {
			using (new Servers(3, 0))
			using (Game game = new Game()) {
				Show show = _enter(_player());
				// Storing the next show's id, or the still-running show's id, must not trigger a
				// round-up.
				User.Instance.lastShowId = show.nextShow.showId;
				Assert.DoesNotContain("FirstLoves", _petwalk(game));
				User.Instance.lastShowId = show.showId;
				Assert.DoesNotContain("FirstLoves", _petwalk(game));

				// The next show runs and has no round-up: the player's ended show is asked for by its id.
				_untilShowEnds();
				string shown = _petwalk(game);
				// The scene now displays a different show, yet still gives the ended show's
				// round-up.
				Assert.NotEqual(show.showId, Petwalk.Instance.show.showId);
				Assert.Contains("First \"Princess Twinkle Bunny\"", shown);
				Assert.Contains("Music (playing super_theme)", game.run("tap Continue", "wait 0.5", "show"));
			}
		}

		[Fact]
		public void theShowEndingWhileWatchingLeavesTheNextToJoin() {
			using (new Servers(3, 30))
			using (Game game = new Game()) {
				_player();
				_petwalk(game);
				_untilShowEnds();
				string shown = game.run("wait 5", "show");
				// Ending mid-watch leaves no current show and offers the next one without a
				// round-up.
				Assert.False(Petwalk.Instance.isShow);
				Assert.DoesNotContain("CurrentType", shown);
				Assert.Contains("NextType \"Incredible show\"", shown);
				Assert.DoesNotContain("FirstLoves", shown);
			}
		}

		[Fact]
		public void theNextShowWalksOnWithItsTypeAndTimerWithoutLeavingTheScene() {
			using (new Servers(4, 2))
			using (Game game = new Game()) {
				_player();
				_petwalk(game);
				_untilShowEnds();
				game.run("wait 5");
				// Waits in real time until the next show has started before Watch is tapped.
				Thread.Sleep(2200);
				game.run("tap Watch", "wait 6");
				Assert.Equal(ItemType.Incredible, Petwalk.Instance.entrant.outfit.top.itemType);
				string shown = game.run("tap Join", "show");
				Assert.Contains("CurrentType \"Incredible show\"", shown);
				Assert.Matches("CurrentTime \"Ends in 00:00:0[1-4]\"", shown);
			}
		}

		[Fact]
		public void joiningNeedsAnOutfitOfTheShowsTypeAndABoughtMove() {
			using (new Servers())
			using (Game game = new Game()) {
				_player();
				_petwalk(game);
				// The next show is an incredible one, and the pet wears a normal outfit, so
				// joining is refused and the outfit type stays Normal.
				Assert.Contains(string.Format(PetwalkUI.NEED_OUTFIT_ERROR, "Incredible"), game.run("tap Join", "tap JoinNext", "show"));
				Assert.Equal(ItemType.Normal, User.Instance.pet.outfitType);

				_petwalk(game);
				// No move was bought in _player, so entering the current show fails and no show id
				// is stored.
				string shown = game.run("tap Join", "tap JoinCurrent", "wait 0.5", "show");
				Assert.Contains("You need to purchase at least one move before you can enter a show", shown);
				Assert.Null(User.Instance.lastShowId);
			}
		}
	}
}
