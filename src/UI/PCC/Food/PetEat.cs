using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UI.PCC.Shop;

namespace UI.PCC.Food {
	public class PetEat : MonoBehaviour {
		private const float SOUND_DELAY_SECONDS = 1f;

		public GameObject pet;
		public GameObject uI;
		public GameObject food;
		public GameObject voice;

		private void OnTriggerEnter2D(Collider2D collider) {
			// Only colliders tagged "Food" trigger eating.
			if (collider.gameObject.tag == "Food") {
				// animate the pet
				pet.GetComponent<Animator>().SetTrigger("Eat");

				// remove the food that was eaten
				food.GetComponent<SpriteRenderer>().sprite = null;

				// reset the drag
				Food foodView = food.GetComponent("Food") as Food;
				// The drag is reset before eating so the dragged sprite does not keep following
				// the pointer.
				foodView.resetDrag();

				// eat it
				foodView.eat();

				// close the shop box
				ShopPanels shopPanels = uI.GetComponent("ShopPanels") as ShopPanels;
				shopPanels.closeAll();

				// play the sound
				StartCoroutine(playSound());
			}
		}

		private IEnumerator playSound() {
			// The chewing sound starts one second after the eat animation is triggered.
			yield return new WaitForSeconds(SOUND_DELAY_SECONDS);

			AudioSource source = voice.GetComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Audio/nom_nom");
			source.Play();
		}
	}
}
