/*
 * Animates one emotion slider toward a new value clamped to the 0 to 1 range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PCC.Emotions {
	public class EmotionView : MonoBehaviour {
		private const float VALUE_STEPS = 10;
		private const float MINIMUM_VALUE_CHANGE = 0.001f;

		public GameObject emotionSlider;
		private Slider _slider;

		// Use this for initialization
		private void Start () {
			_slider = emotionSlider.GetComponent<Slider>();
		}

		public void setEmotion(float value) {
			if (_slider) {
				// Changes within 0.001 of the slider's current value are ignored, so repeated
				// calls with an unchanged value start no animation.
				if (_slider.value > value + MINIMUM_VALUE_CHANGE || _slider.value < value - MINIMUM_VALUE_CHANGE) {
					if (value < 0) {
						value = 0;
					}

					if (value > 1) {
						value = 1;
					}

					StartCoroutine(setValue(value));
				}
			}
		}

		private IEnumerator setValue(float value) {
			float start = _slider.value;
			float current = start;
			// Only increases animate, in ten per-frame steps of (value - start) / 10, e.g. 0.2 to
			// 0.7 moves 0.05 per frame; a decrease skips the loop and jumps straight to the
			// target.
			while(current < value) {
				_slider.value = current;
				yield return null;
				current += (value - start)/VALUE_STEPS;
			}
			_slider.value = value;

			yield break;
		}
	}
}
