// Stand-in of Unity's immediate-mode GUI: each pass records what it draws, and a button reports a
// click in the pass after the Player pressed a button of that texture name or text.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { Repaint, Layout }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

	public class Event
	{
		public EventType type = EventType.Repaint;
		/// <summary>
		/// One shared event made once, its type Repaint unless code changes it; Unity supplies a
		/// new event for each OnGUI call.
		/// </summary>
		public static Event current { get; } = new Event();
	}

	public class GUIStyle
	{
		public string name = "";
		public float fixedWidth, fixedHeight;
		public TextAnchor alignment;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; alignment = other.alignment; }
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName)
		{
			foreach (var style in customStyles) if (style.name == styleName) return style;
			// Only customStyles are searched, so unknown names, built-in ones such as "button"
			// too, give an empty style with that name; Unity also searches its built-in styles and
			// logs a missing one.
			return new GUIStyle { name = styleName };
		}
	}

	public static class GUI
	{
		static readonly GUISkin s_defaultSkin = new GUISkin();
		static GUISkin s_skin;
		static List<string> s_current = new List<string>();
		static readonly List<string> s_pressed = new List<string>();
		/// <summary>What the last complete pass drew, one entry a line.</summary>
		public static List<string> drawn = new List<string>();
		public static Color color = Color.white;
		public static GUISkin skin { get { return s_skin ?? s_defaultSkin; } set { s_skin = value; } }

		/// <summary>The Player presses a button by its texture's name or its text.</summary>
		public static void Press(string name) { s_pressed.Add(name); }
		/// <summary>Forgets the presses that no button took; true when none was left.</summary>
		public static bool ClearPresses() { bool all = s_pressed.Count == 0; s_pressed.Clear(); return all; }

		internal static void BeginPass() { s_current = new List<string>(); color = Color.white; }
		internal static void EndPass() { drawn = s_current; }
		internal static void Reset() { s_pressed.Clear(); drawn = new List<string>(); s_skin = null; }

		internal static string Name(Texture t) { return t ? t.name : ""; }

		internal static void Record(string kind, string text)
		{
			s_current.Add(kind + " " + text + (color.a < 0.05f ? " (hidden)" : ""));
		}

		internal static bool Click(string text)
		{
			Record("button", text);
			return s_pressed.Remove(text);
		}

		/// <summary>
		/// Position and style are ignored and buttons match by texture name or text alone, so equal
		/// names share one press and the first drawn takes it, unlike Unity's test of the mouse
		/// against the rectangle.
		/// </summary>
		public static bool Button(Rect position, Texture image) { return Click(Name(image)); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Click(Name(image)); }
		public static bool Button(Rect position, string text) { return Click(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Click(text); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Record("box", Name(image)); }
		public static void Label(Rect position, Texture image) { Record("label", Name(image)); }
		public static void Label(Rect position, string text) { Record("label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text); }
		public static void DrawTexture(Rect position, Texture image) { Record("texture", Name(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("texture", Name(image)); }
	}

	public static class GUILayout
	{
		public static bool Button(Texture image, GUIStyle style) { return GUI.Click(GUI.Name(image)); }
		public static bool Button(string text) { return GUI.Click(text); }
		public static void Label(Texture image, GUIStyle style) { GUI.Record("label", GUI.Name(image)); }
		public static void Label(string text) { GUI.Record("label", text); }
		public static void Label(string text, GUIStyle style) { GUI.Record("label", text); }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) { }
	}
}
