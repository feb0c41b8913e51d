// Stands in for Unity's runtime services: Time, Random, Debug, Application, Screen, PlayerPrefs, TextAsset, Resources, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance()
		{
			frameCount++;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
			unscaledDeltaTime = Engine.FrameTime;
			unscaledTime += Engine.FrameTime;
			realtimeSinceStartup += Engine.FrameTime;
		}
		internal static void Clear() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// This value comes from NextDouble and so never reaches 1, whereas Unity's Random.value
		/// can return 1, which also leaves max out of the float Range below.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	/// <summary>Writes to standard error, so that standard output stays the host's screen.</summary>
	public static class Debug
	{
		static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + message);
		public static void Log(object message) => Write("", message);
		/// <summary>
		/// The context object is ignored here, and the same holds for every overload below that
		/// takes one; in Unity it links the console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("WARNING ", message);
		public static void LogWarning(object message, Object context) => Write("WARNING ", message);
		public static void LogError(object message) => Write("ERROR ", message);
		public static void LogError(object message, Object context) => Write("ERROR ", message);
		public static void LogException(Exception exception) => Write("ERROR ", exception);
		public static void LogException(Exception exception, Object context) => Write("ERROR ", exception);
		public static void Assert(bool condition) { if (!condition) Write("ERROR ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("ERROR ", "Assertion failed: " + message); }
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// These are fixed values; Unity's isPlaying is false in the editor outside Play mode, and
		/// its isEditor is true there.
		/// </summary>
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string version => "1.0";
		/// <summary>The folder of saved data: GAME_DATA_DIR when set.</summary>
		public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string dir && dir != "" ? dir : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-shooter");
		public static string dataPath => AppContext.BaseDirectory;
		/// <summary>
		/// This only logs the address, whereas Unity hands it to the system to open, for example in
		/// the browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size here is a settable default; in Unity, width and height are read-only
		/// values of the real display.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
	}

	/// <summary>Saved preferences, kept in one file under Application.persistentDataPath (reloaded when that changes).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				loadedFrom = FilePath;
				values = new Dictionary<string, object>();
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom))
					{
						var parts = line.Split('\t');
						if (parts.Length != 3) continue;
						string key = Uri.UnescapeDataString(parts[1]), v = Uri.UnescapeDataString(parts[2]);
						values[key] = parts[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : parts[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Each Set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
		public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	/// <summary>Assets by path: prefabs and other assets that the host registers, and the text files of the Resources folder.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv" };
		public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Registers a prefab, built as an asset (outside the scene) the first time it is loaded.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { builders[path] = () => Engine.BuildAsset(build); assets.Remove(path); }
		public static void Register(string path, Object asset) => assets[path] = asset;
		internal static void Clear() { builders.Clear(); assets.Clear(); }

		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out var asset) && asset) return asset;
			if (builders.TryGetValue(path, out var build)) return assets[path] = build();
			foreach (var ext in textExtensions)
			{
				var file = Path.Combine(Folder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			var asset = Load(path);
			if (asset == null || type.IsInstanceOfType(asset)) return asset;
			return asset is GameObject go ? go.GetComponent(type) : null;
		}
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type type)
		{
			string prefix = path.TrimEnd('/');
			var paths = new HashSet<string>(builders.Keys.Concat(assets.Keys).Where(p => p == prefix || p.StartsWith(prefix + "/")));
			var dir = Path.Combine(Folder, prefix);
			if (Directory.Exists(dir))
				foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
					if (textExtensions.Contains(Path.GetExtension(file)))
						paths.Add(Path.GetRelativePath(Folder, file).Replace('\\', '/').Substring(0, Path.GetRelativePath(Folder, file).Length - Path.GetExtension(file).Length));
			return paths.OrderBy(p => p).Select(p => Load(p, type)).Where(a => a != null).ToArray();
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The limits are dropped here; Unity's RangeAttribute keeps them in its public min and max
	/// fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	/// <summary>Scenes are built in code by builders registered by name; a load happens at the end of the frame.</summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> order = new List<string>();
		static Scene active;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) order.Add(name); scenes[name] = build; }
		public static void LoadScene(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
			Engine.RequestScene(sceneName);
		}
		public static void LoadScene(int sceneBuildIndex) => LoadScene(order[sceneBuildIndex]);
		public static Scene GetActiveScene() => active;
		internal static Action BuilderOf(string name) => scenes[name];
		internal static void SetActive(string name) => active = new Scene { name = name, buildIndex = order.IndexOf(name) };
		internal static void Loaded(string name) => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		internal static void Clear() { scenes.Clear(); order.Clear(); active = default; sceneLoaded = null; }
	}
}
