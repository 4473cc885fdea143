using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Model;
using Model.Petwalk;
using Network;

namespace UI.PetwalkUI
{
	/// <summary>
	/// The round-up of the player's last show: its top places, pet names and loves. The show that just ended carries
	/// its round-up; an older one is asked for by id.
	/// </summary>
	public class RoundUpView : MonoBehaviour
	{
		public GameObject uI;

		// Pet name and loves texts, first place first.
		public GameObject[] places;
		public GameObject[] loves;

		private void OnEnable()
		{
			StartCoroutine(load());
		}

		private IEnumerator load()
		{
			PetwalkUI ui = uI.GetComponent("PetwalkUI") as PetwalkUI;
			Show show = Petwalk.Instance.show;

			if (show == null || !show.hasRoundUp || show.showId != User.Instance.lastShowId)
			{
				yield return StartCoroutine(API.Instance.show(User.Instance.lastShowId));

				if (API.Instance.status == 0)
				{
					ui.showError();
					yield break;
				}

				show = API.Instance.success ? new Show(API.Instance.response) : null;
			}

			// A show the server no longer knows has nothing to round up.
			if (show == null || !show.hasRoundUp)
			{
				ui.hideRoundUp();
				yield break;
			}

			for (int i = 0; i < places.Length; i++)
			{
				string name = show.roundUp.petName(i);
				int count = show.roundUp.loves(i);
				places[i].GetComponent<Text>().text = name;
				loves[i].GetComponent<Text>().text = (name.Length > 0) ? count + (count == 1 ? " love" : " loves") : string.Empty;
			}
		}
	}
}
