/*
 * Runs a falling-note rhythm game on a guitar neck. A SongPlayer supplies the song and the current
 * beat. One hidden GameObject is created per song note and kept at the same index as that note in
 * Song.Notes. While the song plays, each frame scrolls the neck texture, slides notes down by
 * beat, counts notes that fall past the hit zone as misses, and narrows the zone as the song
 * progresses. pressed scores presses against visible notes in the zone, and a moves shop supplies
 * dance poses for the UI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.Shops;
using UI;
using UI.DanceHero;
using UnityEngine;

public class GuitarGameplay : MonoBehaviour
{
	/// <summary>
	/// Start must run before startPlaying, since it fills _player, _notes and the colour table used
	/// when note objects are built.
	/// </summary>
	private void Start()
	{
		this._guitarNeck = base.transform.Find("Guitar Neck").gameObject;
		this._player = base.GetComponent<SongPlayer>();
		this._notes = new List<GameObject>();
		this.updateColorsArray();
	}

	private void Update()
	{
		// Nothing moves or scores while the player is paused or stopped, so notes stay frozen
		// where they are.
		if (this._player.IsPlaying())
		{
			this._updateNeckTextureOffset();
			this._updateNotes();
			this._updateDifficulty();
		}
	}

	/// <summary>
	/// Amount the lower hit-zone bound rises per difficulty level; see _updateDifficulty.
	/// </summary>
	public static float HIT_ZONE_INCREMENTS = 0.4f;

	/// <summary>
	/// Builds the five string colours, indexed by Note.StringIndex, so string indices must be 0 to
	/// 4.
	/// </summary>
	public void updateColorsArray()
	{
		if (this._colors == null || this._colors.Length != 5)
		{
			this._colors = new Color[5];
			this._colors[0] = new Color(236f / 255f, 28f / 255f, 36f / 255f);
			this._colors[1] = new Color(1f, 1f, 0f);
			this._colors[2] = new Color(57f / 255f, 181f / 255f, 74f / 255f);
			this._colors[3] = new Color(0f, 173f / 255f, 220f / 255f);
			this._colors[4] = new Color(166f / 255f, 62f / 255f, 164f / 255f);
		}
	}

	/// <summary>
	/// Counters are reset before the song is set, and note objects are built from that song before
	/// Play, so the first Update already has one object per note.
	/// </summary>
	public void startPlaying(int playlistIndex)
	{
		this._resetGameStateValues();
		this._player.SetSong(this.playlist[playlistIndex]);
		this._createNoteObjects();
		this._player.Play();
	}

	/// <summary>
	/// Pause and unpause both check the player state first, so repeated calls do nothing.
	/// </summary>
	public void pausePlaying()
	{
		if (this.playing)
		{
			this._player.Pause();
		}
	}

	public void unpausePlaying()
	{
		if (!this.playing)
		{
			this._player.Play();
		}
	}

	public void stopPlaying()
	{
		this._destroyNoteObjects();
		// This also cancels any pending startAudio delay, so a stopped song is not restarted by
		// it.
		base.StopAllCoroutines();
		this._player.Stop();
	}

	public int streak
	{
		get
		{
			return this._streak;
		}
	}

	public int missStreak
	{
		get
		{
			return this._missStreak;
		}
	}

	public int maxStreak
	{
		get
		{
			return this._maxStreak;
		}
	}

	public int notesHit
	{
		get
		{
			return this._notesHit;
		}
	}

	public int notesMissed
	{
		get
		{
			return this._notesMissed;
		}
	}

	public int kipps
	{
		get
		{
			return this._kipps;
		}
	}

	public bool playing
	{
		get
		{
			return this._player != null && this._player.IsPlaying();
		}
	}

	/// <summary>
	/// Every visible note on this string inside the hit zone is caught, not just the first, so one
	/// press can score several notes. A press that catches none resets the streak and counts as a
	/// miss, the same as a note falling past the zone.
	/// </summary>
	public bool pressed(int stringIndex)
	{
		bool caught = false;
		for (int i = 0; i < this._notes.Count; i++)
		{
			if (this._isNoteHit(i, stringIndex))
			{
				this._saveNote(i);
				this._streak++;
				this._missStreak = 0;
				this._notesHit++;
				if (this._streak > this._maxStreak)
				{
					this._maxStreak = this._streak;
				}
				caught = true;
			}
		}
		if (!caught)
		{
			this._streak = 0;
			this._missStreak++;
			this._notesMissed++;
		}
		return caught;
	}

	public int difficulty
	{
		get
		{
			if (this._player.Song == null || this.onboarding)
			{
				return 0;
			}
			// Splits the song into DIFFICULTY_LEVELS equal parts by beat: beat 50 of a 200-beat
			// song gives 0.25 * 4 = 1, and only the final beat reaches 4. Onboarding stays at 0.
			float progress = this._player.GetCurrentBeat(false) / this._player.Song.GetLengthInBeats();
			return (int)(progress * GuitarGameplay.DIFFICULTY_LEVELS);
		}
	}

	public Color getColor(int index)
	{
		// Rebuilds the table if it is missing, so colours can be read before Start has run.
		if (this._colors == null || this._colors.Length != 5)
		{
			this.updateColorsArray();
		}
		return this._colors[index];
	}

	public void rewarded(int kipps)
	{
		this._kipps += kipps;
	}

	/// <summary>
	/// The value 0 selects the moves shop, and any other value selects incrediMoves; poses,
	/// maxCombo and randomPose read this shop.
	/// </summary>
	public ItemType type
	{
		set
		{
			if (value == 0)
			{
				this._shop = new Shop("moves");
			}
			else
			{
				this._shop = new Shop("incrediMoves");
			}
		}
	}

	/// <summary>
	/// Prefers purchased moves at or below the level. If none qualify, it falls back to every
	/// purchased move regardless of level. Each shop item is cast to MovesItem.
	/// </summary>
	public List<Pose> poses(int level)
	{
		List<Pose> list = new List<Pose>();
		if (this._shop != null)
		{
			foreach (Model.Shops.ShopItem shopItem in this._shop.items)
			{
				MovesItem movesItem = (MovesItem)shopItem;
				if (shopItem.hasPurchased && movesItem.level <= level)
				{
					list.Add(new Pose(movesItem));
				}
			}
		}
		if (list.Count == 0 && this._shop != null)
		{
			foreach (Model.Shops.ShopItem shopItem in this._shop.items)
			{
				MovesItem movesItem = (MovesItem)shopItem;
				if (shopItem.hasPurchased)
				{
					list.Add(new Pose(movesItem));
				}
			}
		}
		if (list.Count == 0)
		{
			Debug.LogError("No suitable poses found");
		}
		return list;
	}

	/// <summary>
	/// One more than the highest move level in the shop, so 1 when no shop is set or it has no
	/// items.
	/// </summary>
	public int maxCombo
	{
		get
		{
			int maxLevel = 0;
			if (this._shop != null)
			{
				foreach (Model.Shops.ShopItem shopItem in this._shop.items)
				{
					MovesItem movesItem = (MovesItem)shopItem;
					if (movesItem.level > maxLevel)
					{
						maxLevel = movesItem.level;
					}
				}
			}
			return maxLevel + 1;
		}
	}

	public Pose randomPose(int level)
	{
		List<Pose> list = this.poses(level);
		if (list == null || list.Count == 0)
		{
			Debug.LogError("No poses available");
			return null;
		}
		// Becomes the 1-based position of the song's BPM in TrackSelect.BPMS, or 0 if it matches
		// none; with duplicates the last match wins. A song must already be set.
		int danceGameDifficulty = 0;
		for (int i = 0; i < TrackSelect.BPMS.Length; i++)
		{
			if (this._player.Song.BeatsPerMinute == TrackSelect.BPMS[i])
			{
				danceGameDifficulty = i + 1;
			}
		}
		Singleton<User>.Instance.danceGameDifficulty = danceGameDifficulty;
		int index = Random.Range(0, list.Count);
		return list[index];
	}

	/// <summary>
	/// Starts playback after a delay in seconds; stopPlaying cancels it.
	/// </summary>
	private IEnumerator startAudio(float delay)
	{
		yield return new WaitForSeconds(delay);
		this._player.Play();
		yield break;
	}

	private bool onboarding
	{
		get
		{
			return this.uI.GetComponent<DanceHeroUI>().isOnboarding;
		}
	}

	/// <summary>
	/// Objects start inactive and unrendered; _updateNotePosition shows each one when its beat
	/// comes within six beats.
	/// </summary>
	private void _createNoteObjects()
	{
		this._notes.Clear();
		for (int i = 0; i < this._player.Song.Notes.Count; i++)
		{
			GameObject note = this._instantiateNoteFromPrefab(this._player.Song.Notes[i].StringIndex);
			note.GetComponent<Renderer>().enabled = false;
			note.SetActive(false);
			this._notes.Add(note);
		}
	}

	private void _destroyNoteObjects()
	{
		for (int i = 0; i < this._notes.Count; i++)
		{
			Object.Destroy(this._notes[i]);
		}
		this._notes.Clear();
	}

	/// <summary>
	/// A missed note is hidden by _killNote, so _wasNoteMissed is false for it on later frames and
	/// each note is counted at most once.
	/// </summary>
	private void _updateNotes()
	{
		for (int i = 0; i < this._notes.Count; i++)
		{
			this._updateNotePosition(i);
			if (this._wasNoteMissed(i))
			{
				this._killNote(i);
				this._streak = 0;
				this._missStreak++;
				this._notesMissed++;
			}
		}
	}

	/// <summary>
	/// Recomputes the hit-zone end only when the level changes. _lastDifficulty starts at -1, so
	/// the first frame always sets it. Level 2 gives -4.4 + 2 * 0.4 = -3.6, shrinking the zone to
	/// between -3.6 and -2.42.
	/// </summary>
	private void _updateDifficulty()
	{
		int difficulty = this.difficulty;
		if (difficulty != this._lastDifficulty)
		{
			this._hitZoneEnd = GuitarGameplay.HIT_ZONE_END + this.difficulty * GuitarGameplay.HIT_ZONE_INCREMENTS;
			this._lastDifficulty = difficulty;
		}
	}

	/// <summary>
	/// Hiding the renderer is what marks a note as caught, because _isNoteHit and _wasNoteMissed
	/// both skip notes whose renderer is off.
	/// </summary>
	private void _saveNote(int index)
	{
		if (index < this._notes.Count)
		{
			GameObject note = this._notes[index];
			note.GetComponent<Renderer>().enabled = false;
			note.GetComponent<Animator>().SetTrigger("save");
			note.GetComponentInChildren<ParticleSystem>().Play();
			int stringIndex = this._player.Song.Notes[index].StringIndex;
			if (stringIndex < this.leeches.Length)
			{
				AudioSource audioSource = this.leeches[stringIndex].GetComponent<AudioSource>();
				audioSource.clip = Resources.Load<AudioClip>("Audio/dg_note_catch");
				audioSource.Play();
			}
		}
	}

	/// <summary>
	/// Plays the swallow animation and miss sound on the string's leech, when one exists for that
	/// string.
	/// </summary>
	private void _killNote(int index)
	{
		if (index < this._notes.Count)
		{
			this._notes[index].GetComponent<Renderer>().enabled = false;
		}
		Note note = this._player.Song.Notes[index];
		int stringIndex = note.StringIndex;
		if (stringIndex < this.leeches.Length)
		{
			this.leeches[stringIndex].GetComponent<Animator>().SetTrigger("swallow");
			AudioSource audioSource = this.leeches[stringIndex].GetComponent<AudioSource>();
			audioSource.clip = Resources.Load<AudioClip>("Audio/dg_note_miss");
			audioSource.Play();
		}
	}

	private bool _isNoteHit(int index, int stringIndex)
	{
		Note note = this._player.Song.Notes[index];
		return note.StringIndex == stringIndex && this._notes[index].GetComponent<Renderer>().enabled && this._isInHitZone(this._notes[index]);
	}

	/// <summary>
	/// A note is missed once it is at or below the hit-zone end while still visible.
	/// </summary>
	private bool _wasNoteMissed(int index)
	{
		return this._notes[index].transform.position.y <= this._hitZoneEnd && this._notes[index].GetComponent<Renderer>().enabled;
	}

	private void _resetGameStateValues()
	{
		this._streak = 0;
		this._missStreak = 0;
		this._maxStreak = 0;
		this._notesMissed = 0;
		this._notesHit = 0;
		this._kipps = 0;
	}

	/// <summary>
	/// A note appears once its time is under six beats ahead. Its height is (Time - beat - 0.5) / 6
	/// * GUITAR_NECK_LENGTH: six beats ahead gives 5.5 / 6 * 7.22 ≈ 6.62, and half a beat ahead
	/// gives 0. The renderer is turned on only at first activation, so caught or missed notes stay
	/// hidden.
	/// </summary>
	private void _updateNotePosition(int index)
	{
		Note note = this._player.Song.Notes[index];
		if (note.Time < this._player.GetCurrentBeat(false) + 6f)
		{
			if (!this._notes[index].activeSelf)
			{
				this._notes[index].SetActive(true);
				this._notes[index].GetComponent<Renderer>().enabled = true;
			}
			float neckFraction = (note.Time - this._player.GetCurrentBeat(false) - 0.5f) / 6f;
			Vector3 position = this._notes[index].transform.position;
			position.y = neckFraction * GuitarGameplay.GUITAR_NECK_LENGTH;
			this._notes[index].transform.position = position;
		}
	}

	/// <summary>
	/// Uses the same (beat - 0.5) / 6 term as the note heights, so the texture moves one full
	/// repeat every six beats in step with the notes.
	/// </summary>
	private void _updateNeckTextureOffset()
	{
		Vector2 textureOffset = this._guitarNeck.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		textureOffset.y = 1f - (this._player.GetCurrentBeat(false) - 0.5f) / 6f;
		this._guitarNeck.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", textureOffset);
	}

	/// <summary>
	/// Beats per second divided by six, times frame time: at 120 BPM and a 1/60 s frame, 120 / 360
	/// / 60 ≈ 0.0056 of the neck.
	/// </summary>
	private float _getNeckMoveOffset()
	{
		return Time.deltaTime * this._player.Song.BeatsPerMinute * 0.0027777778f;
	}

	/// <summary>
	/// Both bounds are exclusive: strictly between _hitZoneEnd and GUITAR_NECK_BOTTOM.
	/// </summary>
	private bool _isInHitZone(GameObject note)
	{
		return note.transform.position.y < GuitarGameplay.GUITAR_NECK_BOTTOM && note.transform.position.y > this._hitZoneEnd;
	}

	/// <summary>
	/// Notes start at the top of the neck, lined up in x with the leech for their string.
	/// </summary>
	private Vector3 _getStartPosition(int stringIndex)
	{
		return new Vector3(this.leeches[stringIndex].transform.position.x, GuitarGameplay.GUITAR_NECK_TOP, GuitarGameplay.NOTE_Z);
	}

	private GameObject _instantiateNoteFromPrefab(int stringIndex)
	{
		GameObject note = Object.Instantiate(this.notePrefab, this._getStartPosition(stringIndex), Quaternion.identity) as GameObject;
		note.GetComponent<Renderer>().material.color = this._colors[stringIndex];
		return note;
	}

	public void OnSongFinished()
	{
		// The end screen is skipped during onboarding.
		if (!this.onboarding)
		{
			this.uI.GetComponent<DanceHeroUI>().showEndGame();
		}
	}

	public GameObject notePrefab;

	public GameObject uI;

	public SongData[] playlist;

	/// <summary>
	/// One object per string, indexed by StringIndex, giving note x positions, catch and miss
	/// sounds and the swallow animation.
	/// </summary>
	public GameObject[] leeches;

	private const int DIFFICULTY_LEVELS = 4;

	private const float HIT_ZONE_END = -4.4f;

	private const float NOTE_Z = 5.25f;

	private const float GUITAR_NECK_TOP = 4.8f;

	private const float GUITAR_NECK_BOTTOM = -2.42f;

	private const float GUITAR_NECK_LENGTH = 7.2200003f;

	private GameObject _guitarNeck;

	private SongPlayer _player;

	/// <summary>
	/// Parallel to Song.Notes: entry i is the object for note i, which every index-based lookup
	/// here relies on.
	/// </summary>
	private List<GameObject> _notes;

	private Color[] _colors;

	private int _streak;

	private int _missStreak;

	private int _maxStreak;

	private int _notesHit;

	private int _notesMissed;

	private int _kipps;

	/// <summary>
	/// Lower edge of the hit zone; starts at HIT_ZONE_END and rises with difficulty.
	/// </summary>
	private float _hitZoneEnd = GuitarGameplay.HIT_ZONE_END;

	private int _lastDifficulty = -1;

	private Model.Shops.Shop _shop;
}
