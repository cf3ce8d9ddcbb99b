/*
 * A static facade over one tk2dxInstance, which CreateInstance sets and DestroyInstance clears.
 * Most registry and factory calls forward to that instance and return null or do nothing when none
 * is set, so the instance must be created before sprites, collections or animations can be
 * created, found or registered. The plain sprite accessors act directly on the sprite, and layer
 * access goes through the sprite's GameObject. The class also builds tk2d sprite collections from
 * a UIAtlas and wraps tk2d collection and animation components in U2D components. When no instance
 * is set, it destroys objects immediately.
 */
using UnityEngine;
using tk2dRuntime;

namespace tk2dxNS {

	public class tk2dx {
		/// <summary>
		/// Only one instance is held, and CreateInstance replaces any previous one without touching
		/// it.
		/// </summary>
		private static tk2dxInstance instance = null;

		public static void Startup () {
		}

		public static void CreateInstance (tk2dxInstance inst) {
			instance = inst;
		}

		public static void DestroyInstance () {
			instance = null;
		}

		/// <summary>
		/// Like the other forwarding calls, this returns null when no instance is set, so a null
		/// result can mean either no instance or no match.
		/// </summary>
		public static T FindSprite<T> (string name) where T : U2DBaseSprite {
			if (null == instance) return (T)null;
			return instance.FindSprite<T> (name);
		}

		public static U2DBaseSprite CreateSprite (string type, string name) {
			if (null == instance) return null;
			// This non-generic form always asks for a U2DSprite and returns it as its base type.
			return instance.CreateSprite<U2DSprite> (type, name);
		}

		public static T CreateSprite<T> (string type) where T : U2DBaseSprite {
			if (null == instance)
				return (T)null;
			return instance.CreateSprite<T> (type);
		}

		public static T CreateSprite<T> (string type, string name) where T : U2DBaseSprite {
			if (null == instance)
				return (T)null;
			return instance.CreateSprite<T> (type, name);
		}

		public static U2DAnimatedSprite CreateAnimatedSprite (string type) {
			if (null == instance)
				return null;
			return instance.CreateAnimatedSprite (type);
		}

		public static void PreFabricate<T> (string objectProtoType, int numberOfInstances, int countOfInstance) where T : U2DBaseSprite {
			if (null == instance) return;
			instance.PreFabricate<T> (objectProtoType, numberOfInstances, countOfInstance);
		}

		public static void SetSpriteCollectionData (U2DBaseSprite sprite, string collectionName, string spriteName) {
			// Unlike the collection-only overload below, this passes def on to SetSprite without
			// checking it for null.
			U2DSpriteCollectionData def = tk2dx.FindSpriteCollectionData (collectionName);
			tk2dx.SetSpriteCollectionData (sprite, def, spriteName);
		}

		public static void SetSpriteCollectionData (U2DBaseSprite sprite, U2DSpriteCollectionData data, string spriteName) {
			sprite.SetSprite (data, spriteName);
		}

		public static void SetSpriteCollectionData (U2DBaseSprite sprite, string collectionName) {
			U2DSpriteCollectionData def = tk2dx.FindSpriteCollectionData (collectionName);
			// Passes the collection's defaultClipName as the sprite name. An unknown
			// collectionName, or any name while no instance is set, gives a null def and nothing
			// is done.
			if (null == def) return;
			tk2dx.SetSpriteCollectionData (sprite, def, def.defaultClipName);
		}

		/// <summary>
		/// The SpriteChildOf overloads only forward to the sprite's own ChildOf, which does the
		/// actual parenting.
		/// </summary>
		public static void SpriteChildOf (Component parent, U2DBaseSprite sprite) {
			sprite.ChildOf (parent);
		}

		public static void SpriteChildOf (GameObject parent, U2DBaseSprite sprite) {
			sprite.ChildOf (parent);
		}

		public static void SpriteChildOf (Transform parent, U2DBaseSprite sprite) {
			sprite.ChildOf (parent);
		}

		public static void SpriteChildOf (U2DBaseSprite sprite) {
			sprite.ChildOf ();
		}

		public static void SetSpriteSize (U2DBaseSprite sprite, Vector2 size, bool adjustCollider) {
			sprite.size = size;
		}

