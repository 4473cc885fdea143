// Stand-in for the game's web server: its settings, read from a JSON file (settings.json next to the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Server {
	public class ServerSettings {
		/// <summary>
		/// 0 picks a free port when the server starts (read it back from GameServer.port).
		/// </summary>
		public int port { get; set; } = 8787;

		public int showSeconds { get; set; } = 120;

		/// <summary>
		/// After a show ends, /show answers the ended show with its round-up for this long, then the next show runs.
		/// </summary>
		public int breakSeconds { get; set; } = 30;

		public int normalPrizeFund { get; set; } = 100;

		public int incrediblePrizeFund { get; set; } = 300;

		/// <summary>
		/// A username containing any of these (case-insensitive) is refused with 403.
		/// </summary>
		public List<string> unsuitableWords { get; set; } = new List<string>();

		/// <summary>
		/// The game's Resources folder (relative to the working directory), read for item and move ids of the
		/// seeded players' looks. When it is missing, Resources next to the program is tried, then plain ids.
		/// </summary>
		public string resources { get; set; } = "src/Resources";

		public static ServerSettings Load(string path) {
			JsonSerializerOptions options = new JsonSerializerOptions {
				ReadCommentHandling = JsonCommentHandling.Skip,
				AllowTrailingCommas = true
			};
			ServerSettings settings = JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(path), options);
			if (settings == null) {
				throw new InvalidDataException("No settings in " + path);
			}
			if (settings.showSeconds < 1 || settings.breakSeconds < 0) {
				throw new InvalidDataException("showSeconds must be at least 1 and breakSeconds at least 0 in " + path);
			}
			if (settings.unsuitableWords == null) {
				settings.unsuitableWords = new List<string>();
			}
			return settings;
		}
	}
}
