// Stand-in of Unity's Time, Input, Screen, Application, Debug and PlayerPrefs; the Player sets the input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { None, Escape, Menu, Return, Space }

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_levelStart;
		public static float time { get; private set; }
		/// <summary>
		/// Fixed at one sixtieth of a second in this stub, where Unity reports the real length of
		/// the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return time - s_levelStart; } }
		internal static void Advance() { time += deltaTime; }
		internal static void LevelLoaded() { s_levelStart = time; }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
	}

	public static class Input
	{
		static bool s_down, s_wasDown;
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; set; }

		/// <summary>Sets the pointer as the Player's touch; it counts from the next frame.</summary>
		public static void SetPointer(Vector3 position, bool down) { mousePosition = position; s_down = down; }
		public static void PressKey(KeyCode key) { s_keys.Add(key); }
		public static void SetAxis(string name, float value) { s_axes[name] = value; }

		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && !s_wasDown; }
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 here, where Unity throws for an axis name not set up
		/// in its input manager.
		/// </summary>
		public static float GetAxis(string name) { return s_axes.TryGetValue(name, out var v) ? v : 0; }

		internal static void EndFrame() { s_wasDown = s_down; s_keys.Clear(); }
		internal static void Reset() { s_down = s_wasDown = false; s_keys.Clear(); s_axes.Clear(); acceleration = Vector3.zero; }
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { Engine.LoadLevel(name, true); return new AsyncOperation(); }
		public static void Quit() { Engine.quit = true; Engine.log("Application.Quit"); }
	}

	public static class Debug
	{
		/// <summary>
		/// Always false in this stub, where Unity reports true in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Engine.log("Log: " + message); }
		public static void LogError(object message) { Engine.log("Error: " + message); }
	}

	/// <summary>Kept in memory, and in a file when the Player names one.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
		static string s_path;

		public static void Open(string path)
		{
			s_values.Clear();
			s_path = path;
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") { return s_values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value)
		{
			s_values[key] = value;
			if (s_path == null) return;
			var lines = new List<string>();
			foreach (var pair in s_values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(s_path, lines);
		}
	}
}
