using System;
using System.Collections;
using System.IO;
using System.Text;
using Host;
using Network;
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
			Servers.pointApi();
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
			Servers.pointApi();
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
	/// The game server's stand-in on a free port of this machine, with its settings file; the game's API is pointed at
	/// it for as long as it runs.
	/// </summary>
	public sealed class Servers : IDisposable {
		private static string _address;

		public readonly GameServer server;

		public Servers(int showSeconds = 120, int breakSeconds = 30) {
			ServerSettings settings = ServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
			settings.port = 0;
			settings.showSeconds = showSeconds;
			settings.breakSeconds = breakSeconds;
			server = new GameServer(settings);
			server.Start();
			_address = server.address;
			pointApi();
		}

		/// <summary>
		/// With no server running the API points at a port where nothing answers.
		/// </summary>
		public static void pointApi() {
			API.Instance.address = _address ?? "http://127.0.0.1:1/";
		}

		public void Dispose() {
			server.Dispose();
			_address = null;
		}
	}
}
