/*
 * Builds the login scene around a Login component: username and password inputs with a
 * show-password toggle, Back and Next, a message panel and the shared loading cover. The password,
 * its toggle and the message start hidden, so only the username shows at first.
 */
using UI;
using UI.Login;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static class LoginScene {
		public static void build() {
			GameObject ui = Ui.scene();
			Login login = ui.AddComponent<Login>();
			Ui.text("Title", ui, "Log in");
			login.username = Ui.input("Username", ui);
			login.password = Ui.input("Password", ui);
			login.passwordCheck = Ui.obj("ShowPassword", ui);
			login.passwordCheck.AddComponent<Toggle>();
			login.password.AddComponent<PasswordInput>().check = login.passwordCheck;
			login.backButton = Ui.button("Back", ui, "BACK", login.prev);
			login.nextButton = Ui.button("Next", ui, "NEXT", login.next);
			login.nextButton.AddComponent<LoginButton>().uI = ui;
			login.message = Ui.panel("Message", ui);
			Ui.text("Text", login.message);
			Ui.button("OK", login.message, "OK", login.hideMessage);
			login.loading = FirstPlayScene.loading(ui);

			login.password.SetActive(false);
			login.passwordCheck.SetActive(false);
			login.message.SetActive(false);
		}
	}
}
