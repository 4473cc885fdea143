using UnityEngine;

/// <summary>
/// Counts the beats of the song on game time, with the music on this object's AudioSource when it has one. At the
/// song's last beat it stops and sends OnSongFinished to this object.
/// </summary>
public class SongPlayer : MonoBehaviour
{
	private SongData _song;
	private float _beat;
	private bool _playing;

	public SongData Song
	{
		get { return _song; }
	}

	public bool IsPlaying()
	{
		return _playing;
	}

	public void SetSong(SongData song)
	{
		Stop();
		_song = song;
	}

	public void Play()
	{
		if (_song != null)
		{
			_playing = true;
			AudioSource music = GetComponent<AudioSource>();
			if (music != null)
			{
				music.Play();
			}
		}
	}

	public void Pause()
	{
		_playing = false;
		AudioSource music = GetComponent<AudioSource>();
		if (music != null)
		{
			music.Pause();
		}
	}

	/// <summary>
	/// Back to the first beat.
	/// </summary>
	public void Stop()
	{
		Pause();
		_beat = 0f;
	}

	/// <summary>
	/// With whole set, the last beat begun rather than the exact point between beats.
	/// </summary>
	public float GetCurrentBeat(bool whole)
	{
		return whole ? (float)System.Math.Floor(_beat) : _beat;
	}

	private void Update()
	{
		if (_playing)
		{
			_beat += Time.deltaTime * _song.BeatsPerMinute / 60f;
			if (_beat >= _song.GetLengthInBeats())
			{
				Stop();
				SendMessage("OnSongFinished");
			}
		}
	}
}
