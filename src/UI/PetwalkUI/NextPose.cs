/*
 * Polls the PoseSelector every 0.1 seconds and makes this button interactable only while a later
 * pose exists, so it is disabled on the last pose or before the poses load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace UI.PetwalkUI
{
	public class NextPose : MonoBehaviour
	{
		// Every 0.1s.
		private const float UPDATE_INTERVAL = 0.1f;

		// Pose.
		public GameObject poses;

		private IEnumerator Start()
		{
			PoseSelector selector = poses.GetComponent("PoseSelector") as PoseSelector;
		
			Button button = gameObject.GetComponent<Button>();
		
			while (true)
			{
				button.interactable = selector.nextAvailable();
	
				yield return new WaitForSeconds(UPDATE_INTERVAL);
			}
		}
	}
}
