/*
 * Works like NextPose, but for going back. Every 0.1 seconds the button is made interactable only
 * while the selected pose index is above zero, so it is disabled on the first pose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace UI.PetwalkUI
{
	public class PreviousPose : MonoBehaviour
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
				button.interactable = selector.previousAvailable();
				
				yield return new WaitForSeconds(UPDATE_INTERVAL);
			}
		}			
	}
}
