using UnityEngine;
using System;
using System.Collections;
using Model.Petwalk;
using Network;

namespace UI.PetwalkUI
{
	public class PetwalkUI : BaseUI
	{
		// Game objects.
		public GameObject pet;
		public GameObject background;
		public GameObject loading;
		public GameObject error;
		public GameObject showSelect;
		public GameObject results;
		public GameObject roundUp;
		public GameObject petName;
		public GameObject avatarName;
		public GameObject loveButton;
		public GameObject cameraFlashesLeft;
		public GameObject cameraFlashesRight;
		public GameObject loveHearts;
		public GameObject music;
		
		// Constants.
		public static string NETWORK_ERROR = "Internet connection is required to play this game. Please try again later";
		public static string NEED_OUTFIT_ERROR = "You need to put on some {0} clothes before entering this show!";

		private const int MAX_FLASHES = 10;
		private const float PETWALK_UPDATE_INTERVAL = 0.5f;
		private const float PET_INTERVAL = 2.0f;

		// Text objects.
		private UnityEngine.UI.Text _petText;
		private UnityEngine.UI.Text _avatarText;
		
		// Analytics: Google Analytics.
		private GoogleAnalyticsV3 _googleAnalytics;
		
		// Love Button.
		private UnityEngine.UI.Button _loveButton;
		
		// Pet Expression.
		private PetExpression _expression;
		
		// Is the show running?
		private bool _paused;
		
		// Original position and scale of pet when first loaded.
		private Vector3 _startingPetPosition;
		private Vector3 _startingPetScale;
		
		// Time.
		private DateTime _startTime;

		private IEnumerator Start()
		{
			// Track time entering petwalk.
			_startTime = DateTime.Now;
		
			// Get text fields.
			_petText = petName.GetComponent<UnityEngine.UI.Text>();
			_avatarText = avatarName.GetComponent<UnityEngine.UI.Text>();

			// Look up the love button.
			_loveButton = loveButton.GetComponent<UnityEngine.UI.Button>();

			// Pet is in the Petwalk state
			pet.GetComponent<Animator>().SetBool("IsPetwalk", true);

			// Get th epet expresssion.
			_expression = pet.GetComponent("PetExpression") as PetExpression;

			// Back up the inital position and scale of the pet.
			_startingPetPosition = pet.transform.localPosition;
			_startingPetScale = pet.transform.localScale;

			// Load the show data.
			showLoading();
			yield return StartCoroutine(Petwalk.Instance.load());

			// Show network error.
			if (!API.Instance.success)
			{
				showError();
				yield break;
			}

			// Load google analytics.
			_googleAnalytics = (GoogleAnalyticsV3)GameObject.FindObjectOfType(typeof(GoogleAnalyticsV3));	
			
			// If Google Analytics is present, track petwalk.
			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogScreen("Petwalk");
			}

			// If the user has an outstanding prize, show round up.
			if (Model.User.Instance.hasOutstandingPrize(Petwalk.Instance.show.showId, Petwalk.Instance.show.nextShow.showId))
			{
				hideLoading();
				showRoundUp();
				yield break;
			}
			
			// Start the show.
			_startShow();
			
			yield return new WaitForSeconds(1.0f); // Temporary, till we get proper pet loading animation.
						
			hideLoading();
		}
		
