using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
	/// <summary>
	/// Builds scene objects the way the editor's scenes hold them: named objects under a parent, with their components.
	/// </summary>
	public static class Ui {
		public static GameObject obj(string name, GameObject parent = null, float x = 0f, float y = 0f) {
			GameObject go = new GameObject(name);
			if (parent != null) {
				go.transform.SetParent(parent.transform, false);
			}
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		public static GameObject panel(string name, GameObject parent, bool active = true) {
			GameObject go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			go.SetActive(active);
			return go;
		}

		public static GameObject text(string name, GameObject parent, string value = "") {
			GameObject go = obj(name, parent);
			go.AddComponent<Text>().text = value;
			return go;
		}

		/// <summary>
		/// A button with its label as a child Text, and the onClick calls the editor would wire.
		/// </summary>
		public static GameObject button(string name, GameObject parent, string label, params UnityAction[] onClick) {
			GameObject go = obj(name, parent);
			Button button = go.AddComponent<Button>();
			foreach (UnityAction action in onClick) {
				button.onClick.AddListener(action);
			}
			text("Label", go, label);
			return go;
		}

		public static GameObject input(string name, GameObject parent) {
			GameObject go = obj(name, parent);
			go.AddComponent<InputField>();
			return go;
		}

		public static GameObject image(string name, GameObject parent) {
			GameObject go = obj(name, parent);
			go.AddComponent<Image>();
			return go;
		}

		public static GameObject sprite(string name, GameObject parent, float x = 0f, float y = 0f) {
			GameObject go = obj(name, parent, x, y);
			go.AddComponent<SpriteRenderer>();
			return go;
		}

		public static GameObject audio(string name, GameObject parent = null) {
			GameObject go = obj(name, parent);
			go.AddComponent<AudioSource>();
			return go;
		}

		/// <summary>
		/// The camera, the analytics object and the "UI" object (tagged, with a SceneLoader) every scene has.
		/// </summary>
		public static GameObject scene() {
			GameObject camera = obj("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			obj("Analytics").AddComponent<GoogleAnalyticsV3>();
			GameObject ui = obj("UI");
			ui.tag = "UI";
			ui.AddComponent<SceneLoader>();
			ui.AddComponent<AudioSource>();
			return ui;
		}
	}
}
