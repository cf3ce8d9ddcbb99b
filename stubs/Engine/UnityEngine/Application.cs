// Stand-in for the Unity engine's Application, Time and Screen.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isWebPlayer
		{
			get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; }
		}

		public static bool runInBackground { get; set; }

		/// <summary>The shipped read-only data; the Player points it at src/StreamingAssets.</summary>
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>The writable local store; the Player gives its folder.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "client-player");

		public static string dataPath
		{
			get { return AppContext.BaseDirectory; }
		}

		public static string temporaryCachePath
		{
			get { return Path.GetTempPath(); }
		}

		public static string loadedLevelName { get; internal set; } = string.Empty;

		public static int loadedLevel { get; internal set; }

		public static bool isLoadingLevel
		{
			get { return false; }
		}

		public static string version
		{
			get { return "1.0"; }
		}

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLevel(name);
		}

		public static void LoadLevel(int index)
		{
			EngineLoop.RequestLevel(EngineLoop.Levels[index]);
		}

		/// <summary>Sends OnApplicationQuit to every behaviour; the Player then stops its loop.</summary>
		public static void Quit()
		{
			if (EngineLoop.QuitRequested)
			{
				return;
			}
			EngineLoop.QuitRequested = true;
			EngineLoop.Broadcast("OnApplicationQuit", null);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; private set; }

		public static float realtimeSinceStartup { get; private set; }

		public static float timeSinceLevelLoad
		{
			get { return time; }
		}

		public static float unscaledDeltaTime { get; private set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			frameCount = 0;
			realtimeSinceStartup = 0;
			timeScale = 1f;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;

		public static int height { get; set; } = 640;

		public static int sleepTimeout { get; set; }

		public static float dpi
		{
			get { return 160f; }
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
