// Stand-in for UnityEngine (Unity engine): WWW and WWWForm. No real address is called: local files (file:// URLs and
// plain paths) and the hosts listed in UnityEngine.Networking.LocalHosts (the project's CDN, served from a folder on
// this machine) are read at once, a missing file answering "404 Not Found"; any other host is unreachable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	// Not Unity API: host name -> folder that stands in for that host (filled by the host program and tests).
	public static class LocalHosts
	{
		public static readonly Dictionary<string, string> Folders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		// The folder for a URL's host, or null when the URL is not served locally.
		public static string FolderFor(Uri uri)
		{
			lock (Folders) return Folders.TryGetValue(uri.Host, out string f) ? f : null;
		}
	}

	// One request, shared by WWW: completed at once.
	internal sealed class WebFetch
	{
		volatile bool m_bDone;
		public bool done => m_bDone;
		public string error;
		public byte[] data;
		public long responseCode;
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public float uploadProgress;

		public static WebFetch Start(string method, string url, byte[] body, IDictionary<string, string> headers, int timeoutSeconds)
		{
			var f = new WebFetch();
			Uri uri;
			if (string.IsNullOrEmpty(url)) { f.Finish(null, 0, "Invalid URL"); return f; }
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile || uri.Scheme == "jar")
			{
				f.ReadFile(uri != null && uri.IsFile ? uri.LocalPath : url, 0);
				return f;
			}
			string folder = LocalHosts.FolderFor(uri);
			if (folder != null)
			{
				f.ReadFile(Path.Combine(folder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')), 200);
				return f;
			}
			f.Finish(null, 0, "Cannot resolve destination host");
			return f;
		}

		void ReadFile(string path, long okCode)
		{
			if (File.Exists(path)) Finish(File.ReadAllBytes(path), okCode, null);
			else Finish(null, 404, okCode == 0 ? "Cannot open file " + path : "404 Not Found");
		}

		void Finish(byte[] bytes, long code, string err)
		{
			data = bytes ?? new byte[0];
			responseCode = code;
			error = err;
			uploadProgress = 1f;
			m_bDone = true;
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.Networking;

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebFetch m_Fetch;
		readonly int m_Frame = Time.frameCount;
		Texture2D m_Texture;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_Fetch = WebFetch.Start(postData == null ? "GET" : "POST", url, postData, headers, 0);
		}

		public string url { get; }
		public bool isDone => m_Fetch.done;
		// As a download in Unity, a coroutine that yields it resumes on a later frame, never at once
		public override bool keepWaiting => !m_Fetch.done || Time.frameCount == m_Frame;
		public float progress => m_Fetch.done ? 1f : 0f;
		public float uploadProgress => m_Fetch.uploadProgress;
		public string error => m_Fetch.done ? m_Fetch.error : null;
		public byte[] bytes => m_Fetch.done ? m_Fetch.data : new byte[0];
		public int bytesDownloaded => bytes.Length;
		public string text => m_Fetch.done ? Encoding.UTF8.GetString(m_Fetch.data) : "";
		public Dictionary<string, string> responseHeaders
		{
			get { lock (m_Fetch.headers) return new Dictionary<string, string>(m_Fetch.headers); }
		}

		public Texture2D texture
		{
			get
			{
				if (!m_Fetch.done || m_Fetch.error != null) return null;
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					if (!m_Texture.LoadImage(m_Fetch.data)) m_Texture.Resize(8, 8);
				}
				return m_Texture;
			}
		}

		public void Dispose() { }
	}
}
