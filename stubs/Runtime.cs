// Stand-in for the Unity engine's runtime services (Time, Input, PlayerPrefs, Application,
// Screen, QualitySettings, Debug, yield instructions): not Unity, only the members the game's
// scripts and the start call. The start sets the input and the screen; PlayerPrefs live in
// PlayerPrefs.txt in the working directory as key=value lines, written on each Set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public enum KeyCode { A, D, F, R, LeftArrow, RightArrow, LeftShift }

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
		public float deltaTime;
	}

	// What the player holds: the start fills these for the frames a key or axis is held.
	public static class Input
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static List<Touch> touches = new List<Touch>();

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> data;

		internal static void Reload() { data = null; }

		static Dictionary<string, string> Data
		{
			get
			{
				if (data == null)
				{
					data = new Dictionary<string, string>();
					if (File.Exists(FileName))
						foreach (string line in File.ReadAllLines(FileName))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) data[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
				}
				return data;
			}
		}

		static void Set(string key, string value)
		{
			Data[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in data) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(FileName, lines);
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key) { string v; return Data.TryGetValue(key, out v) ? v : ""; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static int GetInt(string key) { int v; return int.TryParse(GetString(key), out v) ? v : 0; }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static int loadedLevel = -1;

		// No other scene is here: the load is logged and recorded.
		public static void LoadLevel(int index)
		{
			Debug.Log("LoadLevel " + index);
			loadedLevel = index;
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi = 160;
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color)) { }
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
