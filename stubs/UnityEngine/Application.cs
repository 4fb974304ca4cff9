// Stand-in for the game engine's services (UnityEngine): Application, Time, Resources, PlayerPrefs,
// Debug, TextAsset, ScriptableObject, the Android Java bridge and the script attributes. Levels and
// prefabs come from builders that the start registers; data files from a Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public static class Application
	{
		static string s_dataPath;
		internal static bool s_quit;

		/// <summary>The device the game runs on; the start plays an Android device.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		/// <summary>Play mode; the editor's host sets it false for edit mode, where only ExecuteInEditMode scripts run.</summary>
		public static bool isPlaying { get; set; } = true;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>The program's data folder: player prefs and the game's files live here.</summary>
		public static string persistentDataPath {
			get {
				if (s_dataPath == null)
					s_dataPath = Path.Combine (AppContext.BaseDirectory, "data");
				Directory.CreateDirectory (s_dataPath);
				return s_dataPath;
			}
			set {
				s_dataPath = value;
				PlayerPrefs.Reload ();
			}
		}

		public static string temporaryCachePath {
			get {
				string path = Path.Combine (persistentDataPath, "cache");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		/// <summary>There is no browser: the address is printed.</summary>
		public static void OpenURL (string url) { Console.WriteLine ("[OpenURL] " + url); }

		/// <summary>Ends the frame loop after saving the player prefs.</summary>
		public static void Quit ()
		{
			PlayerPrefs.Save ();
			s_quit = true;
		}

		/// <summary>Registers the builder of a level: it makes the level's objects from the game's components.</summary>
		public static void RegisterLevel (string name, Action build) { World.s_levels [name] = build; }

		public static AsyncOperation LoadLevelAsync (string levelName) { return World.QueueLoad (levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync (string levelName) { return World.QueueLoad (levelName, true); }
	}

	public static class Time
	{
		internal static float s_time, s_delta, s_unscaledTime, s_unscaledDelta, s_fixedTime, s_smoothDelta = 0.02f;
		// Real time that passed with no frames, while the app was away.
		internal static float s_awayTime;

		public static float time { get { return World.s_inFixed ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return World.s_inFixed ? fixedDeltaTime : s_delta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return s_fixedTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
		public static float realtimeSinceStartup { get { return s_unscaledTime + s_awayTime; } }
		public static float smoothDeltaTime { get { return s_smoothDelta; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance (float dt)
		{
			frameCount++;
			s_unscaledDelta = dt;
			s_unscaledTime += dt;
			s_delta = dt * timeScale;
			s_time += s_delta;
			s_smoothDelta += (s_delta - s_smoothDelta) * 0.2f;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
		public static void LogException (Exception exception) { Console.WriteLine ("Exception: " + exception); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset (string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public byte[] bytes { get { return m_bytes; } }
	}

	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>> ();
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject> ();

		/// <summary>The folder the game's data files are served from.</summary>
		public static string folder { get; set; } = Path.Combine (AppContext.BaseDirectory, "Resources");

		/// <summary>Registers the builder of a prefab: it makes the prefab's objects from the game's components.</summary>
		public static void RegisterPrefab (string path, Func<GameObject> build) { s_prefabBuilders [path] = build; }

		/// <summary>A registered prefab, else the data file of that name (its last extension dropped), else null.</summary>
		public static Object Load (string path) { return Load (path, typeof (Object)); }

		public static T Load<T> (string path) where T : Object { return Load (path, typeof (T)) as T; }

		static Object Load (string path, Type type)
		{
			if (type.IsAssignableFrom (typeof (GameObject)) && s_prefabBuilders.TryGetValue (path, out Func<GameObject> build)) {
				if (!s_prefabs.TryGetValue (path, out GameObject prefab)) {
					World.Build (() => prefab = build (), true, true);
					s_prefabs [path] = prefab;
				}
				return prefab;
			}
			string file = FindFile (Path.GetDirectoryName (path), Path.GetFileName (path));
			return file == null ? null : FromFile (file, type);
		}

		public static T[] LoadAll<T> (string path) where T : Object
		{
			string dir = Path.Combine (folder, path);
			if (!Directory.Exists (dir))
				return new T[0];
			return Directory.GetFiles (dir).OrderBy (f => f, StringComparer.Ordinal)
				.Select (f => FromFile (f, typeof (T)) as T).Where (a => a != null).ToArray ();
		}

		/// <summary>An editor-only call: outside the editor it gives null.</summary>
		public static Object LoadAssetAtPath (string assetPath, Type type) { return null; }

		static string FindFile (string dir, string name)
		{
			string full = Path.Combine (folder, dir ?? "");
			if (!Directory.Exists (full))
				return null;
			return Directory.GetFiles (full).OrderBy (f => f, StringComparer.Ordinal)
				.FirstOrDefault (f => Path.GetFileNameWithoutExtension (f) == name);
		}

		static Object FromFile (string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension (file);
			bool image = file.EndsWith (".png", StringComparison.OrdinalIgnoreCase);
			if (image && type.IsAssignableFrom (typeof (Texture2D))) {
				Texture2D texture = new Texture2D (2, 2);
				texture.LoadImage (File.ReadAllBytes (file));
				texture.name = name;
				return texture;
			}
			if (type.IsAssignableFrom (typeof (TextAsset)))
				return new TextAsset (name, File.ReadAllBytes (file));
			return null;
		}
	}

	/// <summary>Player preferences, kept in a file in the program's data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Reload () { s_values = null; }

		static Dictionary<string, object> Values {
			get {
				if (s_values != null)
					return s_values;
				s_values = new Dictionary<string, object> ();
				if (File.Exists (FilePath))
					foreach (KeyValuePair<string, JsonElement> p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (FilePath))) {
						JsonElement v = p.Value;
						s_values [p.Key] = v.ValueKind == JsonValueKind.String ? v.GetString ()
							: v.TryGetInt32 (out int i) ? (object)i : (object)v.GetSingle ();
					}
				return s_values;
			}
		}

		public static bool HasKey (string key) { return Values.ContainsKey (key); }

		public static int GetInt (string key) { return GetInt (key, 0); }
		public static int GetInt (string key, int defaultValue) { return Values.TryGetValue (key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt (string key, int value) { Values [key] = value; }

		public static string GetString (string key) { return GetString (key, ""); }
		public static string GetString (string key, string defaultValue) { return Values.TryGetValue (key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString (string key, string value) { Values [key] = value; }

		public static void Save ()
		{
			File.WriteAllText (FilePath, JsonSerializer.Serialize (Values));
		}
	}

	/// <summary>
	/// The device's Java classes belong to the host: the start registers a handler for each class
	/// and static method the game calls.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Func<object[], object>> s_handlers = new Dictionary<string, Func<object[], object>> ();
		readonly string m_className;

		internal AndroidJavaObject (string className) { m_className = className; }

		public static void Register (string className, string methodName, Func<object[], object> handler)
		{
			s_handlers [className + "." + methodName] = handler;
		}

		object Dispatch (string methodName, object[] args)
		{
			if (!s_handlers.TryGetValue (m_className + "." + methodName, out Func<object[], object> handler))
				throw new Exception ("java.lang.NoSuchMethodError: " + m_className + "." + methodName);
			return handler (args);
		}

		public void CallStatic (string methodName, params object[] args) { Dispatch (methodName, args); }
		public T CallStatic<T> (string methodName, params object[] args) { return (T)Dispatch (methodName, args); }
		public void Dispose () {}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) {}
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
