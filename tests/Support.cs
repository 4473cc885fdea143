using System;
using System.Collections;
using System.IO;
using System.Text;
using Host;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	/// <summary>
	/// A person's runs of the game: the engine reset, PlayerPrefs of its own, the Player started at FirstPlay.
	/// </summary>
	public sealed class Game : IDisposable {
		private readonly string _prefs = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".json");

		public Game(bool start = true) {
			Engine.prefsPath = _prefs;
			Engine.Reset();
			if (start) {
				Player.start();
			}
		}

		public string run(params string[] commands) {
			StringBuilder output = new StringBuilder();
			foreach (string command in commands) {
				output.Append(Player.run(command));
			}
			return output.ToString();
		}

		/// <summary>
		/// Quits and opens the game again.
		/// </summary>
		public string restart() {
			Engine.Quit();
			Engine.Reset();
			return Player.start();
		}

		/// <summary>
		/// Runs a coroutine on a new object until it ends (or the game time runs out).
		/// </summary>
		public static void play(Func<MonoBehaviour, IEnumerator> routine, float seconds = 5f) {
			MonoBehaviour runner = new GameObject("Runner").AddComponent<SceneLoader>();
			bool done = false;
			runner.StartCoroutine(_until(routine(runner), () => done = true));
			for (float waited = 0f; !done && waited < seconds; waited += Engine.frameTime) {
				Engine.Frame();
			}
		}

		private static IEnumerator _until(IEnumerator routine, Action done) {
			yield return routine;
			done();
		}

		public void Dispose() {
			Engine.Reset();
			File.Delete(_prefs);
		}
	}

	/// <summary>
	/// The game server's stand-in on the port the game's setting names, with its own settings file.
	/// </summary>
	public sealed class Servers : IDisposable {
		public readonly GameServer server;

		public Servers(int showSeconds = 120, int breakSeconds = 30) {
			ServerSettings settings = ServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
			settings.showSeconds = showSeconds;
			settings.breakSeconds = breakSeconds;
			server = new GameServer(settings);
			server.Start();
		}

		public void Dispose() {
			server.Dispose();
		}
	}
}
