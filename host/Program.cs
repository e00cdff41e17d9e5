/*
 * The host: does the engine's part that the scripts do not. It registers the scenes and templates,
 * loads scene 0 and runs frames as it reads commands, one a line, from standard input; the device's
 * input (pointer, touches, keys) comes from those commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads options, points the persistent data path at the data folder, registers the scenes, loads
/// scene 0 and runs one frame, then reads standard input one line at a time and hands each line to
/// Run. Run feeds simulated pointer, touch and key input through Input and moves time forward
/// through EngineHost. A command that fails to parse prints "cannot: " and the loop goes on. The
/// loop ends on "quit", at the end of input, or once the game asks to quit.
/// </summary>
public static class Program
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	public static int Main(string[] args)
	{
		string data = Path.Combine(Directory.GetCurrentDirectory(), "game-data");
		// Options come in pairs, so a trailing option with no value is ignored: with "--seed 1
		// --data", only the seed is set.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1], Invariant));
			else if (args[i] == "--assets") ToolScenes.AssetsFile = Path.GetFullPath(args[i + 1]);
			else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
		}
		// This is set before the first scene loads, so its scripts see the chosen folder from
		// their first frame.
		Application.persistentDataPath = Path.GetFullPath(data);
		Scenes.Register();
		EngineHost.LoadLevelNow(EngineHost.SceneName(0));
		// One frame runs before the first command is read, so the scene's scripts have started.
		EngineHost.RunFrame();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so repeated spaces make no empty words, and a blank line
			// is skipped.
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			// Only format, index and argument errors are reported. For example, "wait abc" and
			// "key Nonsense" each print "cannot: " with the message.
			try { Console.WriteLine(Run(words[0], words.Skip(1).ToArray())); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("cannot: " + e.Message); }
		}
		if (EngineHost.QuitRequested) Console.WriteLine("the game quit");
		return 0;
	}

	/// Runs one command and says what it did, or why it could not.
	public static string Run(string command, string[] a)
	{
		string rest = string.Join(" ", a);
		switch (command)
		{
			case "show": return Show();
			case "click":
				// Buttons are matched before preview buttons, by name or by path suffix. "click
				// ExitMenu/ExitYes" picks that one button, while a bare name takes the first
				// active match in hierarchy order.
				Component target = (Component)Active<Button>().FirstOrDefault(b => Named(b, rest)) ?? Active<DefaultPreviewButton>().FirstOrDefault(b => Named(b, rest));
				if (target == null) return "no active button " + rest;
				string clicked = PathOf(target.transform);
				// A handler's exception is logged, but the frame still runs and the click is still
				// reported.
				try
				{
					if (target is Button button) button.onClick.Invoke();
					else ((DefaultPreviewButton)target).Click();
				}
				catch (Exception e) { Debug.LogException(e); }
				EngineHost.RunFrame();
				return "clicked " + clicked;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
				// The key is held for one frame and released on the next, so scripts see both the
				// press and the release.
				Input.SetKey(key, true);
				EngineHost.RunFrame();
				Input.SetKey(key, false);
				EngineHost.RunFrame();
				return "pressed key " + key;
			case "press": return Pointer(a, TouchPhase.Began, "pressed");
			case "move": return Pointer(a, TouchPhase.Moved, "moved to");
			case "release":
				// Each current touch ends where it is, with no movement, for one frame; the
				// touches are then cleared.
				Touch[] ended = Enumerable.Range(0, Input.touchCount).Select(i => { Touch t = Input.GetTouch(i); t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; return t; }).ToArray();
				Input.SetState(Input.mousePosition, false, ended);
				EngineHost.RunFrame();
				Input.SetState(Input.mousePosition, false, new Touch[0]);
				return "released";
			case "where":
				List<string> found = Active<Transform>().Where(t => t.name == rest).Select(t => PathOf(t) + " at " + t.position).ToList();
				return found.Count == 0 ? "no active object " + rest : string.Join("\n", found);
			case "gui":
				GUI.Press(rest);
				EngineHost.RunFrame();
				return "pressed gui button " + rest;
			case "wait":
				EngineHost.RunSeconds(float.Parse(rest, Invariant));
				return "waited " + rest + " s";
			case "load":
				EngineHost.LoadLevelNow(rest);
				EngineHost.RunFrame();
				return "loaded " + rest;
			case "pause":
			case "resume":
				EngineHost.ApplicationPause(command == "pause");
				EngineHost.RunFrame();
				return command == "pause" ? "paused the app" : "resumed the app";
			default: return "unknown command " + command;
		}
	}

	static string Pointer(string[] a, TouchPhase phase, string said)
	{
		float[] p = a.Select(s => float.Parse(s, Invariant)).ToArray();
		if (p.Length != 2 && p.Length != 4) return "cannot: give X Y or X Y X2 Y2";
		Touch[] touches = new Touch[p.Length / 2];
		for (int i = 0; i < touches.Length; i++)
		{
			Vector2 at = new Vector2(p[2 * i], p[2 * i + 1]);
			// A move's delta is taken from the touch at the same index: after "press 100 200",
			// "move 130 200" gives (30, 0). A finger with no earlier touch gets zero.
			Vector2 before = i < Input.touchCount ? Input.GetTouch(i).position : at;
			touches[i] = new Touch { fingerId = i, position = at, deltaPosition = phase == TouchPhase.Moved ? at - before : Vector2.zero, phase = phase };
		}
		// The mouse follows the first pointer.
		Input.SetState(new Vector3(p[0], p[1], 0f), true, touches);
		EngineHost.RunFrame();
		return said + " " + string.Join(" ", a);
	}

	static IEnumerable<T> Active<T>()
	{
		return EngineHost.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
	}

	static bool Named(Component c, string name) { return c.name == name || PathOf(c.transform).EndsWith("/" + name); }

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// The loaded scene, its buttons, texts and the screen points at which a press hits each collider.
	static string Show()
	{
		List<string> lines = new List<string> { "scene " + Application.loadedLevelName };
		// Cameras are tried from the highest depth down, so one at depth 10 comes before one at
		// depth 5.
		Camera[] cameras = Active<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth).ToArray();
		foreach (GameObject g in EngineHost.Hierarchy().Where(g => g.activeInHierarchy))
		{
			string path = PathOf(g.transform);
			if (g.GetComponent<Button>() != null) lines.Add("[button] " + path);
			Text text = g.GetComponent<Text>();
			if (text != null) lines.Add(path + ": " + text.text);
			TextMesh mesh = g.GetComponent<TextMesh>();
			if (mesh != null) lines.Add(path + ": " + mesh.text);
			BoxCollider box = g.GetComponent<BoxCollider>();
			if (box != null && box.enabled) lines.Add("[collider] " + path + HitPoint(box, cameras));
		}
		return string.Join("\n", lines);
	}

	static string HitPoint(BoxCollider box, Camera[] cameras)
	{
		foreach (Camera camera in cameras)
		{
			Vector3 s = camera.WorldToScreenPoint(box.transform.TransformPoint(box.center));
			// Points behind a perspective camera are skipped; an orthographic camera still sees
			// them.
			if (s.z <= 0f && !camera.orthographic) continue;
			// The point is reported only if a ray from that screen point hits this collider first,
			// so a press there reaches it.
			if (Physics.Raycast(camera.ScreenPointToRay(s), out RaycastHit hit) && hit.collider == box)
				return " at " + Mathf.RoundToInt(s.x) + " " + Mathf.RoundToInt(s.y);
		}
		return " (no camera sees it)";
	}
}
