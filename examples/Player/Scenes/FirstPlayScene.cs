/*
 * Builds the opening scene on a FirstPlay component: a title, Play to PetSelect, a Log in button
 * made uninteractable, a parents panel and a privacy button. loading provides the hidden wait
 * cover that the join and login scenes reuse.
 */
using UI;
using UI.FirstPlay;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static class FirstPlayScene {
		public static void build() {
			GameObject ui = Ui.scene();
			SceneLoader loader = ui.GetComponent<SceneLoader>();
			FirstPlay first = ui.AddComponent<FirstPlay>();
			Ui.text("Title", ui, "Welcome to the pet game!");
			Ui.button("Play", ui, "PLAY", () => loader.LoadScene("PetSelect"));
			first.loginButton = Ui.button("Login", ui, "LOG IN", () => loader.LoadScene("Login"));
			// show lists this as a button that can't be pressed until something enables it.
			first.loginButton.GetComponent<Button>().interactable = false;
			first.parentsButton = Ui.button("Parents", ui, "PARENTS", first.showParents);
			Ui.button("Privacy", ui, "PRIVACY", first.openPrivacy);
			first.parents = Ui.panel("ParentsPanel", ui);
			Ui.text("Note", first.parents, "For parents: this game saves your child's pets on our server once they register.");
			Ui.text("Info", first.parents);
			Ui.button("Close", first.parents, "CLOSE", first.hideParents);
			first.loading = loading(ui);
			first.googleAnalytics = Object.FindObjectOfType<GoogleAnalyticsV3>();
			first.parents.SetActive(false);
		}

		/// <summary>
		/// The loading cover the account scenes share: hidden, with animated dots.
		/// </summary>
		internal static GameObject loading(GameObject ui) {
			GameObject cover = Ui.panel("Loading", ui);
			Ui.text("Wait", cover, "Please wait");
			Ui.text("Dots", cover).AddComponent<LoadingEllipsis>();
			cover.SetActive(false);
			return cover;
		}
	}
}
