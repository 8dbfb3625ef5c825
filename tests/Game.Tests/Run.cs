/*
 * Drives the Player's levels in this process for the tests and keeps every line they print in Log.
 * Start resets the shared statics before it loads a level and runs one frame: the Config fields,
 * the in-memory PlayerPrefs, the recorder and the editor's puzzle. Every other helper builds on
 * Until, which steps frames of 1/60 second until a condition holds, then asserts it along with an
 * empty error list. Because all this state is static, test parallelization is turned off for the
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the Player's levels in-process and keeps what they print.
static class Run
{
	public static readonly List<string> Log = new List<string>();

	public static void Start(string level, string mode = "Solo", Action setup = null)
	{
		Log.Clear();
		Engine.log = Log.Add;
		Config.gameMode = mode;
		Config.gameLevelName = level;
		Config.duelTime = 0;
		Config.myColor = 0;
		PlayerPrefs.Open(null);
		PlayerPrefs.SetInt("TutorDone", 1);
		// Runs after the defaults, so a test can override any of them.
		setup?.Invoke();
		// Clears ProblemEditor's private static puzzle so that one loaded by an earlier test does
		// not carry over.
		typeof(ProblemEditor).GetField("s_problem", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameRecorder.ClearAll();
		Player.Start(level, 1);
		Player.Frames(1);
	}

	/// <summary>A solo game as the menu sets it: the player white, the computer at level + 1.</summary>
	public static void StartSolo(int level, Action setup = null)
	{
		Config.soloLevel = level;
		Config.soloColor = Config.myColor = 0;
		Config.aiDepthWhite = 0;
		Config.aiDepthBlack = level + 1;
		Start("Game", "Solo", setup);
	}

	public static void Do(params string[] commands)
	{
		foreach (var command in commands) Player.Execute(command);
	}

	public static void Until(Func<bool> condition, float seconds = 30)
	{
		// Sixty frames per second of fixed time, so seconds = 2 allows 120 frames. A quit ends the
		// wait early and leaves the outcome to the assert.
		for (int i = 0; i < seconds * 60 && !condition() && !Engine.quit; i++) Player.Frames(1);
		Assert.True(condition(), "timed out; log:\n" + string.Join("\n", Log));
		Assert.Empty(Engine.errors);
		Assert.DoesNotContain(Log, line => line.StartsWith("Error:"));
	}

	public static T Find<T>() where T : Component
	{
		foreach (var go in Engine.Objects())
		{
			var c = go.GetComponent<T>();
			if (c) return c;
		}
		return null;
	}

	public static bool Pickable(string kind) { return Player.Pickables().Exists(p => p.entityType == kind); }

	public static bool Drawn(string item) { return GUI.drawn.Contains(item); }

	/// <summary>Presses a GUI button once it is drawn.</summary>
	public static void Press(string name)
	{
		Until(() => Drawn("button " + name));
		Do("press " + name);
		// Fails when the Player logs that it found no button by that name.
		Assert.DoesNotContain("No button " + name, Log);
	}

	public static void OpenPauseMenu()
	{
		Until(() => Drawn("button pause_initial") || Drawn("button pause"));
		Do(Drawn("button pause") ? "press pause" : "press pause_initial");
		Until(() => Drawn("button cancel"));
	}

	/// <summary>Plays the side to move's ply through Picker: the piece, then the block.</summary>
	public static void Ply(Coord move, Coord place)
	{
		Until(() => Pickable("piece"));
		Do("pick piece " + move.x + " " + move.y);
		Until(() => Pickable("block"));
		Do("pick block " + place.x + " " + place.y);
	}

	public static AISearch Suggest(int depth)
	{
		var ai = new AISearch();
		var steps = ai.DetermineNext(Board.current, depth);
		while (steps.MoveNext()) { }
		return ai;
	}
}
