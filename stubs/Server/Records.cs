// Stand-in for the game's web server: the in-memory records it keeps (accounts, pets, shows, entrants) and its replies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server {
	public class Reply {
		public readonly int status;
		public readonly JsonNode body;

		public Reply(int status, JsonNode body) {
			this.status = status;
			this.body = body;
		}

		public static Reply ok(JsonNode body) {
			return new Reply(200, body);
		}

		public static Reply error(int status, string message) {
			return new Reply(status, new JsonObject { ["error"] = message });
		}
	}

	public class Account {
		public string avatarId;
		public string username;
		public string password;
		public string email;
		public string deviceId;
		public List<string> avatarName;
		public string token;
		public bool premium;
		public bool bot;
		public int kippsSent;
		public readonly List<PetRecord> pets = new List<PetRecord>();
	}

	public class PetRecord {
		public string petId;
		public string package;
		public List<string> petName;
		/// <summary>
		/// The pet as the game last saved it: petType, cleanliness, happiness, hungriness, sleepiness, name (optional).
		/// </summary>
		public JsonObject data;

		public string baseName {
			get { return petName[petName.Count - 1]; }
		}

		public JsonObject toJson() {
			JsonObject json = (JsonObject)data.DeepClone();
			json["petId"] = petId;
			json["petName"] = Json.array(petName);
			return json;
		}
	}

	public class ShowRecord {
		public string showId;
		public int index;
		public string type;
		public int prizeFund;
		public long startsAt;
		public long endsAt;
		public bool botsHaveLoved;
		public readonly List<EntrantRecord> entrants = new List<EntrantRecord>();

		/// <summary>
		/// Most loves first; equal loves keep the order of entry.
		/// </summary>
		public List<EntrantRecord> ranking {
			get { return entrants.OrderByDescending(e => e.loves).ToList(); }
		}

		public int totalLoves {
			get { return entrants.Sum(e => e.loves); }
		}
	}

	public class EntrantRecord {
		public string entrantId;
		public Account account;
		public ShowRecord show;
		public List<string> petName;
		public JsonObject look;
		public readonly HashSet<string> lovedBy = new HashSet<string>();

		public int loves {
			get { return lovedBy.Count; }
		}
	}

	public static class Json {
		public static JsonArray array(IEnumerable<string> items) {
			JsonArray array = new JsonArray();
			foreach (string item in items) {
				array.Add(item);
			}
			return array;
		}
	}
}
