// Stand-in for UnityEngine (Unity 4): WWW, a real HTTP GET done in the background.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

	public sealed class WWW : IDisposable {
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private readonly string m_Url;
		private readonly Task m_Download;
		private byte[] m_Bytes;
		private string m_Error;

		public WWW(string url) {
			m_Url = url;
			m_Download = Task.Run(() => Download());
		}

		private void Download() {
			try {
				using (HttpResponseMessage response = client.GetAsync(m_Url).GetAwaiter().GetResult()) {
					m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Bytes = new byte[0];
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		// Blocks until the request has finished (a coroutine that yields the WWW waits for this).
		internal void WaitUntilDone() {
			m_Download.Wait();
		}

		// Null on success.
		public string error {
			get {
				WaitUntilDone();
				return m_Error;
			}
		}

		public byte[] bytes {
			get {
				WaitUntilDone();
				return m_Bytes;
			}
		}

		public string text {
			get {
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		// A new texture sized from the PNG header (8 by 8 when the data is no PNG).
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				return t;
			}
		}

		public static string EscapeURL(string s) {
			return System.Net.WebUtility.UrlEncode(s);
		}

		// Nothing is held after the download.
		public void Dispose() {
		}
	}
}
