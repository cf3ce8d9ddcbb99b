// The Player's part of the host: the scenes the engine would load from its assets, the frame
// loop's state, and the typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	public class Host
	{
		private readonly PlayerOptions options;
		private float waitLeft;

		public Host(PlayerOptions options)
		{
			this.options = options;
		}

		public bool Quit { get; private set; }

		public bool Waiting
		{
			get { return waitLeft > 0; }
		}

		public int FrameRate
		{
			get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30; }
		}

		/// <summary>What the commands print; standard output unless a test gives another.</summary>
		public TextWriter Out { get; set; } = Console.Out;

		/// <summary>Sets the engine's paths and loads the first scene.</summary>
		public void Start()
		{
			Directory.CreateDirectory(options.PersistentDir);
			Application.streamingAssetsPath = options.DataDir;
			Application.persistentDataPath = options.PersistentDir;
			Resources.root = Path.Combine(options.DataDir, "..", "Resources");
			Debug.logFile = Path.Combine(options.PersistentDir, "Player.log");
			Store91.Settings.Account = options.Account;
			Store91.Settings.Session = options.Session;
			Store91.Settings.Nickname = options.Nickname;
			File.WriteAllText(Debug.logFile, string.Empty);
			if (options.AaaIp != null)
			{
				U2D.Kernel.Global.Properties.SetProperty("aaa_ip", options.AaaIp);
			}
			if (options.AaaPort != null)
			{
				U2D.Kernel.Global.Properties.SetProperty("aaa_port", options.AaaPort);
			}
			U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Append(new PlayerLogAppend(this));
			// The project's own scripts sit on its prefabs; a blank prefab answers them blank too.
			System.Reflection.Assembly client = typeof(U2D.Kernel.U2dStartup).Assembly;
			Placeholder.AutoComponentTypes.Add(t => t.Assembly == client && typeof(MonoBehaviour).IsAssignableFrom(t));
			// The battle's own dialogs sit under the fight UI root (their prefabs' UIDlgProperty); the
			// level-up animation plays once.
			Placeholder.Made = c =>
			{
				if (c is U2D.ViewModel.Dlgs.Ctrls.UIDlgProperty p && (c.gameObject.name == "FightDlg" || c.gameObject.name == "CombatPlayerInfoDlg"))
				{
					p.ParentName = "Fight UI Root (2D)";
				}
				// The guide's temp rune copies (TempRunePrefab) are drawn from an atlas, where their size is read.
				if (c is UISprite sprite && sprite.atlas == null && c.transform.parent != null && c.transform.parent.name == "GuideClickDlg")
				{
					sprite.atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
				}
				if (c is UISpriteAnimation a && c.gameObject.name == "LevelUpSprite")
				{
					a.loop = false;
				}
				// The flying rune's trail (tk2dRuneMove) is drawn with the prefab's material.
				if (c is TrailRenderer trail)
				{
					trail.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				}
			};
			// FightDlg's readouts that the cleared runes fly to (the element sprites, the life bars) sit on
			// their side of the board, as the art lays them out: the hero's left, the monster's right.
			Placeholder.Dressers.Add(go =>
			{
				if (go.transform.parent.name == "FightDlg" && (go.name.StartsWith("Hero") || go.name.StartsWith("monster")))
				{
					go.transform.localPosition = new Vector3(go.name.StartsWith("Hero") ? -400 : 400, 250, 0);
				}
			});
			EngineLoop.Levels.Clear();
			EngineLoop.Levels.AddRange(new[] { "InitGame", "Login", "Game" });
			EngineLoop.LevelBuilder = BuildLevel;
			EngineLoop.LoadFirstLevel("InitGame");
		}

		public void Frame(float dt)
		{
			EngineLoop.Frame(dt);
			Input.keysDown.Clear();
			if (waitLeft > 0)
			{
				waitLeft -= dt;
			}
			if (EngineLoop.QuitRequested)
			{
				Quit = true;
			}
		}

		/// <summary>Runs frames of dt seconds, without waiting in real time, for tests.</summary>
		public void RunFor(float seconds, float dt = 1f / 30)
		{
			for (float t = 0; t < seconds && !Quit; t += dt)
			{
				Frame(dt);
			}
		}

		private static Type FindType(string name)
		{
			foreach (System.Reflection.Assembly assembly in new[] { typeof(U2D.Kernel.U2dStartup).Assembly, typeof(GameObject).Assembly })
			{
				Type type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		/// <summary>Makes a root object holding the named component, when that type is in the build.</summary>
		private static void Make(string objectName, string typeName, Action<Component> setup = null)
		{
			GameObject go = new GameObject(objectName);
			Type type = FindType(typeName);
			if (type != null)
			{
				go.SetActive(false);
				Component component = go.AddComponent(type);
				setup?.Invoke(component);
				go.SetActive(true);
			}
		}

		private void BuildLevel(string level)
		{
			switch (level)
			{
				case "InitGame":
					// Entry.Main (run in U2dStartup's Awake) looks the interpreter up, so it comes first.
					Make("CSharpInterpreter", "CSharpInterpreter");
					Make("U2dStartup", "U2D.Kernel.U2dStartup", c => ((U2D.Kernel.U2dStartup)c).listener = options.Listener);
					Make("tk2dxInstance", "tk2dxInstance");
					Make("PreLoader", "PreLoader");
					Make("Normal UI Root (2D)", "UIRoot");
					break;
				case "Login":
					Make("Normal UI Root (2D)", "UIRoot");
					Make("LoginLoader", "LoginLoader");
					Make("HotKey", "HotKey");
					break;
				case "Game":
					// The battle's effects map the board to the screen through the fight root's camera; the
					// flights to MainDlg's buttons go through the back, normal and common roots' cameras.
					foreach (string root in new[] { "Normal UI Root (2D)", "Fight UI Root (2D)", "Back UI Root (2D)", "Common UI Root (2D)" })
					{
						Make(root, "UIRoot");
						new GameObject("Camera").AddComponent<Camera>().transform.parent = GameObject.Find(root).transform;
					}
					Make("UI Root (3D)", "UIRoot");
					Make("tk2dCamera", "UnityEngine.Camera");
					Make("Background", "tk2dSprite");
					// The battle's scene objects: the sprites (hero, monster), the runes, the board's
					// statuses and the turn notices hang under them (FightDlg, ShowRuneMgr, SingleSprite).
					foreach (string holder in new[] { "-FightObjects", "-Runes", "-ChessBoardStatus", "-Particles" })
					{
						new GameObject(holder);
					}
					Make("-SingleSprite", "SingleSprite");
					// tk2dxInstance is scene-level (its pools and prototypes are not kept across levels).
					Make("tk2dxInstance", "tk2dxInstance");
					Make("GameLoader", "GameLoader");
					Make("HotKey", "HotKey");
					break;
			}
		}

		public void Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return;
			}
			string rest = words.Length > 1 ? words[1] : string.Empty;
			Out.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "wait":
					waitLeft = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "screen":
					Out.Write(Screen());
					break;
				case "click":
					Touch(rest, 0, (go, args) => UICamera.Tap(go));
					break;
				case "type":
					MakeField(rest);
					Touch(rest, -1, (go, args) =>
					{
						UIInput input = go.GetComponent<UIInput>();
						if (input == null)
						{
							Out.WriteLine("no text input at " + go.name);
							return;
						}
						input.text = string.Empty;
						UICamera.Type(go, args);
					});
					break;
				case "drag":
					Touch(rest, 2, (go, args) =>
					{
						string[] d = args.Split(' ');
						UICamera.Drag(go, new Vector2(float.Parse(d[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture)));
					});
					break;
				case "key":
					Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest));
					break;
				case "quit":
					Application.Quit();
					Quit = true;
					break;
				default:
					Out.WriteLine("unknown command: " + words[0]);
					break;
			}
		}

		/// <summary>
		/// Finds the object named by the scene path at the start of the command, then acts on it
		/// with the rest: argCount words after the path, or (-1) whatever text follows it. A path
		/// with spaces may be written in double quotes; otherwise the longest leading part of the
		/// line that names a shown object is the path.
		/// </summary>
		private void Touch(string rest, int argCount, Action<GameObject, string> act)
		{
			string path = null;
			string args = string.Empty;
			GameObject go = null;
			if (rest.StartsWith("\""))
			{
				int end = rest.IndexOf('"', 1);
				path = end > 0 ? rest.Substring(1, end - 1) : rest.Substring(1);
				args = end > 0 ? rest.Substring(end + 1).Trim() : string.Empty;
				go = FindShown(path);
			}
			else if (argCount >= 0)
			{
				string[] words = rest.Split(' ');
				path = string.Join(" ", words.Take(Math.Max(0, words.Length - argCount)));
				args = string.Join(" ", words.Skip(Math.Max(0, words.Length - argCount)));
				go = FindShown(path);
			}
			else
			{
				for (int i = rest.Length; i > 0 && go == null; i = rest.LastIndexOf(' ', i - 1))
				{
					path = rest.Substring(0, i);
					args = rest.Substring(i).TrimStart();
					go = FindShown(path);
				}
			}
			if (go == null)
			{
				Out.WriteLine("no shown object at " + (path ?? rest));
			}
			else if (!UICamera.CanTouch(go))
			{
				Out.WriteLine("input does not reach " + path);
			}
			else
			{
				act(go, args);
			}
		}

		/// <summary>
		/// A quoted path to a text field that a blank prefab lacks, under a shown placeholder, is made there
		/// (as the placeholder makes any child the code looks up): the field the real dialog shows before
		/// its code first reads it.
		/// </summary>
		private static void MakeField(string rest)
		{
			int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
			int slash = end > 0 ? rest.LastIndexOf('/', end) : -1;
			GameObject parent = slash > 0 && FindShown(rest.Substring(1, end - 1)) == null ? FindShown(rest.Substring(1, slash - 1)) : null;
			parent?.transform.Find(rest.Substring(slash + 1, end - slash - 1));
		}

		/// <summary>The shown object at a scene path ("Root/Child/..."), without making placeholder children.</summary>
		public static GameObject FindShown(string path)
		{
			string[] names = path.Trim('/').Split('/');
			GameObject found = EngineLoop.AllGameObjects().FirstOrDefault(g => g.transform.parent == null && g.activeSelf && g.name == names[0]);
			for (int i = 1; i < names.Length && found != null; i++)
			{
				// Of shown siblings with one name the last, drawn on top, takes the tap (a dialog's copy made over a blank one).
				found = found.transform.Cast<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.activeSelf && g.name == names[i]);
			}
			return found;
		}

		/// <summary>Each active object's path with what it shows.</summary>
		public string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
			{
				Describe(root.transform, root.name, sb);
			}
			return sb.ToString();
		}

		private static void Describe(Transform t, string path, StringBuilder sb)
		{
			List<string> shown = new List<string>();
			foreach (Component c in t.gameObject.GetComponents<Component>())
			{
				if (c is Behaviour b && !b.enabled)
				{
					continue;
				}
				if (c is tk2dBaseSprite sprite && sprite.CurrentSprite != null)
				{
					shown.Add("sprite=" + sprite.CurrentSprite.name);
				}
				foreach ((string member, string label) in new[] { ("text", "text"), ("spriteName", "sprite"), ("isChecked", "checked"), ("value", "value") })
				{
					System.Reflection.PropertyInfo p = c.GetType().GetProperty(member);
					System.Reflection.FieldInfo f = p == null ? c.GetType().GetField(member) : null;
					object v = p != null ? p.GetValue(c) : f?.GetValue(c);
					if (((v is string && (string)v != string.Empty) || v is bool) && !shown.Contains(label + "=" + v))
					{
						shown.Add(label + "=" + v);
					}
				}
			}
			sb.AppendLine(path + (shown.Count > 0 ? "  " + string.Join("  ", shown) : string.Empty));
			foreach (Transform child in t)
			{
				if (child.gameObject.activeSelf)
				{
					Describe(child, path + "/" + child.name, sb);
				}
			}
		}

		/// <summary>Prints every LogManager line.</summary>
		private class PlayerLogAppend : U2D.Mgrs.Log.LogAppend
		{
			private readonly Host host;

			public PlayerLogAppend(Host host)
			{
				this.host = host;
			}

			private void Write(string level, object log)
			{
				host.Out.WriteLine("[" + level + "] " + log);
				host.Out.Flush();
			}

			public override void Log(object log) { Write("DEBUG", log); }
			public override void LogWarning(object log) { Write("WARNING", log); }
			public override void LogError(object log) { Write("ERROR", log); }
			public override void LogException(Exception log) { Write("ERROR", log); }
		}
	}
}
