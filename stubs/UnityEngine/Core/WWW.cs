// Stand-in for Unity's WWW (engine stand-in): real HTTP with one HttpClient, optionally sent to Host.ServerUrl.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// GET, or POST when a body is given. The request starts at once; a coroutine that yields it resumes with the answer. error
	// is null on success, else a message (for an answer that is not 2xx: "<code> <reason>"). With Host.ServerUrl set the
	// request goes to ServerUrl + the original path and query; `url` stays as written. NotReachable fails at once.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task task;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Fail("Cannot resolve destination host");
				task = Task.CompletedTask;
				return;
			}
			string target = Host.ServerUrl == null ? url : Host.ServerUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
			{
				if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
				{
					request.Content.Headers.Remove(h.Key);
					request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				else
				{
					request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			task = Task.Run(() => Send(request));
		}

		public string url { get; }
		public string text { get; private set; }
		public string error { get; private set; }

		// The downloaded image as a blank placeholder texture named after the address.
		public Texture2D texture { get { return new Texture2D { name = url }; } }

		internal void Wait() { task.Wait(); }

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
					error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				Fail(e.Message);
			}
		}

		private void Fail(string message)
		{
			error = message;
			text = "";
		}
	}
}
