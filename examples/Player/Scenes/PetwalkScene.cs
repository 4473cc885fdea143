/*
 * Assembles the fashion show scene under one root that carries PetwalkUI, filling that component's
 * fields with the objects it drives and pointing every button at its methods. The show select,
 * results, round-up, error and loading panels are built first and then all hidden, so the scene
 * opens on the walk itself. Sub-panels get the root as uI so they can reach PetwalkUI. Each button
 * of the main view passes walk.playButtonSound along with its action.
 */
using UI.PetwalkUI;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	/// <summary>
	/// The fashion show: the entrants walk one after another; the player joins a show with a pose, sees the results and,
	/// once their show has ended, its round-up.
	/// </summary>
	public static class PetwalkScene {
		public static void build() {
			GameObject ui = Ui.scene();
			PetwalkUI walk = ui.AddComponent<PetwalkUI>();
			walk.background = Ui.sprite("Background", ui);
			walk.music = Ui.audio("Music", ui);
			// Looped, so the music keeps playing for as long as the scene runs.
			walk.music.GetComponent<AudioSource>().loop = true;
			walk.cameraFlashesLeft = _flashes("FlashesLeft", ui);
			walk.cameraFlashesRight = _flashes("FlashesRight", ui);
			walk.pet = PetBuilder.pet("Pet", ui);
			walk.loveHearts = Ui.obj("LoveHearts", ui);
			// Not looping, so each play of the hearts is a burst that ends on its own.
			walk.loveHearts.AddComponent<ParticleSystem>().loop = false;
			walk.petName = Ui.text("PetName", ui);
			walk.avatarName = Ui.text("AvatarName", ui);
			walk.loveButton = Ui.button("Love", ui, "LOVE", walk.playButtonSound, walk.love);
			walk.loveButton.GetComponent<Button>().interactable = false;
			Ui.button("Next", ui, "NEXT", walk.playButtonSound, walk.nextPet);
			Ui.button("Join", ui, "Join a Show", walk.playButtonSound, walk.showShowSelect).AddComponent<JoinButton>();
			Ui.button("Results", ui, "RESULTS", walk.playButtonSound, walk.showResults);
			Ui.button("Close", ui, "CLOSE", walk.playButtonSound, () => walk.close());

			walk.showSelect = _showSelect(ui, walk);
			walk.results = _results(ui, walk);
			walk.roundUp = _roundUp(ui, walk);

			// The error panel's OK closes the whole walk, the same as CLOSE, rather than only
			// hiding the panel.
			walk.error = Ui.panel("Error", ui);
			Ui.text("Message", walk.error);
			Ui.button("OK", walk.error, "OK", () => walk.close());

			walk.loading = Ui.panel("Loading", ui);
			Ui.text("Wait", walk.loading, "Loading the show");

			// Every panel starts hidden; showing them is left to PetwalkUI through the fields set
			// above.
			walk.showSelect.SetActive(false);
			walk.results.SetActive(false);
			walk.roundUp.SetActive(false);
			walk.error.SetActive(false);
			walk.loading.SetActive(false);
		}

		/// <summary>
		/// Camera flashes play from the start (as particle systems do on awake); their rate follows the entrant's loves.
		/// </summary>
		private static GameObject _flashes(string name, GameObject ui) {
			GameObject go = Ui.obj(name, ui);
			ParticleSystem flashes = go.AddComponent<ParticleSystem>();
			// With a rate of zero the system is running but emits nothing, so raising emissionRate
			// alone starts flashes without another Play call.
			flashes.emissionRate = 0f;
			flashes.Play();
			return go;
		}

		private static GameObject _showSelect(GameObject ui, PetwalkUI walk) {
			GameObject panel = Ui.panel("ShowSelect", ui);
			ShowSelect select = panel.AddComponent<ShowSelect>();
			select.uI = ui;
			Ui.text("Title", panel, "Shows");
			select.current = Ui.obj("Current", panel);
			select.currentType = Ui.text("CurrentType", select.current);
			select.currentTime = Ui.text("CurrentTime", select.current);
			select.currentPrize = Ui.text("CurrentPrize", select.current);
			// Current and Upcoming each show a type, time and prize and have their own JOIN, which
			// calls joinCurrent or joinNext.
			Ui.button("JoinCurrent", select.current, "JOIN", select.joinCurrent);
			GameObject next = Ui.obj("Upcoming", panel);
			select.nextType = Ui.text("NextType", next);
			select.nextTime = Ui.text("NextTime", next);
			select.nextPrize = Ui.text("NextPrize", next);
			Ui.button("JoinNext", next, "JOIN", select.joinNext);
			Ui.button("Watch", panel, "WATCH", walk.hideShowSelect);
			// The pose picker is built on the scene root, not inside this panel, so hiding the
			// show select panel leaves it as it is.
			select.poseSelector = _poseSelector(ui);
			return panel;
		}

		private static GameObject _poseSelector(GameObject ui) {
			GameObject panel = Ui.panel("Poses", ui);
			PoseSelector selector = panel.AddComponent<PoseSelector>();
			selector.uI = ui;
			Ui.text("Title", panel, "Pick a pose");
			selector.posePet = PetBuilder.pet("PosePet", panel);
			// Both arrow components are given the poses panel; the PoseName text gets no field on
			// PoseSelector, only its own PoseName component.
			Ui.button("PreviousPose", panel, "<", selector.previous).AddComponent<PreviousPose>().poses = panel;
			Ui.text("PoseName", panel).AddComponent<PoseName>();
			Ui.button("NextPose", panel, ">", selector.next).AddComponent<NextPose>().poses = panel;
			Ui.button("Enter", panel, "ENTER", selector.select);
			Ui.button("Cancel", panel, "CANCEL", () => panel.SetActive(false));
			panel.SetActive(false);
			return panel;
		}

		private static GameObject _results(GameObject ui, PetwalkUI walk) {
			GameObject panel = Ui.panel("ResultsPanel", ui);
			GameObject board = Ui.obj("Leaderboard", panel);
			// The leaderboard has three top rows with their loves, plus separate texts for the
			// player's own loves and position.
			Global global = board.AddComponent<Global>();
			global.uI = ui;
			Ui.text("Title", board, "Top stylists");
			global.player1 = Ui.text("Player1", board);
			global.player1Loves = Ui.text("Player1Loves", board);
			global.player2 = Ui.text("Player2", board);
			global.player2Loves = Ui.text("Player2Loves", board);
			global.player3 = Ui.text("Player3", board);
			global.player3Loves = Ui.text("Player3Loves", board);
			global.loves = Ui.text("Loves", board);
			global.position = Ui.text("Position", board);

			GameObject history = Ui.obj("History", panel);
			// HistoryList reloads whenever it is enabled, so each showing of the results panel
			// fetches the history again.
			HistoryList list = history.AddComponent<HistoryList>();
			list.uI = ui;
			Ui.text("Title", history, "Your pet's shows");
			list.records = Ui.obj("Records", history);
			list.recordPrefab = _record();
			Ui.button("Done", panel, "DONE", walk.hideResults);
			return panel;
		}

		private static GameObject _record() {
			// The row is built without a parent and passed through Engine.MakePrefab; the result
			// becomes the template that HistoryList clones for each past show.
			GameObject row = Ui.obj("Record");
			HistoryRecord record = row.AddComponent<HistoryRecord>();
			record.date = Ui.text("Date", row);
			record.type = Ui.text("Type", row);
			record.percent = Ui.text("Percent", row);
			record.position = Ui.text("Place", row);
			record.kipps = Ui.text("Kipps", row);
			return Engine.MakePrefab(row);
		}

		private static GameObject _roundUp(GameObject ui, PetwalkUI walk) {
			GameObject panel = Ui.panel("RoundUp", ui);
			RoundUpView view = panel.AddComponent<RoundUpView>();
			view.uI = ui;
			Ui.text("Title", panel, "Your show is over! The winners:");
			// The names fill places and loves in the same order, so index 0 is the winner with
			// texts "First" and "FirstLoves", then Second and Third.
			string[] places = { "First", "Second", "Third" };
			view.places = new GameObject[places.Length];
			view.loves = new GameObject[places.Length];
			for (int i = 0; i < places.Length; i++) {
				view.places[i] = Ui.text(places[i], panel);
				view.loves[i] = Ui.text(places[i] + "Loves", panel);
			}
			Ui.button("Continue", panel, "CONTINUE", walk.hideRoundUp);
			Ui.button("GetChanged", panel, "GET CHANGED", walk.getChanged);
			return panel;
		}
	}
}
