using UnityEngine;
using Model;

namespace UI.PCC {
	/// <summary>
	/// A tap on the pet's collider tickles it: it cheers up, plays its tickle animation and laughs in its own voice.
	/// </summary>
	public class PetTickle : MonoBehaviour {
		private const string TICKLE = "Tickle";
		private const string AUDIO_PATH = "Audio/";

		public GameObject voice;

		private void OnMouseDown() {
			Pet pet = Singleton<User>.Instance.pet;
			pet.emotions.tickle();

			Animator animator = GetComponent<Animator>();
			if (animator != null) {
				animator.SetTrigger(TICKLE);
			}

			AudioSource source = voice.GetComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>(AUDIO_PATH + Singleton<Pets>.Instance.laughForPet(pet.baseName));
			source.Play();
		}
	}
}
