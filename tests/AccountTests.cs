/*
 * Tests that drive the login, registration, pet selection and pet naming flow by scripting taps,
 * typing and waits through Game.run. Each test then checks the loaded scene name, widget state
 * looked up by name through Player.find, and the User.Instance singleton. Server-side accounts are
 * set up by calling API and User directly through Game.play, without going through the screens.
 * Some tests create Servers outside a using block so they can dispose and recreate it partway
 * through. That lets one test check both the online and the offline behaviour.
 */
using System.Collections.Generic;
using Host;
using Model;
using Network;
using UI.Login;
using UI.PCC.Looks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
	public class AccountTests {
		/// <summary>
		/// The avatar names given to every account made by _account;
		/// loginLoadsTheAccountsPetsAndGoesToPetSelect compares User.Instance.avatarName with this
		/// list to show that login takes the avatar from the account.
		/// </summary>
		private static readonly List<string> AVATAR = new List<string> { "Happy", "Cosmic", "Dragon" };

		private static string _text(string name) {
			return Player.find(name).GetComponent<Text>().text;
		}

		private static string _field(string name) {
			return Player.find(name).GetComponent<InputField>().text;
		}

		/// <summary>
		/// Reports only the button's interactable flag, which is what the flows toggle while a
		/// field is invalid; it does not tell whether the button is active.
		/// </summary>
		private static bool _can(string button) {
			return Player.find(button).GetComponent<Button>().interactable;
		}

		/// <summary>
		/// Registers straight through the API with password secret1, an empty fourth argument, the
		/// lower-cased pet name and the pet name Sir Fluffy followed by the pet, so "Cat" gives an
		/// account whose pet name reads "Sir Fluffy Cat".
		/// </summary>
		private static void _account(string username, string pet) {
			Game.play(runner => API.Instance.register("device", username, "secret1", "", pet.ToLower(), AVATAR, new List<string> { "Sir", "Fluffy", pet }));
		}

		private static void _logIn(string username) {
			// The second play reads avatarId and token from API.Instance.response, so it must
			// follow the successful login call before any other API call replaces that answer.
			Game.play(runner => API.Instance.login("device", username, "secret1"));
			Game.play(runner => User.Instance.login(username, API.Instance.response["avatarId"], API.Instance.response["token"]));
		}

		private static void _load(string scene) {
			Application.LoadLevel(scene);
			// Waits a tenth of a second after loading, before the test reads the new scene's
			// objects.
			Engine.Wait(0.1f);
		}

		/// <summary>
		/// Each pet from the first: name | button label or "-" | tick | description.
		/// </summary>
		private static string[] _walk(Game game) {
			// The walk taps NextPet after each of the seven entries, so it ends on the last pet,
			// and callers rely on that when they count PreviousPet taps back from index 6.
			string[] seen = new string[7];
			for (int i = 0; i < seen.Length; i++) {
				string button = Player.find("Choose") == null ? "-" : _text("Choose/Label");
				seen[i] = _text("Name") + " | " + button + (Player.find("Tick") == null ? "" : " | tick") + " | " + _text("Description");
				game.run("tap NextPet");
			}
			return seen;
		}

		private static string _join(Game game) {
			// Starting from the first pet, NextPet moves to the second pet (Chimp in these tests),
			// which needs an account; so Done ends on the join screen, and the show output carries
			// the register instructions.
			return game.run("tap Play", "tap NextPet", "tap Choose", "tap Done", "show");
		}

		[Fact]
		public void startShowsTheIntroOnceAndGoesToPccOncePetsAreChosen() {
			using (new Servers())
			using (Game game = new Game(false)) {
				// Only the first start plays the intro movie; the restart below must not play it
				// again, and once a pet is chosen and named the game reopens in PCC.
				Assert.Contains("Movie: intro.mp4", Player.start());
				string shown = game.run("tap Parents", "show", "tap Close", "tap Privacy");
				Assert.Contains("Info \"Version 1.0.0\"", shown);
				Assert.Contains("Open URL: http://www.kidsgame.example/site/privacy", shown);

				Assert.DoesNotContain("Movie:", game.restart());
				Assert.Equal("FirstPlay", Application.loadedLevelName);
				game.run("tap Play", "tap Choose", "tap Done");
				Assert.Equal("PCC", Application.loadedLevelName);
				game.restart();
				Assert.Equal("PCC", Application.loadedLevelName);
			}
		}

		[Fact]
		public void loginCanBePressedOnlyWhileTheServerAnswers() {
			using (Game game = new Game()) {
				// With no server the Login button stays unpressable after two seconds; once
				// Servers is up, a 2.5 second wait is given before the same tap opens the Login
				// scene.
				Assert.Contains("Login can't be pressed.", game.run("wait 2", "tap Login"));
				using (new Servers()) {
					game.run("wait 2.5", "tap Login");
					Assert.Equal("Login", Application.loadedLevelName);
				}
			}
		}

		[Fact]
		public void registerForAChosenPetLogsInAndGoesToPcc() {
			using (new Servers())
			using (Game game = new Game()) {
				Assert.Contains(User.REGISTER_FIRST_PLAY, _join(game));
				game.run("tap Shuffle");
				// The avatar names shown after Shuffle are the ones the finished registration must
				// store in User.Instance.avatarName.
				List<string> avatar = new List<string> { _text("Name1"), _text("Name2"), _text("Name3") };
				Assert.NotNull(Player.find("PasswordPanel"));
				game.run("tap Next", "type Username abcd");
				// A four-letter username keeps Next unpressable, while the eight-character
				// kid12345 lets it go on.
				Assert.False(_can("Next"));
				game.run("type Username kid12345", "tap Next", "type Password secret1");
				Assert.Equal(InputField.InputType.Password, Player.find("Password").GetComponent<InputField>().inputType);
				game.run("tap ShowPassword");
				Assert.Equal(InputField.InputType.Standard, Player.find("Password").GetComponent<InputField>().inputType);
				// A confirmation that differs from the password keeps Next off; only typing the
				// matching secret1 lets the two final Next taps register and reach PCC.
				game.run("tap Next", "type Confirm secret2");
				Assert.False(_can("Next"));
				game.run("type Confirm secret1", "tap Next", "tap Next");

				Assert.Equal("PCC", Application.loadedLevelName);
				Assert.True(User.Instance.isLoggedIn);
				Assert.Equal("Chimp", User.Instance.pet.baseName);
				Assert.Equal(avatar, User.Instance.avatarName);
			}
		}

		[Fact]
		public void registerChecksEachFieldAndGoesBackStepByStep() {
			using (new Servers())
			using (Game game = new Game()) {
				_join(game);
				game.run("tap Next");
				// Worked limits from this table: 4 letters (abcd) and 17 letters are refused, 5
				// and 16 letters are accepted, and a space or an underscore is refused whatever
				// the length.
				foreach ((string name, bool ok) in new[] { ("abcd", false), ("abcde", true), ("abcdefghijklmnop", true), ("abcdefghijklmnopq", false), ("abc de", false), ("abc_de", false) }) {
					game.run("type Username " + name);
					Assert.Equal(ok, _can("Next"));
				}
				game.run("type Username kid12345", "tap Next", "type Password pass");
				Assert.False(_can("Next"));
				// Back from the password step must keep the text of both fields, and returning
				// with Next must show the same password again.
				game.run("type Password pass1", "tap Back");
				Assert.Equal("kid12345", _field("Username"));
				Assert.Equal("pass1", _field("Password"));
				game.run("tap Next");
				Assert.Equal("pass1", _field("Password"));
				game.run("type Password pass1", "tap Next", "type Confirm pass1", "tap Next");
				// An empty email is accepted, so the field is optional; bad@ and mum@example,
				// which has no dot after the @, are refused.
				foreach ((string email, bool ok) in new[] { ("bad@", false), ("mum@example", false), ("mum@example.com", true), ("", true) }) {
					game.run("type Email " + email);
					Assert.Equal(ok, _can("Next"));
				}
				// Four Back taps walk from the email step to the NameSelect panel; one more leaves
				// for PetSelect with tempSelected reset to the first pet, 0.
				game.run("tap Back", "tap Back", "tap Back", "tap Back");
				Assert.NotNull(Player.find("NameSelect"));
				game.run("tap Back");
				Assert.Equal("PetSelect", Application.loadedLevelName);
				Assert.Equal(0, User.Instance.tempSelected);
			}
		}

		[Fact]
		public void usernameProblemsKeepTheStepAndAFailedRegistrationLeaves() {
			// Held in a variable rather than a using block because the test disposes it and makes
			// a new one partway through.
			Servers servers = new Servers();
			using (Game game = new Game()) {
				_account("taken1", "Cat");
				_join(game);
				game.run("tap Next");
				// A taken name and an unsuitable name each show their own message and empty the
				// Username field; OK then returns to the same step.
				foreach ((string name, string message) in new[] { ("taken1", "already exists"), ("poopface", "not appropriate") }) {
					Assert.Contains(message, game.run("type Username " + name, "tap Next", "show"));
					Assert.Equal("", _field("Username"));
					game.run("tap OK");
				}
				servers.Dispose();
				// With the server gone, Next at the username step reports the missing connection
				// and also clears the field.
				Assert.Contains("An internet connection is required", game.run("type Username fresh1", "tap Next", "show"));
				game.run("tap OK");
				Assert.Equal("", _field("Username"));

				servers = new Servers();
				game.run("type Username fresh1", "tap Next", "type Password secret1", "tap Next", "type Confirm secret1", "tap Next");
				// Dropping the server just before the last Next makes registration fail after
				// every field was valid; the game then leaves for PetSelect without logging in.
				servers.Dispose();
				Assert.Contains("An internet connection is required", game.run("tap Next", "show"));
				game.run("tap OK");
				Assert.Equal("PetSelect", Application.loadedLevelName);
				Assert.False(User.Instance.isLoggedIn);
			}
		}

		[Fact]
		public void loginLoadsTheAccountsPetsAndGoesToPetSelect() {
			using (new Servers())
			using (Game game = new Game()) {
				_account("catlover", "Cat");
				User.Instance.tempUsername = "catlover";
				game.run("tap Login", "type Username catlover", "tap Next", "type Password wrong1");
				// A wrong password shows the retry message and clears only the Password field,
				// unlike the offline case in the next test, which clears both fields.
				Assert.Contains("Could not log in, please try again", game.run("tap Next", "show"));
				Assert.Equal("", _field("Password"));
				game.run("tap OK", "type Password secret1");
				Assert.Null(Player.find("Back"));
				game.run("tap Next");

				// After login, PetSelect opens on the account's pet (Cat), and the stored pet name
				// and avatar come from what _account registered.
				Assert.Equal("PetSelect", Application.loadedLevelName);
				Assert.Equal("Cat", _text("Name"));
				Assert.Equal("Sir Fluffy Cat", User.Instance.pet.nameString);
				Assert.Equal(AVATAR, User.Instance.avatarName);
			}
		}

		[Fact]
		public void loginGoesBackStepByStepAndWithoutServerClearsBoth() {
			Servers servers = new Servers();
			using (Game game = new Game()) {
				game.run("tap Login");
				Assert.False(_can("Next"));
				// Back from the password step removes the Password field, and Next brings it back.
				game.run("type Username nobody1", "tap Next", "tap Back");
				Assert.Null(Player.find("Password"));
				game.run("tap Next", "type Password secret1");
				servers.Dispose();
				// The server is disposed before the final Next, so the answer is the network
				// message, and both the username and the password fields are emptied.
				Assert.Contains("please check your network settings", game.run("wait 2.5", "tap Next", "show"));
				Login login = Object.FindObjectOfType<Login>();
				Assert.Equal("", login.username.GetComponent<InputField>().text);
				Assert.Equal("", login.password.GetComponent<InputField>().text);
				game.run("tap OK", "tap Back", "tap Back");
				Assert.Equal("FirstPlay", Application.loadedLevelName);
			}
		}

		[Fact]
		public void petSelectWalksTheSevenPetsAndChoosesOne() {
			using (Game game = new Game()) {
				// No server is started here, so nobody is logged in; Bear has the tick and can be
				// chosen, the next three pets ask for an account, and Tiger and Bunny have no
				// Choose button.
				game.run("tap Play", "wait 0.1");
				Assert.False(_can("PreviousPet"));
				Assert.Equal("tee", Player.find("Front/Top").GetComponent<TopClothingView>().item.itemId);
				string[] seen = _walk(game);
				Assert.StartsWith("Bear | LET'S GO! | tick | A big cuddly bear", seen[0]);
				Assert.StartsWith("Chimp | REGISTER NOW! | You need to create", seen[1]);
				Assert.StartsWith("Dog | REGISTER NOW! | You need to create", seen[4]);
				Assert.StartsWith("Tiger | - | To play with Tiger, you need to have a premium", seen[5]);
				Assert.StartsWith("Bunny | - | To play with Bunny", seen[6]);
				Assert.False(_can("NextPet"));

				// Five PreviousPet taps from the last pet (index 6) reach index 1, Chimp, whose
				// view wears a hoodie where Bear wore a tee; choosing it still opens PetName
				// without an account.
				game.run("tap PreviousPet", "tap PreviousPet", "tap PreviousPet", "tap PreviousPet", "tap PreviousPet", "wait 0.1");
				Assert.Equal("hoodie", Player.find("Front/Top").GetComponent<TopClothingView>().item.itemId);
				game.run("tap Choose");
				Assert.Equal("PetName", Application.loadedLevelName);
				Assert.Equal("Chimp", _text("BaseName"));
				_load("PetSelect");
				game.run("tap Home");
				Assert.Equal("FirstPlay", Application.loadedLevelName);
			}
		}

		[Fact]
		public void whichPetTellsByPremiumLoginAndOwnership() {
			using (Servers servers = new Servers())
			using (Game game = new Game()) {
				game.run("tap Play", "tap Choose", "tap Done");
				_account("catlover", "Cat");
				_logIn("catlover");
				_load("PetSelect");
				string[] seen = _walk(game);
				Assert.StartsWith("Bear | LET'S GO! | tick | A big", seen[0]);
				// Once logged in as catlover, a pet the account does not own shows the log-in
				// text, and Cat, which it owns, can be chosen.
				Assert.StartsWith("Chimp | - | To play with this pet, log in", seen[1]);
				Assert.StartsWith("Cat | I CHOOSE YOU! | A curious cat", seen[2]);
				Assert.StartsWith("Tiger | - | To play with Tiger, you need to have a premium", seen[5]);

				// After premium is set on the server, a fresh login and scene load are needed
				// before Tiger's text changes from the premium message.
				servers.server.setPremium("catlover", true);
				_logIn("catlover");
				_load("PetSelect");
				Assert.StartsWith("Tiger | - | To play with this pet, log in", _walk(game)[5]);
				// From index 6, four PreviousPet taps reach index 2, Cat; choosing an owned pet
				// goes straight to PCC.
				game.run("tap PreviousPet", "tap PreviousPet", "tap PreviousPet", "tap PreviousPet", "tap Choose");
				Assert.Equal("PCC", Application.loadedLevelName);
				Assert.Equal("Cat", User.Instance.pet.baseName);
			}
		}

		[Fact]
		public void petNameDoneGoesOnByLoginAndPet() {
			using (Game game = new Game()) {
				game.run("tap Play", "tap Choose");
				Assert.Equal("Bear", _text("BaseName"));
				string before = _text("Name1") + _text("Name2");
				game.run("tap Shuffle");
				// Shuffle must change the first two name parts; the third part is always the pet's
				// base name, here Bear.
				Assert.NotEqual(before, _text("Name1") + _text("Name2"));
				List<string> name = new List<string> { _text("Name1"), _text("Name2"), "Bear" };
				game.run("tap Done");
				Assert.Equal("PCC", Application.loadedLevelName);
				Assert.Equal(name, User.Instance.pet.name);

				_load("PetSelect");
				game.run("tap NextPet", "tap Choose", "tap Done");
				// Naming the second pet without an account stops on the Join scene with the
				// register-first instructions.
				Assert.Equal("Join", Application.loadedLevelName);
				Assert.Equal(User.REGISTER_FIRST_PLAY, _text("Instructions"));

				// With a token set and the third pet (index 2, Cat) selected, Done reaches PCC,
				// but the pet is not added to the user's pets.
				User.Instance.token = "signed-in";
				User.Instance.tempSelected = 2;
				_load("PetName");
				game.run("tap Done");
				Assert.Equal("PCC", Application.loadedLevelName);
				Assert.Equal("Cat", User.Instance.pet.baseName);
				Assert.False(User.Instance.hasPet(User.Instance.pet));
			}
		}

		[Fact]
		public void userNamesAndAddsTheChosenPetAndKeepsItAcrossRuns() {
			using (Game game = new Game()) {
				User user = User.Instance;
				Assert.True(user.firstPlay);
				Assert.False(user.hasInitialPets());
				user.tempSelected = 2;
				user.petNameSelected(new List<string> { "Sir", "Fluffy", "Cat" });
				Assert.Equal("Cat", user.pet.baseName);
				// Assigning tempSelected again, even to the same index, makes pet read Bear
				// instead of the named Cat.
				user.tempSelected = 2;
				Assert.Equal("Bear", user.pet.baseName);

				user.setIdOfTempSelectedPet("p7");
				// The pet is added twice on purpose; the checks after restart show that a single
				// saved pet with id p7 comes back.
				user.addTempSelectedPet();
				user.addTempSelectedPet();
				user.tempUsername = "kid12345";
				user.joinMessage = User.REGISTER_FIRST_PLAY;
				Assert.True(user.hasPets());
				Assert.Equal("Cat", user.pet.baseName);

				// Across the restart, the pet, the first-play flag and the seen video are kept,
				// but tempUsername and the register-first joinMessage are not, and the game opens
				// on PCC.
				game.restart();
				user = User.Instance;
				Assert.False(user.firstPlay);
				Assert.True(user.hasSeenVideo);
				Assert.Equal("Sir Fluffy Cat", user.pet.nameString);
				Assert.Equal("p7", (string)user.pet.json["petId"]);
				Assert.False(user.hasPet(Pets.Instance.get(0)));
				Assert.Null(user.tempUsername);
				Assert.NotEqual(User.REGISTER_FIRST_PLAY, user.joinMessage);
				Assert.Equal("PCC", Application.loadedLevelName);
			}
		}
	}
}
