/*
 * Builds the dance scene in code: a Guitar object carries GuitarGameplay, SongPlayer and audio
 * with five leech lanes, a note prefab and three songs, while a DanceHeroUI on the scene UI holds
 * the pet and its panels. Every panel is created active and wired, and all but the track select
 * are switched off at the end. Lane is a helper component that writes the heights of the notes in
 * its column into the leech's Text, which is how show reports the falling notes.
 */
using System.Collections.Generic;
using System.Globalization;
using UI;
using UI.DanceHero;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	/// <summary>
	/// The dance game: pick a track (or practise with How to play), get ready, tap the five strings as the notes come
	/// down the neck to the leeches, and see the KIPPs won.
	/// </summary>
	public static class DanceHeroScene {
		/// <summary>
		/// Sizes the leech array and the string buttons; String i takes COLOURS[i], so COLOURS
		/// needs at least this many entries.
		/// </summary>
		private const int STRINGS = 5;
		private static readonly string[] COLOURS = { "RED", "YELLOW", "GREEN", "BLUE", "PURPLE" };

		public static void build() {
			GameObject ui = Ui.scene();
			SceneLoader loader = ui.GetComponent<SceneLoader>();
			DanceHeroUI dance = ui.AddComponent<DanceHeroUI>();

			GameObject guitar = Ui.obj("Guitar", null, 0f, 0f);
			GuitarGameplay gameplay = guitar.AddComponent<GuitarGameplay>();
			guitar.AddComponent<SongPlayer>();
			guitar.AddComponent<AudioSource>();
			Ui.sprite("Guitar Neck", guitar);
			gameplay.uI = ui;
			// Built once as a prefab before any note exists; Lane counts only objects named
			// Note(Clone), which ties it to the Note name given in _note.
			gameplay.notePrefab = _note();
			gameplay.leeches = new GameObject[STRINGS];
			for (int i = 0; i < STRINGS; i++) {
				GameObject leech = Ui.audio("Leech" + (i + 1), guitar);
				// x = -2 + i puts Leech1 at -2 and Leech5 at 2, one unit apart; Lane matches notes
				// to its leech by this x.
				leech.transform.localPosition = new Vector3(-2f + i, -3.4f, 0f);
				leech.AddComponent<Animator>().defaultState = "Leech Idle";
				leech.AddComponent<Text>();
				leech.AddComponent<Lane>();
				gameplay.leeches[i] = leech;
			}
			gameplay.playlist = new[] { _song("dance_hero_80"), _song("dance_hero_100"), _song("dance_hero_120") };

			dance.guitar = guitar;
			dance.pet = PetBuilder.pet("Pet", null, 4f, 0f);
			// If PetBuilder's Effects object is ever renamed, Find returns null and .gameObject
			// then throws.
			dance.pet.AddComponent<PetPoser>().effects = dance.pet.transform.Find("Effects").gameObject;

			dance.trackSelect = _trackSelect(ui, dance, loader);

			dance.howToPlay = Ui.panel("HowToPlay", ui);
			Ui.text("Message", dance.howToPlay, "Practise! Tap a string when its note is in the hit zone.\nCatch 4 in a row to win KIPPs and make your pet dance a move you bought.");
			Ui.button("GotIt", dance.howToPlay, "GOT IT", dance.hideHowToPlay);

			dance.getReady = Ui.panel("GetReady", ui);
			Ui.text("Message", dance.getReady, "Get ready!");

			dance.game = Ui.panel("Game", ui);
			for (int i = 0; i < STRINGS; i++) {
				// Copied on each pass so each lambda keeps its own index; capturing i would hand
				// every button the final value 5.
				int stringIndex = i;
				Ui.button("String" + (i + 1), dance.game, COLOURS[i], () => dance.tap(stringIndex));
			}
			GameObject streak = Ui.obj("Streak", dance.game);
			streak.AddComponent<Streak>().guitar = guitar;
			// The Button component makes show print each bar with its interactable state.
			for (int i = 1; i <= 4; i++) {
				Ui.obj("Bar" + i, streak).AddComponent<Button>();
			}
			Ui.button("Pause", dance.game, "PAUSE", dance.pause);
			Ui.text("HitZone", dance.game, "Hit zone: -2.4 down to the leeches");

			dance.paused = Ui.panel("Paused", ui);
			Ui.text("Message", dance.paused, "Paused");
			Ui.button("Resume", dance.paused, "RESUME", dance.resume);

			dance.result = Ui.panel("Result", ui);
			Ui.text("Message", dance.result, "You danced!");
			WonKipps won = dance.result.AddComponent<WonKipps>();
			won.guitar = guitar;
			won.kippsText = Ui.text("Kipps", dance.result);
			won.instructions = Ui.text("Instructions", dance.result);
			won.shareButton = Ui.button("Share", dance.result, "SHARE");
			Ui.button("Close", dance.result, "CLOSE", () => loader.LoadScene("PCC"));

			// Hidden last, after everything under them is wired.
			dance.howToPlay.SetActive(false);
			dance.getReady.SetActive(false);
			dance.game.SetActive(false);
			dance.paused.SetActive(false);
			dance.result.SetActive(false);
		}

		private static GameObject _trackSelect(GameObject ui, DanceHeroUI dance, SceneLoader loader) {
			GameObject panel = Ui.panel("Tracks", ui);
			TrackSelect select = panel.AddComponent<TrackSelect>();
			select.uI = ui;
			select.audioSource = ui;
			Ui.text("Title", panel, "Pick a track");
			select.easy = _track(panel, 0);
			select.medium = _track(panel, 1);
			select.hard = _track(panel, 2);
			Ui.button("HowToPlay", panel, "HOW TO PLAY", dance.showHowToPlay);
			select.backButton = Ui.button("Back", panel, "BACK", () => loader.LoadScene("PCC"));
			select.poseError = Ui.panel("PoseError", panel);
			Ui.text("Message", select.poseError, "Locked! Catch 4 notes in a row on the track before, with a move you bought, to unlock it.");
			Ui.button("OK", select.poseError, "OK", select.hidePoseError);
			select.poseError.SetActive(false);
			return panel;
		}

		/// <summary>
		/// One row: the level, the play button (its label the BPM) and the preview button with its speaker.
		/// </summary>
		private static GameObject _track(GameObject panel, int difficulty) {
			// Row and button names take the BPM from TrackSelect.BPMS, so find can tell the three
			// rows apart by number.
			string bpm = TrackSelect.BPMS[difficulty].ToString();
			GameObject row = Ui.obj("Track" + bpm, panel);
			Track track = row.AddComponent<Track>();
			track.difficulty = difficulty;
			track.trackSelect = panel;
			track.level = Ui.text("Level", row);
			track.button = Ui.button("Play" + bpm, row, "", track.select);
			// Depends on the button having a child named Label; without one, Find returns null and
			// this line throws.
			track.buttonText = track.button.transform.Find("Label").gameObject;
			track.speaker = Ui.button("Preview" + bpm, row, "PREVIEW", track.preview);
			track.speaker.AddComponent<Image>();
			return row;
		}

		/// <summary>
		/// The note: a sprite coloured for its string, a "save" animation and a burst of particles when it is caught.
		/// </summary>
		private static GameObject _note() {
			GameObject note = Ui.sprite("Note", null);
			note.AddComponent<Animator>().defaultState = "Falling";
			ParticleSystem burst = Ui.obj("Burst", note).AddComponent<ParticleSystem>();
			burst.loop = false;
			burst.duration = 1f;
			return Engine.MakePrefab(note);
		}

		private static SongData _song(string name) {
			return new SongData(Resources.Load<TextAsset>("Songs/" + name).text);
		}
	}

	/// <summary>
	/// Draws one string of the neck as the screen shows it: the heights of the notes still falling on it.
	/// </summary>
	public class Lane : MonoBehaviour {
		/// <summary>
		/// LateUpdate runs after every Update, so the notes have already moved for this frame when
		/// they are read; each call scans every object.
		/// </summary>
		private void LateUpdate() {
			List<string> heights = new List<string>();
			foreach (GameObject note in Engine.AllObjects) {
				Renderer renderer = note.GetComponent<Renderer>();
				// renderer is fetched for every object but only used after the name check, since
				// && stops at the first false; a note also counts only within 0.01 of this lane's
				// x.
				if (note.name == "Note(Clone)" && note.activeSelf && renderer.enabled && System.Math.Abs(note.transform.position.x - transform.position.x) < 0.01f) {
					heights.Add(note.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture));
				}
			}
			// Heights print to one decimal, e.g. notes at 3.0, -1.5; with no notes the text is
			// empty, and show skips empty text.
			GetComponent<Text>().text = heights.Count == 0 ? "" : "notes at " + string.Join(", ", heights);
		}
	}
}
