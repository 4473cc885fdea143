using UnityEngine;
using UnityEngine.UI;

using Utils;

using Model;
using Network;

namespace UI.FirstPlay {
	/*
	 * FirstPlay
	 * 
	 *  Handles the display of the initial FirstPlay scene
	 */
	
	public class FirstPlay : MonoBehaviour {
		private const float NETWORK_CHECK_INTERVAL = 0.2f; 

		public GameObject loginButton;
		public GameObject parentsButton;
		public GameObject parents;
		public GameObject loading;
		public GoogleAnalyticsV3 googleAnalytics;

		private bool _reachable = false;

		private Button _login;

		/// <summary>
		/// A user with initial pets goes straight to the PCC scene; otherwise a first time user who
		/// has not seen the intro gets the video once.
		/// </summary>
		private void Start() {
			API.Instance.up();
			Pets.Instance.up(); // Pets.Instance gets called in other places but its worth making sure this is up. (PCD-936)
			
			if (User.Instance.hasInitialPets()) {
				loading.SetActive(true);
				StartCoroutine(finishLoadingAfterDelay());
				SceneLoader loader = gameObject.GetComponent("SceneLoader") as SceneLoader;
				loader.LoadScene("PCC");
			}
			else if (User.Instance.firstPlay && !User.Instance.hasSeenVideo) {
				loading.SetActive(true);
				StartCoroutine(finishLoadingAfterDelay());
				// The loading cover is hidden a second after start by the coroutine, whichever
				// branch ran.
				Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.Hidden);
				// For whatever reason, the movie gets played twice sometimes. Setting 'hasSeenVideo == true' fixes it (PCD-1153)
				User.Instance.hasSeenVideo = true;
			}
			
			_login = loginButton.GetComponent<Button>();
			
			googleAnalytics.LogScreen("FirstPlay");
		}

		/// <summary>
		/// Login is only available while the API is reachable; the button is only touched when
		/// reachability changes.
		/// </summary>
		private void Update() {
			if (API.Instance.reachable != _reachable) {
				_reachable = API.Instance.reachable;
				_login.interactable = _reachable;
			}
		}
		
		private System.Collections.IEnumerator finishLoadingAfterDelay() {
			yield return new WaitForSeconds(1);
			loading.SetActive(false);
		}
		
		public void showParents() {
			googleAnalytics.LogEvent("FirstPlay", "Parents", string.Empty, 0);
			parentsButton.SetActive(false);
			parents.SetActive(true);
			Text info = parents.transform.Find("Info").gameObject.GetComponent<Text>();
			// The parents panel shows the build version in its Info text.
			info.text = Builder.versionString;
		}
		
		public void hideParents() {
			parentsButton.SetActive(true);
			parents.SetActive(false);
		}
		
		public void openPrivacy() {
			Application.OpenURL("http://www.kidsgame.example/site/privacy");
		}
		
		/*
		 * playButtonSound()
		 * 
		 * Requires the play button to have an attached audio source
		 */
		public void playButtonSound() {
			AudioSource sound = gameObject.GetComponent<AudioSource>();
			sound.Play();
		}
	}
}
