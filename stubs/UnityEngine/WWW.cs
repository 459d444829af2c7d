// Stand-in for the engine's WWW: http(s) by HttpClient in the background, file: read at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// A file: URL is read inside the constructor, so isDone is already true. Other URLs run on a
	/// pool thread that sets m_done last, and until then error is null and bytes is an empty array.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private volatile bool m_done;
		private byte[] m_bytes = new byte[0];
		private string m_error;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				}
				catch (Exception ex)
				{
					m_error = ex.Message;
				}
				m_done = true;
				return;
			}
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
				req.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
					req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage res = await s_client.SendAsync(req))
					{
						m_bytes = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode)
							m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception ex)
				{
					m_error = ex.Message;
				}
				m_done = true;
			});
		}

		public bool isDone
		{
			get { return m_done; }
		}

		public string error
		{
			get { return m_done ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_done ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get { return Decode(bytes); }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		/// <summary>UTF-8 unless a byte order mark names another encoding.</summary>
		internal static string Decode(byte[] b)
		{
			if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
				return Encoding.Unicode.GetString(b, 2, b.Length - 2);
			if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
				return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
			if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
				return Encoding.UTF8.GetString(b, 3, b.Length - 3);
			return Encoding.UTF8.GetString(b);
		}
	}
}
