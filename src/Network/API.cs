using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

namespace Network {
	/// <summary>
	/// Client for the game server. Each call is a coroutine; once it has finished, success, status and response
	/// describe that call, so read them straight after yielding on it. Only one call should be in flight at a
	/// time. reachable is kept up to date by a background poll.
	/// </summary>
	public class API : Singleton<API> {
		private const string SETTINGS_RESOURCE = "server";
		private const string DEFAULT_ADDRESS = "http://127.0.0.1:8787/";
		private const float REACHABLE_POLL_SECONDS = 2.0f;

		private string _address;
		private bool _reachable;
		private bool _success;
		private int _status;
		private JSONNode _response;

		protected API() {}

		/// <summary>
		/// The server's base address, ending in '/'. Read from Resources/server.json ("address") on first use
		/// unless set before.
		/// </summary>
		public string address {
			get {
				if (_address == null) {
					address = _loadAddress();
				}
				return _address;
			}
			set {
				_address = value.EndsWith("/") ? value : value + "/";
			}
		}

		public bool reachable {
			get { return _reachable; }
		}

		/// <summary>
		/// True when the last call was answered with a 2xx status.
		/// </summary>
		public bool success {
			get { return _success; }
		}

		/// <summary>
		/// The HTTP status of the last call; 0 when there was no answer.
		/// </summary>
		public int status {
			get { return _status; }
		}

		/// <summary>
		/// The parsed body of the last answer (also for failures, which carry "error"); null when there was none.
		/// </summary>
		public JSONNode response {
			get { return _response; }
		}

		private void Start() {
			StartCoroutine(_pollReachable());
		}

		private IEnumerator _pollReachable() {
			while (true) {
				WWW www = new WWW(address + "ping");
				yield return www;
				_reachable = (www.error == null);
				yield return new WaitForSeconds(REACHABLE_POLL_SECONDS);
			}
		}

