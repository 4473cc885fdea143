using UnityEngine;

namespace UI
{
	/// <summary>
	/// A scene's UI script: the scene's buttons play their sound from the AudioSource on this object.
	/// </summary>
	public class BaseUI : MonoBehaviour
	{
		public void playButtonSound()
		{
			gameObject.GetComponent<AudioSource>().Play();
		}
	}
}
