using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Model;

namespace UI.PCC {
	/// <summary>
	/// A tutorial as a row of states: each state shows its message (with its height), an OK button where the state moves
	/// on with OK, a light or dark background, the message on the right or left, and a highlight on the control to use.
	/// When the last state is reached the tutorial is done and hides itself; a player who has seen it never gets it again.
	/// </summary>
	public abstract class BaseOnboarding : MonoBehaviour {
		private const float LIGHT_ALPHA = 0.2f;
		private const float DARK_ALPHA = 0.7f;
		private const float MESSAGE_X = 300f;

		public GameObject message;
		public GameObject messageText;
		public GameObject okButton;
		public GameObject background;
		public GameObject highlighter;

		protected string[] messages;
		protected float[] messageHeights;
		protected int state;
		protected int lastState;

		protected abstract int finalState();

		protected abstract void done();

		protected abstract bool okActive { get; }

		protected abstract bool lightBackground { get; }

		protected abstract bool right { get; }

		protected void start() {
			if (Singleton<User>.Instance.hasSeenOnboarding) {
				state = finalState();
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the current state's message panel.
		/// </summary>
		protected void update() {
			messageText.GetComponent<Text>().text = messages[state];
			RectTransform panel = message.GetComponent<RectTransform>();
			panel.sizeDelta = new Vector2(panel.sizeDelta.x, messageHeights[state]);
			Vector3 position = message.transform.localPosition;
			position.x = right ? MESSAGE_X : -MESSAGE_X;
			message.transform.localPosition = position;
			okButton.SetActive(okActive);
			background.GetComponent<Image>().color = new Color(0f, 0f, 0f, lightBackground ? LIGHT_ALPHA : DARK_ALPHA);
		}

		protected void highlight(GameObject target) {
			highlighter.SetActive(true);
			highlighter.transform.position = target.transform.position;
		}

		protected void unhighlight() {
			highlighter.SetActive(false);
		}

		/// <summary>
		/// Moves the tutorial on; does nothing while the tutorial is not running.
		/// </summary>
		public void next() {
			if (gameObject.activeInHierarchy) {
				StartCoroutine(doNext());
			}
		}

		protected virtual IEnumerator doNext() {
			completeNext();
			yield break;
		}

		protected void completeNext() {
			state++;
			if (state >= finalState()) {
				done();
				unhighlight();
				gameObject.SetActive(false);
			}
		}
	}
}