		/// <summary>
		/// 409 when taken, 403 when not appropriate.
		/// </summary>
		public IEnumerator checkUsername(string username) {
			WWW www = _get("checkUsername", "username", username);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Creates the account with its first pet; response: avatarId, petId.
		/// </summary>
		public IEnumerator register(string deviceId, string username, string password, string email, string package,
				List<string> avatarName, List<string> petName) {
			JSONClass body = new JSONClass();
			body.Add("deviceId", deviceId);
			body.Add("username", username);
			body.Add("password", password);
			body.Add("email", email);
			body.Add("package", package);
			body.Add("avatarName", _array(avatarName));
			body.Add("petName", _array(petName));
			WWW www = _post("register", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Response: avatarId, token, premium, avatarName. 401 for a wrong username or password.
		/// </summary>
		public IEnumerator login(string deviceId, string username, string password) {
			JSONClass body = new JSONClass();
			body.Add("deviceId", deviceId);
			body.Add("username", username);
			body.Add("password", password);
			WWW www = _post("login", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// The current show: running, or just ended with its roundUp.
		/// </summary>
		public IEnumerator show() {
			WWW www = _get("show");
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// One show by id (an ended one has its roundUp; the next one has only startsAt); 404 when unknown.
		/// </summary>
		public IEnumerator show(string showId) {
			WWW www = _get("show", "showId", showId);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// The next entrant of the running show this avatar has not seen; 404 when there is none left.
		/// </summary>
		public IEnumerator entrant(string avatarId) {
			WWW www = _get("entrant", "avatarId", avatarId);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Response: entrantId, loves. 409 when already loved, 403 for one's own entrant.
		/// </summary>
		public IEnumerator love(string avatarId, string token, string entrantId) {
			JSONClass body = new JSONClass();
			body.Add("avatarId", avatarId);
			body.Add("token", token);
			body.Add("entrantId", entrantId);
			WWW www = _post("love", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Enters the running or the next show with the pet's look plus its pose, when it has one. The look node
		/// passed in is not changed. Response: entrantId.
		/// </summary>
		public IEnumerator enter(string showId, string avatarId, string token, List<string> name, JSONNode look) {
			JSONClass entry = (look == null) ? new JSONClass() : JSON.Parse(look.ToString()).AsObject;
			Model.Pet pet = Model.User.Instance.pet;
			if (pet != null && pet.pose != null) {
				entry["pose"] = pet.pose.toJson();
			}

			JSONClass body = new JSONClass();
			body.Add("showId", showId);
			body.Add("avatarId", avatarId);
			body.Add("token", token);
			body.Add("name", _array(name));
			body.Add("look", entry);
			WWW www = _post("enter", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Response: position, loves, top (avatarName, loves).
		/// </summary>
		public IEnumerator leaderboard(string avatarId) {
			WWW www = _get("leaderboard", "avatarId", avatarId);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Response: token (a new one, to keep for the next call), kippsSent.
		/// </summary>
		public IEnumerator sendKipps(string avatarId, string token, int kipps) {
			JSONClass body = new JSONClass();
			body.Add("avatarId", avatarId);
			body.Add("token", token);
			body.Add("kipps", new JSONData(kipps));
			WWW www = _post("sendKipps", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Response: an array of the account's pets (petId, petType, cleanliness, happiness, hungriness,
		/// sleepiness, name when set, petName).
		/// </summary>
		public IEnumerator pets(string avatarId, string token) {
			JSONClass body = new JSONClass();
			body.Add("avatarId", avatarId);
			body.Add("token", token);
			WWW www = _post("pets", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Saves one pet given as Pet.json; response: the saved pet as pets answers it.
		/// </summary>
		public IEnumerator savePet(string avatarId, string token, JSONNode pet) {
			JSONClass body = new JSONClass();
			body.Add("avatarId", avatarId);
			body.Add("token", token);
			body.Add("pet", pet);
			WWW www = _post("savePet", body);
			yield return www;
			_receive(www);
		}

		/// <summary>
		/// Response: an array per pet (petName, loves, shows: timestamp, type, percentage, position, loves, prize).
		/// </summary>
		public IEnumerator history(string avatarId) {
			WWW www = _get("history", "avatarId", avatarId);
			yield return www;
			_receive(www);
		}

		private WWW _get(string route, string key = null, string value = null) {
			_clear();
			string url = address + route;
			if (key != null && value != null) {
				url += "?" + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
			}
			return new WWW(url);
		}

		private WWW _post(string route, JSONNode body) {
			_clear();
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			return new WWW(address + route, Encoding.UTF8.GetBytes(body.ToString()), headers);
		}

		private void _clear() {
			_success = false;
			_status = 0;
			_response = null;
		}

		private void _receive(WWW www) {
			_status = _statusOf(www);
			_success = (www.error == null && _status >= 200 && _status < 300);
			_response = null;
			try {
				JSONNode parsed = JSON.Parse(www.text);
				if (parsed != null) {
					_response = parsed;
				}
			} catch (FormatException) {
				Debug.LogWarning("Server answer is not JSON: " + www.url);
			}
			if (!_success) {
				Debug.Log("Server call failed: " + www.url + " (" + www.error + ")");
			}
		}

		/// <summary>
		/// From the status line, e.g. "HTTP/1.1 404 Not Found"; 0 when there is none.
		/// </summary>
		private static int _statusOf(WWW www) {
			string line;
			if (www.responseHeaders == null || !www.responseHeaders.TryGetValue("STATUS", out line)) {
				return 0;
			}
			string[] parts = line.Split(' ');
			int code;
			if (parts.Length < 2 || !int.TryParse(parts[1], out code)) {
				return 0;
			}
			return code;
		}

		private static JSONArray _array(List<string> items) {
			JSONArray array = new JSONArray();
			if (items != null) {
				foreach (string item in items) {
					array.Add(item);
				}
			}
			return array;
		}

		private static string _loadAddress() {
			TextAsset settings = Resources.Load<TextAsset>(SETTINGS_RESOURCE);
			if (settings != null) {
				string configured = (string)JSON.Parse(settings.text)["address"];
				if (!string.IsNullOrEmpty(configured)) {
					return configured;
				}
			}
			Debug.LogWarning("No server address in Resources/" + SETTINGS_RESOURCE + ".json; using " + DEFAULT_ADDRESS);
			return DEFAULT_ADDRESS;
		}
	}
}
