// Stand-in for the game's web server: all its state (accounts, pets, shows on a clock, entrants, loves) and the answers computed from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server {
	/// <summary>
	/// Show n (0-based) starts at origin + n * (show + break) seconds and runs for showSeconds; types alternate
	/// normal / incredible. Shows are recorded up to the next one as time passes. Every method takes the lock,
	/// so the server may call them from any thread.
	/// </summary>
	public class World {
		public static readonly string[] PETS = { "Bear", "Chimp", "Cat", "Parrot", "Dog", "Tiger", "Bunny" };
		static readonly int[] PRIZE_PERCENT = { 50, 30, 20 };
		const int NEW_PET_EMOTION = 50;

		readonly object _lock = new object();
		readonly ServerSettings _settings;
		readonly long _origin;
		readonly SeedPlayers _seed;
		readonly List<Account> _accounts = new List<Account>();
		readonly List<ShowRecord> _shows = new List<ShowRecord>();
		readonly Dictionary<string, ShowRecord> _showsById = new Dictionary<string, ShowRecord>();
		readonly Dictionary<string, EntrantRecord> _entrantsById = new Dictionary<string, EntrantRecord>();
		readonly Dictionary<string, KeyValuePair<string, HashSet<string>>> _seen = new Dictionary<string, KeyValuePair<string, HashSet<string>>>();
		int _lastId;
		int _lovedUpTo;

		public World(ServerSettings settings) {
			if (settings.showSeconds < 1 || settings.breakSeconds < 0) {
				throw new ArgumentException("showSeconds must be at least 1 and breakSeconds at least 0");
			}
			_settings = settings;
			_origin = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			_seed = new SeedPlayers(settings);
			for (int i = 0; i < _seed.count; i++) {
				Account account = _newAccount(string.Join("", SeedPlayers.AVATAR_NAMES[i]).ToLower(), Guid.NewGuid().ToString("N"), null, null,
					SeedPlayers.AVATAR_NAMES[i].ToList());
				account.bot = true;
				_newPet(account, null, SeedPlayers.PET_NAMES[i].ToList());
			}
			lock (_lock) {
				_advance(_now);
			}
		}

		int _cycle {
			get { return _settings.showSeconds + _settings.breakSeconds; }
		}

		double _now {
			get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0; }
		}

		// ---- accounts ----

		public Reply checkUsername(string username) {
			lock (_lock) {
				Reply problem = _usernameProblem(username);
				if (problem != null) {
					return problem;
				}
				return Reply.ok(new JsonObject { ["username"] = username, ["available"] = true });
			}
		}

		public Reply register(string deviceId, string username, string password, string email, string package,
				List<string> avatarName, List<string> petName) {
			lock (_lock) {
				Reply problem = _usernameProblem(username);
				if (problem != null) {
					return problem;
				}
				if (string.IsNullOrEmpty(password)) {
					return Reply.error(400, "password is required");
				}
				if (avatarName == null || avatarName.Count == 0) {
					return Reply.error(400, "avatarName must be a non-empty list");
				}
				problem = _petNameProblem(petName);
				if (problem != null) {
					return problem;
				}
				Account account = _newAccount(username, password, email, deviceId, avatarName);
				PetRecord pet = _newPet(account, package, petName);
				return Reply.ok(new JsonObject { ["avatarId"] = account.avatarId, ["petId"] = pet.petId });
			}
		}

		/// <summary>
		/// Each login gives a new token; the previous one stops working.
		/// </summary>
		public Reply login(string deviceId, string username, string password) {
			lock (_lock) {
				Account account = _accountByUsername(username);
				if (account == null || account.password != password) {
					return Reply.error(401, "wrong username or password");
				}
				if (!string.IsNullOrEmpty(deviceId)) {
					account.deviceId = deviceId;
				}
				account.token = _newToken();
				return Reply.ok(new JsonObject {
					["avatarId"] = account.avatarId,
					["token"] = account.token,
					["premium"] = account.premium,
					["avatarName"] = Json.array(account.avatarName)
				});
			}
		}

		public bool setPremium(string username, bool premium) {
			lock (_lock) {
				Account account = _accountByUsername(username);
				if (account == null) {
					return false;
				}
				account.premium = premium;
				return true;
			}
		}

		public Reply sendKipps(string avatarId, string token, int? kipps) {
			lock (_lock) {
				Account account = _authorized(avatarId, token);
				if (account == null) {
					return Reply.error(401, "invalid token");
				}
				if (kipps == null || kipps.Value < 1) {
					return Reply.error(400, "kipps must be a whole number of at least 1");
				}
				account.kippsSent += kipps.Value;
				account.token = _newToken();
				return Reply.ok(new JsonObject { ["token"] = account.token, ["kippsSent"] = account.kippsSent });
			}
		}

		public Reply pets(string avatarId, string token) {
			lock (_lock) {
				Account account = _authorized(avatarId, token);
				if (account == null) {
					return Reply.error(401, "invalid token");
				}
				JsonArray array = new JsonArray();
				foreach (PetRecord pet in account.pets) {
					array.Add(pet.toJson());
				}
				return Reply.ok(array);
			}
		}

		/// <summary>
		/// Saves a pet in the game's Pet.json shape. An empty or missing petId saves the account's pet of that
		/// petType, adding one when the account has none (its petName is the body's petName list, else
		/// ["", "", capitalised petType] like the game's unnamed pets).
		/// </summary>
		public Reply savePet(string avatarId, string token, JsonObject data) {
			lock (_lock) {
				Account account = _authorized(avatarId, token);
				if (account == null) {
					return Reply.error(401, "invalid token");
				}
				if (data == null) {
					return Reply.error(400, "pet must be an object");
				}
				string petType = _text(data["petType"]);
				if (petType == null || !PETS.Any(p => p.Equals(petType, StringComparison.OrdinalIgnoreCase))) {
					return Reply.error(400, "petType must be one of " + string.Join(", ", PETS));
				}
				List<string> petName = _list(data["petName"]);
				if (petName != null && !petName.Last().Equals(petType, StringComparison.OrdinalIgnoreCase)) {
					return Reply.error(400, "the last part of petName must be the petType");
				}

				string petId = _text(data["petId"]);
				PetRecord pet;
				if (string.IsNullOrEmpty(petId)) {
					pet = account.pets.FirstOrDefault(p => p.baseName.Equals(petType, StringComparison.OrdinalIgnoreCase));
					if (pet == null) {
						string baseName = PETS.First(p => p.Equals(petType, StringComparison.OrdinalIgnoreCase));
						pet = _newPet(account, null, petName ?? new List<string> { string.Empty, string.Empty, baseName });
					} else if (petName != null) {
						pet.petName = petName;
					}
				} else {
					pet = account.pets.FirstOrDefault(p => p.petId == petId);
					if (pet == null) {
						return Reply.error(404, "no pet " + petId + " on this account");
					}
					if (!pet.baseName.Equals(petType, StringComparison.OrdinalIgnoreCase)) {
						return Reply.error(400, "pet " + petId + " is a " + pet.baseName.ToLower());
					}
					if (petName != null) {
						pet.petName = petName;
					}
				}

				JsonObject saved = new JsonObject { ["petType"] = pet.baseName.ToLower() };
				foreach (string emotion in new[] { "cleanliness", "happiness", "hungriness", "sleepiness" }) {
					int? value = _int(data[emotion]);
					int old = (int)pet.data[emotion];
					saved[emotion] = Math.Clamp(value ?? old, 0, 100);
				}
				string name = _text(data["name"]);
				if (name != null) {
					saved["name"] = name;
				}
				pet.data = saved;
				return Reply.ok(pet.toJson());
			}
		}

		// ---- shows ----

		/// <summary>
		/// Without an id: the current show (running, or ended during the break after it). With an id: that show,
		/// or the upcoming form for the next show.
		/// </summary>
		public Reply show(string showId) {
			lock (_lock) {
				double now = _now;
				_advance(now);
				if (string.IsNullOrEmpty(showId)) {
					return Reply.ok(_showJson(_current(now), now));
				}
				ShowRecord show;
				if (!_showsById.TryGetValue(showId, out show)) {
					return Reply.error(404, "no show " + showId);
				}
				if (show.startsAt > now) {
					return Reply.ok(_upcomingJson(show));
				}
				return Reply.ok(_showJson(show, now));
			}
		}

		/// <summary>
		/// The next entrant of the running show this avatar has not been given yet; 404 when none is left, and the
		/// avatar starts over on its next call. 404 once when the avatar was last given entrants of another show.
		/// </summary>
		public Reply entrant(string avatarId) {
			lock (_lock) {
				double now = _now;
				_advance(now);
				Account account = _accountById(avatarId);
				if (account == null) {
					return Reply.error(404, "no avatar " + avatarId);
				}
				ShowRecord show = _current(now);
				if (!_running(show, now)) {
					return Reply.error(404, "no show is running");
				}
				KeyValuePair<string, HashSet<string>> seen;
				if (!_seen.TryGetValue(avatarId, out seen) || seen.Key != show.showId) {
					bool otherShow = _seen.ContainsKey(avatarId);
					seen = new KeyValuePair<string, HashSet<string>>(show.showId, new HashSet<string>());
					_seen[avatarId] = seen;
					if (otherShow) {
						return Reply.error(404, "the show has changed");
					}
				}
				EntrantRecord next = show.entrants.FirstOrDefault(e => !seen.Value.Contains(e.entrantId));
				if (next == null) {
					seen.Value.Clear();
					return Reply.error(404, "no more entrants");
				}
				seen.Value.Add(next.entrantId);
				return Reply.ok(_entrantJson(next, avatarId));
			}
		}

		public Reply love(string avatarId, string token, string entrantId) {
			lock (_lock) {
				double now = _now;
				_advance(now);
				Account account = _authorized(avatarId, token);
				if (account == null) {
					return Reply.error(401, "invalid token");
				}
				EntrantRecord entrant;
				if (entrantId == null || !_entrantsById.TryGetValue(entrantId, out entrant)) {
					return Reply.error(404, "no entrant " + entrantId);
				}
				if (!_running(entrant.show, now)) {
					return Reply.error(404, "entrant " + entrantId + " is not in the running show");
				}
				if (entrant.account == account) {
					return Reply.error(403, "an entrant cannot be loved by its own avatar");
				}
				if (entrant.lovedBy.Contains(account.avatarId)) {
					return Reply.error(409, "already loved");
				}
				entrant.lovedBy.Add(account.avatarId);
				return Reply.ok(new JsonObject { ["entrantId"] = entrant.entrantId, ["loves"] = entrant.loves });
			}
		}

		/// <summary>
		/// Enters the running show or the next one. One entrant per avatar and show: entering again replaces its
		/// name and look and keeps its id and loves.
		/// </summary>
		public Reply enter(string showId, string avatarId, string token, List<string> name, JsonObject look) {
			lock (_lock) {
				double now = _now;
				_advance(now);
				Account account = _authorized(avatarId, token);
				if (account == null) {
					return Reply.error(401, "invalid token");
				}
				Reply problem = _petNameProblem(name);
				if (problem != null) {
					return problem;
				}
				ShowRecord current = _current(now);
				ShowRecord show;
				if (showId == null || !_showsById.TryGetValue(showId, out show)
						|| !((show == current && _running(show, now)) || show.index == current.index + 1)) {
					return Reply.error(404, "show " + showId + " is neither running nor next");
				}
				EntrantRecord entrant = show.entrants.FirstOrDefault(e => e.account == account);
				if (entrant == null) {
					entrant = _addEntrant(show, account, name, look ?? new JsonObject());
				} else {
					entrant.petName = name;
					entrant.look = look ?? new JsonObject();
				}
				return Reply.ok(new JsonObject { ["entrantId"] = entrant.entrantId, ["showId"] = show.showId });
			}
		}

		public Reply leaderboard(string avatarId) {
			lock (_lock) {
				_advance(_now);
				Account account = _accountById(avatarId);
				if (account == null) {
					return Reply.error(404, "no avatar " + avatarId);
				}
				Dictionary<Account, int> loves = _accounts.ToDictionary(a => a, a => 0);
				foreach (EntrantRecord entrant in _entrantsById.Values) {
					loves[entrant.account] += entrant.loves;
				}
				List<Account> ranking = _accounts.OrderByDescending(a => loves[a]).ToList();
				JsonArray top = new JsonArray();
				foreach (Account leader in ranking.Where(a => loves[a] > 0).Take(3)) {
					top.Add(new JsonObject { ["avatarName"] = Json.array(leader.avatarName), ["loves"] = loves[leader] });
				}
				return Reply.ok(new JsonObject {
					["position"] = ranking.IndexOf(account) + 1,
					["loves"] = loves[account],
					["top"] = top
				});
			}
		}

		/// <summary>
		/// Per pet of the avatar, its entrants in shows that have ended (matched on the last part of the name),
		/// newest first.
		/// </summary>
		public Reply history(string avatarId) {
			lock (_lock) {
				double now = _now;
				_advance(now);
				Account account = _accountById(avatarId);
				if (account == null) {
					return Reply.error(404, "no avatar " + avatarId);
				}
				JsonArray array = new JsonArray();
				foreach (PetRecord pet in account.pets) {
					List<EntrantRecord> entries = _entrantsById.Values
						.Where(e => e.account == account && e.show.endsAt <= now
							&& e.petName.Last().Equals(pet.baseName, StringComparison.OrdinalIgnoreCase))
						.OrderByDescending(e => e.show.startsAt)
						.ToList();
					JsonArray shows = new JsonArray();
					foreach (EntrantRecord entry in entries) {
						int position = entry.show.ranking.IndexOf(entry) + 1;
						shows.Add(new JsonObject {
							["showId"] = entry.show.showId,
							["timestamp"] = entry.show.startsAt,
							["type"] = entry.show.type,
							["percentage"] = _percentage(entry),
							["position"] = position,
							["loves"] = entry.loves,
							["prize"] = _prize(entry, position)
						});
					}
					array.Add(new JsonObject {
						["petId"] = pet.petId,
						["petName"] = Json.array(pet.petName),
						["loves"] = entries.Sum(e => e.loves),
						["shows"] = shows
					});
				}
				return Reply.ok(array);
			}
		}

		// ---- helpers (callers hold the lock) ----

		/// <summary>
		/// Records shows up to the one after the current, and lets the seeded players love each other's entrants
		/// once a show has started.
		/// </summary>
		void _advance(double now) {
			int current = (int)Math.Floor((now - _origin) / _cycle);
			while (_shows.Count <= current + 1) {
				_createShow(_shows.Count);
			}
			while (_lovedUpTo < _shows.Count && _shows[_lovedUpTo].startsAt <= now) {
				_seedLoves(_shows[_lovedUpTo]);
				_lovedUpTo++;
			}
		}

		void _createShow(int index) {
			ShowRecord show = new ShowRecord();
			show.index = index;
			show.startsAt = _origin + (long)index * _cycle;
			show.endsAt = show.startsAt + _settings.showSeconds;
			show.showId = show.startsAt.ToString();
			show.type = index % 2 == 0 ? "normal" : "incredible";
			show.prizeFund = show.type == "normal" ? _settings.normalPrizeFund : _settings.incrediblePrizeFund;
			_shows.Add(show);
			_showsById[show.showId] = show;

			List<Account> players = _accounts.Where(a => a.bot).ToList();
			for (int i = 0; i < players.Count; i++) {
				_addEntrant(show, players[i], players[i].pets[0].petName, _seed.look(i, show));
			}
		}

		/// <summary>
		/// Taken in an order turned by the show's index, each seeded entrant is loved by the seeded players after
		/// it, so the winner changes from show to show.
		/// </summary>
		void _seedLoves(ShowRecord show) {
			List<EntrantRecord> seeded = show.entrants.Where(e => e.account.bot).ToList();
			int n = seeded.Count;
			for (int p = 0; p < n; p++) {
				for (int q = p + 1; q < n; q++) {
					seeded[(p + show.index) % n].lovedBy.Add(seeded[(q + show.index) % n].account.avatarId);
				}
			}
		}

		EntrantRecord _addEntrant(ShowRecord show, Account account, List<string> petName, JsonObject look) {
			EntrantRecord entrant = new EntrantRecord();
			entrant.entrantId = "e" + (++_lastId);
			entrant.account = account;
			entrant.show = show;
			entrant.petName = petName;
			entrant.look = look;
			show.entrants.Add(entrant);
			_entrantsById[entrant.entrantId] = entrant;
			return entrant;
		}

		Account _newAccount(string username, string password, string email, string deviceId, List<string> avatarName) {
			Account account = new Account();
			account.avatarId = "a" + (++_lastId);
			account.username = username;
			account.password = password;
			account.email = email;
			account.deviceId = deviceId;
			account.avatarName = avatarName;
			_accounts.Add(account);
			return account;
		}

		PetRecord _newPet(Account account, string package, List<string> petName) {
			PetRecord pet = new PetRecord();
			pet.petId = "p" + (++_lastId);
			pet.package = package;
			pet.petName = petName;
			pet.data = new JsonObject { ["petType"] = pet.baseName.ToLower() };
			foreach (string emotion in new[] { "cleanliness", "happiness", "hungriness", "sleepiness" }) {
				pet.data[emotion] = NEW_PET_EMOTION;
			}
			account.pets.Add(pet);
			return pet;
		}

		static string _newToken() {
			return Guid.NewGuid().ToString("N");
		}

		Account _accountByUsername(string username) {
			if (username == null) {
				return null;
			}
			return _accounts.FirstOrDefault(a => !a.bot && a.username.Equals(username, StringComparison.OrdinalIgnoreCase));
		}

		Account _accountById(string avatarId) {
			return _accounts.FirstOrDefault(a => a.avatarId == avatarId);
		}

		Account _authorized(string avatarId, string token) {
			Account account = _accountById(avatarId);
			if (account == null || account.token == null || account.token != token) {
				return null;
			}
			return account;
		}

		Reply _usernameProblem(string username) {
			if (string.IsNullOrWhiteSpace(username)) {
				return Reply.error(400, "username is required");
			}
			string lower = username.ToLower();
			if (_settings.unsuitableWords.Any(w => !string.IsNullOrEmpty(w) && lower.Contains(w.ToLower()))) {
				return Reply.error(403, "username is not appropriate");
			}
			if (_accounts.Any(a => a.username.Equals(username, StringComparison.OrdinalIgnoreCase))) {
				return Reply.error(409, "username is taken");
			}
			return null;
		}

		static Reply _petNameProblem(List<string> petName) {
			if (petName == null || petName.Count == 0 || !PETS.Any(p => p.Equals(petName.Last(), StringComparison.OrdinalIgnoreCase))) {
				return Reply.error(400, "the pet name must be a list ending with one of " + string.Join(", ", PETS));
			}
			return null;
		}

		ShowRecord _current(double now) {
			return _shows[(int)Math.Floor((now - _origin) / _cycle)];
		}

		static bool _running(ShowRecord show, double now) {
			return show.startsAt <= now && now < show.endsAt;
		}

		JsonObject _showJson(ShowRecord show, double now) {
			bool running = _running(show, now);
			JsonObject json = new JsonObject {
				["showId"] = show.showId,
				["type"] = show.type,
				["prizeFund"] = show.prizeFund,
				["remaining"] = running ? (int)Math.Ceiling(show.endsAt - now) : 0,
				["duration"] = _settings.showSeconds,
				["entrants"] = show.entrants.Count,
				["nextShow"] = _upcomingJson(_shows[show.index + 1])
			};
			if (!running) {
				JsonArray roundUp = new JsonArray();
				int position = 0;
				foreach (EntrantRecord entrant in show.ranking.Where(e => e.loves > 0).Take(PRIZE_PERCENT.Length)) {
					position++;
					roundUp.Add(new JsonObject {
						["entrantId"] = entrant.entrantId,
						["position"] = position,
						["petName"] = Json.array(entrant.petName),
						["avatarName"] = Json.array(entrant.account.avatarName),
						["loves"] = entrant.loves,
						["percentage"] = _percentage(entrant),
						["prize"] = _prize(entrant, position)
					});
				}
				json["roundUp"] = roundUp;
			}
			return json;
		}

		static JsonObject _upcomingJson(ShowRecord show) {
			return new JsonObject {
				["showId"] = show.showId,
				["type"] = show.type,
				["prizeFund"] = show.prizeFund,
				["startsAt"] = show.startsAt
			};
		}

		static JsonObject _entrantJson(EntrantRecord entrant, string askingAvatarId) {
			return new JsonObject {
				["entrantId"] = entrant.entrantId,
				["petName"] = Json.array(entrant.petName),
				["avatarName"] = Json.array(entrant.account.avatarName),
				["loves"] = entrant.loves,
				["hasLoved"] = entrant.lovedBy.Contains(askingAvatarId),
				["look"] = entrant.look.DeepClone()
			};
		}

		static double _percentage(EntrantRecord entrant) {
			int total = entrant.show.totalLoves;
			if (total == 0) {
				return 0;
			}
			return Math.Round(entrant.loves * 100.0 / total, 1);
		}

		static int _prize(EntrantRecord entrant, int position) {
			if (entrant.loves == 0 || position < 1 || position > PRIZE_PERCENT.Length) {
				return 0;
			}
			return entrant.show.prizeFund * PRIZE_PERCENT[position - 1] / 100;
		}

		static string _text(JsonNode node) {
			JsonValue value = node as JsonValue;
			if (value == null) {
				return null;
			}
			return value.TryGetValue(out string text) ? text : value.ToJsonString();
		}

		static int? _int(JsonNode node) {
			JsonValue value = node as JsonValue;
			if (value == null) {
				return null;
			}
			if (value.TryGetValue(out double number)) {
				return (int)number;
			}
			if (value.TryGetValue(out string text) && double.TryParse(text, System.Globalization.NumberStyles.Float,
					System.Globalization.CultureInfo.InvariantCulture, out number)) {
				return (int)number;
			}
			return null;
		}

		static List<string> _list(JsonNode node) {
			JsonArray array = node as JsonArray;
			if (array == null || array.Count == 0) {
				return null;
			}
			return array.Select(n => _text(n) ?? string.Empty).ToList();
		}
	}
}
