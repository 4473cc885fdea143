/*
 * Fills the Petwalk leaderboard screen. Start runs as a coroutine: it shows the PetwalkUI loading
 * overlay, waits for the leaderboard request for the user's avatar, and builds a Leaderboard from
 * the response. It then writes up to three top entries, the user's total loves and their world
 * position into Text components before hiding the overlay.
 */
using UnityEngine;
using System.Collections;

using Model.Petwalk;
using Network;

namespace UI.PetwalkUI
{
	public class Global : MonoBehaviour
	{
		// Top 3
		public GameObject player1;
		public GameObject player1Loves;

		public GameObject player2;
		public GameObject player2Loves;

		public GameObject player3;
		public GameObject player3Loves;

		// Loves
		public GameObject loves;

		// Position
		public GameObject position;

		// UI
		public GameObject uI;
	
		private IEnumerator Start()
		{
			PetwalkUI ui = uI.GetComponent("PetwalkUI") as PetwalkUI;
			ui.showLoading();

			yield return StartCoroutine(API.Instance.leaderboard(Model.User.Instance.avatarId));
	
			// On failure, showError also hides the loading overlay, and the break leaves every
			// label unchanged.
			if (!API.Instance.success)
			{
				ui.showError();
				yield break;
			}

			Leaderboard board = new Leaderboard(API.Instance.response);

			// Each row is guarded by the entry count, so a board with only two entries fills rows
			// one and two and leaves row three with whatever text it had.
			if (board.top.Count > 0)
			{
				player1.GetComponent<UnityEngine.UI.Text>().text = board.top[0].nameString;
				player1Loves.GetComponent<UnityEngine.UI.Text>().text = board.top[0].loves.ToString();
			}

			if (board.top.Count > 1)
			{
				player2.GetComponent<UnityEngine.UI.Text>().text = board.top[1].nameString;
				player2Loves.GetComponent<UnityEngine.UI.Text>().text = board.top[1].loves.ToString();
			}

			if (board.top.Count > 2)
			{
				player3.GetComponent<UnityEngine.UI.Text>().text = board.top[2].nameString;
				player3Loves.GetComponent<UnityEngine.UI.Text>().text = board.top[2].loves.ToString();
			}
			
			loves.GetComponent<UnityEngine.UI.Text>().text = "Your pets have had " + board.loves + " loves!";
			position.GetComponent<UnityEngine.UI.Text>().text = "That makes you " + Utils.StringUtils.FormatPosition(board.position) + " in the world!";

			ui.hideLoading();
		}
	}
}
