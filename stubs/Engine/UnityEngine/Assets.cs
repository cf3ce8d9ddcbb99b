// Stand-in for the Unity engine's assets and their loading: Resources, AssetBundle, WWW, text,
// textures and sounds. Text files are read from disk; every art asset (prefab, bundle, texture,
// sound) that is not a file is answered with a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		public byte[] bytes
		{
			get { return data; }
		}
	}

	public class Texture : Object
	{
		public int width { get; set; } = 1;

		public int height { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>Copies screen pixels into the texture; the screen is blank, so nothing changes.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
		}
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
		RGB24 = 3,
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			color = source.color;
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get; set; }

		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public Vector2 mainTextureOffset { get; set; }

		public Color color { get; set; } = Color.white;
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public enum AudioType
	{
		MPEG = 13,
		OGGVORBIS = 14,
		WAV = 20
	}

	/// <summary>A sound: a placeholder that plays silently for its length.</summary>
	public class AudioClip : Object
	{
		public float length { get; } = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		private float startedAt = -1f;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); }
		}

		public void Play()
		{
			startedAt = Time.time;
		}

		public void Stop()
		{
			startedAt = -1f;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
		}
	}

	public enum FontStyle
	{
		Normal
	}

	public static class Resources
	{
		/// <summary>The project's Resources folder; the Player points it at src/Resources.</summary>
		public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		private static readonly string[] textExtensions = { ".txt", ".bytes", ".xml", ".csv", ".json", "" };

		/// <summary>A text asset where the file exists, else a blank placeholder object.</summary>
		public static Object Load(string path)
		{
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file))
				{
					return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
				}
			}
			return Placeholder.CreateAsset(Path.GetFileName(path));
		}

		public static Object Load(string path, Type type)
		{
			Object loaded = Load(path);
			if (type.IsInstanceOfType(loaded))
			{
				return loaded;
			}
			if (loaded is TextAsset || type == typeof(TextAsset))
			{
				return null;
			}
			Object.DestroyImmediate(loaded);
			return Assets.Blank(Path.GetFileName(path), type);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.FindObjectsOfType(type);
		}

		public static void UnloadAsset(Object asset)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	/// <summary>Makes the blank placeholder for an asset of a given type.</summary>
	public static class Assets
	{
		public static Object Blank(string name, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				return Placeholder.CreateAsset(name);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Placeholder.CreateAsset(name);
				return go.GetComponent(type) ?? go.AddComponent(type);
			}
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				return new Texture2D(1, 1) { name = name };
			}
			if (type == typeof(TextAsset))
			{
				// Text packed into a bundle of art is art too: blank, with no bytes.
				return new TextAsset(name, new byte[0]);
			}
			if (type.GetConstructor(Type.EmptyTypes) != null)
			{
				Object blank = (Object)Activator.CreateInstance(type);
				blank.name = name;
				return blank;
			}
			return null;
		}
	}

	/// <summary>An asset bundle: art, so every asset in it is a blank placeholder.</summary>
	public class AssetBundle : Object
	{
		private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static AssetBundle CreateFromFile(string path)
		{
			return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest { assetBundle = new AssetBundle { name = "memory" } };
		}

		public Object Load(string assetName, Type type)
		{
			Object asset;
			string key = assetName + "|" + type.FullName;
			if (!loaded.TryGetValue(key, out asset) || asset == null)
			{
				asset = Assets.Blank(assetName, type);
				loaded[key] = asset;
			}
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in loaded.Values)
				{
					Object.DestroyImmediate(asset);
				}
			}
			loaded.Clear();
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	/// <summary>
	/// A download. "file://" and plain paths are read from disk; http(s) is not reached. A missing
	/// art file (bundle, image, sound) is a blank placeholder; a missing data file is an error. The
	/// result is ready on the next frame.
	/// </summary>
	public class WWW : YieldInstruction
	{
		private static readonly string[] dataExtensions = { ".txt", ".xml", ".csv", ".json", ".bytes", ".properties", ".md5" };
		private readonly int readyFrame;
		private readonly byte[] data;
		private readonly string failure;

		public WWW(string url)
		{
			this.url = url;
			readyFrame = Time.frameCount + 1;
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				failure = "Couldn't resolve host";
			}
			else if (File.Exists(path))
			{
				data = File.ReadAllBytes(path);
			}
			else if (dataExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
			{
				failure = "Couldn't open file " + path;
			}
			else
			{
				data = new byte[0];
			}
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return Time.frameCount >= readyFrame; }
		}

		internal override bool KeepWaiting
		{
			get { return !isDone; }
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); }
		}

		public AssetBundle assetBundle
		{
			get { return failure == null ? AssetBundle.CreateFromFile(url) : null; }
		}

		public Texture2D texture
		{
			get { return new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(url) }; }
		}

		public AudioClip GetAudioClip(bool threeD)
		{
			return new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
		}

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			return GetAudioClip(threeD);
		}
	}
}
