/*
 * Refreshes the pet's emotion display every 0.2 seconds. Each pass sends the pet's happiness,
 * hungriness, cleanliness and sleepiness to their four EmotionView sliders, then picks the mood
 * icon and title sprites by the mood value. The emotions reference is taken once at start, and the
 * loop runs for as long as this object lives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils.Sprites;
using UnityEngine.UI;
using UI.PCC.Emotions;

namespace UI.PCC.Emotions {
	public class EmotionsView : MonoBehaviour {
		private const float REFRESH_INTERVAL = 0.2f;

		public GameObject moodIconImage;
		public GameObject moodTitleImage;

		public GameObject happiness;
		public GameObject hungriness;
		public GameObject cleanliness;
		public GameObject sleepiness;

		private IEnumerator Start() {
			EmotionView happinessEmotion = happiness.GetComponent("EmotionView") as EmotionView;
			EmotionView hungrinessEmotion = hungriness.GetComponent("EmotionView") as EmotionView;
			EmotionView cleanlinessEmotion = cleanliness.GetComponent("EmotionView") as EmotionView;
			EmotionView sleepinessEmotion = sleepiness.GetComponent("EmotionView") as EmotionView;

			Image icon = moodIconImage.GetComponent<Image>();
			Image title = moodTitleImage.GetComponent<Image>();

			Network.API.Instance.up();

			Model.Emotions emotions = Model.User.Instance.pet.emotions;

			while (true) {
				// setEmotion filters out tiny changes and clamps values itself, so values are
				// passed through unchecked on every refresh.
				happinessEmotion.setEmotion(emotions.happiness);
				hungrinessEmotion.setEmotion(emotions.hungriness);
				cleanlinessEmotion.setEmotion(emotions.cleanliness);
				sleepinessEmotion.setEmotion(emotions.sleepiness);

				icon.sprite = Singleton<SpriteLoader>.Instance.getSprite(Sheet.UI, "icon", emotions.mood);
				title.sprite = Singleton<SpriteLoader>.Instance.getSprite(Sheet.UI, "title", emotions.mood);

				yield return new WaitForSeconds(REFRESH_INTERVAL);
			}
		}
	}
}
