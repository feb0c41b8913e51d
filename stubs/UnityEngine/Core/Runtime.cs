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
		public static float timeSinceLevelLoad => time;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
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
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static Vector2 insideUnitCircle { get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
		public static Vector3 onUnitSphere { get { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); return v.sqrMagnitude < 1E-6f ? Vector3.up : v.normalized; } }
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
	}

	/// <summary>Writes to standard error, so that standard output stays the host's screen.</summary>
	public static class Debug
	{
		public static bool isDebugBuild => true;
		static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + message);
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarning(object message) => Write("WARNING ", message);
		public static void LogWarning(object message, Object context) => Write("WARNING ", message);
		public static void LogWarningFormat(string format, params object[] args) => Write("WARNING ", string.Format(format, args));
		public static void LogError(object message) => Write("ERROR ", message);
		public static void LogError(object message, Object context) => Write("ERROR ", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("ERROR ", string.Format(format, args));
		public static void LogException(Exception exception) => Write("ERROR ", exception);
		public static void LogException(Exception exception, Object context) => Write("ERROR ", exception);
		public static void Assert(bool condition) { if (!condition) Write("ERROR ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("ERROR ", "Assertion failed: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static bool runInBackground { get; set; }
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version => "1.0";
		public static string productName => "Game";
		public static string identifier => "com.game.app";
		public static string bundleIdentifier => identifier;
		/// <summary>The folder of saved data: GAME_DATA_DIR when set.</summary>
		public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string dir && dir != "" ? dir : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-shooter");
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "zombie-shooter-cache");
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() => Debug.Log("Application.Quit");
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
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
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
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

	public class ResourceRequest : YieldInstruction { public Object asset { get; internal set; } public bool isDone => true; }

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
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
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
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object asset) { }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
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
		public bool isLoaded => name != null;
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