		/// <summary>
		/// Logs whole seconds since Start, truncated toward zero, only when analytics was found.
		/// </summary>
		private void OnDestroy()
		{
			// Track length of time on petwalk. If google analytics is present.
			TimeSpan span = DateTime.Now.Subtract(_startTime);
					
			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogTiming("Petwalk", (long) span.TotalSeconds, "Play", string.Empty);
			}
		}
		
		private void OnApplicationPause()
		{
			// Save the user.
			Model.User.Instance.save();
		}
		
		private void OnApplicationQuit()
		{
			// Save the user.
			Model.User.Instance.save();
		}
				
		// If the user decided they don't want to see this pet, jump to the next one on the list.
		public void nextPet()
		{
			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogEvent("Petwalk", "Next", string.Empty, 0);
			}

			// Stops every coroutine on this component, including loadPets and flashes, before
			// resetting the pet.
			StopAllCoroutines();

			// First disable the pet.
			PetView petView = pet.GetComponent("PetView") as PetView;
			petView.viewAngle = 0.0f;
			petView.viewAlpha = 0.0f;
			
			// Restore the petto it's original position an scale.
			pet.transform.localPosition = _startingPetPosition;
			pet.transform.localScale = _startingPetScale;
			
			// Turn the pet off and on.
			pet.SetActive(false);
			pet.SetActive(true);
			
			// Turn the "Petwalk" flag back on.
			pet.GetComponent<Animator>().SetBool("IsPetwalk", true);
			
			// Load the pets again.
			StartCoroutine(loadPets());
		}
		
		// Load the petwalk pets.
		private IEnumerator loadPets()
		{
			while (true)
			{
			
				// Blank the pet's name and avatar.
				_petText.text = string.Empty;
				_avatarText.text = string.Empty;
				
				// Disable the love button.
				_loveButton.interactable = false;
			
				// Show is over.
				if (Petwalk.Instance.show == null)
				{
					yield break;
				}
				
				// If the user has entered a show, is that show still today, or tomorrow?
				// If not, show round up instead.
				bool lastIsCurrent = Model.User.Instance.lastShowId == Petwalk.Instance.show.showId;
				bool lastIsNext = Model.User.Instance.lastShowId == Petwalk.Instance.show.nextShow.showId;
				
				// Round up is shown when the user's last show is neither the current nor the next
				// one, or when it is the current one and that show already has a round up.
				if ((!string.IsNullOrEmpty(Model.User.Instance.lastShowId) && !lastIsCurrent && !lastIsNext) ||
					(lastIsCurrent && Petwalk.Instance.show.hasRoundUp))
				{
					showRoundUp();
					yield break;
				}
																	
				// If the show isn't paused, and the entrant hasn't changed.
				if (!_paused && !Petwalk.Instance.entrantChanged)
				{
					// Show is over, there is a new one.
					yield return StartCoroutine(Petwalk.Instance.nextPet());
					
					// No show running.
					if (!Petwalk.Instance.isShow)
					{
						showShowSelect();
						yield break;
					}
				}
					
				// If the show isn't paused.
				if (!_paused)
				{
					// Load the pet.
					yield return StartCoroutine(loadPet());
				}
				
				yield return new WaitForSeconds(PETWALK_UPDATE_INTERVAL);
			}
		}
		
		// If the user decided that they like this pet. Make that known.
		public void love()
		{
			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogEvent("Petwalk", "Love", string.Empty, 0);
			}

			// Disable the love button.
			_loveButton.interactable = false;
			
			// If they do, then report it and go to the next one.
			StartCoroutine(Petwalk.Instance.love());

			// Do the particle effect.
			loveHearts.GetComponent<ParticleSystem>().Play();
		}
		
		// If the show just ended, show the round up.
		public void showRoundUp()
		{
			hideLoading();
			_paused = true;
			roundUp.SetActive(true);
		}
		
		// Hide the round up.
		public void hideRoundUp()
		{
			hideLoading();

			// Clear last show id.
			Model.User.Instance.lastShowId = null;

			// Hide the round up.
			roundUp.SetActive(false);

			// As long as there is a show, continue on.
			if (Petwalk.Instance.isShow)
			{
				_paused = false;

				StopAllCoroutines();
				_startShow();
			}
			else
			{
				// Show the next show.
				_startShow();
				showShowSelect();
			}
		}
		
		// Show the show select.
		public void showShowSelect()
		{
			// Pause the ui.
			_paused = true;
			
			// Stop loading.
			hideLoading();
			
			// Show the join screen.
			showSelect.SetActive(true);

			// When the join screen hides, the pet is turned back on.
			nextPet();

			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogEvent("Petwalk", "JoinOpen", string.Empty, 0);
			}
		}
		
		// Hide the show select.
		public void hideShowSelect()
		{
			// Stop loading.
			hideLoading();
			
			// Hide the shows.
			showSelect.SetActive(false);
			
			// Unpause the ui.
			_paused = false;

			// Restart petwalk on fresh.
			StopAllCoroutines();
			StartCoroutine(loadPets());
		}
		
		// Show the loading dialog.
		public void showLoading()
		{
			loading.SetActive(true);
		}
		
		// Hide the loading dialog.
		public void hideLoading()
		{
			loading.SetActive(false);
		}
		
		// Show the results dialog.
		public void showResults()
		{
			_paused = true;
			results.SetActive(true);

			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogEvent("Petwalk", "Results", string.Empty, 0);
			}
		}
		
		// Hide the results dialog.
		public void hideResults()
		{
			results.SetActive(false);
			_paused = false;
		}
		
		// Show the error dialog.
		public void showError(string message)
		{
			_paused = true;
			StopAllCoroutines();

			showSelect.SetActive(false);
			hideResults();
			hideLoading();
			
			error.SetActive(true);
			error.GetComponentInChildren<UnityEngine.UI.Text>().text = message;
		}
		
		// Show the network error dialog.
		public void showError()
		{
			showError(NETWORK_ERROR);
		}

		// Close petwalk.
		public void close(bool openShop=false)
		{
			// Allow petwalk to tell main menu if the shop needs to be opened.
			if (Petwalk.Instance.openShop)
			{
				Petwalk.Instance.openShop = true;
			}
			else
			{
				Petwalk.Instance.openShop = openShop;
			}

			Petwalk.Instance.unload();
			
			SceneLoader sceneLoader = gameObject.GetComponent("SceneLoader") as SceneLoader;
			sceneLoader.LoadScene("PCC");
		}

		// Get changed button hit.
		public void getChanged()
		{
			// Close and open the shop.
			close(true);
		}
		
		// Load the name and apply the look.
		private IEnumerator loadPet()
		{
			// Get pet and avatar names.
			_petText.text = Petwalk.Instance.petNameString;
			_avatarText.text = "Styled by\n" + Petwalk.Instance.avatarNameString;

			// If there's no persondality, somethings wrong.         
			if (Petwalk.Instance.entrant == null)
			{
				yield break;
			}

			// Enable the love button if it's not disabled.
			_loveButton.interactable = !Petwalk.Instance.entrant.hasLoved && !Petwalk.Instance.entrant.isMine;
			
			// No show? 
			if (Petwalk.Instance.show == null)
			{
				showError(NETWORK_ERROR);
				yield break;
			}

			Model.Pet newPet = Petwalk.Instance.entrant.pet;

			PetView petView = pet.GetComponent("PetView") as PetView;


			// If the pet is invalid.
			if (newPet == null)
			{
				Debug.LogError("Invalid pet");
				yield break;
			}
			
			// Load the new pet.
			_expression.sheet = newPet.spriteSheet;
			petView.pet = newPet;
			petView.outfit = Model.Petwalk.Petwalk.Instance.entrant.outfit;

			
			// Play the flash animation
			Animator animator = pet.GetComponent<Animator>();

			animator.SetTrigger("Petwalk Pet");

			// Ten steps of 0.1 per frame fade the pet in; the final assignment makes sure it ends
			// at exactly 1 despite float drift.
			for (float a = 0.0f; a < 1.0f; a += 0.1f)
			{
				petView.viewAlpha = a;
				yield return null;
			}

			petView.viewAlpha = 1.0f;

			// Show an animation.
			string poseName = "headlean";
		
			animator.SetTrigger(poseName);

			// Waits for the pose clip to start and then to finish, so the 1.5s hold counts from
			// the end of the pose.
			while (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name != poseName)
			{
				yield return null;
			}
			
			while (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == poseName)
			{
				yield return null;
			}
			
			// Wait a second and a half
			yield return new WaitForSeconds(1.5f);
			
			// Fade the pet out
			for (float a = 1.0f; a > 0.0f; a -= 0.1f)
			{
				petView.viewAlpha = a;
				yield return null;
			}

			petView.viewAlpha = 0.0f;

			// Wait for pose to exit
			while (!pet.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Pet Idle"))
			{
				yield return null;
			}
		}
		
		
		// Flashes
		private IEnumerator flashes()
		{
			ParticleSystem flashesLeft = cameraFlashesLeft.GetComponent<ParticleSystem>();
			ParticleSystem flashesRight = cameraFlashesRight.GetComponent<ParticleSystem>();
			
			while (true)
			{
				if (Petwalk.Instance.entrant != null)
				{
					// Integer division gives one flash per second per loves-per-entrant, capped at
					// 10; for example 45 loves across 10 entrants gives 4.
					int flashes = Petwalk.Instance.entrant.loves / Petwalk.Instance.show.entrantCount;
				
					if (flashes > MAX_FLASHES)
					{
						flashes = MAX_FLASHES;
					}
				
					flashesLeft.emissionRate = flashes;
					flashesRight.emissionRate = flashes;
				}
				
				yield return new WaitForSeconds(PETWALK_UPDATE_INTERVAL);
			}
		}
		
		// Start the show.
		private void _startShow()
		{
			// Get the audio source.
			AudioSource audio = music.GetComponent<AudioSource>();
		
			// Only the normal show gets camera flashes; the incredible show just changes the music
			// and background.
			if (Petwalk.Instance.showType == Model.ItemType.Normal)
			{
				// Background.
				audio.clip = Resources.Load<AudioClip>("Audio/petwalk_theme");
				background.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/bg_petwalk");
	
				// Kick off flashes.
				StartCoroutine(flashes());
			}
			else
			{
				// Background.
				audio.clip = Resources.Load<AudioClip>("Audio/super_theme");
				background.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/bg_petwalk_super");
			}

			audio.Play();
			
			// Start the loop.
			StartCoroutine(loadPets());		
		}
	}
}
