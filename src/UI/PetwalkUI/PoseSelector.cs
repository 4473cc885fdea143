using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Model;
using Model.Petwalk;
using Model.Shops;
using Network;

namespace UI.PetwalkUI
{
	public class PoseSelector : MonoBehaviour
	{
		// Errors.
		private const string NO_POSES_ERROR = "You need to purchase at least one move before you can enter a show";

		// Time between pose updates when we revert to null for re-activation to happen. eg: OnEnable.
		private const float POSE_CHANGE_INTERVAL = 0.3f;

		// Pets.
		public GameObject uI;
		public GameObject posePet;
	
		// Available poses.
		private List<Pose> _poses;
		private int _selected;

		// Analytics: Google Analytics.
		private GoogleAnalyticsV3 _googleAnalytics;

		// Current show id.
		private string _showId;

		private void Start()
		{
			// Get model, and convert to view.
			List<ShopItem> poses = Shops.Instance.movesItems;
		
			// Create a new list of poses and wrap shop items.
			_poses = new List<Pose>();
		
			// Each shop item in the moves list is cast to MovesItem, so every entry must be one.
			foreach (MovesItem shopItem in poses)
			{
				if (shopItem.hasPurchased) _poses.Add(new Pose(shopItem));
			}
		
			// Throw an error if there are no poses.
			if (_poses.Count == 0)
			{
				PetwalkUI ui = uI.GetComponent("PetwalkUI") as PetwalkUI;
				ui.showError(NO_POSES_ERROR);
			}
		
			// First on the list is selected.
			_selected = 0;

			// Set pet and outfits.
			UI.PetView pet = posePet.GetComponent("PetView") as UI.PetView;
			pet.pet = User.Instance.pet;

			// Load google analytics.
			_googleAnalytics = (GoogleAnalyticsV3)GameObject.FindObjectOfType(typeof(GoogleAnalyticsV3));			
		}
		
		private void OnEnable()
		{
			// Whenever this is enabled. Start a pet animation.
			posePet.SetActive(true);

			// Instantiate an entrant when this view is activated.
			StartCoroutine(setOutfit());
			
			// Start the pose for the current pet.
			StartCoroutine(changePose());
		}
		
		// Turn off the thumbnail onDisable.
		private void OnDisable()
		{
			if (posePet != null)
			{
				posePet.SetActive(false);
			}
		}

		// Accessor for the current show.
		public string showId
		{
			get
			{
				return _showId;
			}

			set
			{
				_showId = value;
			}
		}		
		
		// Tell the pet view it's view point is the front view.
		private IEnumerator setOutfit()
		{
			// Wait for the pet view to turn on,
			PetView petView = posePet.GetComponent("PetView") as PetView;

			while (!petView.front.activeSelf)
			{
				yield return null;
			}

			// Replaces the show entrant with one built from the user's pet so the preview wears
			// the user's look.
			Petwalk.Instance.entrant = new Entrant(User.Instance.pet);
			petView.outfit = Petwalk.Instance.entrant.outfit;
		}		
		
		// Accessor for the current pose.
		public Pose pose
		{
			get
			{
				if (_poses == null || _poses.Count == 0)
				{
					return null;
				}

				return _poses[_selected];
			}
		}

		// Select the next pose.
		public void next()
		{
			if (nextAvailable())
			{
				++_selected;
				StartCoroutine(changePose());
			}
		}
		
		// Select the previous pose.
		public void previous()
		{
			if (previousAvailable())
			{
				--_selected;
				StartCoroutine(changePose());
			}
		}	
							
		// Check if there's a previous pose.
		public bool previousAvailable()
		{
			return (_selected > 0);
		}
						
		// Check if there's a next pose.
		public bool nextAvailable()
		{
			if (_poses == null)
			{
				return false;
			}

			return (_selected < _poses.Count - 1);
		}
						
		// Select the pet.
		public void select()
		{
			StartCoroutine(join());
		}
		
		// Join the event.
		private IEnumerator join()
		{
			// Get ui.
			PetwalkUI ui = uI.GetComponent("PetwalkUI") as PetwalkUI;

			// Hide the pet.
			posePet.SetActive(false);
			
			// Show UI.
			ui.showLoading();

			// Get user pet.
			Pet pet = User.Instance.pet;
			List<string> name = pet.name;

			// User pet premium name.
			if (User.Instance.isPremium)
			{
				name = new List<string>(pet.premiumName.Split(new[] { ' ' }));
				name.Add(pet.baseName);
			}

			// Enter the petwalk.
            yield return StartCoroutine(API.Instance.enter(
                                            _showId,
                                            User.Instance.avatarId,
                                            User.Instance.token,
                                            name,
                                            pet.lookJson));
			
			// Network failure or successfully entered petwalk?
			if (!API.Instance.success)
			{
				posePet.SetActive(true);
				ui.hideLoading();
				ui.showError();
				yield break;
			}
			
			// Track that the user entered a petwalk event.
			if (_googleAnalytics != null)
			{
				_googleAnalytics.LogEvent("Petwalk", "JoinShow", string.Empty, 0);
			}

			// Keep show id for last show (so we know when to show round up)
			string currentShow = Petwalk.Instance.show.showId;
			string nextShow = Petwalk.Instance.nextShow.showId;
			string entrantId = (string)API.Instance.response["entrantId"];

			// The stored entry goes to whichever of the current or next show matches; any other
			// show id records nothing.
			if (_showId.Equals(currentShow))
			{
				User.Instance.enterShow(Petwalk.Instance.show, entrantId);
			}
			else if (_showId.Equals(nextShow))			
			{
				User.Instance.enterShow(Petwalk.Instance.nextShow, entrantId);
			}

			// Show that the user has joined the event.
			if (Petwalk.Instance.isShow)
			{
				ui.hideShowSelect();
			}
				
			ui.hideLoading();
			gameObject.SetActive(false);
		}
		
		// Change the pose on the pet.
		private IEnumerator changePose()
		{
			// Unset the pose.
			User.Instance.pet.pose = null;
			yield return new WaitForSeconds(POSE_CHANGE_INTERVAL);

			// Set the pose.
			User.Instance.pet.pose = pose;
		}		
	}	
}
