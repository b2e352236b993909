// Stand-in for Unity's engine (UnityEngine): Time, Input, KeyCode, Screen, Application, Debug and GUI, all fed by EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's static time, input, screen, application, logging and GUI classes by reading
	/// and writing shared EngineHost fields in place of a running engine.
	/// </summary>
	public static class Time
	{
		/// <summary>The host's fixed step.</summary>
		public static float deltaTime => EngineHost.FixedStep;
	}

	public static class Input
	{
		internal static Vector3 MousePosition;
		internal static bool MouseDown;
		internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>(), KeysHeld = new HashSet<KeyCode>();

		public static Vector3 mousePosition => MousePosition;
		/// <summary>
		/// Only button 0 can report a press in this stub; Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && MouseDown;
		public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
		public static bool GetKey(KeyCode key) => KeysHeld.Contains(key) || KeysDown.Contains(key);
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
	}

	public static class Application
	{
		public static string dataPath => EngineHost.DataPath;
		public static void Quit() => EngineHost.QuitRequested = true;
		/// <summary>
		/// Prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine($"OpenURL: {url}");
	}

	/// <summary>Writes to the console: Log as is, warnings and errors with a prefix.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
		public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
		public static void LogError(object message) => Console.WriteLine($"Error: {message}");
		public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception}");
	}

	/// <summary>Label only records its text for the host (EngineHost.LastGuiLabel).</summary>
	public static class GUI
	{
		public static void Label(Rect position, string text) => EngineHost.LastGuiLabel = text;
		public static void Label(Rect position, string text, GUIStyle style) => EngineHost.LastGuiLabel = text;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
