/*
 * Builds the registration scene around Register: a three-spinner name picker with Shuffle, then
 * username, password, confirm and email panels, each a prompt plus an input. One ShowPassword
 * toggle serves both password inputs through _hidden. The field panels and the dialog are hidden
 * at the end, so the name picker is the first step shown.
 */
using UI;
using UI.Join;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static class JoinScene {
		public static void build() {
			GameObject ui = Ui.scene();
			SceneLoader loader = ui.GetComponent<SceneLoader>();
			Register register = ui.AddComponent<Register>();
			Ui.text("Instructions", ui).AddComponent<Instructions>();

			// The chained assignment stores the panel both in Register and in the local names used
			// below.
			GameObject names = register.nameSelect = Ui.panel("NameSelect", ui);
			Ui.text("Prompt", names, "Pick your name");
			AvatarNameSpinners spinners = names.AddComponent<AvatarNameSpinners>();
			spinners.UI = ui;
			spinners.spinner0 = spinner("Part1", names);
			spinners.spinner1 = spinner("Part2", names);
			spinners.spinner2 = spinner("Part3", names);
			Ui.button("Shuffle", names, "SHUFFLE", spinners.shuffle);

			register.username = field("Username", ui, "Choose a username: 5 to 16 letters or numbers");
			register.password = field("Password", ui, "Choose a password: 5 to 16 letters or numbers");
			// Made with the password panel as parent, yet _hidden also hands it to the confirm
			// field.
			register.passwordCheck = Ui.obj("ShowPassword", register.password);
			register.passwordCheck.AddComponent<Toggle>();
			_hidden(register.password, register.passwordCheck);
			register.confirm = field("Confirm", ui, "Type your password again");
			_hidden(register.confirm, register.passwordCheck);
			register.email = field("Email", ui, "A parent's email (you can leave it empty)");

			register.loading = FirstPlayScene.loading(ui);
			register.dialog = Ui.panel("Dialog", ui);
			register.dialogText = Ui.text("Message", register.dialog);
			Ui.button("OK", register.dialog, "OK", register.closeDialog);
			register.backButton = Ui.button("Back", ui, "BACK", register.back);
			register.backButton.AddComponent<PreviousPanel>().uI = ui;
			register.nextButton = Ui.button("Next", ui, "NEXT", register.next);
			register.nextButton.AddComponent<NextPanel>().uI = ui;
			register.already = Ui.button("Already", ui, "I HAVE AN ACCOUNT", () => loader.LoadScene("Login"));

			register.username.SetActive(false);
			register.password.SetActive(false);
			register.confirm.SetActive(false);
			register.email.SetActive(false);
			register.dialog.SetActive(false);
		}

		/// <summary>
		/// A name spinner: the Spinner with its shown Text as a child.
		/// </summary>
		internal static GameObject spinner(string name, GameObject parent) {
			GameObject go = Ui.obj(name, parent);
			go.AddComponent<Spinner>();
			// The text takes the spinner's last character, so Part1 gives Name1; an empty name
			// would make Substring throw.
			Ui.text("Name" + name.Substring(name.Length - 1), go);
			return go;
		}

		private static GameObject field(string name, GameObject ui, string prompt) {
			GameObject panel = Ui.panel(name + "Panel", ui);
			Ui.text(name + "Prompt", panel, prompt);
			Ui.input(name, panel);
			return panel;
		}

		private static void _hidden(GameObject panel, GameObject check) {
			// Needs an InputField in the panel; if GetComponentInChildren finds none, it returns
			// null and this throws.
			panel.GetComponentInChildren<InputField>().gameObject.AddComponent<PasswordInput>().check = check;
		}
	}
}
