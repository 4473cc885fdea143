// Stand-in for the Unity engine's assets and Resources folder (Sprite, TextAsset, AudioClip, Material, AnimationClip): files read from Engine.resourcesPath, no pixels or sound.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	/// <summary>A named image; no pixels are loaded.</summary>
	public class Sprite : Object {}

	public class TextAsset : Object {
		private readonly string _file;
		private string _text;

		public TextAsset() {}

		internal TextAsset(string file) {
			_file = file;
		}

		public string text => _text ?? (_text = _file == null ? "" : File.ReadAllText(_file));

		public byte[] bytes => _file == null ? new byte[0] : File.ReadAllBytes(_file);

		public override string ToString() => text;
	}

	/// <summary>A named sound; it has no length here.</summary>
	public class AudioClip : Object {}

	/// <summary>
	/// An empty class here, whereas Unity's AnimationClip carries length, frame rate and curves. No
	/// file extension maps to it, so Resources never yields one.
	/// </summary>
	public class AnimationClip : Object {}

	public class Material : Object {
		private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		public Color color = Color.white;

		/// <summary>
		/// Unity's Material has no parameterless constructor and always needs a shader or another
		/// material. Here one exists: it names the material Default-Material and holds no shader.
		/// </summary>
		public Material() {
			name = "Default-Material";
		}

		public Vector2 mainTextureOffset {
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 GetTextureOffset(string propertyName) => _offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			_offsets[propertyName] = offset;
		}

		internal override void onCloned() {
			_offsets = new Dictionary<string, Vector2>(_offsets);
		}
	}

	/// <summary>
	/// Loads from Engine.resourcesPath by path without extension, matching names case-insensitively like Unity.
	/// Text files (.txt .json .bytes .xml .csv ...) are TextAssets, image files Sprites, audio files AudioClips.
	/// The same file gives the same object until Engine.Reset.
	/// </summary>
	public static class Resources {
		private static readonly string[] _textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
		private static readonly string[] _imageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tga", ".psd", ".tif", ".tiff" };
		private static readonly string[] _audioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object[]> _lookups = new Dictionary<string, Object[]>();

		internal static void clearCache() {
			_cache.Clear();
			_lookups.Clear();
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type) {
			string key = "one|" + type.FullName + "|" + path;
			if (_lookups.TryGetValue(key, out Object[] hit)) {
				return hit.Length > 0 ? hit[0] : null;
			}
			Object found = null;
			string resolved = _resolve(path);
			string dir = resolved == null ? null : Path.GetDirectoryName(resolved);
			if (dir != null && Directory.Exists(dir)) {
				string stem = Path.GetFileName(resolved);
				foreach (string file in _files(dir)) {
					if (string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) {
						found = _load(file, type);
						if (found != null) {
							break;
						}
					}
				}
			}
			_lookups[key] = found == null ? new Object[0] : new Object[] { found };
			return found;
		}

		/// <summary>Every fitting file in the folder (by name), or the one file at that path.</summary>
		public static T[] LoadAll<T>(string path) where T : Object {
			string key = "all|" + typeof(T).FullName + "|" + path;
			if (!_lookups.TryGetValue(key, out Object[] hit)) {
				List<Object> found = new List<Object>();
				string resolved = _resolve(path);
				if (resolved != null && Directory.Exists(resolved)) {
					foreach (string file in _files(resolved)) {
						if (_load(file, typeof(T)) is T asset) {
							found.Add(asset);
						}
					}
				} else {
					T single = Load<T>(path);
					if (single != null) {
						found.Add(single);
					}
				}
				hit = _lookups[key] = found.ToArray();
			}
			return Array.ConvertAll(hit, o => (T)o);
		}

		private static List<string> _files(string dir) {
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			return files;
		}

		private static Object _load(string file, Type type) {
			string ext = Path.GetExtension(file).ToLowerInvariant();
			// Image files only ever become Sprites here, even for an untyped Load. For an untyped
			// Load, Unity returns the imported Texture2D as the main asset.
			Type kind = Array.IndexOf(_textExtensions, ext) >= 0 ? typeof(TextAsset)
				: Array.IndexOf(_imageExtensions, ext) >= 0 ? typeof(Sprite)
				: Array.IndexOf(_audioExtensions, ext) >= 0 ? typeof(AudioClip) : null;
			if (kind == null || !type.IsAssignableFrom(kind)) {
				return null;
			}
			string key = kind.Name + "|" + file;
			if (!_cache.TryGetValue(key, out Object asset)) {
				asset = kind == typeof(TextAsset) ? new TextAsset(file) : (Object)Activator.CreateInstance(kind);
				asset.name = Path.GetFileNameWithoutExtension(file);
				_cache[key] = asset;
			}
			return asset;
		}

		/// <summary>The real path under the resources root, each part matched ignoring case; null when a folder is missing.</summary>
		private static string _resolve(string path) {
			string current = Engine.resourcesPath;
			string[] parts = (path ?? "").Replace('\\', '/').Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++) {
				string next = Path.Combine(current, parts[i]);
				if (i == parts.Length - 1 || Directory.Exists(next)) {
					current = next;
					continue;
				}
				if (!Directory.Exists(current)) {
					return null;
				}
				string match = null;
				foreach (string d in Directory.GetDirectories(current)) {
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) {
						match = d;
						break;
					}
				}
				if (match == null) {
					return null;
				}
				current = match;
			}
			if (parts.Length > 0 && !Directory.Exists(current)) {
				string dir = Path.GetDirectoryName(current);
				if (Directory.Exists(dir)) {
					foreach (string d in Directory.GetDirectories(dir)) {
						if (string.Equals(Path.GetFileName(d), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)) {
							return d;
						}
					}
				}
			}
			return current;
		}
	}
}
