// The stand-in engine's frame loop: what the Unity player does each frame (Start, Update,
// coroutines, LateUpdate, delayed destruction, level loading). The Player drives it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<GameObject> gameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<(float time, Object target)> toDestroy = new List<(float, Object)>();
		private static readonly List<(float time, MonoBehaviour owner, Action action)> invokes = new List<(float, MonoBehaviour, Action)>();
		private static string pendingLevel;

		/// <summary>Level names in build order; index 0 is the first scene.</summary>
		public static List<string> Levels { get; } = new List<string>();

		/// <summary>Builds the objects of the named level; the Player sets it.</summary>
		public static Action<string> LevelBuilder { get; set; }

		/// <summary>Set once Application.Quit has run the quit messages.</summary>
		public static bool QuitRequested { get; internal set; }

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			gameObjects.Remove(go);
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			behaviours.Add(behaviour);
		}

		public static IEnumerable<GameObject> AllGameObjects()
		{
			return gameObjects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();
		}

		internal static void DestroyLater(Object obj, float t)
		{
			toDestroy.Add((Time.time + t, obj));
		}

		internal static void After(float t, MonoBehaviour owner, Action action)
		{
			invokes.Add((Time.time + t, owner, action));
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
		}

		internal static void RequestLevel(string name)
		{
			pendingLevel = name;
		}

		/// <summary>Loads the first scene: builds it and wakes its objects.</summary>
		public static void LoadFirstLevel(string name)
		{
			Application.loadedLevelName = name;
			Application.loadedLevel = Math.Max(0, Levels.IndexOf(name));
			LevelBuilder?.Invoke(name);
		}

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			behaviours.RemoveAll(b => b.destroyed);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					b.SendByName("Start", null);
				}
			}
			Call("Update");
			foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(invoke);
				if (!invoke.owner.destroyed)
				{
					invoke.action();
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (!b.destroyed)
					{
						c.Step();
					}
				}
			}
			Call("LateUpdate");
			foreach (var entry in toDestroy.Where(d => d.time <= Time.time).ToArray())
			{
				toDestroy.Remove(entry);
				entry.target.OnDestroyObject();
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		private static void Call(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && !b.destroyed && b.isActiveAndEnabled)
				{
					b.SendByName(message, null);
				}
			}
		}

		private static void LoadLevelNow(string name)
		{
			foreach (GameObject go in AllGameObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
			{
				go.OnDestroyObject();
			}
			Application.loadedLevelName = name;
			Application.loadedLevel = Math.Max(0, Levels.IndexOf(name));
			LevelBuilder?.Invoke(name);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.awoken)
				{
					b.SendByName("OnLevelWasLoaded", Application.loadedLevel);
				}
			}
		}

		/// <summary>Sends a message to every live behaviour, as the engine does on pause and quit.</summary>
		public static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.awoken)
				{
					b.SendByName(message, value);
				}
			}
		}

		/// <summary>Destroys every object and forgets all state, so a test can start again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllGameObjects().Where(g => g.transform.parent == null))
			{
				go.OnDestroyObject();
			}
			gameObjects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			invokes.Clear();
			pendingLevel = null;
			QuitRequested = false;
			Time.Reset();
		}
	}
}
