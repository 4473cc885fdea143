/*
 * Every 0.1 seconds shows the user's pet's current pose name. It shows blank while the pose is
 * null, as it is during the selector's 0.3 second pose change.
 */
using UnityEngine;
using System.Collections;

namespace UI.PetwalkUI
{
	public class PoseName : MonoBehaviour
	{
		// Check every 0.1s.
		private const float UPDATE_INTERVAL = 0.1f;

		private IEnumerator Start()
		{
			UnityEngine.UI.Text name = gameObject.GetComponent<UnityEngine.UI.Text>();
			
			while (true)
			{		
				Model.Pose pose = Model.User.Instance.pet.pose;
				
				if (pose != null)
				{
					name.text = pose.name;
				}
				else
				{
					name.text = string.Empty;
				}

				yield return new WaitForSeconds(UPDATE_INTERVAL);
			}
		}
	}
}
