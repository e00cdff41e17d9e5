/*
 * Stand-in for the engine's static services: Time, Input, Debug, Application, PlayerPrefs, Resources,
 * Screen, GUI, WWW and AssetBundle. The host sets the input state and the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { Android }
	public enum TouchPhase { Began, Moved, Ended }
	public enum KeyCode
	{
		Escape = 27,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3,
		Home = 278, Menu = 319
	}

	public static class Time
	{
		public static float time, deltaTime;
		public static float fixedDeltaTime = EngineHost.FrameTime, timeScale = 1f;
		internal static void Advance()
		{
			// Each frame lasts exactly EngineHost.FrameTime scaled by timeScale, so time advances
			// the same way on every run. Unity measures the real length of each frame.
			deltaTime = EngineHost.FrameTime * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = 0f; timeScale = 1f; }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool held, wasHeld;
		static Touch[] touches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

		/// The host's hook: the pointer and touches for the coming frame.
		public static void SetState(Vector3 mousePosition, bool mouseHeld, Touch[] currentTouches)
		{
			mouse = mousePosition; held = mouseHeld; touches = currentTouches;
		}
		/// The host's hook: a key held (true) or released (false) from the coming frame on.
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void EndFrame()
		{
			wasHeld = held;
			lastKeys.Clear(); lastKeys.UnionWith(keys);
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only button 0 is modelled, so buttons 1 and 2 always read false. Unity reports those
		/// buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static bool isPlaying = true;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath
		{
			get { return dataPath; }
			// In Unity this property is read-only. Here setting it creates the folder and drops
			// the cached prefs, so the next read loads PlayerPrefs.json from the new folder.
			set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}
		public static string loadedLevelName { get { return EngineHost.LoadedLevelName; } }
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
		public static void LoadLevel(int index) { EngineHost.RequestLoad(EngineHost.SceneName(index)); }
		/// <summary>
		/// Only prints the address; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
		static Store store;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		internal static void Reload() { store = null; }
		static Store Data
		{
			get
			{
				if (store == null) store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}
		static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Each setter rewrites the whole file at once. Unity keeps changes until PlayerPrefs.Save
		/// is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		static void Remove(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path); }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static int sleepTimeout;
	}
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class GUI
	{
		internal static string pressed;
		public static bool enabled = true;
		/// The host's hook: the GUI.Button with this label is pressed in the next OnGUI.
		public static void Press(string label) { pressed = label; }
		/// <summary>
		/// Draws nothing and is true only for the label given to Press. Unity's button is true when
		/// the user clicks it.
		/// </summary>
		public static bool Button(Rect position, string text) { return enabled && pressed == text; }
	}
	public static class GUILayout
	{
		public static void Label(string text) { }
	}

	public class WWW : CustomYieldInstruction
	{
		readonly Task<byte[]> task;
		static readonly HttpClient client = new HttpClient();

		public WWW(string url)
		{
			task = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(url.Substring(7))) : client.GetByteArrayAsync(url);
			// The constructor blocks for up to 30 seconds and swallows a failed download, so a
			// yielded WWW is usually already done. Unity's WWW returns at once and downloads in
			// the background.
			try { task.Wait(TimeSpan.FromSeconds(30)); } catch (AggregateException) { }
		}
		public override bool keepWaiting { get { return !isDone; } }
		public bool isDone { get { return task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
		public AssetBundle assetBundle { get { return task.IsCompletedSuccessfully ? new AssetBundle(bytes) : null; } }
		public void Dispose() { }
	}

	/// A bundle's bytes are a UTF-8 list of the names of the assets it holds, one a line.
	public class AssetBundle : Object
	{
		readonly string[] names;
		public AssetBundle(byte[] data) { names = Encoding.UTF8.GetString(data).Split('\n').Select(n => n.Trim()).Where(n => n != "").ToArray(); }
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			// The type argument is ignored, and each listed name yields a new empty GameObject.
			// Unity loads the stored asset of the requested type.
			return new AssetBundleRequest { asset = !destroyed && names.Contains(name) ? EngineHost.Asset(() => new GameObject(name)) : null };
		}
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
	public class AssetBundleRequest : CustomYieldInstruction
	{
		public Object asset;
		public override bool keepWaiting { get { return false; } }
	}
}
