// Stand-in for the game's web server: a small HTTP server on 127.0.0.1 answering the game's routes from in-memory state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server {
	/// <summary>
	/// Arguments come from the query string and, for POST, from a JSON object body (body keys win).
	/// Every answer is JSON; failures are {"error": "..."} with the status.
	/// Requests are handled one at a time on a background thread.
	/// </summary>
	public class GameServer : IDisposable {
		readonly ServerSettings _settings;
		readonly World _world;
		readonly Dictionary<string, KeyValuePair<string, Func<Args, Reply>>> _routes;
		HttpListener _listener;
		Thread _thread;
		int _port;

		public GameServer(ServerSettings settings) {
			_settings = settings;
			_world = new World(settings);
			_port = settings.port;
			_routes = new Dictionary<string, KeyValuePair<string, Func<Args, Reply>>> {
				{ "/ping", _route("GET", a => Reply.ok(new JsonObject { ["ok"] = true, ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() })) },
				{ "/checkUsername", _route("GET", a => _world.checkUsername(a.text("username"))) },
				{ "/register", _route("POST", a => _world.register(a.text("deviceId"), a.text("username"), a.text("password"), a.text("email"),
					a.text("package"), a.list("avatarName"), a.list("petName"))) },
				{ "/login", _route("POST", a => _world.login(a.text("deviceId"), a.text("username"), a.text("password"))) },
				{ "/show", _route("GET", a => _world.show(a.text("showId"))) },
				{ "/entrant", _route("GET", a => _world.entrant(a.text("avatarId"))) },
				{ "/love", _route("POST", a => _world.love(a.text("avatarId"), a.text("token"), a.text("entrantId"))) },
				{ "/enter", _route("POST", a => _world.enter(a.text("showId"), a.text("avatarId"), a.text("token"), a.list("name"), a.obj("look"))) },
				{ "/leaderboard", _route("GET", a => _world.leaderboard(a.text("avatarId"))) },
				{ "/history", _route("GET", a => _world.history(a.text("avatarId"))) },
				{ "/sendKipps", _route("POST", a => _world.sendKipps(a.text("avatarId"), a.text("token"), a.integer("kipps"))) },
				{ "/pets", _route("POST", a => _world.pets(a.text("avatarId"), a.text("token"))) },
				{ "/savePet", _route("POST", a => _world.savePet(a.text("avatarId"), a.text("token"), a.obj("pet"))) }
			};
		}

		public ServerSettings settings {
			get { return _settings; }
		}

		/// <summary>
		/// The listening port; when settings.port is 0, the free port picked by Start.
		/// </summary>
		public int port {
			get { return _port; }
		}

		public string address {
			get { return "http://127.0.0.1:" + _port + "/"; }
		}

		public void Start() {
			if (_listener != null) {
				return;
			}
			if (_port == 0) {
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				_port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			_listener = new HttpListener();
			_listener.Prefixes.Add(address);
			_listener.Start();
			HttpListener listener = _listener;
			_thread = new Thread(() => _serve(listener)) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		public void Stop() {
			if (_listener == null) {
				return;
			}
			_listener.Close();
			_thread.Join();
			_listener = null;
			_thread = null;
		}

		public void Dispose() {
			Stop();
		}

		/// <summary>
		/// For tests: no account is premium unless made so here. False when there is no such username.
		/// </summary>
		public bool setPremium(string username, bool premium) {
			return _world.setPremium(username, premium);
		}

		static KeyValuePair<string, Func<Args, Reply>> _route(string method, Func<Args, Reply> handler) {
			return new KeyValuePair<string, Func<Args, Reply>>(method, handler);
		}

		void _serve(HttpListener listener) {
			while (true) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					_answer(context);
				} catch (Exception e) {
					Console.Error.WriteLine("GameServer: " + e.Message);
				}
			}
		}

		void _answer(HttpListenerContext context) {
			HttpListenerRequest request = context.Request;
			Reply reply;
			KeyValuePair<string, Func<Args, Reply>> route;
			string path = request.Url.AbsolutePath.TrimEnd('/');
			if (!_routes.TryGetValue(path, out route)) {
				reply = Reply.error(404, "no route " + request.Url.AbsolutePath);
			} else if (request.HttpMethod != route.Key) {
				reply = Reply.error(405, path + " takes " + route.Key);
			} else {
				Args args = Args.read(request);
				if (args == null) {
					reply = Reply.error(400, "the body must be a JSON object");
				} else {
					try {
						reply = route.Value(args);
					} catch (Exception e) {
						reply = Reply.error(500, e.Message);
					}
				}
			}

			byte[] body = Encoding.UTF8.GetBytes(reply.body.ToJsonString());
			HttpListenerResponse response = context.Response;
			response.StatusCode = reply.status;
			response.ContentType = "application/json; charset=utf-8";
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		class Args {
			JsonObject _body;
			NameValueCollection _query;

			/// <summary>
			/// Null when there is a body that is not a JSON object.
			/// </summary>
			public static Args read(HttpListenerRequest request) {
				Args args = new Args();
				args._query = request.QueryString;
				args._body = new JsonObject();
				if (request.HasEntityBody) {
					string text;
					using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
						text = reader.ReadToEnd();
					}
					if (!string.IsNullOrWhiteSpace(text)) {
						try {
							args._body = JsonNode.Parse(text) as JsonObject;
						} catch (JsonException) {
							args._body = null;
						}
						if (args._body == null) {
							return null;
						}
					}
				}
				return args;
			}

			public string text(string key) {
				JsonValue value = _body[key] as JsonValue;
				if (value != null) {
					return value.TryGetValue(out string text) ? text : value.ToJsonString();
				}
				return _query[key];
			}

			public int? integer(string key) {
				int number;
				string value = text(key);
				if (value != null && int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number)) {
					return number;
				}
				return null;
			}

			public List<string> list(string key) {
				JsonArray array = _body[key] as JsonArray;
				if (array == null) {
					return null;
				}
				return array.Select(n => {
					JsonValue value = n as JsonValue;
					if (value == null) {
						return string.Empty;
					}
					return value.TryGetValue(out string text) ? text : value.ToJsonString();
				}).ToList();
			}

			public JsonObject obj(string key) {
				return _body[key]?.DeepClone() as JsonObject;
			}
		}
	}
}
