// Stand-in for the Unity engine: Time, Random, Debug, Application, Screen, Input/Touch, GUI (fixed steps, console output).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 60f;
		internal static double _time, _real;
		internal static int _frameCount;
		static float _timeScale = 1f;
		public static float time { get { return (float)_time; } }
		/// <summary>
		/// deltaTime is always one fixed 1/60 s step times timeScale here, whereas Unity measures
		/// how long the last frame took.
		/// </summary>
		public static float deltaTime { get { return Step * _timeScale; } }
		public static float realtimeSinceStartup { get { return (float)_real; } }
		public static int frameCount { get { return _frameCount; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = Math.Max(0f, value); } }
		internal static void Reset() { _time = _real = 0; _frameCount = 0; _timeScale = 1f; }
	}

	public static class Random
	{
		static System.Random _rnd = new System.Random(0);
		public static void InitState(int seed) { _rnd = new System.Random(seed); }
		/// <summary>
		/// NextDouble stays below 1, so this never returns max; Unity's float Range can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)_rnd.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : _rnd.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, Unknown = 42 }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Fixed at Android here; Unity reports the platform that is running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 here; Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static int sleepTimeout { get; set; }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		internal static bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
		internal static List<Touch> _touches = new List<Touch>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButton(int b) { return _held[b]; }
		public static bool GetMouseButtonDown(int b) { return _down[b]; }
		public static bool GetMouseButtonUp(int b) { return _up[b]; }
		public static int touchCount { get { return _touches.Count; } }
		public static Touch GetTouch(int i) { return _touches[i]; }
		// End of a frame: the down/up flags and touch deltas last one frame.
		internal static void EndFrame()
		{
			Array.Clear(_down, 0, 3); Array.Clear(_up, 0, 3);
			for (int i = 0; i < _touches.Count; i++) { Touch t = _touches[i]; t.deltaPosition = Vector2.zero; _touches[i] = t; }
		}
		internal static void Clear() { Array.Clear(_held, 0, 3); EndFrame(); _touches.Clear(); mousePosition = Vector3.zero; }
	}


	public class GUIStyle
	{
		public int fontSize;
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
