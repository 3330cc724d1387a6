// Stand-in for UnityEngine.Resources, TextAsset and AudioClip: assets from the "Resources" folder beside the program, cached per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		internal byte[] m_Bytes;
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; internal set; }
	}

	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance;
			bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string[] exts = prefab ? new[] { ".prefab" } : type == typeof(TextAsset) ? new[] { ".json", ".txt", ".bytes" }
				: type == typeof(AudioClip) ? new[] { ".wav" } : type == typeof(Object) ? new[] { ".prefab", ".wav", ".json", ".txt" } : null;
			var file = FindFile(path, exts);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string key = file + "|" + (ext == ".prefab" ? "" : type.FullName);
			if (!s_Cache.TryGetValue(key, out var asset))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (ext == ".prefab") asset = PrefabLoader.Load(File.ReadAllText(file));
				else if (ext == ".wav") asset = new AudioClip { name = name, length = WavLength(file) };
				else if (exts != null) asset = new TextAsset { name = name, m_Bytes = File.ReadAllBytes(file) };
				else
				{
					// Other asset types get an empty instance named after the file, with none of
					// the file's content, unlike Unity, which loads the asset's data.
					asset = (Object)Activator.CreateInstance(type, true);
					asset.name = name;
				}
				s_Cache[key] = asset;
			}
			return asset is GameObject go && type != typeof(Object) && type != typeof(GameObject) ? go.GetComponent(type) : asset;
		}

		/// <summary>
		/// Unity frees assets nothing refers to; this stub frees nothing, keeps every cached asset
		/// and returns an operation that is already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }

		static string FindFile(string path, string[] exts)
		{
			string full = Path.Combine(Folder, path), dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			if (exts == null) return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
			return exts.Select(e => full + e).FirstOrDefault(File.Exists);
		}

		static float WavLength(string file)
		{
			var b = File.ReadAllBytes(file);
			int channels = 1, rate = 44100, bits = 16;
			for (int p = 12; p + 8 <= b.Length; )
			{
				string id = Encoding.ASCII.GetString(b, p, 4);
				int size = BitConverter.ToInt32(b, p + 4);
				if (id == "fmt ") { channels = BitConverter.ToInt16(b, p + 10); rate = BitConverter.ToInt32(b, p + 12); bits = BitConverter.ToInt16(b, p + 22); }
				if (id == "data") return (float)Math.Min(size, b.Length - p - 8) / (rate * channels * Math.Max(bits / 8, 1));
				p += 8 + size + (size & 1);
			}
			return 0f;
		}
	}
}