		public static void SetSpriteSize (U2DBaseSprite sprite, Vector2 size) {
			sprite.size = size;
		}

		public static Vector2 GetSpriteSize (U2DBaseSprite sprite) {
			return sprite.size;
		}

		public static Vector2 GetSpriteImageSize (U2DBaseSprite sprite) {
			return sprite.imageSize;
		}

		public static void SetSpritePosition (U2DBaseSprite sprite, Vector3 position) {
			sprite.position = position;
		}

		public static void SetSpritePosition (U2DBaseSprite sprite, Vector2 position) {
			sprite.position = position;
		}

		public static Vector2 GetSpritePosition (U2DBaseSprite sprite) {
			return sprite.position;
		}

		public static void SetSpriteDepth (U2DBaseSprite sprite, float depth) {
			sprite.depth = depth;
		}

		public static float GetSpriteDepth (U2DBaseSprite sprite) {
			return sprite.depth;
		}

		public static void SetSpriteAlpha (U2DBaseSprite sprite, float alpha) {
			sprite.alpha = alpha;
		}

		public static float GetSpriteAlpha (U2DBaseSprite sprite) {
			return sprite.alpha;
		}

		public static void SetSpriteVisible (U2DBaseSprite sprite, bool visibled) {
			sprite.visible = visibled;
		}

		public static bool GetSpriteVisible (U2DBaseSprite sprite) {
			return sprite.visible;
		}

		public static void SetSpriteEnable (U2DBaseSprite sprite, bool enable) {
			sprite.spriteEnable = enable;
		}

		public static bool GetSpriteEnable (U2DBaseSprite sprite) {
			return sprite.spriteEnable;
		}

		public static string GetSpriteLayerName (U2DBaseSprite sprite) {
			// Unity's LayerToName gives an empty string for a layer index that has no name set.
			return LayerMask.LayerToName (tk2dx.GetSpriteLayer(sprite));
		}

		public static int GetSpriteLayer (U2DBaseSprite sprite) {
			// The cast to Component means the sprite must be a Unity component. The layer belongs
			// to its GameObject and is shared by every component on it.
			return ((Component)sprite).gameObject.layer;
		}

		public static void SetSpriteLayer (U2DBaseSprite sprite, string layerName) {
			// NameToLayer gives -1 for a name that is not defined in the project, and that -1 is
			// passed on as the layer.
			tk2dx.SetSpriteLayer (sprite, LayerMask.NameToLayer (layerName));
		}

		public static void SetSpriteLayer (U2DBaseSprite sprite, int layer) {
			((Component)sprite).gameObject.layer = layer;
		}

		public static void SetName (U2DBaseSprite sprite, string name) {
			sprite.name = name;
		}

		public static void SetName (U2DSpriteCollectionData data, string name) {
			data.name = name;
		}

		public static void SetName (U2DSpriteAnimation animation, string name) {
			// The animation is unregistered before the rename and registered again after it, so
			// the instance registers it with the new name. With no instance set, only the name
			// changes.
			if (null != instance) {
				instance.UnRegisterSpriteAnimation (animation);
				animation.name = name;
				instance.RegisterSpriteAnimation (animation);
			} else {
				animation.name = name;
			}
		}

		public static U2DSpriteCollectionData CreateSpriteCollectionData (UIAtlas atlas, tk2dSpriteCollectionSize size) {
			// Converts the atlas to a tk2d collection, then wraps and registers it. A null atlas
			// yields null from the inner step.
			return tk2dx.CreateSpriteCollectionData (tk2dx._CreateSpriteCollectionData (atlas, size));
		}

