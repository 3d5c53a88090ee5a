/*
 * Stand-in for the Unity engine's WWW and WWWForm: a real GET, or a POST of the form's fields,
 * over http(s) or a file URL, run in the background; a coroutine that yields it resumes when it is
 * done. Reading a result before then waits for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task _task;
		private byte[] _bytes = new byte[0];
		private string _error;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			_task = Task.Run(() => fetch(form));
		}

		public string url { get; private set; }
		public bool isDone { get { return _task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { _task.Wait(); return _error; } }
		public byte[] bytes { get { _task.Wait(); return _bytes; } }
		public int size { get { return bytes.Length; } }
		public string text
		{
			get
			{
				string s = System.Text.Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		private void fetch(WWWForm form)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					_bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				HttpResponseMessage response = form == null
					? _client.GetAsync(uri).Result
					: _client.PostAsync(uri, new FormUrlEncodedContent(form._fields)).Result;
				_bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
				_error = inner.Message;
				_bytes = new byte[0];
			}
		}

		public void Dispose() { }
	}
}
