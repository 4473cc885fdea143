using System;
using System.Collections;
using IAP;
using Model;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

namespace UI.DanceHero {

	/// <summary>
	/// Leads the screens of the dance game: track select, how to play (a practice of the first track), get ready,
	/// the game (string taps, pause) and the result. Each run of four caught notes wins KIPPs and a pose.
	/// </summary>
	public class DanceHeroUI : MonoBehaviour {
		private const float GET_READY_SECONDS = 3f;
		private const int RUN = 4;
		private const int KIPPS_PER_COMBO = 10;

		public GameObject guitar;
		public GameObject pet;
		public GameObject trackSelect;
		public GameObject howToPlay;
		public GameObject getReady;
		public GameObject game;
		public GameObject paused;
		public GameObject result;

		private GuitarGameplay _guitar;
		private TrackSelect _trackSelect;

		private void Start() {
			_guitar = guitar.GetComponent<GuitarGameplay>();
			_trackSelect = trackSelect.GetComponent<TrackSelect>();
			_guitar.type = Singleton<User>.Instance.pet.outfitType;
		}

		/// <summary>
		/// The practice: no difficulty bands, rewards or result while it is up.
		/// </summary>
		public bool isOnboarding {
			get { return howToPlay.activeSelf; }
		}

		public void showHowToPlay() {
			GetComponent<AudioSource>().Stop();
			trackSelect.SetActive(false);
			howToPlay.SetActive(true);
			_start(0, null);
		}

		public void hideHowToPlay() {
			_guitar.stopPlaying();
			howToPlay.SetActive(false);
			paused.SetActive(false);
			game.SetActive(false);
			trackSelect.SetActive(true);
		}

		public void showGetReady() {
			GetComponent<AudioSource>().Stop();
			trackSelect.SetActive(false);
			getReady.SetActive(true);
			getReady.GetComponentInChildren<Text>().text = "Get ready!\n" + _trackSelect.selectedTrackName + " " + _trackSelect.selectedTrackBPM + " BPM";
			StartCoroutine(_play(Array.IndexOf(TrackSelect.BPMS, _trackSelect.selectedTrackBPM)));
		}

		private IEnumerator _play(int track) {
			yield return new WaitForSeconds(GET_READY_SECONDS);
			getReady.SetActive(false);
			pet.GetComponent<Animator>().speed = _trackSelect.selectedAnimatorSpeed;
			_start(track, _trackSelect.selectedTrack);
		}

		private void _start(int track, AudioClip music) {
			game.SetActive(true);
			guitar.GetComponent<AudioSource>().clip = music;
			_guitar.startPlaying(track);
		}

		/// <summary>
		/// A tap while paused or between songs is no miss.
		/// </summary>
		public void tap(int stringIndex) {
			if (!_guitar.playing) {
				return;
			}
			int runs = _guitar.streak / RUN;
			if (_guitar.pressed(stringIndex) && _guitar.streak / RUN > runs && !isOnboarding) {
				int combo = Math.Min(_guitar.streak / RUN, _guitar.maxCombo);
				_guitar.rewarded(combo * KIPPS_PER_COMBO);
				Singleton<User>.Instance.pet.pose = _guitar.randomPose(combo);
			}
		}

		public void pause() {
			_guitar.pausePlaying();
			paused.SetActive(true);
		}

		public void resume() {
			paused.SetActive(false);
			_guitar.unpausePlaying();
		}

		public void showEndGame() {
			_guitar.stopPlaying();
			game.SetActive(false);
			paused.SetActive(false);
			if (_guitar.kipps > 0) {
				StoreInventory.GiveItem(StoreAssets.KIPP_CURRENCY_ITEM_ID, _guitar.kipps);
			}
			Singleton<User>.Instance.pet.emotions.dance();
			result.SetActive(true);
		}
	}
}
