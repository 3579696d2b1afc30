// Stand-in for the Unity engine (not Unity's code): the scene, the frame loop and scene loading, time, input,
// the application, PlayerPrefs kept in a file, Random and Mathf; only what the scripts and the example use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	//エンジンの役：シーンのオブジェクトとフレームを回す（例のプログラムが使う）
	public static class Engine
	{
		public static List<GameObject> mObjects = new List<GameObject>();
		public static Dictionary<string, Action> mLevels = new Dictionary<string, Action>();
		internal static string mNextLevel;

		//シーンを消して、名前のシーンを作る
		public static void Load(string name)
		{
			mObjects.Clear();
			Application.loadedLevelName = name;
			mLevels[name]();
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;

			//まだ始まっていないものを全部 Start（Start の中で作られたものも）
			bool started = true;
			while (started)
			{
				started = false;
				foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
				{
					if (!behaviour.mStarted && behaviour.gameObject.activeInHierarchy)
					{
						behaviour.mStarted = started = true;
						behaviour.Invoke("Start", null);
					}
				}
			}

			// FixedUpdate and one physics step run exactly once per frame here, with the frame's
			// delta; Unity runs them on a fixed step, zero or more times per frame.
			Call("FixedUpdate");
			Physics2D.Simulate(deltaTime);
			Call("Update");
			Input.Clear();

			if (mNextLevel != null)
			{
				string level = mNextLevel;
				mNextLevel = null;
				Load(level);
			}
		}

		private static void Call(string methodName)
		{
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour.mStarted && behaviour.gameObject.activeInHierarchy)
				{
					behaviour.Invoke(methodName, null);
				}
			}
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "PipePuzzle");
		public static string loadedLevelName;

		//フレームの終わりに読み込む
		public static void LoadLevel(string name)
		{
			Engine.mNextLevel = name;
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		OSXWebPlayer,
		WindowsWebPlayer,
		Android,
	}

	public static class Time
	{
		public static float deltaTime;
		/// <summary>
		/// These are plain fields that Frame adds to; in Unity Time.time is read-only.
		/// </summary>
		public static float time;
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Input
	{
		public static Vector3 mousePosition;

		private static bool mMouseDown;
		private static HashSet<KeyCode> mKeys = new HashSet<KeyCode>();

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mMouseDown;
		}

		public static bool GetKey(KeyCode key)
		{
			return mKeys.Contains(key);
		}

		//次の一フレームの入力（例のプログラムが入れる）
		public static void Tap(Vector3 position)
		{
			mousePosition = position;
			mMouseDown = true;
		}

		public static void Hold(KeyCode key)
		{
			// A held key lasts only one frame, because Frame clears it after Update, unlike a real
			// key that stays down until it is released.
			mKeys.Add(key);
		}

		internal static void Clear()
		{
			mMouseDown = false;
			mKeys.Clear();
		}
	}

	public class Camera
	{
		public static Camera main = new Camera();

		//画面とワールドは 1:1
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	//persistentDataPath のファイルに保存する
	public static class PlayerPrefs
	{
		private static string mFile;
		private static Dictionary<string, string> mPrefs;

		private static Dictionary<string, string> Prefs
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

				if (file != mFile)
				{
					mFile = file;
					mPrefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}

				return mPrefs;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
		}

		public static void Save()
		{
			string json = JsonSerializer.Serialize(Prefs);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(mFile, json);
		}
	}

	public static class Random
	{
		private static System.Random mRandom = new System.Random();

		public static int seed
		{
			set { mRandom = new System.Random(value); }
		}

		public static int Range(int min, int max)
		{
			return mRandom.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			// NextDouble stays below 1, so max itself is never returned, whereas Unity's float
			// Range can return max.
			return min + (float)mRandom.NextDouble() * (max - min);
		}
	}

	public static class Mathf
	{
		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}
	}
}
