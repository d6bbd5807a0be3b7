// Stand-in for Unity's engine services the scripts call: Application, Screen, Input, Time,
// PlayerPrefs, Debug, SystemInfo, Gizmos and the attributes and enums they use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage { English, German }
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public static class Application
	{
		/// <summary>Scenes are Unity assets this project does not hold: a load is recorded and logged.</summary>
		public static void LoadLevelAdditive(string name)
		{
			Debug.Log("LoadLevelAdditive: " + name);
			EngineHost.LoadedLevels.Add(name);
		}

		/// <summary>Records the load and destroys every object not kept by DontDestroyOnLoad.</summary>
		public static void LoadLevel(string name)
		{
			Debug.Log("LoadLevel: " + name);
			EngineHost.LoadedLevels.Add(name);
			World.LoadLevel();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			EngineHost.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Quit");
			EngineHost.QuitRequested = true;
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(AppContext.BaseDirectory, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
		}

		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? SystemLanguage.German : SystemLanguage.English; }
		}

		public static int targetFrameRate { get; set; }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static int sleepTimeout { get; set; }
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Input state a host or a test sets; keys pressed count for one frame.</summary>
	public static class Input
	{
		private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keysDown.Contains(key);
		}

		public static void PressKey(KeyCode key)
		{
			s_keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			s_keysDown.Clear();
		}

		internal static void Clear()
		{
			s_axes.Clear();
			s_keysDown.Clear();
			touches = new Touch[0];
			acceleration = Vector3.zero;
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> s_ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return s_ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_ints[key] = value;
		}

		public static void DeleteKey(string key)
		{
			s_ints.Remove(key);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message); }
	}

	public static class SystemInfo
	{
		/// <summary>Derived from the machine's name, so it stays the same from run to run.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	/// <summary>
	/// The host's entry, not Unity API: whoever plays the engine runs frames with it and clears the
	/// world between runs.
	/// </summary>
	public static class EngineHost
	{
		public static readonly List<string> LoadedLevels = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		public static void RunFrame(float deltaTime)
		{
			World.Frame(deltaTime);
		}

		/// <summary>Destroys every object and forgets the recorded requests, input and preferences.</summary>
		public static void Clear()
		{
			World.Clear();
			LoadedLevels.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			Input.Clear();
			PlayerPrefs.s_ints.Clear();
			Time.deltaTime = 0f;
		}
	}
}
