// Stand-in for the Unity engine's WWW and WWWForm: real HTTP requests through HttpClient (10 s timeout).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

	public class WWWForm {
		private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>The fields, form-urlencoded.</summary>
		public byte[] data {
			get {
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in _fields) {
					if (sb.Length > 0) {
						sb.Append('&');
					}
					sb.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	/// <summary>
	/// The request starts in the constructor. A coroutine that yields it resumes the next frame, waiting for the
	/// request then if needed; reading text, bytes or error also waits for it.
	/// </summary>
	public class WWW : IDisposable {
		/// <summary>
		/// Unity's WWW has no timeout; here every request gives up after ten seconds with the error
		/// Request timeout.
		/// </summary>
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly Task _task;
		private byte[] _bytes = new byte[0];
		private string _error;
		private Dictionary<string, string> _headers = new Dictionary<string, string>();

		public readonly string url;

		public WWW(string url) : this(url, null, null) {}

		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) {}

		/// <summary>POST when there is post data, else GET.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			HttpRequestMessage request;
			try {
				request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			} catch (Exception e) {
				_error = e.Message;
				_task = Task.CompletedTask;
				return;
			}
			if (postData != null) {
				request.Content = new ByteArrayContent(postData);
			}
			if (headers != null) {
				foreach (KeyValuePair<string, string> h in headers) {
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			_task = _send(request);
		}

		private async Task _send(HttpRequestMessage request) {
			try {
				using (HttpResponseMessage response = await _client.SendAsync(request).ConfigureAwait(false)) {
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers) {
						headers[h.Key] = string.Join(", ", h.Value);
					}
					foreach (var h in response.Content.Headers) {
						headers[h.Key] = string.Join(", ", h.Value);
					}
					string status = (int)response.StatusCode + " " + response.ReasonPhrase;
					headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + status;
					_headers = headers;
					if (!response.IsSuccessStatusCode) {
						_error = status;
					}
				}
			} catch (TaskCanceledException) {
				_error = "Request timeout";
			} catch (Exception e) {
				_error = e.InnerException?.Message ?? e.Message;
			} finally {
				request.Dispose();
			}
		}

		internal void waitUntilDone() {
			try {
				_task.Wait();
			} catch (AggregateException) {
			}
		}

		public bool isDone => _task.IsCompleted;

		public string error {
			get {
				waitUntilDone();
				return _error;
			}
		}

		public byte[] bytes {
			get {
				waitUntilDone();
				return _bytes;
			}
		}

		public string text => Encoding.UTF8.GetString(bytes);

		public Dictionary<string, string> responseHeaders {
			get {
				waitUntilDone();
				return _headers;
			}
		}

		public void Dispose() {}
	}
}
