using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Model;
using Model.Petwalk;

namespace UI.PetwalkUI
{
	/// <summary>
	/// The running show (while one runs) and the next one, with their countdowns and prizes. Joining one dresses the
	/// pet in its outfit of that show's type and opens the pose selector for that show.
	/// </summary>
	public class ShowSelect : MonoBehaviour
	{
		private const float UPDATE_INTERVAL = 0.5f;

		public GameObject uI;
		public GameObject poseSelector;

		// The running show.
		public GameObject current;
		public GameObject currentType;
		public GameObject currentTime;
		public GameObject currentPrize;

		// The next show.
		public GameObject nextType;
		public GameObject nextTime;
		public GameObject nextPrize;

		private void OnEnable()
		{
			StartCoroutine(countDown());
		}

		private IEnumerator countDown()
		{
			while (true)
			{
				Show show = Petwalk.Instance.show;
				current.SetActive(Petwalk.Instance.isShow);

				if (Petwalk.Instance.isShow)
				{
					_describe(show, currentType, currentPrize);
					currentTime.GetComponent<Text>().text = "Ends in " + show.remainingString;
				}

				if (show != null)
				{
					_describe(show.nextShow, nextType, nextPrize);
					nextTime.GetComponent<Text>().text = "Starts in " + show.nextShow.startsInString;
				}

				yield return new WaitForSeconds(UPDATE_INTERVAL);
			}
		}

		public void joinCurrent()
		{
			_join(Petwalk.Instance.isShow ? Petwalk.Instance.show : null);
		}

		public void joinNext()
		{
			_join(Petwalk.Instance.nextShow);
		}

		private void _join(Show show)
		{
			if (show == null)
			{
				return;
			}

			Pet pet = User.Instance.pet;
			Outfit outfit = (show.itemType == ItemType.Normal) ? pet.normalOutfit : pet.incredibleOutfit;

			if (outfit == null)
			{
				PetwalkUI ui = uI.GetComponent("PetwalkUI") as PetwalkUI;
				ui.showError(string.Format(PetwalkUI.NEED_OUTFIT_ERROR, show.itemType));
				return;
			}

			pet.outfitType = show.itemType;

			PoseSelector selector = poseSelector.GetComponent("PoseSelector") as PoseSelector;
			selector.showId = show.showId;
			poseSelector.SetActive(true);
		}

		private void _describe(Show show, GameObject type, GameObject prize)
		{
			type.GetComponent<Text>().text = show.itemType + " show";
			prize.GetComponent<Text>().text = "Prize: " + show.prizeFund + " KIPPs";
		}
	}
}
