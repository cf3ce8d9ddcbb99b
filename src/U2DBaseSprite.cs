/*
 * Abstract wrapper around a tk2d sprite component, adding registration, per-frame controllers and
 * convenience properties. Awake caches the transform, then calls the subclass's CheckComponent to
 * get or add the concrete sprite. It then creates the controller and attaches any BoxCollider.
 * Update ticks that controller each frame. StartUp registers with tk2dx, OnDestroy unregisters,
 * and renaming re-registers the lookup under the new name. Position and depth use local
 * coordinates when the object has a parent and world coordinates when it has none.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class U2DBaseSprite : MonoBehaviour, IU2DController, IU2DBaseSprite
{
	protected tk2dxController controller;
	protected tk2dBaseSprite sprite;
	protected Transform cachedTransform;

	/// <summary>
	/// Child renderers that were enabled when the sprite was hidden, so that showing it again turns
	/// back on only those.
	/// </summary>
	protected List<Renderer> hiddenRenderers = new List<Renderer>();

	protected abstract void CheckComponent();

	public virtual tk2dBaseSprite CurrentSprite
	{
		get
		{
			return sprite;
		}
	}

	public virtual string protoType
	{
		get; set;
	}

	public virtual void Assign(U2DBaseSprite protoType) 
	{
		// Cleared first so renderers recorded under an earlier hide are not re-enabled later.
		hiddenRenderers.Clear();

		visible = protoType.visible;
		position = protoType.position;
		depth = protoType.depth;
		color = protoType.color;
		alpha = protoType.alpha;

		flipVertical = protoType.flipVertical;
		flipHorizontal = protoType.flipHorizontal;
		layer = protoType.layer;
	}

	public virtual void StartUp()
	{
		tk2dxNS.tk2dx.Register(this);
	}

	public string name
	{
		get
		{
			return base.name;
		}

		set
		{
			// The previous name is read before the change, so RegisterLookup can drop the old key.
			string old = name;
			base.name = value;

			tk2dxNS.tk2dx.RegisterLookup(this,old);
		}
	}

	public bool visible
	{
		get
		{
			// True only when both the sprite component and its renderer are enabled.
			return sprite.enabled && sprite.renderer.enabled;
		}
		
		set
		{
			// Nothing happens if there is no renderer or its state already matches. When hiding,
			// the own renderer is disabled first, so the scan below records only enabled child
			// renderers.
			if(null != renderer && renderer.enabled != value)
			{
				renderer.enabled = value;

				if(!value)
				{
					if(transform.childCount > 0)
					{
						hiddenRenderers.Clear();

						Renderer[] rds = gameObject.GetComponentsInChildren<Renderer>();
						for(int i = 0; i < rds.Length; ++i)
						{
							if(rds[i].enabled)
								hiddenRenderers.Add(rds[i]);
								// Only the Add sits under the if; every renderer found is
								// disabled.
								rds[i].enabled = false;
						}
					}
				}
				else
				{
					// Restores the recorded renderers if there are any. Otherwise every renderer
					// in the children is enabled.
					if(hiddenRenderers.Count > 0)
					{
						for(int i = 0; i < hiddenRenderers.Count; ++i)
						{
							hiddenRenderers[i].enabled = true;
						}

						hiddenRenderers.Clear();
					}
					else
					{
						if(transform.childCount > 0)
						{
							Renderer[] rds = gameObject.GetComponentsInChildren<Renderer>();
							for(int i = 0; i < rds.Length; ++i)
							{
								rds[i].enabled = true;
							}
						}
					}
				}
			}
		}
	}

	public float depth
	{
		get
		{
			// Depth is the z coordinate: local z when parented, world z otherwise. The setter
			// keeps x and y.
			if(null != cachedTransform.parent)
				return cachedTransform.localPosition.z;
			else
				return cachedTransform.position.z;
		}
		
		set
		{
			if(depth != value)
			{
				if(null != cachedTransform.parent)
					cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x,cachedTransform.localPosition.y,value);
				else
					cachedTransform.position = new Vector3(cachedTransform.position.x,cachedTransform.position.y,value);
			}
		}
	}

	public Vector2 size
	{
		get
		{
			// Without a collection, a size of (1,1) is reported.
			if(null != sprite.Collection)
				return sprite.GetBounds().size;
			else
				return Vector2.one;
		}

		set
		{
			// Scale is the requested size divided by the definition's bounds. For bounds of 32x16
			// and a value of 64x64, the scale becomes (2,4,1). A collider, if present, takes the
			// requested size directly.
			Bounds bounds = sprite.Collection.inst.spriteDefinitions[sprite.spriteId].GetBounds();
			float x = bounds.size.x;
			float y = bounds.size.y;

			Vector3 scale = new Vector3(value.x/x,value.y/y,1);
			sprite.scale = scale;
						
			if(null != sprite.boxCollider)
				sprite.boxCollider.size = new Vector3(value.x,value.y,1);;
		}
	}

	public Vector2 position
	{
		get
		{
			if(null != cachedTransform.parent)
				return cachedTransform.localPosition;
			else
				return cachedTransform.position;
		}
		
		set
		{
			// The setter writes x and y only, keeping z so the depth is unchanged.
			if(position != value)
			{
				if(null != cachedTransform.parent)
					cachedTransform.localPosition = new Vector3(value.x,value.y,cachedTransform.localPosition.z);
				else
					cachedTransform.position = new Vector3(value.x,value.y,cachedTransform.position.z);
			}
		}
	}

	/// <summary>
	/// The alpha component of the color.
	/// </summary>
	public float alpha
	{
		get
		{
			return sprite.color.a;
		}
		
		set
		{
			if( alpha != value )
			{
				// Rebuilds the color with the new alpha and unchanged RGB.
				sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
			}
		}
	}

	/// <summary>
	/// The color transformation RGB applied to the rendered sprite.
	/// </summary>
	/// <value>
	/// Color
	/// </value>
	public Color color
	{
		get
		{
			return sprite.color;
		}
		
		set
		{
			if( color != value )
			{
				sprite.color = value;
			}
		}
	}

	/// <summary>
	/// Current <see cref="tk2dSpriteCollection">sprite collection</see> used by this sprite.
	/// </summary>
	/// <value>
	/// U2DSpriteCollectionData
	/// </value>
	public U2DSpriteCollectionData Collection
	{
		get
		{
			if(null == sprite.Collection)
				return null;
			// Null when the collection has no wrapper component. The setter ignores null.
			return sprite.Collection.GetComponent < U2DSpriteCollectionData >();
		}
		
		set
		{
			if(null != value && Collection != value)
			{
				sprite.Collection = value.data;
			}
		}
	}

	/// <summary>
	/// Gets the image size of the current sprite image.
	/// </summary>
	/// <value>Vector2</value>
	public Vector2 imageSize
	{
		get
		{
			return sprite.GetUntrimmedBounds().size;
		}
	}

	public bool spriteEnable
	{
		get
		{
			// The getter uses activeInHierarchy but the setter uses activeSelf. Under an inactive
			// parent, setting true still reads back false.
			return gameObject.activeInHierarchy;
		}
		
		set
		{
			if( gameObject.activeSelf != value )
			{
				gameObject.SetActive( value );
			}
		}
	}

	public bool flipHorizontal
	{
		get
		{
			return sprite.FlipX;
		}
		
		set
		{
			sprite.FlipX = value;
		}
	}

	public bool flipVertical
	{
		get
		{
			return sprite.FlipY;
		}
		
		set
		{
			sprite.FlipY = value;
		}
	}

	public string layerName
	{
		get
		{
			return LayerMask.LayerToName(gameObject.layer);
		}
		
		set
		{
			gameObject.layer = LayerMask.NameToLayer(value);
		}
	}

	public int layer
	{
		get
		{
			return gameObject.layer;
		}
		
		set
		{
			gameObject.layer = value;
		}
	}
  
	public virtual void Cleanup()
	{
		U2DSpriteAnimation anim = tk2dxNS.tk2dx.DefaultSpriteAnimation;
		if( anim != null )
		{
			// Resets to the "default" sprite, taken from the collection of the first frame of the
			// default clip, then deactivates.
			sprite.SetSprite( anim.GetClipByName("default").GetFrame(0).spriteCollection, "default" );
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Set the <see cref="tk2dSpriteCollection">sprite collection</see> and switch <see cref="tk2dSprite">sprite</see> sprite looking with <cref>spriteName</cref>
	/// </summary>
	/// <param name="data">
	/// A <see cref="U2DSpriteCollectionData"/>
	/// </param>
	/// <param name="spriteName">
	/// The name of a <see cref="tk2dSprite">sprite</see> 
	/// </param>
	public void SetSprite( U2DSpriteCollectionData data, string spriteName )
	{
		// After switching, the sprite is sized to pixel scale and its mesh is rebuilt at once.
		sprite.SetSprite( data.data, spriteName );
		sprite.MakePixelPerfect();
		sprite.ForceBuild();
	}

	/// <summary>
	/// Set the <see cref="tk2dSpriteCollection">sprite collection</see> and switch <see cref="tk2dSprite">sprite</see> sprite looking with <cref>spriteName</cref> as default sprite
	/// </summary>
	/// <param name="data">
	/// A <see cref="U2DSpriteCollectionData"/>
	/// </param>
	/// <param name="spriteName">
	/// The name of a <see cref="tk2dSprite">sprite</see> 
	/// </param>
	public void SetSprite( U2DSpriteCollectionData data )
	{
		// Uses the collection's first valid definition name.
		SetSprite (data, data.defaultClipName);
	}
	
	/// <summary>
	/// protected method
	/// </summary>
	protected void CheckCollider()
	{
		if( null == sprite )
			return;

		BoxCollider boxcollider = GetComponent<BoxCollider>();
		// Adopts an existing BoxCollider only when the sprite has none. It is sized from size, but
		// only when a sprite is set.
		if(null != boxcollider && null == sprite.boxCollider)
		{
			sprite.boxCollider = boxcollider;
			if( sprite.CurrentSprite != null )
				sprite.boxCollider.size = new Vector3(size.x,size.y,1);
		}
	}

	protected virtual void CheckSprite< T >()
		where T : tk2dBaseSprite
	{
		// Gets or adds the component of type T. CheckCollider runs here only for a freshly added
		// component.
		sprite = GetComponent < T >();
		if( null == sprite )
		{
			sprite = gameObject.AddComponent < T >();
			CheckCollider();
		}
	}
	
	#region Monobehaviour functions

	/// <summary>
	/// unity monobehaviour callback
	/// </summary>
	protected virtual void Awake()
	{
		// The transform is cached before CheckComponent, since position, depth and the parenting
		// methods use it.
		cachedTransform = transform;
		CheckComponent();

		controller = new tk2dxController(this);
		CheckCollider();
	}

	protected virtual void Update ()
	{
		if(controller != null)
		{
			controller.Update();
		}
	}

	/// <summary>
	/// unity monobehaviour callback
	/// </summary>
	protected void OnDestroy()
	{
		tk2dxNS.tk2dx.UnRegister(this);
	}

	#endregion
	
	#region Controller Methods
	
	/// <summary>
	/// add controller to this sprite.
	/// </summary>
	/// <param name='c'>
	///	the controller
	/// </param>>
	public void AddController(U2DController c)
	{
		if(controller != null)
		{
			controller.AddController(c);
		}
	}
	
	#endregion

	// Indirect methods
	public void MakePixelPerfect()
	{
		sprite.MakePixelPerfect();
	}
	
	public void ChildOf(Component parent)
	{
		// After reparenting, position and depth read and write local coordinates. ChildOf() with
		// no argument moves the object back to the root.
		cachedTransform.parent = parent.transform;
	}

	public void ChildOf(Transform parent)
	{
		cachedTransform.parent = parent;
	}

	public void ChildOf(GameObject parent)
	{
		cachedTransform.parent = parent.transform;
	}

	public void ChildOf()
	{
		cachedTransform.parent = null;
	}

	public U2DController Controller(string name)
	{
		return controller.Controller(name);
	}

	public U2DController Controller(System.Type type)
	{
		return controller.Controller(type);
	}

	public U2DController Controller<T>()
	{
		return controller.Controller<T>();
	}

	public void RemoveController(U2DController c)
	{
		controller.RemoveController(c);
	}

	public void ClearControllers()
	{
		controller.ClearControllers();
	}
}
