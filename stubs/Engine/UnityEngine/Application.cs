// Stand-in for the Unity engine's Application, Time and Screen.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Fixed at LinuxPlayer, unlike Unity, which reports the platform it runs on, so
		/// isWebPlayer is always false here.
		/// </summary>
		public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;

		public static bool isWebPlayer
		{
			get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; }
		}

		/// <summary>The shipped read-only data; the Player points it at src/StreamingAssets.</summary>
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>The writable local store; the Player gives its folder.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "client-player");

		public static string dataPath
		{
			get { return AppContext.BaseDirectory; }
		}

		public static string loadedLevelName { get; internal set; } = string.Empty;

		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLevel(name);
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

		internal static void Advance(float dt)
		{
			frameCount++;
			// Advances only by the frame steps given, not by wall-clock time as in Unity.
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
		/// <summary>
		/// Fixed at 960x640 in this stub, unlike Unity, which gives the real screen or window size.
		/// </summary>
		public static int width { get; } = 960;

		public static int height { get; } = 640;

		public static int sleepTimeout { get; set; }
	}
}
