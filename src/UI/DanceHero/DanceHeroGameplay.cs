/*
 * Drives the dance game's track-choice screen and its in-play streak meter. TrackSelect keeps the
 * selected difficulty index (0 to 2) and turns it into the clip, BPM, speed, background and light
 * placement for the chosen track. Each Track button passes its own difficulty to TrackSelect's
 * select and preview calls, and TrackSelect pushes speaker icons and play-enabled flags back to
 * the Tracks. Streak polls GuitarGameplay.streak every frame and lights up to four bars.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.DanceHero {

	public class Streak : MonoBehaviour {
		private const int MAX_STREAK = 4;
		
		public GameObject guitar;

		private Button[] _powerBars;
		private GuitarGameplay _guitar;
		
		/// <summary>
		/// Starts at the full count, so the bars are only rewritten once the computed power first
		/// differs from 4; until then they keep the state the scene gives them.
		/// </summary>
		private int _lastPower = MAX_STREAK;
		
		private void Start() {
			_guitar = guitar.GetComponent<GuitarGameplay>();
			_powerBars = GetComponentsInChildren<Button>();
			if (_powerBars.Length != MAX_STREAK) {
				Debug.LogError("Must have " + MAX_STREAK + " power bars");
			}
		}
		
		private void Update() {
			int power = _guitar.streak;
			// Streaks above four wrap into 1..4: streak 5 gives 5 % 4 + 1 = 2, and streak 8 gives
			// 8 % 4 + 1 = 1, while 1 through 4 are used as they are.
			if (power > MAX_STREAK) {
				power = (_guitar.streak % MAX_STREAK) + 1;
			}
			if (power != _lastPower) {
				for (int i = 0; i < MAX_STREAK; i++) {
					// Bar i is interactable when i < power, so power 2 lights bars 0 and 1.
					_powerBars[i].interactable = (i < power);
				}
				_lastPower = power;
			}
		}
	}

	public class Track : MonoBehaviour {
		public GameObject level;
		public GameObject button;
		public GameObject buttonText;
		public GameObject trackSelect;
		public GameObject speaker;

		public int difficulty;

		private TrackSelect _trackSelect;
		private Image _speaker;
		private bool _playEnabled;

		private void Start() {
			level.GetComponent<Text>().text = TrackSelect.LEVELS[difficulty];
			buttonText.GetComponent<Text>().text = TrackSelect.BPMS[difficulty].ToString();
			_trackSelect = trackSelect.GetComponent("TrackSelect") as TrackSelect;
			_speaker = speaker.GetComponentInChildren<Image>();
			// Applies any playEnabled value already stored, because _updateEnables does nothing
			// until _speaker has been fetched above.
			_updateEnables();
		}
		
		public void select() {
			_trackSelect.select(difficulty);
		}
		
		public void preview() {
			// Locked tracks don't preview and open TrackSelect's pose error panel instead.
			if (_playEnabled) {
				_trackSelect.preview(difficulty);
			}
			else {
				_trackSelect.showPoseError();
			}
		}
		
		public bool playing {
			set {
				if (value) {
					_speaker.sprite = Utils.Sprites.SpriteLoader.Instance.getUiSprite("speaker", "on");
				}
				else {
					_speaker.sprite = Utils.Sprites.SpriteLoader.Instance.getUiSprite("speaker", "off");
				}
			}
		}
		
		public bool playEnabled {
			set {
				_playEnabled = value;
				_updateEnables();
			}
		}

		private void _updateEnables() {
			if (_speaker != null) {
				button.GetComponent<Button>().interactable = _playEnabled;
			}
		}
	}
	
	public class TrackSelect : MonoBehaviour {
		public GameObject uI;
		public GameObject audioSource;
		public GameObject backButton;
		public GameObject poseError;
		public GameObject easy;
		public GameObject medium;
		public GameObject hard;

		/// <summary>
		/// BPMS, LEVELS, AUDIO_FILES, SPEEDS, BACKGROUNDS, BACKGROUND_COLORS, LIGHT_POSITIONS and
		/// LIGHT_ROTATIONS are parallel tables indexed by difficulty 0 to 2, the same index each
		/// Track passes in.
		/// </summary>
		public static int[] BPMS = {80, 100, 120};

		public static String[] LEVELS = {"BEGINNER", "REGULAR", "PRO!"};
		
		private static string[] AUDIO_FILES = {"dance_hero_80", "dance_hero_100", "dance_hero_120"};
		
		private static float[] SPEEDS = {
			1.0f,
			1.25f,
			1.5f
		};
		
		private static string[] BACKGROUNDS = {
			"bg_dancehero_80",
			"bg_dancehero_100",
			"bg_dancehero_120"
		};
		
		private static Color[] BACKGROUND_COLORS = {
			new Color(0.0f, 0.3529412f, 0.5882353f),
			new Color(0.05098039f, 0.03921569f, 0.1921569f),
			new Color(0.0f, 0.1686275f, 0.1607843f)
		};

		// "DJ" decks only exist on some backgrounds, so we need to offset the lights. (PCD-1504)
		private static Vector2[] LIGHT_POSITIONS = {
			new Vector2(-6.83f, 0.0f),
			new Vector2(-6.83f, 4.86f),
			new Vector2(-6.83f, -4.86f)
		};

		// We need to offset the rotations of the lights to account for the wonky 3 dimensional background. (PCD-1504)
		private static float[] LIGHT_ROTATIONS = {
			120.0f,
			40.0f,
			160.0f
		};
		
		private const float LIGHT_Z = 10.0f;
		
		private AudioSource _audioSource;
		private Track[] _tracks;
		/// <summary>
		/// -1 means nothing chosen or previewed, and the selected* properties then return their
		/// fallbacks: null, empty string, 0, speed 1, or a default color, vector or rotation.
		/// </summary>
		private int _selected = -1;
		private int _previewing = -1;
		
		private void Start() {
			_audioSource = audioSource.GetComponent<AudioSource>();
			_tracks = new[] { easy.GetComponent("Track") as Track, medium.GetComponent("Track") as Track, hard.GetComponent("Track") as Track };
			_updateTracks();
		}
		
		private void OnEnable() {
			_updateTracks();
		}
		
		public AudioClip selectedTrack {
			get {
				if (_selected < 0 || _selected > BPMS.Length) {
					return null;
				}
				return Resources.Load<AudioClip>("Audio/" + AUDIO_FILES[_selected]); 
			}
		}
		
		public string selectedTrackName {
			get {
				if (_selected < 0 || _selected > LEVELS.Length) {
					return string.Empty;
				}
				return LEVELS[_selected]; 
			}
		}
		
		public int selectedTrackBPM {
			get {
				if (_selected < 0 || _selected > BPMS.Length) {
					return 0;
				}
				return BPMS[_selected]; 
			}
		}
		
		public float selectedAnimatorSpeed {
			get {
				if (_selected < 0 || _selected > SPEEDS.Length) {
					return 1.0f;
				}
				return SPEEDS[_selected]; 
			}
		}
	
		public Sprite selectedBackground {
			get {
				if (_selected < 0 || _selected > SPEEDS.Length) {
					return null;
				}
				return Resources.Load<Sprite>("Sprites/" + BACKGROUNDS[_selected]);
			}
		}
	
		public Color selectedBackgroundColor {
			get {
				if (_selected < 0 || _selected > SPEEDS.Length) {
					return new Color();
				}
				return BACKGROUND_COLORS[_selected];
			}
		}

		public bool showDJ {
			get { return _selected == 2; }
		}
		
		public Vector3 lightsPosition {
			get {
				Vector3 position = new Vector3();
				if (_selected >= 0 && _selected < SPEEDS.Length) {
					position.x = LIGHT_POSITIONS[_selected].x;
					position.y = LIGHT_POSITIONS[_selected].y;
					position.z = LIGHT_Z;
				}
				return position;
			}
		}
		
		public Quaternion lightsRotation {
			get {
				Quaternion rotation = new Quaternion();
				if (_selected >= 0 && _selected < SPEEDS.Length) {
					Vector3 euler = rotation.eulerAngles;
					// Only the z Euler angle is set from the table, so index 1 turns the lights 40
					// degrees.
					euler.z = LIGHT_ROTATIONS[_selected];
					rotation.eulerAngles = euler;
				}
				return rotation;
			}
		}

		/// <summary>
		/// Choosing a track resets every speaker icon and clears the preview before DanceHeroUI
		/// shows its get-ready screen.
		/// </summary>
		public void select(int trackId) {
			_stopAll();
			_previewing = -1;
			_selected = trackId;
			DanceHeroUI ui = uI.GetComponent("DanceHeroUI") as DanceHeroUI;
			ui.showGetReady();
		}
		
		/// <summary>
		/// Toggles a preview: playback always stops first, then a different track loads and plays
		/// its clip from Resources/Audio, while pressing the track already previewing leaves it
		/// stopped and clears _previewing.
		/// </summary>
		public void preview(int trackId) {
			_stopAll();
			_audioSource.Stop();
			if (_previewing != trackId) {
				_audioSource.clip = Resources.Load<AudioClip>("Audio/" + AUDIO_FILES[trackId]); 
				_audioSource.Play();
				_tracks[trackId].playing = true;
				_previewing = trackId;
			}
			else {
				_previewing = -1;
				
			}
		}

		public void showPoseError() {
			backButton.SetActive(false);
			poseError.SetActive(true);
		}

		public void hidePoseError() {
			backButton.SetActive(true);
			poseError.SetActive(false);
		}
		
		private void _stopAll() {
			foreach (Track t in _tracks) {
				t.playing = false;
			}
		}

		private void _updateTracks() {
			if (_tracks != null) {
				int difficulty = Model.User.Instance.danceGameDifficulty;
				for (int i = 0; i < _tracks.Length; i++) {
					// Tracks up to the user's difficulty are unlocked, so difficulty 1 enables
					// easy and medium and locks hard.
					_tracks[i].playEnabled = (i <= difficulty);
				}
			}
		}
	}
}
