// Stand-in for the Unity engine's runtime services (Application, Time, Random, Debug, Input, PlayerPrefs, SystemInfo, Handheld) on a headless host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

	public static class Application {
		internal static string _loadedLevelName = "";

		public static string loadedLevelName => _loadedLevelName;

		/// <summary>Loads the registered scene at the end of the current frame.</summary>
		public static void LoadLevel(string name) {
			if (!Engine.hasScene(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			Engine.requestLoad(name);
		}

		public static void OpenURL(string url) {
			Debug.Log("Open URL: " + url);
		}

		public static void Quit() {
			Engine.quitRequested = true;
		}
	}

	/// <summary>Game time: it advances by Engine.frameTime each frame.</summary>
	public static class Time {
		public static float time => (float)Engine._time;

		public static float deltaTime => Engine.frameTime;

		public static int frameCount => Engine._frame;
	}

	/// <summary>Seeded with 0 at start and on Engine.Reset, so runs repeat.</summary>
	public static class Random {
		private static System.Random _random = new System.Random(0);

		public static void InitState(int seed) {
			_random = new System.Random(seed);
		}

		public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

		/// <summary>max is exclusive.</summary>
		public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
	}

	/// <summary>One line per message on Console.Out: "Log: ...", "Warning: ...", "Error: ...".</summary>
	public static class Debug {
		public static void Log(object message) {
			Console.Out.WriteLine("Log: " + message);
		}

		public static void LogWarning(object message) {
			Console.Out.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Out.WriteLine("Error: " + message);
		}

		/// <summary>The exception's type and message (and where it was thrown), or its whole trace with Engine.logStackTraces.</summary>
		public static void LogException(Exception exception) {
			if (Engine.logStackTraces) {
				Console.Out.WriteLine("Error: " + exception);
				return;
			}
			string where = exception.TargetSite == null ? "" : " (in " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
			Console.Out.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message + where);
		}
	}

	public static class Input {
		/// <summary>Set by the host (Engine's pointer and mouse calls set it too).</summary>
		public static Vector3 mousePosition { get; set; }
	}

	public static class SystemInfo {
		/// <summary>Stable per machine: a hash of the machine name.</summary>
		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld {
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) {
			Debug.Log("Movie: " + path);
			return true;
		}
	}

	public class UnityException : Exception {
		public UnityException() {}
		public UnityException(string message) : base(message) {}
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException() {}
		public MissingReferenceException(string message) : base(message) {}
	}

	/// <summary>Kept in the JSON file Engine.prefsPath, written on every change; read on first use and after Engine.Reset.</summary>
	public static class PlayerPrefs {
		private sealed class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store _store;

		internal static void unload() {
			_store = null;
		}

		private static Store store {
			get {
				if (_store == null) {
					string path = Engine.prefsPath;
					try {
						_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : null;
					} catch (JsonException e) {
						Debug.LogError("PlayerPrefs: can't read " + path + ": " + e.Message);
					}
					_store ??= new Store();
				}
				return _store;
			}
		}

		private static void write() {
			string path = Engine.prefsPath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) {
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
		}

		private static void forget(string key) {
			store.ints.Remove(key);
			store.floats.Remove(key);
			store.strings.Remove(key);
		}

		public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out int v) ? v : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f) => store.floats.TryGetValue(key, out float v) ? v : defaultValue;

		public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out string v) ? v : defaultValue;

		public static void SetInt(string key, int value) {
			forget(key);
			store.ints[key] = value;
			write();
		}

		public static void SetFloat(string key, float value) {
			forget(key);
			store.floats[key] = value;
			write();
		}

		public static void SetString(string key, string value) {
			forget(key);
			store.strings[key] = value ?? "";
			write();
		}

		public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);

		public static void DeleteKey(string key) {
			forget(key);
			write();
		}

		public static void DeleteAll() {
			_store = new Store();
			write();
		}

		public static void Save() {
			write();
		}
	}
}
