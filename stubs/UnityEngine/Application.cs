// Stand-in for the Unity engine (not Unity's code): Application, PlayerPrefs, Resources, TextAsset
// and WWW, written from Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPathSetting;
		static string dataPath;

		// The GAME_DATA_PATH environment variable, else <current directory>/gamedata (created);
		// Engine.Reset(path) overrides it.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string path = dataPathSetting;
					if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
					dataPath = Path.GetFullPath(path);
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		internal static void SetDataPath(string path)
		{
			dataPathSetting = path;
			dataPath = null;
		}

		// The level loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.RequestLevel(name);
			return new AsyncOperation();
		}

		public static void OpenURL(string url) { Engine.Report("opens URL " + url); }

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.Report("quit");
		}
	}

	// Kept in PlayerPrefs.json in persistentDataPath, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, int> Data
		{
			get
			{
				if (ints != null) return ints;
				ints = new Dictionary<string, int>();
				try
				{
					if (File.Exists(FilePath)) ints = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) ?? ints;
				}
				catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
				return ints;
			}
		}

		// Read again from the (new) persistentDataPath on next use.
		internal static void Reload() { ints = null; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Data.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Data[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	// Files of the output's Resources folder, found by path without extension: images become
	// Texture2D, every other file a TextAsset. The same file gives the same object.
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)) continue;
				Object asset;
				if (!cache.TryGetValue(f, out asset) || !asset) asset = cache[f] = LoadFile(f);
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object LoadFile(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			byte[] data = File.ReadAllBytes(file);
			Object asset;
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(data);
				asset = tex;
			}
			else asset = new TextAsset(data);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] data) { this.data = data; }

		public byte[] bytes { get { return (byte[])data.Clone(); } }

		// UTF-8, without a byte order mark.
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
	}

	// GET through HttpClient (no automatic redirect) or file://, done in the constructor, so
	// `yield return www` resumes next frame. error is null when fine, set on failure and on 4xx/5xx.
	public class WWW : IDisposable
	{
		static HttpClient client;

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.Scheme == "http" || uri.Scheme == "https") Get(uri);
				else if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
				else error = "Unsupported URL: " + url;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		void Get(Uri uri)
		{
			if (client == null) client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };
			using (HttpResponseMessage r = client.GetAsync(uri).GetAwaiter().GetResult())
			{
				bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				int code = (int)r.StatusCode;
				responseHeaders["STATUS"] = "HTTP/" + r.Version + " " + code + " " + r.ReasonPhrase;
				foreach (var h in r.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (var h in r.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				if (code >= 400) error = code + " " + r.ReasonPhrase;
			}
		}

		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		// Upper-case names, plus "STATUS" (e.g. "HTTP/1.1 302 Found").
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		// A new texture on each call.
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		// Releases the downloaded bytes.
		public void Dispose() { bytes = new byte[0]; }
	}
}
