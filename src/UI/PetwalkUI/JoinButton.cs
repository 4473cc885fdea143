using UnityEngine;

using Model.Petwalk;

namespace UI.PetwalkUI
{
	public class JoinButton : MonoBehaviour
	{
		// The join text.
		private const string JOIN_TEXT = "Join a Show";
		private const string JOINED_TEXT = "Shows";

		/// <summary>
		/// Polls each frame so the label follows joins made elsewhere, reading "Shows" when the
		/// user is in the current or next show.
		/// </summary>
		private void Update()
		{
			// Get current and next show.
			Show show = Petwalk.Instance.show;
			Show next = Petwalk.Instance.nextShow;

			// If the user is in a current or future show, tell them that.
			if (Model.User.Instance.inShow(show) || Model.User.Instance.inShow(next))
			{
				GetComponentInChildren<UnityEngine.UI.Text>().text = JOINED_TEXT;
			}
			else
			{
				GetComponentInChildren<UnityEngine.UI.Text>().text = JOIN_TEXT;
			}
		}	
	}
}
