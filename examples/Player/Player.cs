/*
 * Drives the registered scenes from text commands. start registers every builder, boots FirstPlay
 * and lets it settle; each run then splits a line, resolves the named object with find and turns
 * the verb into an Engine call. Everything printed during start or a command is captured by
 * _captured, returned to the caller and echoed to the real console. drag and release start from
 * Input.mousePosition rather than from the target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host {
	/// <summary>
	/// The engine host's part: registers the game's scenes, starts at FirstPlay, runs frames and turns a person's
	/// commands into taps, typing, drags and waits. Each command returns (and prints) what happened and what it showed.
	/// </summary>
	public static class Player {
		/// <summary>
		/// Passed to Engine.Wait after start and at the end of _execute; show, wait, blank lines
		/// and the early-return error paths skip it.
		/// </summary>
		private const float SETTLE_SECONDS = 0.1f;

		/// <summary>
		/// Printed for unknown verbs and wrong word counts; it describes the forms _execute
		/// accepts, so the two must change together.
		/// </summary>
		private const string HELP = @"Commands:
  show                      what the active scene shows
  tap <name>                tap a button, toggle or item
  type <name> <text>        type into a field (replaces its text)
  press <name> [x y]        press on an object (at its place, or at x y)
  drag <name> <x> <y>       drag what is pressed to x y
  drag <name> to <target>   drag what is pressed onto another object
  release <name>            let go
  slide <name> <value>      move a slider (0 to 1)
  colour <name> <h> <s> <b> pick a colour (hue, saturation, brightness, 0 to 1) on a colour picker
  wait <seconds>            let time pass
  quit";

		/// <summary>
		/// Keys must match the names the scene builders pass to LoadScene, such as PCC and
		/// DanceHero; start registers each pair.
		/// </summary>
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action> {
			{ "FirstPlay", FirstPlayScene.build },
			{ "Join", JoinScene.build },
			{ "Login", LoginScene.build },
			{ "PetSelect", PetSelectScene.build },
			{ "PetName", PetNameScene.build },
			{ "PCC", PCCScene.build },
			{ "Petwalk", PetwalkScene.build },
			{ "DanceHero", DanceHeroScene.build }
		};

		public static string start() {
			return _captured(() => {
				foreach (KeyValuePair<string, Action> scene in _scenes) {
					Engine.RegisterScene(scene.Key, scene.Value);
				}
				Engine.Boot("FirstPlay");
				Engine.Wait(SETTLE_SECONDS);
			});
		}

		/// <summary>
		/// Runs one command line; false once the person quits.
		/// </summary>
		public static bool run(string line, out string output) {
			// A local set inside the lambda, because the out parameter output cannot be captured
			// by one; _captured runs the lambda before returning, so goOn holds the result.
			bool goOn = true;
			output = _captured(() => goOn = _execute(line.Trim()));
			return goOn;
		}

		public static string run(string line) {
			string output;
			run(line, out output);
			return output;
		}

		private static bool _execute(string line) {
			// Empty entries are dropped, so repeated spaces separate words like one; type rejoins
			// the words from index 2 with single spaces, so spacing inside typed text collapses.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				return true;
			}
			string command = words[0].ToLowerInvariant();
			if (command == "quit") {
				Engine.Quit();
				return false;
			}
			if (command == "show") {
				_show();
				return true;
			}
			// Any other wait shape falls through: a bare wait prints HELP below, and wait 1 2
			// treats 1 as an object name.
			if (command == "wait" && words.Length == 2) {
				Engine.Wait(_number(words[1]));
				return true;
			}
			if (words.Length < 2) {
				Console.WriteLine(HELP);
				return true;
			}

			GameObject target = find(words[1]);
			if (target == null) {
				Console.WriteLine("Nothing called " + words[1] + " is on screen.");
				return true;
			}
			switch (command) {
			case "tap":
				if (!Engine.Click(target)) {
					Console.WriteLine(target.name + " can't be pressed.");
				}
				break;
			case "type":
				// GetComponentInChildren also looks at the target itself, so either the input or
				// its panel (UsernamePanel in the join scene) can be named.
				InputField field = target.GetComponentInChildren<InputField>();
				if (field == null || !Engine.Type(field, string.Join(" ", words.Skip(2)))) {
					Console.WriteLine("Can't type into " + target.name + ".");
				}
				break;
			case "press":
				// Only exactly two extra words count as coordinates; a single coordinate falls
				// back to the target's position.
				_point(target, words.Length == 4 ? new Vector3(_number(words[2]), _number(words[3]), 0f) : target.transform.position, Engine.PointerDown, Engine.MouseDown);
				break;
			case "drag":
				if (words.Length == 4 && words[2] == "to") {
					GameObject onto = find(words[3]);
					if (onto == null) {
						Console.WriteLine("Nothing called " + words[3] + " is on screen.");
						return true;
					}
					_dragTo(target, onto.transform.position);
				} else if (words.Length == 4) {
					_dragTo(target, new Vector3(_number(words[2]), _number(words[3]), 0f));
				} else {
					Console.WriteLine(HELP);
					return true;
				}
				break;
			case "release":
				_point(target, Input.mousePosition, Engine.PointerUp, Engine.MouseUp);
				break;
			case "slide":
				Slider slider = target.GetComponentInChildren<Slider>();
				if (slider == null || words.Length != 3) {
					Console.WriteLine("Can't slide " + target.name + ".");
				} else {
					slider.value = _number(words[2]);
				}
				break;
			case "colour":
				if (words.Length != 5) {
					Console.WriteLine(HELP);
					return true;
				}
				// No pointer event is involved: OnColorChange is sent by name to the target's
				// components with an HSBColor built from the three numbers.
				target.SendMessage("OnColorChange", new ColorPicker.HSBColor(_number(words[2]), _number(words[3]), _number(words[4])));
				break;
			default:
				Console.WriteLine(HELP);
				return true;
			}
			Engine.Wait(SETTLE_SECONDS);
			return true;
		}

		/// <summary>
		/// The object on screen with that name (or path "Parent/Child"), ignoring case; the first one in scene order.
		/// </summary>
		public static GameObject find(string name) {
			// Scans in Engine.AllObjects order and returns the first active match, so with
			// duplicate names such as the two Food buttons in PCCScene, the one built earlier
			// wins.
			foreach (GameObject candidate in Engine.AllObjects) {
				if (candidate.activeInHierarchy && _path(candidate).EndsWith(name, StringComparison.OrdinalIgnoreCase)) {
					string path = _path(candidate);
					// The match must be the whole path or start just after a slash: for a path
					// ending Menu/Food, "food" and "menu/food" match but "ood" does not, because
					// the character before it is F.
					if (path.Length == name.Length || path[path.Length - name.Length - 1] == '/') {
						return candidate;
					}
				}
			}
			return null;
		}

		private static string _path(GameObject go) {
			Transform parent = go.transform.parent;
			return parent == null ? go.name : _path(parent.gameObject) + "/" + go.name;
		}

		/// <summary>
		/// A drag goes in steps, as a finger moves, so what it passes over can feel it.
		/// </summary>
		private static void _dragTo(GameObject target, Vector3 to) {
			// The path is cut into STEPS equal lengths: for a distance of 10 the drag events land
			// at 2, 4, 6, 8 and 10 along it, with one Engine.Frame after each.
			Vector3 from = Input.mousePosition;
			const int STEPS = 5;
			for (int step = 1; step <= STEPS; step++) {
				_point(target, Vector3.MoveTowards(from, to, Vector3.Distance(from, to) * step / STEPS), Engine.PointerDrag, Engine.MouseDrag);
				Engine.Frame();
			}
		}

		private static void _point(GameObject target, Vector3 screen, Func<GameObject, Vector3, bool> pointer, Func<GameObject, Vector3, bool> mouse) {
			// Targets with any IEventSystemHandler component get the pointer call and others the
			// mouse call; a false result means nothing took the event.
			bool received = target.GetComponent<IEventSystemHandler>() != null ? pointer(target, screen) : mouse(target, screen);
			if (!received) {
				Console.WriteLine(target.name + " doesn't respond to that.");
			}
		}

		private static float _number(string text) {
			// Invariant culture, so 0.5 reads as one half under any locale; text that is not a
			// number throws out of _execute and run.
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		private static void _show() {
			Console.WriteLine("== " + Application.loadedLevelName + " ==");
			foreach (GameObject root in Engine.Roots) {
				_show(root, 0);
			}
		}

		private static void _show(GameObject go, int depth) {
			if (!go.activeSelf) {
				return;
			}
			List<string> parts = new List<string>();
			Button button = go.GetComponent<Button>();
			if (button != null) {
				// The label prints only when it differs from the object's name, compared with
				// case, so a button named Play with the label PLAY still shows it.
				Text label = go.GetComponentInChildren<Text>();
				parts.Add("[" + (button.interactable ? "button" : "button, can't be pressed") + "]" + (label != null && label.text != go.name ? " \"" + label.text + "\"" : ""));
			}
			Text text = go.GetComponent<Text>();
			// Text whose parent is a Button is skipped because the button line already shows it;
			// line breaks become " / " to keep one line per object.
			if (text != null && !string.IsNullOrEmpty(text.text) && (go.transform.parent == null || go.transform.parent.GetComponent<Button>() == null)) {
				parts.Add("\"" + text.text.Replace("\n", " / ") + "\"");
			}
			InputField field = go.GetComponent<InputField>();
			if (field != null) {
				parts.Add("[field] \"" + (field.inputType == InputField.InputType.Password ? new string('*', field.text.Length) : field.text) + "\"");
			}
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null) {
				parts.Add("[tick " + (toggle.isOn ? "on" : "off") + "]");
			}
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) {
				parts.Add("[bar " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
			}
			Animator animator = go.GetComponent<Animator>();
			if (animator != null && animator.currentState != animator.defaultState) {
				parts.Add("(" + animator.currentState + ")");
			}
			AudioSource audio = go.GetComponent<AudioSource>();
			if (audio != null && audio.isPlaying) {
				parts.Add("(playing " + audio.clip.name + ")");
			}
			ParticleSystem particles = go.GetComponent<ParticleSystem>();
			if (particles != null && particles.isPlaying) {
				parts.Add("(particles)");
			}
			if (parts.Count > 0) {
				Console.WriteLine(new string(' ', depth * 2) + go.name + " " + string.Join(" ", parts));
			}
			foreach (Transform child in go.transform) {
				_show(child.gameObject, depth + 1);
			}
		}

		private static string _captured(Action action) {
			// Console.Out is restored in finally, so a throwing action cannot leave output
			// redirected; the captured text is returned and echoed only when the action completes.
			TextWriter screen = Console.Out;
			StringWriter captured = new StringWriter();
			Console.SetOut(captured);
			try {
				action();
			} finally {
				Console.SetOut(screen);
			}
			string output = captured.ToString();
			screen.Write(output);
			return output;
		}
	}
}
