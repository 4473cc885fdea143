/*
 * Tests for the dance rhythm game. _open sets up the store, sets the stored difficulty and loads
 * the DanceHero scene. _play swaps the first playlist song for a small JSON chart. UI-level tests
 * script taps and waits through Game.run; the others call GuitarGameplay.pressed and Engine.Wait
 * directly and read its hit, miss, streak and KIPP counters.
 */
using System.Linq;
using IAP;
using Model;
using Soomla.Store;
using UI.DanceHero;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
	public class DanceHeroTests {
		/// <summary>
		/// Opens the dance game as PCC's DanceHero button does, with the store set up as PCC sets it.
		/// </summary>
		private static GuitarGameplay _open(int difficulty = 0, params string[] moves) {
			SoomlaStore.Initialize(new StoreAssets());
			// Gives 3000 of the KIPP currency before buying the moves named, which then provide
			// the poses the pet can dance.
			StoreInventory.GiveItem(StoreAssets.KIPP_CURRENCY_ITEM_ID, 3000);
			foreach (string move in moves) {
				StoreInventory.BuyItem(move);
			}
			User.Instance.danceGameDifficulty = difficulty;
			Application.LoadLevel("DanceHero");
			Engine.Wait(0.1f);
			return Object.FindObjectOfType<GuitarGameplay>();
		}

		/// <summary>
		/// Plays a chart of [string, beat] notes at 60 BPM (a beat a second) from beat 0.
		/// </summary>
		private static void _play(GuitarGameplay guitar, string notes, int beats = 40) {
			// Chart fields: bpm, song length in beats, and notes as [string, beat] pairs; for
			// example [2,4] is a note on string 2 at beat 4, four seconds in at 60 BPM.
			guitar.playlist[0] = new SongData("{\"bpm\":60,\"beats\":" + beats + ",\"notes\":[" + notes + "]}");
			guitar.startPlaying(0);
		}

		/// <summary>
		/// The four notes of the 80 BPM chart's first run, each tapped while it is in the hit zone.
		/// </summary>
		private static string _catchFirstRun(Game game) {
			// Waits 7.3 seconds after Play80 before the first tap, then 0.65 seconds between the
			// taps on strings 1 to 4.
			return game.run("tap Play80", "wait 3", "wait 4.3", "tap String1", "wait 0.65", "tap String2", "wait 0.65", "tap String3", "wait 0.65", "tap String4", "show");
		}

		[Fact]
		public void pickATrack() {
			using (Game game = new Game()) {
				// At difficulty 1 the 80 and 100 BPM tracks are open and 120 is locked; the
				// Locked! popup hides Back until OK is tapped, and a second Preview100 stops the
				// preview.
				_open(1);
				string tracks = game.run("show");
				Assert.Contains("\"BEGINNER\"", tracks);
				Assert.Contains("Play80 [button]", tracks);
				Assert.Contains("Play100 [button]", tracks);
				Assert.Contains("Play120 [button, can't be pressed]", tracks);

				string locked = game.run("tap Preview120", "show");
				Assert.Contains("Locked!", locked);
				Assert.DoesNotContain("Back [button]", locked);
				Assert.Contains("Back [button]", game.run("tap OK", "show"));

				Assert.Contains("UI (playing dance_hero_100)", game.run("tap Preview100", "show"));
				Assert.DoesNotContain("(playing", game.run("tap Preview100", "show"));
			}
		}

		[Fact]
		public void play() {
			using (Game game = new Game()) {
				GuitarGameplay guitar = _open(0, "wave");
				Assert.Contains("Get ready! / BEGINNER 80 BPM", game.run("tap Play80", "show"));

				string caught = _catchFirstRun(game);
				// Catching four in a row lights the fourth streak bar, pays 10 KIPPs, plays a
				// bought move and raises the stored difficulty from 0 to 1.
				Assert.Contains("Bar4 [button]", caught);
				Assert.Contains("Note(Clone) (save)", caught);
				Assert.Contains("Pet (wave)", caught);
				Assert.Equal(4, guitar.notesHit);
				Assert.Equal(10, guitar.kipps);
				Assert.Equal(1, User.Instance.danceGameDifficulty);

				Assert.Contains("Bar1 [button, can't be pressed]", game.run("tap String5", "show"));
				Assert.Equal(1, guitar.notesMissed);

				// While paused the beat stays fixed and a tap counts no miss; after Resume, a note
				// that fell past is swallowed by leech 5, and the miss count reaches 2.
				Assert.Contains("Paused", game.run("tap Pause", "show"));
				float beat = guitar.GetComponent<SongPlayer>().GetCurrentBeat(false);
				game.run("wait 3", "tap String5");
				Assert.Equal(beat, guitar.GetComponent<SongPlayer>().GetCurrentBeat(false));
				Assert.Equal(1, guitar.notesMissed);

				Assert.Matches("Leech5 [^\n]*\\(swallow\\)", game.run("tap Resume", "wait 3.2", "show"));
				Assert.Equal(2, guitar.notesMissed);
			}
		}

		[Fact]
		public void theResultPaysTheWalletAndMakesThePetDance() {
			using (Game game = new Game()) {
				_open(0, "wave");
				int wallet = User.Instance.kipps;
				float happiness = User.Instance.pet.emotions.happiness;

				// Letting the song run out without a catch shows the hint, with no Share button
				// and no pay.
				string result = game.run("tap Play80", "wait 33.5", "show");
				Assert.Contains("Catch 4 notes in a row / to win KIPPs!", result);
				Assert.DoesNotContain("Share", result);
				Assert.Equal(wallet, User.Instance.kipps);

				Application.LoadLevel("DanceHero");
				Engine.Wait(0.1f);
				_catchFirstRun(game);
				result = game.run("wait 30", "show");
				Assert.Contains("\"and won 10 KIPPs\"", result);
				Assert.Contains("Share [button]", result);
				Assert.Equal(wallet + 10, User.Instance.kipps);
				// A winning run pays 10 KIPPs into the wallet and adds 0.1 happiness, compared to
				// three decimals.
				Assert.Equal(happiness + 0.1f, User.Instance.pet.emotions.happiness, 3);

				Assert.Contains("== PCC ==", game.run("tap Close", "show"));
			}
		}

		[Fact]
		public void aTapCatchesOnlyItsStringsNotesInTheHitZoneAndAFallenNoteIsSwallowed() {
			using (new Game()) {
				GuitarGameplay guitar = _open();
				_play(guitar, "[2,2],[2,4]");
				// Trace: at 3.3 s pressed(2) misses, then at 4.0 s pressed(1) misses (wrong
				// string), pressed(2) hits, and a second pressed(2) misses because the note is
				// already caught. That gives 1 hit, 3 misses and a streak back at 0.
				Engine.Wait(3.3f);
				Assert.False(guitar.pressed(2));
				Engine.Wait(0.7f);
				Assert.False(guitar.pressed(1));
				Assert.True(guitar.pressed(2));
				Assert.False(guitar.pressed(2));
				Assert.Equal(new[] { 1, 3, 0 }, new[] { guitar.notesHit, guitar.notesMissed, guitar.streak });

				// By 7.5 s the beat-4 note has fallen uncaught, which makes the fourth miss and
				// sets leech 2 to swallow.
				Engine.Wait(3.5f);
				Assert.Equal(4, guitar.notesMissed);
				Assert.Equal("swallow", guitar.leeches[2].GetComponent<Animator>().currentState);
			}
		}

		[Fact]
		public void theHitZoneNarrowsWithEachQuarterOfTheSongButNotInPractice() {
			using (Game game = new Game()) {
				GuitarGameplay guitar = _open();
				_play(guitar, "[0,2],[1,32]");
				Engine.Wait(4.5f);
				Assert.Equal(0, guitar.difficulty);
				Assert.True(guitar.pressed(0));
				// At 34.5 s the song is in its last quarter of 40 beats, so difficulty is 3 and
				// the press for the beat-32 note no longer catches it.
				Engine.Wait(30f);
				Assert.Equal(3, guitar.difficulty);
				Assert.False(guitar.pressed(1));
				Assert.Equal(2, guitar.notesMissed);

				// In practice (HowToPlay) the difficulty stays 0, and the song ends with no result
				// screen.
				game.run("tap HowToPlay", "wait 20");
				Assert.True(guitar.playing);
				Assert.Equal(0, guitar.difficulty);
				string practice = game.run("wait 20", "show");
				Assert.False(guitar.playing);
				Assert.DoesNotContain("You danced!", practice);
				Assert.Contains("Pick a track", game.run("tap GotIt", "show"));
			}
		}

		[Theory]
		[InlineData(3, 3)]
		[InlineData(4, 4)]
		[InlineData(5, 2)]
		[InlineData(7, 4)]
		[InlineData(8, 1)]
		public void theStreakLightsTheBarsAndCyclesPastFour(int streak, int lit) {
			using (Game game = new Game()) {
				GuitarGameplay guitar = _open();
				game.run("tap Play80", "wait 3.1");
				// Every note sits on string 0 at beat 0, so the one press below catches all of
				// them at once. Per the cases, up to four bars light as the streak itself, and
				// past four the count is streak mod 4 plus 1: for example, 7 gives 4 and 8 gives
				// 1.
				_play(guitar, string.Join(",", Enumerable.Repeat("[0,0]", streak)));
				Engine.Wait(2f);
				guitar.pressed(0);
				Engine.Frame();
				Button[] bars = Host.Player.find("Streak").GetComponentsInChildren<Button>();
				Assert.Equal(lit, bars.Count(bar => bar.interactable));
				Assert.True(bars.Take(lit).All(bar => bar.interactable));
			}
		}

		[Fact]
		public void posesComeFromBoughtMovesUpToTheLevelElseAnyBoughtMove() {
			using (new Game()) {
				GuitarGameplay guitar = _open(0, "spin", "moonwalk");
				// Normal items allow a combo of four. Level 1 offers both bought moves and level 2
				// only spin; Incredible items at level 3 give no pose at all, so randomPose is
				// null.
				guitar.type = ItemType.Normal;
				Assert.Equal(4, guitar.maxCombo);
				Assert.Equal(new[] { "spin", "moonwalk" }, guitar.poses(1).Select(pose => pose.animation));
				Assert.Equal(new[] { "spin" }, guitar.poses(2).Select(pose => pose.animation));

				guitar.type = ItemType.Incredible;
				Assert.Empty(guitar.poses(3));
				Assert.Null(guitar.randomPose(3));
				Assert.Equal(0, User.Instance.danceGameDifficulty);
			}
		}

		[Fact]
		public void aRunOfFourPaysItsComboUpToTheMaxComboAndUnlocksByTheSongsTempo() {
			using (Game game = new Game()) {
				GuitarGameplay guitar = _open(0, "wave");
				game.run("tap Play80", "wait 3.1");
				// Twenty notes at beat 0 at 100 BPM, all caught by one tap below. This gives a
				// streak of 20 and 40 KIPPs, uses the bought wave pose and sets the stored
				// difficulty to 2.
				guitar.playlist[0] = new SongData("{\"bpm\":100,\"beats\":40,\"notes\":[" + string.Join(",", Enumerable.Repeat("[0,0]", 20)) + "]}");
				guitar.startPlaying(0);
				Engine.Wait(1.5f);
				Object.FindObjectOfType<DanceHeroUI>().tap(0);
				Assert.Equal(20, guitar.streak);
				Assert.Equal(40, guitar.kipps);
				Assert.Equal("wave", User.Instance.pet.pose.animation);
				Assert.Equal(2, User.Instance.danceGameDifficulty);

				User.Instance.danceGameDifficulty = 0;
				DanceHeroUI dance = Object.FindObjectOfType<DanceHeroUI>();
				// The same catch in practice keeps the streak of 20 but pays nothing and leaves
				// the stored difficulty at 0.
				dance.showHowToPlay();
				Engine.Wait(1.5f);
				dance.tap(0);
				Assert.Equal(20, guitar.streak);
				Assert.Equal(0, guitar.kipps);
				Assert.Equal(0, User.Instance.danceGameDifficulty);
			}
		}
	}
}
