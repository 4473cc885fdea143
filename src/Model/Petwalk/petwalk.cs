/*
 * Turns server JSON for a pet show into read-only model objects (entrants, per-pet history,
 * leaderboards, round-ups) and keeps the current show state in the Petwalk singleton. Petwalk.load
 * fetches the show through API.Instance, and when the show has no round-up it then fetches an
 * entrant with nextPet. Each coroutine reads API.Instance.success, status and response right after
 * the request it yields on, so those fields hold the result of that request only. Entrant changes
 * and shop requests are signalled through flags whose getters clear them when read. Names arrive
 * as string arrays and are joined with spaces for display.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using System.Collections;
using Network;
using Utils;
using Model.Shops;

namespace Model.Petwalk
{
	/// <summary>
	/// Pairs an outfit with a pose. It is built either from show JSON, where the outfit is typed by
	/// the show's item type and the pose comes from the "pose" key, or from a local Pet's current
	/// outfit and pose.
	/// </summary>
	[Serializable]
	public class EntrantLook
	{
		public readonly Outfit outfit;
		public readonly Pose pose;

		public EntrantLook(JSONNode data, ItemType itemType)
		{
			outfit = new Outfit(data, itemType);
			pose = new Pose(data["pose"]);
		}

		/// <summary>
		/// pet.outfit returns the normal or incredible outfit, depending on the pet's outfitType at
		/// the moment of this call.
		/// </summary>
		public EntrantLook(Pet pet)
		{
			outfit = pet.outfit;
			pose = pet.pose;
		}
	}

	[Serializable]
	public class Entrant
	{
		/// <summary>
		/// Unlike the other fields this is not readonly, so the entrantId setter can assign it; the
		/// Pet-based constructor leaves it null until then.
		/// </summary>
		string _entrantId;
		public readonly List<string> petName;
		public readonly List<string> avatarName;
		public readonly int loves;
		public readonly bool hasLoved;
		public readonly EntrantLook look;

		Pet _pet;

		public Entrant(JSONNode data, ItemType itemType)
		{
			_entrantId = (string)data["entrantId"];

			petName = new List<string>();
			foreach (JSONNode name in data["petName"].AsArray)
			{
				petName.Add((string)name);
			}

			avatarName = new List<string>();
			foreach (JSONNode name in data["avatarName"].AsArray)
			{
				avatarName.Add((string)name);
			}

			loves = data["loves"].AsInt;
			hasLoved = data["hasLoved"].AsBool;
			look = new EntrantLook(data["look"], itemType);
		}

		/// <summary>
		/// Builds the user's own entrant locally with zero loves, hasLoved set to true and the
		/// avatar name from User.Instance; petName holds the pet's own list object, not a new list.
		/// </summary>
		public Entrant(Pet pet)
		{
			petName = pet.name;
			avatarName = User.Instance.avatarName;
			loves = 0;
			hasLoved = true;
			look = new EntrantLook(pet);
		}

		public string entrantId
		{
			get { return _entrantId; }
			set { _entrantId = value; }
		}

		/// <summary>
		/// A null lastEntrantId returns false before Equals is reached, so an entrant counts as the
		/// user's only when that id is set and matches.
		/// </summary>
		public bool isMine
		{
			get
			{
				if (User.Instance.lastEntrantId == null)
				{
					return false;
				}

				return User.Instance.lastEntrantId.Equals(entrantId);
			}
		}

		public string petNameString
		{
			get
			{
				if (petName == null)
				{
					return string.Empty;
				}

				// Joins the parts with single spaces, e.g. ["Sir", "Fluffy", "Cat"] gives "Sir
				// Fluffy Cat"; empty parts still add their separators.
				return string.Join(" ", petName.ToArray());
			}
		}

		public string avatarNameString
		{
			get
			{
				if (avatarName == null)
				{
					return string.Empty;
				}

				return string.Join(" ", avatarName.ToArray());
			}
		}

		public Outfit outfit
		{
			get
			{
				if (look == null) return null;

				return look.outfit;
			}
		}

		public Pose pose
		{
			get { return look.pose; }
		}

		/// <summary>
		/// Resolves the local Pet lazily from the last element of petName and caches it; a null
		/// result is not cached, so a failed lookup repeats on every read.
		/// </summary>
		public Pet pet
		{
			get
			{
				if (_pet == null)
				{
					_pet = Pets.Instance.petWithName(petName);
				}

				return _pet;
			}
		}
	}

	/// <summary>
	/// One pet's result in a single show, read from the same JSON object that PetHistoryShow
	/// receives.
	/// </summary>
	public class PetHistoryScore
	{
		public readonly float percentage;
		public readonly int position;
		public readonly int loves;
		public readonly int prize;

		public PetHistoryScore(JSONNode data)
		{
			percentage = data["percentage"].AsFloat;
			position = data["position"].AsInt;
			loves = data["loves"].AsInt;
			prize = data["prize"].AsInt;
		}
	}

	public class PetHistoryShow
	{
		public readonly DateTime timestamp;
		public readonly ItemType type;
		public readonly PetHistoryScore score;

		public PetHistoryShow(JSONNode data)
		{
			timestamp = DateUtils.timestampToDateTime((string)data["timestamp"]);
			// The JSON type string goes through Capitalize and must then name an ItemType member
			// such as Normal; Enum.Parse throws ArgumentException when nothing matches.
			type = (ItemType)Enum.Parse(typeof(ItemType), ((string)data["type"]).Capitalize());
			score = new PetHistoryScore(data);
		}
	}

	public class PetHistory
	{
		public readonly List<string> petName;
		public readonly int loves;
		public readonly List<PetHistoryShow> shows;

		public PetHistory(JSONNode data)
		{
			petName = new List<string>();
			foreach (JSONNode name in data["petName"].AsArray)
			{
				petName.Add((string)name);
			}

			loves = data["loves"].AsInt;

			shows = new List<PetHistoryShow>();
			foreach (JSONNode showData in data["shows"].AsArray)
			{
				shows.Add(new PetHistoryShow(showData));
			}
		}

		/// <summary>
		/// Valid indexes are 0 to count-1; with 3 shows, get(3) logs an error and returns null
		/// instead of throwing.
		/// </summary>
		public PetHistoryShow get(int i)
		{
			if (0 <= i && i < count)
			{
				return shows[i];
			}

			UnityEngine.Debug.LogError("Invalid history show index: " + i + " (" + count + ")");

			return null;
		}

		public int count
		{
			get { return shows.Count; }
		}
	}

	public class History
	{
		List<PetHistory> _pets;

		public History(JSONNode data)
		{
			_pets = new List<PetHistory>();

			foreach (JSONNode entry in API.Instance.response.AsArray)
			{
				_pets.Add(new PetHistory(entry));
			}
		}

		/// <summary>
		/// Matches on the last element of the history's petName against pet.baseName (index 2 of
		/// the pet's name list). The comparison is case-sensitive, unlike Pets.petWithName; the
		/// first match wins and null means none.
		/// </summary>
		public PetHistory get(Pet pet)
		{
			foreach (PetHistory history in _pets)
			{
				if (history.petName[history.petName.Count - 1].Equals(pet.baseName))
				{
					return history;
				}
			}

			return null;
		}
	}

	public class LeaderboardEntry
	{
		public readonly List<string> avatarName;
		public readonly int loves;

		public LeaderboardEntry(JSONNode data)
		{
			avatarName = new List<string>();
			foreach (JSONNode name in data["avatarName"].AsArray)
			{
				avatarName.Add((string)name);
			}

			loves = data["loves"].AsInt;
		}

		public string nameString
		{
			get { return string.Join(" ", avatarName.ToArray()); }
		}
	}

	/// <summary>
	/// The user's own position and loves, plus the top entries in the order the JSON array lists
	/// them.
	/// </summary>
	public class Leaderboard
	{
		public readonly int position;
		public readonly int loves;
		public readonly List<LeaderboardEntry> top;

		public Leaderboard(JSONNode data)
		{
			position = data["position"].AsInt;
			loves = data["loves"].AsInt;

			top = new List<LeaderboardEntry>();
			foreach (JSONNode entryData in data["top"].AsArray)
			{
				top.Add(new LeaderboardEntry(entryData));
			}
		}
	}

	public class Petwalk : Singleton<Petwalk>
	{
		Entrant _entrant;
		/// <summary>
		/// One-shot flag: set whenever the entrant is replaced and cleared by the entrantChanged
		/// getter.
		/// </summary>
		bool _entrantChanged;
		Show _show;
		bool _openShop;

		protected Petwalk() {}

		public Show show
		{
			get { return _show; }
		}

		/// <summary>
		/// Fetches the show, then the first entrant only while the show has no round-up.
		/// _entrantChanged is raised after nextPet returns even when nextPet produced no new
		/// entrant.
		/// </summary>
		public IEnumerator load()
		{
			yield return StartCoroutine(API.Instance.show());

			if (API.Instance.success)
			{
				_show = new Show(API.Instance.response);

				if (!_show.hasRoundUp)
				{
					yield return StartCoroutine(nextPet());
					_entrantChanged = true;
				}
			}
		}

		/// <summary>
		/// Clears the show, the entrant and its change flag; _openShop keeps its value.
		/// </summary>
		public void unload()
		{
			_show = null;
			_entrant = null;
			_entrantChanged = false;
		}

		public Show nextShow
		{
			get
			{
				if (_show == null)
				{
					return null;
				}

				return _show.nextShow;
			}
		}

		public bool isShow
		{
			// Uses the same condition load uses to decide whether to fetch an entrant.
			get { return (_show != null && !_show.hasRoundUp); }
		}

		public ItemType showType
		{
			get
			{
				if (_show == null)
				{
					return ItemType.Normal;
				}

				return _show.itemType;
			}
		}

		public ItemType nextShowType
		{
			get
			{
				if (_show == null)
				{
					return ItemType.Normal;
				}

				return _show.nextShow.itemType;
			}
		}

		public Entrant entrant
		{
			get { return _entrant; }

			set
			{
				_entrant = value;
				_entrantChanged = true;
			}
		}

		public bool entrantChanged
		{
			get
			{
				// Read-and-clear: the first read after a change returns true and later reads
				// return false, so only one consumer should poll this.
				bool tmp = _entrantChanged;
				_entrantChanged = false;
				return tmp;
			}
		}

		public string petNameString
		{
			get
			{
				if (_entrant != null)
				{
					return _entrant.petNameString;
				}

				return string.Empty;
			}
		}

		public string avatarNameString
		{
			get
			{
				if (_entrant != null)
				{
					return _entrant.avatarNameString;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Requests an entrant for the user's avatar. On success it builds one with the show's item
		/// type, but only while a show is loaded. On a 404 it fetches the show again, replacing
		/// _show or setting it to null if that also fails, and leaves _entrant as it was. Other
		/// failures change nothing.
		/// </summary>
		public IEnumerator nextPet()
		{
			yield return StartCoroutine(API.Instance.entrant(User.Instance.avatarId));

			if (API.Instance.success)
			{
				if (_show != null)
				{
					_entrant = new Entrant(API.Instance.response, _show.itemType);
					_entrantChanged = true;
				}
			}
			else if (API.Instance.status == 404)
			{
				yield return StartCoroutine(API.Instance.show());

				if (API.Instance.success)
				{
					_show = new Show(API.Instance.response);
				}
				else
				{
					_show = null;
				}
			}
		}

		public bool openShop
		{
			get
			{
				// Same read-and-clear pattern as entrantChanged: a true value set here is handed
				// out once.
				bool tmp = _openShop;
				_openShop = false;
				return tmp;
			}

			set
			{
				_openShop = value;
			}
		}

		/// <summary>
		/// Sends a love for the current entrant using the user's avatar id and token; _entrant must
		/// be set, because its entrantId is read directly. The outcome is left in API.Instance for
		/// the caller.
		/// </summary>
		public IEnumerator love()
		{
			yield return StartCoroutine(API.Instance.love(User.Instance.avatarId, User.Instance.token, _entrant.entrantId));
		}
	}

	public class RoundUpItem
	{
		public readonly float percentage;
		public readonly int loves;
		public readonly List<string> petName;
		public readonly List<string> avatarName;
		public readonly int prize;

		public RoundUpItem(JSONNode data)
		{
			percentage = data["percentage"].AsFloat;

			petName = new List<string>();
			foreach (JSONNode name in data["petName"].AsArray)
			{
				petName.Add((string)name);
			}

			avatarName = new List<string>();
			foreach (JSONNode name in data["avatarName"].AsArray)
			{
				avatarName.Add((string)name);
			}

			prize = data["prize"].AsInt;
			loves = data["loves"].AsInt;
		}
	}

	/// <summary>
	/// Items keep the JSON array order, so a position is an index into that array.
	/// </summary>
	public class RoundUp
	{
		List<RoundUpItem> _items;

		public RoundUp(JSONArray array)
		{
			_items = new List<RoundUpItem>();

			foreach (JSONNode data in array)
			{
				_items.Add(new RoundUpItem(data));
			}
		}

		/// <summary>
		/// Positions past the end return 0; with 3 items, loves(5) gives 0.
		/// </summary>
		public int loves(int position)
		{
			if (position < _items.Count)
			{
				return _items[position].loves;
			}

			return 0;
		}

		/// <summary>
		/// Positions past the end give an empty string; otherwise the name parts are joined with
		/// spaces.
		/// </summary>
		public string petName(int position)
		{
			if (position < _items.Count)
			{
				return string.Join(" ", _items[position].petName.ToArray());
			}

			return string.Empty;
		}
	}
}