		/// <summary>
		/// Returns null for a null atlas. Every sprite is cut from the atlas's first texture. The
		/// arrays are filled in spriteList order, so index i describes the same sprite in each
		/// array.
		/// </summary>
		private static tk2dSpriteCollectionData _CreateSpriteCollectionData (UIAtlas atlas, tk2dSpriteCollectionSize size) {
			if (null == atlas) return null;

			int spriteNum = atlas.spriteList.Count;
			Texture texture = atlas.GetTexture (0);
			Vector2 texSize = new Vector2 ((float)texture.width, (float)texture.height);

			string[] spriteNames = new string[spriteNum];
			Rect[] spriteSourceRects = new Rect[spriteNum];
			Rect[] spriteTrimRects = new Rect[spriteNum];
			Vector2[] spriteColliderOffsets = new Vector2[spriteNum];
			bool[] spriteRotateds = new bool[spriteNum];
			int index = 0;

			foreach (IAtlas.Sprite sp in atlas.spriteList) {
				spriteNames [index] = sp.name;
				spriteSourceRects [index] = sp.outer;

				// Padding values are fractions of the outer rect, rounded to whole pixels. For
				// example, an outer rect of 40x20 with paddingLeft 0.1, paddingRight 0.05,
				// paddingTop 0.25 and paddingBottom 0 gives pL 4, pR 2, pT 5 and pB 0.
				int pL = Mathf.RoundToInt (sp.paddingLeft * sp.outer.width);
				int pR = Mathf.RoundToInt (sp.paddingRight * sp.outer.width);
				int pT = Mathf.RoundToInt (sp.paddingTop * sp.outer.height);
				int pB = Mathf.RoundToInt (sp.paddingBottom * sp.outer.height);

				// The trim rect is the outer size plus padding, so in the example w is 46 and h is
				// 25. The collider offset is then (46/2 - 4, 25/2 - 5) = (19, 7.5): the centre of
				// the padded size, less the left and top padding.
				float w = pL + pR + sp.outer.width;
				float h = pT + pB + sp.outer.height;
				spriteTrimRects[index] = new Rect (0, 0, w, h);
				spriteColliderOffsets [index] = new Vector2 (w / 2 - pL, h / 2 - pT);
				spriteRotateds [index] = sp.rotated;
				index ++;
			}

			tk2dSpriteCollectionData data = SpriteCollectionGenerator.CreateFromTexture (
				texture, size, texSize, spriteNames, 
				spriteSourceRects, spriteTrimRects, spriteColliderOffsets, spriteRotateds);

			// GetInstanceID is unique among live objects, so each atlas gives its collection a
			// distinct name within a session.
			data.name = "SpriteCollectionData-" + atlas.GetInstanceID ();
			return data;
		}

		public static U2DSpriteAnimation CreateSpriteAnimation (string name) {
			if (null == instance) return null;
			return instance.CreateSpriteAnimation (name);
		}

		public static U2DSpriteAnimation CreateSpriteAnimation (tk2dSpriteAnimation spriteAnimation) {
			// An existing U2DSpriteAnimation on the same GameObject is reused, and only a newly
			// added one is initialized. Registration happens on every call.
			U2DSpriteAnimation animation = spriteAnimation.GetComponent<U2DSpriteAnimation> ();
			if (null == animation) {
				animation = spriteAnimation.gameObject.AddComponent<U2DSpriteAnimation> ();
				animation.Initialize ();
			}
			tk2dx.RegisterSpriteAnimation (animation);
			return animation;
		}

		public static tk2dSpriteAnimationClip CreateAnimationClip (string name, float fps, tk2dSpriteAnimationClip.WrapMode wrapMode, tk2dSpriteAnimationFrame[] frames) {
			return new tk2dSpriteAnimationClip () {
				name = name,
				fps = fps,
				wrapMode = wrapMode,
				frames = frames
			};
		}

		public static void Register (U2DBaseSprite sprite) {
			if (null == instance) return;
			instance.Register (sprite);
		}

		public static void UnRegister (U2DBaseSprite sprite) {
			if (null == instance) return;
			instance.UnRegister (sprite);
		}

		public static void RegisterLookup (U2DBaseSprite sprite, string oldName) {
			if (null == instance) return;
			instance.RegisterLookup (sprite, oldName);
		}
		
		public static void RegisterSpriteAnimation (U2DSpriteAnimation animation) {
			if (null == instance) return;
			instance.RegisterSpriteAnimation (animation);
		}
		
		public static void UnRegisterSpriteAnimation (U2DSpriteAnimation animation) {
			if (null == instance) return;
			instance.UnRegisterSpriteAnimation (animation);
		}
		
