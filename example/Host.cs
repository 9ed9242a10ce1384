/*
 * Drives the game without a screen. Start resets the engine, registers the scene builders, loads
 * or makes the MUI data and opens the menu. Run turns one typed command into mouse state and
 * frames, and Show prints what the camera sees. The static Input fields carry commands to the
 * scripts: each is set before an Engine.Frame and cleared after it, so a down or up flag lasts
 * exactly one frame. Quit writes the MUI data and PlayerPrefs back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// Runs the game as the engine would: frames of a thirtieth of a second, the mouse set before
// each, and the screen printed as text.
public static class Host
{
	// prefsFile null keeps PlayerPrefs in memory only; seed 0 leaves the boards random.
	public static void Start(string prefsFile, int seed)
	{
		// Reset comes first, so no object from an earlier Start, even one kept across loads,
		// survives into the new menu.
		Engine.Reset();
		PlayerPrefs.Open(prefsFile);
		if (seed != 0) UnityEngine.Random.InitState(seed);
		UnityEngine.Screen.width = 480;
		UnityEngine.Screen.height = 800;
		game.currentLevel = 0;
		// Scenes must be registered before Engine.Load, which looks up each builder by name.
		Scenes.Register();
		if (MUI_data.CanLoad()) MUI_data.Load();
		else MUI_data.Init();
		Engine.Load("menu");
		// This one frame runs Start on the menu's scripts before the first Show.
		Frames(1);
	}

	public static void Quit()
	{
		MUI_data.Save();
		PlayerPrefs.Save();
	}

	public static void Frames(float seconds)
	{
		// The frame count is rounded: with deltaTime 1/30, 0.5 s gives 15 frames, and a time under
		// half a frame gives none.
		for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Engine.Frame();
	}

	public static void Run(string command)
	{
		// Program skips blank lines, since a[0] would be out of range for them.
		string[] a = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Each word after the first is parsed as an invariant-culture number, and a word that is
		// not one becomes 0, so "tap 10 x" taps at (10, 0).
		float[] n = a.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
		switch (a[0])
		{
			case "tap":
				Press(new Vector3(n[0], n[1], 0));
				Release();
				break;
			case "drag":
				Press(new Vector3(n[0], n[1], 0));
				// Ten frames move the mouse in equal steps: "drag 0 0 100 0" passes x 10, 20, …
				// 100.
				for (int i = 1; i <= 10; i++)
				{
					Input.mousePosition = new Vector3(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10, 0);
					Engine.Frame();
				}
				Release();
				break;
			case "wheel":
				Input.scrollWheel = n[0];
				Engine.Frame();
				Input.scrollWheel = 0;
				break;
			case "wait":
				Frames(n[0]);
				// wait returns here, so it runs only its own frames and skips the extra frame that
				// the other commands end with.
				return;
			case "send":
				GameObject go = GameObject.Find(a[1]);
				if (go == null) throw new ArgumentException("no active object " + a[1]);
				// A fourth word is sent as an int when it parses as one and as a string otherwise;
				// with fewer words, the argument is null.
				object arg = a.Length < 4 ? null : int.TryParse(a[3], out int i3) ? i3 : a[3];
				go.SendMessage(a[2], arg, SendMessageOptions.RequireReceiver);
				break;
			case "call":
				Call(a[1], a[2], a.Skip(3).ToArray());
				break;
			default:
				throw new ArgumentException("unknown command " + a[0]);
		}
		// One more frame lets the scripts react to the release or message before Show.
		Frames(1);
	}

	static void Press(Vector3 pixel)
	{
		Input.mousePosition = pixel;
		// Down is true only in the pressing frame, while held stays true until Release.
		Input.mouseDown = Input.mouseHeld = true;
		Engine.Frame();
		Input.mouseDown = false;
	}

	static void Release()
	{
		Input.mouseHeld = false;
		Input.mouseUp = true;
		Engine.Frame();
		Input.mouseUp = false;
	}

	// A public static method of the game's classes, as a script calls the library.
	static void Call(string className, string methodName, string[] args)
	{
		// Classes are found by full name in the assembly that holds game.
		Type type = typeof(game).Assembly.GetType(className) ?? throw new ArgumentException("no class " + className);
		// The first public static method with this name and argument count is taken, so overloads
		// with the same count are not told apart.
		MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
			?? throw new ArgumentException("no method " + methodName + " with " + args.Length + " arguments");
		// Each word is converted to its parameter's type with the invariant culture, and a word
		// that does not convert throws.
		object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		// DoNotWrapExceptions lets the method's own exception reach Program instead of a
		// TargetInvocationException.
		object result = m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, values, null);
		if (m.ReturnType != typeof(void)) Console.WriteLine(methodName + ": " + (result ?? "null"));
	}

	// What the screen shows: texts, buttons to tap and pictures with the pixel of each, then the
	// board, top row first.
	public static string Show()
	{
		StringBuilder s = new StringBuilder("== " + Engine.scene + " ==\n");
		Camera cam = (Camera)UnityEngine.Object.FindObjectsOfType(typeof(Camera))[0];
		foreach (GameObject go in Engine.objects.ToArray())
		{
			Vector3 p = cam.WorldToScreenPoint(go.transform.position);
			if (!go.activeInHierarchy || p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) continue;
			// Up includes the object itself, so blocks and their child texts are left out here and
			// Board prints them as a grid instead.
			if (Up(go.transform).Any(t => t.GetComponent<FlyingBlock>() != null)) continue;
			string at = " " + Math.Round(p.x) + " " + Math.Round(p.y) + "\n";
			TextMesh text = go.GetComponent<TextMesh>();
			Renderer r = go.GetComponent<Renderer>();
			// A MUI object is printed as a tap target, labelled with its own non-empty texts and
			// those of its active children.
			if (go.layer == Scenes.MUI)
			{
				string texts = string.Join(" / ", Texts(go).Where(t => t.text != "").Select(t => Line(t.text)));
				s.Append("[" + go.name + (texts == "" ? "" : " \"" + texts + "\"") + "] tap" + at);
			}
			else if (text != null)
			{
				// Texts under a MUI object were already printed with their button.
				if (text.text != "" && !Up(go.transform).Any(t => t.gameObject.layer == Scenes.MUI)) s.Append(go.name + " \"" + Line(text.text) + "\" at" + at);
			}
			else if (r != null)
			{
				s.Append(go.name + " (" + (r.material.name == "colors" ? "colour " + Colour(r) : r.material.name) + ") at" + at);
			}
		}
		// There is no game object in the menu scene, so no board is printed there.
		game g = (game)UnityEngine.Object.FindObjectsOfType(typeof(game)).FirstOrDefault();
		if (g != null && g.gameMenu.activeInHierarchy) Board(s, cam);
		return s.ToString();
	}

	static void Board(StringBuilder s, Camera cam)
	{
		// Sizes come from level mod 12, so levels 0 and 12 share a board size.
		int w = game.w_arr[game.currentLevel % 12];
		int h = game.h_arr[game.currentLevel % 12];
		// A board narrower than 8 is centred: w 6 gives left 1, so column 0 sits at world x 1.
		float left = Math.Max(0, (8 - w) / 2f);
		string[] cells = Enumerable.Repeat(".", w * h).ToArray();
		foreach (FlyingBlock b in UnityEngine.Object.FindObjectsOfType(typeof(FlyingBlock)).Cast<FlyingBlock>())
		{
			// A block's id is its cell, counted row by row from the printed top: id 9 on a board 8
			// wide is row 1, column 1. Removed blocks have id -1 and are skipped.
			if (b.id >= 0) cells[b.id] = Colour(b.renderer) + b.starMark.text + b.label.text;
		}
		s.Append("board  " + string.Concat(Enumerable.Range(0, w).Select(x => ("x" + Math.Round(cam.WorldToScreenPoint(new Vector3(x + left, 0, 0)).x)).PadRight(6))) + "\n");
		for (int y = 0; y < h; y++)
		{
			// Printed row y is world y h-1-y, so the top row comes first, each headed by its
			// screen y for taps.
			s.Append(("y" + Math.Round(cam.WorldToScreenPoint(new Vector3(0, h - 1 - y, 0)).y)).PadRight(7));
			s.Append(string.Concat(cells.Skip(y * w).Take(w).Select(c => c.PadRight(6))) + "\n");
		}
	}

	static int Colour(Renderer r)
	{
		// This reverses FlyingBlock.Init's offset: an offset of 0.25 gives colour 3.
		return (int)Math.Round(r.material.mainTextureOffset.x / 0.125f) + 1;
	}

	static string Line(string text)
	{
		return text.Replace("\n", " / ");
	}

	static System.Collections.Generic.IEnumerable<Transform> Up(Transform t)
	{
		for (; t != null; t = t.parent) yield return t;
	}

	// The texts of an object and of the active objects under it.
	static TextMesh[] Texts(GameObject go)
	{
		return Engine.objects.Where(o => o.activeInHierarchy && Up(o.transform).Contains(go.transform)).Select(o => o.GetComponent<TextMesh>()).Where(t => t != null).ToArray();
	}
}
