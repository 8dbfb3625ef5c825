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

	public static void Start(string level, string mode = "Solo")
	{
		Log.Clear();
		Engine.log = Log.Add;
		Config.gameMode = mode;
		Config.gameLevelName = level;
		Config.duelTime = 0;
		Config.myColor = 0;
		typeof(ProblemEditor).GetField("s_problem", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameRecorder.ClearAll();
		Player.Start(level, null, 1);
		PlayerPrefs.SetInt("TutorDone", 1);
		Player.Frames(1);
	}

	public static void Do(params string[] commands)
	{
		foreach (var command in commands) Player.Execute(command);
	}

	public static void Until(Func<bool> condition, float seconds = 30)
	{
		for (int i = 0; i < seconds * 60 && !condition() && !Engine.quit; i++) Player.Frames(1);
		Assert.True(condition(), "timed out; log:\n" + string.Join("\n", Log));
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

	public static bool Pickable(string kind)
	{
		foreach (var go in Engine.Objects())
		{
			var p = go.GetComponent<global::Pickable>();
			if (p && p.enabled && p.entityType == kind && go.layer == LayerMask.NameToLayer("Pickable")) return true;
		}
		return false;
	}

	public static bool Drawn(string item) { return GUI.drawn.Contains(item); }
}
