/*
 * Clears the records container, then asks the server for the history of User.Instance.avatarId. A
 * failed request shows the PetwalkUI error, and a pet with no history leaves the list empty.
 */
using UnityEngine;
using System.Collections;

using Model;
using Model.Petwalk;
using Network;

namespace UI.PetwalkUI
{
	/// <summary>
	/// The player's pet's past shows, one HistoryRecord row each, newest first; loaded afresh each time the list shows.
	/// </summary>
	public class HistoryList : MonoBehaviour
	{
		public GameObject uI;
		public GameObject recordPrefab;
		public GameObject records;

		private void OnEnable()
		{
			StartCoroutine(load());
		}

		private IEnumerator load()
		{
			foreach (Transform row in records.transform)
			{
				Destroy(row.gameObject);
			}

			yield return StartCoroutine(API.Instance.history(User.Instance.avatarId));

			if (!API.Instance.success)
			{
				PetwalkUI ui = uI.GetComponent("PetwalkUI") as PetwalkUI;
				ui.showError();
				yield break;
			}

			// The response is wrapped in History and narrowed to the current pet; a null result
			// ends with an empty list.
			PetHistory history = new History(API.Instance.response).get(User.Instance.pet);

			if (history == null)
			{
				yield break;
			}

			foreach (PetHistoryShow show in history.shows)
			{
				GameObject row = Instantiate(recordPrefab);
				// Passing false keeps the prefab's local position and scale instead of its world
				// ones.
				row.transform.SetParent(records.transform, false);
				HistoryRecord record = row.GetComponent("HistoryRecord") as HistoryRecord;
				record.show = show;
			}
		}
	}
}