		public static U2DSpriteAnimation FindSpriteAnimation (string name) {
			if (null == instance) return null;
			return instance.FindSpriteAnimation (name);
		}

		/// <summary>
		/// With no instance set, the getter returns null and the setter drops the value.
		/// </summary>
		public static U2DSpriteAnimation DefaultSpriteAnimation {
			get {
				if (null != instance) {
					return instance.DefaultSpriteAnimation;
				}
				return null;
			}
			set {
				if (null != instance) {
					instance.DefaultSpriteAnimation = value;
				}
			}
		}

		public static void RegisterSpriteCollectionData (U2DSpriteCollectionData data) {
			if (null == instance) return;
			instance.RegisterSpriteCollectionData (data);
		}

		public static void UnRegisterSpriteCollectionData (U2DSpriteCollectionData data) {
			if (null == instance) return;
			instance.UnReisterSpriteCollectionData (data);
		}
		
		public static U2DSpriteCollectionData CreateSpriteCollectionData (string type) {
			if (null == instance) return null;
			return instance.CreateSpriteCollectionData (type);
		}
		
		public static U2DSpriteCollectionData CreateSpriteCollectionData (tk2dSpriteCollectionData data) {
			// Follows the same reuse-or-add pattern as the animation overload: Initialize runs
			// only when the component is newly added, and the collection is registered on every
			// call.
			U2DSpriteCollectionData collection = data.GetComponent<U2DSpriteCollectionData> ();
			if (null == collection) {
				collection = data.gameObject.AddComponent<U2DSpriteCollectionData> ();
				collection.Initialize ();
			}
			tk2dx.RegisterSpriteCollectionData (collection);
			return collection;
		}
		
		public static U2DSpriteCollectionData FindSpriteCollectionData (string name) {
			if (null == instance) return null;
			return instance.FindSpriteCollectionData (name);
		}

		/// <summary>
		/// Without an instance, DestroyImmediate removes the whole GameObject at once, along with
		/// every component on it. Otherwise the instance decides how the sprite is destroyed.
		/// </summary>
		public static void DestroyObject (U2DBaseSprite sprite) {
			if (null == sprite) return;
			if (null == instance) {
				UnityEngine.Object.DestroyImmediate (sprite.gameObject);
			} else {
				instance.DestroyObject (sprite);
			}
		}

		public static void DestroyObject (U2DSpriteCollectionData data) {
			if (null == data) return;
			if (null == instance) {
				UnityEngine.Object.DestroyImmediate (data.gameObject);
			} else {
				instance.DestroyObject (data);
			}
		}
		
		public static void DestroyObject (U2DSpriteAnimation animation) {
			if (null == animation) return;
			if (null == instance) {
				UnityEngine.Object.DestroyImmediate (animation.gameObject);
			} else {
				instance.DestroyObject (animation);
			}
		}

		public static void DestroyObject (GameObject g) {
			if (null == g) return;
			if (null == instance) {
				UnityEngine.Object.DestroyImmediate (g);
			} else {
				instance.DestroyObject (g);
			}
		}

		/// <summary>
		/// Dispatches on the runtime type, checking GameObject first, and ignores null or any other
		/// type. The casts select the typed overloads, so this method does not call itself.
		/// </summary>
		public static void DestroyObject (object o) {
			if (o is GameObject) {
				tk2dx.DestroyObject ((GameObject)o);
				return;
			}

			if (o is U2DBaseSprite) {
				tk2dx.DestroyObject ((U2DBaseSprite)o);
				return;
			}

			if (o is U2DSpriteCollectionData) {
				tk2dx.DestroyObject ((U2DSpriteCollectionData)o);
				return;
			}

			if (o is U2DSpriteAnimation) {
				tk2dx.DestroyObject ((U2DSpriteAnimation)o);
				return;
			}
		}

		/// <summary>
		/// Always destroys immediately, even when an instance is set. The unregister step does
		/// nothing when no instance is set.
		/// </summary>
		public static void DestroySpriteCollectionData (U2DSpriteCollectionData data) {
			if (null != data) {
				UnRegisterSpriteCollectionData (data);
				UnityEngine.Object.DestroyImmediate (data.gameObject);
			}
		}
	}
}
