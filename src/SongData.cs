using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A note chart: its tempo, its length in beats and the notes as [string, beat] pairs, e.g.
/// {"bpm":80,"beats":40,"notes":[[0,4],[1,5]]}.
/// </summary>
public class SongData
{
	public List<Note> Notes = new List<Note>();

	public float BeatsPerMinute;

	private float _lengthInBeats;

	public SongData(string chart)
	{
		JSONNode data = JSON.Parse(chart);
		BeatsPerMinute = data["bpm"].AsFloat;
		_lengthInBeats = data["beats"].AsFloat;
		foreach (JSONNode pair in data["notes"].AsArray)
		{
			Note note = new Note();
			note.StringIndex = pair[0].AsInt;
			note.Time = pair[1].AsFloat;
			Notes.Add(note);
		}
	}

	public float GetLengthInBeats()
	{
		return _lengthInBeats;
	}
}
