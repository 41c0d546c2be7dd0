// Stand-in for UnityEngine (engine core): Resources (the assets registered through Host.RegisterResource, then text files under <app>/Resources as TextAssets, or a ScriptableObject from a .json file), TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Every lookup lower-cases the path and turns backslashes into slashes first; a file's
	/// contents are read once and cached per file until Reset, so later edits on disk are not seen.
	/// </summary>
	public class TextAsset : Object {
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public static class Resources {
		static readonly string[] extensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
		internal static readonly List<(string path, Object asset)> registry = new();
		static readonly Dictionary<string, TextAsset> files = new();
		static readonly Dictionary<string, Object> scriptables = new();

		static string Norm(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }
		static bool Under(string path, string folder) { return folder == "" || path == folder || path.StartsWith(folder + "/"); }

		internal static void Register(string path, Object asset) {
			path = Norm(path);
			registry.RemoveAll(r => r.path == path);
			registry.Add((path, asset));
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			string key = Norm(path);
			foreach ((string p, Object asset) in registry)
				if (p == key && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			string file = Files(key, false).FirstOrDefault();
			if (file != null && Path.GetExtension(file).ToLowerInvariant() == ".json" && typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
				return Scriptable(file, systemTypeInstance);
			TextAsset text = file == null ? null : Text(file);
			return systemTypeInstance.IsInstanceOfType(text) ? text : null;
		}

		// Everything under the folder (subfolders too), registered assets first, files by name.
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			string key = Norm(path);
			IEnumerable<Object> found = registry.Where(r => Under(r.path, key)).Select(r => r.asset)
				.Concat(Files(key, true).Select(Text));
			return found.Where(systemTypeInstance.IsInstanceOfType).ToArray();
		}

		// The files of <app>/Resources for a path without extension (case ignored, as Unity's asset paths), or all under a folder.
		static IEnumerable<string> Files(string key, bool all) {
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(root)) yield break;
			foreach (string f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)) {
				if (!extensions.Contains(Path.GetExtension(f).ToLowerInvariant())) continue;
				string rel = Norm(Path.ChangeExtension(Path.GetRelativePath(root, f), null));
				if (rel == key || (all && Under(rel, key))) yield return f;
			}
		}

		static TextAsset Text(string file) {
			if (!files.TryGetValue(file, out TextAsset asset))
				files[file] = asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			return asset;
		}

		// A ScriptableObject asset saved as JSON of its fields (as JsonUtility.FromJsonOverwrite), one instance per file.
		static Object Scriptable(string file, Type type) {
			if (!scriptables.TryGetValue(file, out Object asset)) {
				asset = (Object)Activator.CreateInstance(type, true);
				// Newtonsoft fills public fields and properties but not private [SerializeField]
				// fields, which Unity's serializer would fill.
				Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), asset);
				asset.name = Path.GetFileNameWithoutExtension(file);
				scriptables[file] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		internal static void Reset() {
			registry.Clear();
			files.Clear();
			scriptables.Clear();
		}
	}
}
