// Stand-in for the Unity engine's WWW and WWWForm: URL escaping as Unity does it, and a real
// HTTP POST of the form's fields.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		/// <summary>
		/// The encoding is ignored here; Unity encodes the value with it.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString())); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> request;
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			request = Send(url, form);
		}

		async Task<string> Send(string url, WWWForm form)
		{
			try
			{
				using HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				return await response.Content.ReadAsStringAsync();
			}
			catch (Exception e)
			{
				error = e.Message;
				return string.Empty;
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return request.Result; } }

		// UTF-8 bytes as %xx, letters, digits and -_.* kept, space as '+'.
		public static string EscapeURL(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if (c == ' ') sb.Append('+');
				else if (b < 128 && (char.IsLetterOrDigit(c) || "-_.*".IndexOf(c) >= 0)) sb.Append(c);
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Empty here, unlike Unity, where it aborts a download still running.
		/// </summary>
		public void Dispose() { }
	}
}
