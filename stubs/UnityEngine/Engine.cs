/*
 * Stand-in for the Unity engine: time, application paths, screen, debug log, input set by the
 * host, PlayerPrefs kept in a file, Resources read from Application.dataPath/Resources, layers,
 * attributes and the yield instructions coroutines wait on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class TextArea : Attribute { public TextArea() { } public TextArea(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.All)] public sealed class Range : Attribute { public Range(float min, float max) { } }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void advance(float dt)
		{
			frameCount++;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void reset()
		{
			time = deltaTime = unscaledTime = timeSinceLevelLoad = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin", "cache");
		public static string dataPath { get; set; } = AppContext.BaseDirectory;
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get; set; } = "1.0.0";

		/// <summary>Set by Quit: the host ends the program.</summary>
		public static bool quitRequested { get; set; }

		public static void Quit() { quitRequested = true; }
	}

	public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static int sleepTimeout { get; set; }

		internal static void reset() { width = 720; height = 1280; sleepTimeout = 0; }
	}

	public static class Debug
	{
		/// <summary>Every message logged; errors and exceptions also go to the error stream.</summary>
		public static List<string> messages { get; } = new List<string>();

		public static void Log(object message) { messages.Add(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		/// <summary>
		/// A warning is stored like any other message here, with nothing to mark it as a warning,
		/// unlike Unity, which logs it with its own log type.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message)
		{
			Log(message);
			Console.Error.WriteLine("[error] " + message);
		}
		public static void LogException(Exception e)
		{
			Log(e.ToString());
			Console.Error.WriteLine("[exception] " + e);
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319,
		Mouse0 = 323, Mouse1 = 324
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		private static readonly bool[] _mouse = new bool[3];
		private static readonly bool[] _mouseDown = new bool[3];
		private static readonly bool[] _mouseUp = new bool[3];

		public static Vector3 mousePosition { get; set; }
		// No touch screen: the host's pointer is the mouse.
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		/// <summary>Host: the key goes down during the next frame.</summary>
		public static void PressKey(KeyCode key) { _down.Add(key); }

		/// <summary>Host: presses or releases a mouse button; the edge is seen during the next frame.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if (_mouse[button] == down) return;
			_mouse[button] = down;
			if (down) _mouseDown[button] = true;
			else _mouseUp[button] = true;
		}

		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return _mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return _mouseUp[button]; }
		public static bool GetMouseButton(int button) { return _mouse[button]; }

		internal static void endFrame()
		{
			_down.Clear();
			for (int i = 0; i < 3; i++) _mouseDown[i] = _mouseUp[i] = false;
		}

		internal static void reset()
		{
			endFrame();
			for (int i = 0; i < 3; i++) _mouse[i] = false;
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>PlayerPrefs kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> _values;
		private static string _path;

		private static Dictionary<string, JsonElement> values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (_values == null || _path != path)
				{
					_path = path;
					_values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		private static void put(string key, object value) { values[key] = JsonSerializer.SerializeToElement(value); }

		public static void SetInt(string key, int value) { put(key, value); }
		public static void SetString(string key, string value) { put(key, value); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static void Save() { File.WriteAllText(_path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(values)); }

		internal static void reset() { _values = null; _path = null; }
	}

	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		public TextAsset() : this(new byte[0]) { }
		public TextAsset(byte[] bytes) { _bytes = bytes; }
		public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }

		public byte[] bytes { get { return _bytes; } }
		public string text
		{
			get
			{
				string s = System.Text.Encoding.UTF8.GetString(_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	/// <summary>Resources: files under Application.dataPath/Resources; art is a blank placeholder.</summary>
	public static class Resources
	{
		private static string find(string path)
		{
			string full = Path.Combine(Application.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string file = find(path);
			if (file == null) return null;
			Object o;
			// Load(path) with no type gives a TextAsset here, and a GameObject or Component type
			// gives null, unlike Unity, which loads any asset at that path, prefabs included;
			// other asset types come back as blank new objects named after the file.
			if (type == typeof(TextAsset) || type == typeof(Object)) o = new TextAsset(File.ReadAllBytes(file));
			else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Host.Find(typeof(T), true)) list.Add((T)o);
			return list.ToArray();
		}
	}

	public struct LayerMask
	{
		private static readonly string[] _names = new string[32];

		static LayerMask()
		{
			// The layer names are fixed in this stub, unlike Unity, which takes them from the
			// project's layer settings; any other name gives -1.
			_names[0] = "Default"; _names[1] = "TransparentFX"; _names[2] = "Ignore Raycast"; _names[4] = "Water"; _names[5] = "UI";
			_names[8] = "Ball"; _names[9] = "GhostBall"; _names[10] = "MultiBall"; _names[11] = "TwinBall"; _names[12] = "Pin"; _names[13] = "Ground";
		}

		public int value { get; set; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(_names, layerName); }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : System.Collections.IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		/// <summary>
		/// keepWaiting is always false here, unlike Unity, where it stays true until the time has
		/// passed in real time; Host.ready times this instruction from waitTime before it asks
		/// keepWaiting, so only a caller outside Host sees it end at once.
		/// </summary>
		public override bool keepWaiting { get { return false; } }
	}
}
