// Stand-in for the game's web server: the other players it starts with, so every show has entrants to watch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server {
	/// <summary>
	/// Names and looks of the seeded players. Looks take item ids from the game's looks/incrediLooks.json and
	/// pose ids from moves/incrediMoves.json when those files can be found, else plain ids.
	/// </summary>
	public class SeedPlayers {
		public static readonly string[][] AVATAR_NAMES = {
			new[] { "Happy", "Cosmic", "Dragon" },
			new[] { "Brave", "Sunny", "Rocket" },
			new[] { "Jolly", "Rainbow", "Panda" },
			new[] { "Lucky", "Golden", "Comet" }
		};

		public static readonly string[][] PET_NAMES = {
			new[] { "Princess", "Twinkle", "Bunny" },
			new[] { "Captain", "Zippy", "Dog" },
			new[] { "Lady", "Snuggly", "Cat" },
			new[] { "Professor", "Noodle", "Chimp" }
		};

		static readonly string[] SLOTS = { "hat", "top", "bottom", "shoe" };
		static readonly string[] PALETTE = { "2F6BFF", "D655A2", "FFD23F", "3BB273", "FF7F11", "7D5BA6" };

		readonly Dictionary<string, List<string>> _normalItems;
		readonly Dictionary<string, List<string>> _incredibleItems;
		readonly List<string[]> _normalMoves;
		readonly List<string[]> _incredibleMoves;

		public SeedPlayers(ServerSettings settings) {
			string folder = _resourcesFolder(settings.resources);
			_normalItems = _readItems(folder, "looks.json");
			_incredibleItems = _readItems(folder, "incrediLooks.json");
			_normalMoves = _readMoves(folder, "moves.json");
			_incredibleMoves = _readMoves(folder, "incrediMoves.json");
		}

		public int count {
			get { return AVATAR_NAMES.Length; }
		}

		/// <summary>
		/// A different outfit, tint and pose for each player and show.
		/// </summary>
		public JsonObject look(int player, ShowRecord show) {
			bool incredible = show.type == "incredible";
			Dictionary<string, List<string>> items = incredible ? _incredibleItems : _normalItems;
			List<string[]> moves = incredible ? _incredibleMoves : _normalMoves;
			int pick = player + show.index;

			JsonObject look = new JsonObject();
			for (int slot = 0; slot < SLOTS.Length; slot++) {
				List<string> ids = items[SLOTS[slot]];
				look[SLOTS[slot]] = new JsonObject {
					["itemId"] = ids[pick % ids.Count],
					["tint"] = new JsonObject {
						["main"] = PALETTE[(pick + slot) % PALETTE.Length],
						["alt"] = PALETTE[(pick + slot + 3) % PALETTE.Length]
					}
				};
			}
			string[] move = moves[pick % moves.Count];
			look["pose"] = new JsonObject { ["itemId"] = move[0], ["name"] = move[1], ["speed"] = 20 + 15 * player };
			return look;
		}

		static string _resourcesFolder(string configured) {
			if (!string.IsNullOrEmpty(configured) && Directory.Exists(configured)) {
				return configured;
			}
			return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		static JsonArray _readArray(string folder, string file) {
			try {
				return JsonNode.Parse(File.ReadAllText(Path.Combine(folder, file))) as JsonArray;
			} catch (Exception) {
				return null;
			}
		}

		static Dictionary<string, List<string>> _readItems(string folder, string file) {
			Dictionary<string, List<string>> items = new Dictionary<string, List<string>>();
			foreach (string slot in SLOTS) {
				items[slot] = new List<string>();
			}
			JsonArray array = _readArray(folder, file);
			if (array != null) {
				foreach (JsonNode item in array) {
					string type = _text(item, "type");
					string itemId = _text(item, "itemId");
					if (type != null && itemId != null && items.ContainsKey(type)) {
						items[type].Add(itemId);
					}
				}
			}
			string[][] plain = { new[] { "cap", "beanie" }, new[] { "tee", "hoodie" }, new[] { "jeans", "shorts" }, new[] { "sneakers", "boots" } };
			for (int slot = 0; slot < SLOTS.Length; slot++) {
				if (items[SLOTS[slot]].Count == 0) {
					items[SLOTS[slot]].AddRange(plain[slot]);
				}
			}
			return items;
		}

		static List<string[]> _readMoves(string folder, string file) {
			List<string[]> moves = new List<string[]>();
			JsonArray array = _readArray(folder, file);
			if (array != null) {
				foreach (JsonNode item in array) {
					string itemId = _text(item, "itemId");
					if (itemId != null) {
						moves.Add(new[] { itemId, _text(item, "name") ?? itemId });
					}
				}
			}
			if (moves.Count == 0) {
				moves.Add(new[] { "wave", "Wave" });
				moves.Add(new[] { "spin", "Spin" });
			}
			return moves;
		}

		static string _text(JsonNode node, string key) {
			JsonValue value = (node as JsonObject)?[key] as JsonValue;
			if (value == null) {
				return null;
			}
			return value.TryGetValue(out string text) ? text : value.ToJsonString();
		}
	}
}
