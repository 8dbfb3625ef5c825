// Stand-in of the Unity player: runs frames of 1/60 s and turns typed commands, one a line, into
// the player's touches and keys; prints level loads, Debug.Log, the plugin calls and what `look` asks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
	static readonly CultureInfo kInvariant = CultureInfo.InvariantCulture;

	/// <summary>A new run: forgets every object and loads the first level.</summary>
	public static void Start(string level, int? seed = null)
	{
		Engine.Reset();
		if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
		Engine.levelBuilder = Levels.Build;
		Engine.Start(level);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.quit; i++) Engine.Frame();
	}

	static void Hold(Func<Vector3> position, bool down, int frames)
	{
		for (int i = 0; i < frames && !Engine.quit; i++) { Input.SetPointer(position(), down); Engine.Frame(); }
	}

	public static void Tap(float x, float y)
	{
		var p = new Vector3(x, y, 0);
		Hold(() => p, true, 2);
		Hold(() => p, false, 2);
	}

	/// <summary>Touches at(0), moves to at(1) in ten frames, holds for the given frames and lets go.</summary>
	static void Stroke(Func<float, Vector3> at, int holdFrames)
	{
		Hold(() => at(0), true, 1);
		for (int i = 1; i <= 10; i++) { float t = i / 10f; Hold(() => at(t), true, 1); }
		Hold(() => at(1), true, holdFrames);
		Hold(() => at(1), false, 2);
	}

	public static void Drag(Vector3 from, Vector3 to) { Stroke(t => Vector3.Lerp(from, to, t), 2); }

	static float Number(string text) { return float.Parse(text, kInvariant); }

	public static List<Pickable> Pickables()
	{
		var list = new List<Pickable>();
		foreach (var go in Engine.Objects())
		{
			var p = go.GetComponent<Pickable>();
			if (p && p.enabled && go.activeInHierarchy && go.layer == LayerMask.NameToLayer("Pickable")) list.Add(p);
		}
		return list;
	}

	/// <summary>Drags the pickable piece, block or cursor[:N] to board cell (x, y), following the camera.</summary>
	public static bool Pick(string kind, int x, int y)
	{
		string[] parts = kind.Split(':');
		int option = parts.Length > 1 ? int.Parse(parts[1], kInvariant) : 0;
		var picked = Pickables().FirstOrDefault(p => p.entityType == parts[0] && p.optionIndex == option);
		var camera = Camera.main;
		if (!picked || !camera) { Engine.log("Nothing to pick: " + kind); return false; }
		var collider = picked.GetComponent<Collider>();
		var ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(picked.transform.TransformPoint(collider.center)));
		if (!Physics.Raycast(ray, out var hit, float.PositiveInfinity, 1 << picked.gameObject.layer) || hit.collider != collider)
		{
			Engine.log("Cannot reach " + kind);
			return false;
		}
		Vector3 delta = Pickable.BoardToWorldCoordinate(new Coord(x, y), 0) - picked.transform.position;
		delta.y = 0;
		Stroke(t => Camera.main.WorldToScreenPoint(hit.point + delta * t), 30);
		return true;
	}

	/// <summary>Runs one command; false once the run has ended.</summary>
	public static bool Execute(string line)
	{
		string[] args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) return !Engine.quit;
		string rest = line.Trim().Substring(args[0].Length).Trim();
		switch (args[0])
		{
			case "wait": Frames((int)Math.Round(Number(args[1]) * 60)); break;
			case "tap": Tap(Number(args[1]), Number(args[2])); break;
			case "drag": Drag(new Vector3(Number(args[1]), Number(args[2]), 0), new Vector3(Number(args[3]), Number(args[4]), 0)); break;
			case "pick": Pick(args[1], int.Parse(args[2], kInvariant), int.Parse(args[3], kInvariant)); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1], true)); Frames(1); break;
			case "press":
				GUI.Press(rest);
				Frames(1);
				if (!GUI.ClearPresses()) Engine.log("No button " + rest);
				break;
			case "tilt": Input.SetAxis("Vertical", Number(args[1])); Frames(1); break;
			case "send":
				var target = GameObject.Find(args[1]);
				if (target) target.SendMessage(args[2], args.Length > 3 ? string.Join(" ", args.Skip(3)) : null);
				else Engine.log("No object " + args[1]);
				Frames(1);
				break;
			case "look": Look(); break;
			case "quit": Engine.quit = true; break;
			default: Engine.log("Unknown command: " + args[0]); break;
		}
		return !Engine.quit;
	}

	static string Screen(Vector3 world)
	{
		var camera = Camera.main;
		if (!camera) return "";
		var s = camera.WorldToScreenPoint(world);
		return string.Format(kInvariant, " screen {0:F0} {1:F0}", s.x, s.y);
	}

	public static void Look()
	{
		var log = Engine.log;
		log("level: " + Engine.levelName);
		var board = Board.current;
		if (Engine.Objects().Any(go => go.GetComponent<EntityFactory>()))
		{
			log(string.Format("board: side {0} to {1}, turn {2}{3}", board.currentSide, board.isMovePhase ? "move" : "place", board.currentTurn, board.CheckEnd() ? ", no move left" : ""));
			for (int y = Board.kSize - 1; y >= 0; y--)
			{
				string row = "  y" + y + ":";
				for (int x = 0; x < Board.kSize; x++)
				{
					var c = new Coord(x, y);
					row += " " + board.GetCell(c) + (board.GetPiece(0) == c ? "W" : board.GetPiece(1) == c ? "B" : " ");
				}
				log(row);
			}
		}
		foreach (var p in Pickables())
			log("pickable: " + p.entityType + (p.entityType == "cursor" ? ":" + p.optionIndex : "") + " at " + Pickable.WorldToBoardCoordinate(p.transform.position) + Screen(p.transform.position));
		foreach (var go in Engine.Objects())
		{
			var cell = go.GetComponent<UICellBottom>();
			if (cell && go.activeInHierarchy) log("cell: " + cell.message + " option " + cell.optionIndex + " at " + Pickable.WorldToBoardCoordinate(go.transform.position));
			if (go.GetComponent<Brick>()) log("brick: " + go.renderer.material.mainTexture.name + Screen(go.transform.position));
		}
		foreach (var item in GUI.drawn) log("gui: " + item);
	}

	public static int Main(string[] args)
	{
		string level = "Startup", prefs = null;
		int? seed = null;
		var options = new List<string>(args);
		AndroidJavaObject.signedIn = options.Remove("--signed-in");
		args = options.ToArray();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--level": level = args[i + 1]; break;
				case "--prefs": prefs = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1], kInvariant); break;
				case "--screen":
					var size = args[i + 1].Split('x');
					UnityEngine.Screen.width = int.Parse(size[0], kInvariant);
					UnityEngine.Screen.height = int.Parse(size[1], kInvariant);
					break;
				case "--server": Config.serverURL = args[i + 1]; break;
				default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
			}
		}
		PlayerPrefs.Open(prefs);
		Start(level, seed);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Execute(line)) break;
		}
		return 0;
	}
}
