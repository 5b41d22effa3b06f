// Stand-in for the Unity engine (not Unity's code): WWW downloading over HTTP (or from a file:// address) in the background
// (System.Net.Http), LoadFromCacheOrDownload's cache, Caching, AssetBundle and AssetBundleRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Downloads url in the background; a coroutine that yields it waits until it is done. The
	/// environment variable UNITY_WWW_HOST (e.g. "http://127.0.0.1:8080") replaces the url's scheme
	/// and host, so that a run points downloads at a server on this machine.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		static readonly Dictionary<string, WWW> s_Cache = new Dictionary<string, WWW>();
		volatile bool m_Done;
		float m_Progress;
		string m_Error;
		byte[] m_Bytes;

		static WWW() { Host.resetting += ClearCache; }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Download);
		}

		public string url { get; }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes); } }
		public override bool keepWaiting { get { return !m_Done; } }

		/// <summary>The downloaded bundle, named after the url's file; null until done or on failure.</summary>
		public AssetBundle assetBundle
		{
			get { return m_Done && m_Error == null ? new AssetBundle(text, Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath)) : null; }
		}

		async Task Download()
		{
			try
			{
				string address = url, host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
				if (!string.IsNullOrEmpty(host)) address = host.TrimEnd('/') + new Uri(url).PathAndQuery;
				Uri source = new Uri(address);
				if (source.IsFile)
				{
					m_Bytes = await File.ReadAllBytesAsync(source.LocalPath);
					m_Progress = 1f;
				}
				else using (HttpResponseMessage response = await s_Client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead))
				{
					if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
					long length = response.Content.Headers.ContentLength ?? 0;
					Stream stream = await response.Content.ReadAsStreamAsync();
					var data = new MemoryStream();
					byte[] buffer = new byte[16384];
					for (int n; (n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0;)
					{
						data.Write(buffer, 0, n);
						if (length > 0) m_Progress = (float)data.Length / length;
					}
					m_Bytes = data.ToArray();
					m_Progress = 1f;
				}
			}
			catch (Exception e) { m_Error = e.Message; }
			m_Done = true;
		}

		/// <summary>Nothing to free: the download is held in managed memory.</summary>
		public void Dispose() { }

		/// <summary>What was fetched for url and version is kept until Caching.CleanCache; a kept one is done at once.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key = version + " " + url;
			if (!s_Cache.TryGetValue(key, out WWW www) || www.m_Done && www.m_Error != null)
				s_Cache[key] = www = new WWW(url);
			return www;
		}

		internal static void ClearCache() { s_Cache.Clear(); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }

		public static bool CleanCache() { WWW.ClearCache(); return true; }
	}

	/// <summary>A bundle whose bytes are a prefab file: that prefab's GameObject is its one asset.</summary>
	public class AssetBundle : Object
	{
		string m_Text;
		GameObject m_Asset;

		internal AssetBundle(string text, string name) { m_Text = text; this.name = name; }

		public Object mainAsset
		{
			get { return m_Asset ?? (m_Text == null ? null : m_Asset = Prefab.Parse(m_Text, name)); }
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			Object asset = mainAsset;
			return new AssetBundleRequest(type.IsInstanceOfType(asset) ? asset : null);
		}

		/// <summary>Frees the bundle; true also destroys the asset loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_Asset != null) DestroyImmediate(m_Asset);
			m_Text = null;
			m_Asset = null;
		}
	}

	/// <summary>Done at once: the bundle is already in memory.</summary>
	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
			progress = 1f;
		}

		public Object asset { get; }
	}
}
