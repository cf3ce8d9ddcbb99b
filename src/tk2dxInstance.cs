/*
 * Scene component that owns pooled sprites and keeps registries for sprite collection data and
 * animations. Awake registers it with tk2dx and makes four child containers, one each for pools,
 * prototypes, collection data and animations. Each type name has one prototype, loaded from
 * Resources or built empty, which is kept inactive and cloned into that type's pool. CreateSprite
 * takes a clone from the pool and makes one when the pool is empty; DestroyObject returns
 * registered sprites to their pool until it is full. Sprites are also indexed by instance id and
 * by name, and FindSprite checks these indexes before searching the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using tk2dxNS;

public class tk2dxInstance : MonoBehaviour
{
	#region property

	/// <summary>
	/// sprite池，用于池化对象
	/// </summary>
	private Dictionary<string, SpritePool> spritePool = new Dictionary<string, SpritePool>();

	/// <summary>
	/// 当前管理的sprite对象
	/// </summary>
	private Dictionary<int, U2DBaseSprite> sprites = new Dictionary<int, U2DBaseSprite>();

    /// <summary>
    /// Name index over registered sprites: it holds one entry per name, and the last sprite
    /// registered or renamed to that name wins.
    /// </summary>
    private Dictionary<string, U2DBaseSprite> spriteLookup = new Dictionary<string, U2DBaseSprite>();

	/// <summary>
	/// 存放原型对象
	/// </summary>
    public Dictionary<string, GameObject> protoDict = new Dictionary<string, GameObject>();

	/// <summary>
	/// 保存所有生成的spritecollectiondata
	/// </summary>
    private Dictionary<string, GameObject> spriteCollectionDataDict = new Dictionary<string, GameObject>();

	/// <summary>
	/// 保存所有的animation
	/// </summary>
    private Dictionary<string, GameObject> spriteAnimationDict = new Dictionary<string, GameObject>();

	/// <summary>
	/// 默认的animation，进行播放时如果没有指定animatoin，就是用这个播放
	/// </summary>
    private U2DSpriteAnimation defaultSpriteAnimation;

    #region ob reference
	
    /// <summary>
    /// These container transforms are set in CreateGameObject during Awake; the pool, prototype and
    /// registry methods assume Awake has already run.
    /// </summary>
    private Transform tk2dPoolOb;
    private Transform tk2dProtoOb;
    private Transform tk2dCollectionDataOb;
    private Transform tk2dAnimationOb;

    #endregion ob reference

    #endregion property
	
	#region method
	
	#region ob pool
    /// <summary>
    /// 创建存放pool的ob，同时创建存放原型的组件
    /// </summary>
	private void CreateGameObject()
    {
        // Existing children with the expected names are reused, so a second call, or a prefab that
        // already has these children, creates no duplicates.
        tk2dPoolOb = transform.FindChild("tk2dPool");
        if (null == tk2dPoolOb)
        {
            GameObject go = new GameObject("tk2dPool");
            tk2dPoolOb = go.transform;
            tk2dPoolOb.parent = this.transform;
        }

        tk2dProtoOb = transform.FindChild("tk2dProto");
        if (null == tk2dProtoOb)
        {
            GameObject go = new GameObject("tk2dProto");
            tk2dProtoOb = go.transform;
            tk2dProtoOb.parent = this.transform;
        }

        tk2dCollectionDataOb = transform.FindChild("tk2dCollectionData");
        if (null == tk2dCollectionDataOb)
        {
            GameObject go = new GameObject("tk2dCollectionData");
            tk2dCollectionDataOb = go.transform;
            tk2dCollectionDataOb.parent = this.transform;
        }

        tk2dAnimationOb = transform.FindChild("tk2dAnimation");
        if (null == tk2dAnimationOb)
        {
            GameObject go = new GameObject("tk2dAnimation");
            tk2dAnimationOb = go.transform;
            tk2dAnimationOb.parent = this.transform;
        }
    }

	/// <summary>
	/// 创建原型对象，并返回
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="type"></param>
	/// <returns></returns>
    private GameObject CreateProto<T>(string type) where T : Component
    {
        //如果已经存在
        GameObject o;
        // The cache is keyed only by the type string, so a cached prototype is returned whatever T
        // the caller asks for.
        if (protoDict.TryGetValue(type, out o))
        {
            return o;
        }

        //首先用前缀加载，如果找不到在加载，这样做是为了从文件加载和从打包好的加载统一
        o = Resources.Load(string.Format("Prefab/{0}", type), typeof(GameObject)) as GameObject;
        if (null == o)
        {
            o = Resources.Load(type, typeof(GameObject)) as GameObject;
        }
        // If nothing was found under either path, the prototype is a fresh empty object that
        // carries only T.
        if (null == o)
        {
            o = new GameObject(type);
            o.AddComponent<T>();
        }
        else
        {
            // The loaded asset is cloned so that changes to the prototype do not touch the
            // Resources asset, and the clone is named after the type string.
            o = GameObject.Instantiate(o) as GameObject;
            o.name = type;
            o.SetActive(true);
        }

        // A loaded prefab may lack T, but pooling and Assign rely on every prototype carrying it;
        // it is added while the prototype is still active, so its Awake finds its sprite.
        if (null == o.GetComponent<T>())
        {
            o.gameObject.AddComponent<T>();
        }

        // Prototypes sit inactive under tk2dProto, so they are neither rendered nor updated, and
        // clones made from them start out inactive.
        o.transform.parent = tk2dProtoOb;
        o.gameObject.SetActive(false);
        
        protoDict[type] = o;

        return o;
    }

	/// <summary>
	/// 检查是否存在这样的对象池
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="type"></param>
	/// <returns></returns>
    private LinkedList<GameObject> CreateSpritePool<T>(string type) where T : U2DBaseSprite
    {
        // A capacity of int.MaxValue means the pool never reports itself full.
        return CreateSpritePool<T>(type, int.MaxValue);
    }
	
	private LinkedList<GameObject> CreateSpritePool<T>(string type, int countOfInstance) where T : U2DBaseSprite
	{
		SpritePool pool;
		// An existing pool is returned as it is and countOfInstance is ignored, so a capacity only
		// takes effect when PreFabricate runs before the first CreateSprite for that type.
		if (spritePool.TryGetValue(type, out pool))
		{
		    return pool.gList;
		}

        // The per-type container is named after the type, which is how CreateInstance and
        // DestroyObject find it again.
        GameObject go = new GameObject(type);
        go.transform.parent = this.tk2dPoolOb;

		pool = new SpritePool(countOfInstance);
		pool.gList = new LinkedList<GameObject>();
		spritePool[type] = pool;

		return pool.gList;
    }

	/// <summary>
	/// 创建实例，创建了prototype
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="type"></param>
    private void CreateInstance<T>(string type, int count) where T : U2DBaseSprite
    {
        GameObject proto = CreateProto<T>(type);
        LinkedList<GameObject> gList = CreateSpritePool<T>(type);

        Transform parent = tk2dPoolOb.FindChild(type);
        // Instances are made inactive and appended to the pool list; the count is not checked
        // against the pool's capacity.
        for (int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate(proto) as GameObject;
            // The instance id suffix keeps clone names distinct, e.g. Bullet-12345.
            go.name = string.Format("{0}-{1}", type, go.GetInstanceID());
			go.transform.parent = parent;

            T t = go.GetComponent<T>();
            if (null == t)
            {
                t = go.gameObject.AddComponent<T>();
            }
            // protoType marks the sprite as pooled; DestroyObject uses it to find the pool the
            // sprite goes back to.
            t.protoType = type;
            go.gameObject.SetActive(false);
            gList.AddLast(go);
        }
    }
	
	#endregion ob pool
	
	
    /// <summary>
    /// Holds the capacity and the list of parked instances for one type. IsFull compares the list
    /// size with the capacity: with a capacity of 3 and 3 parked, the pool is full, so the next
    /// sprite returned to it is destroyed instead.
    /// </summary>
    private class SpritePool {
        public int countOfInstance;
        public LinkedList<GameObject> gList;

        public SpritePool() : this(int.MaxValue) { }

        public SpritePool(int countOfInstance)
        {
            this.countOfInstance = countOfInstance;
            gList = new LinkedList<GameObject>();
        }

        public bool IsFull
        {
            get { return this.gList.Count >= this.countOfInstance; }
        }
    }
	
	#region external instance

	/// <summary>
	/// 默认动画
	/// </summary>
    public U2DSpriteAnimation DefaultSpriteAnimation
    {
        get
        {
            return this.defaultSpriteAnimation;
        }
        set
        {
            this.defaultSpriteAnimation = value;
        }
    }

	private void Awake() {
		// tk2dx.CreateInstance receives this component before the containers are created.
		tk2dx.CreateInstance(this);
        CreateGameObject();
	}
    
    private void OnDestroy() {
        // The tk2dx instance is released when this component is destroyed.
        tk2dx.DestroyInstance();
    }
    
    #region sprite

	/// <summary>
	/// 创建精灵，根据实际情况创建池，或者从池中取出已经存在的
	/// 如果没有生成池,就初始化型对象
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="type"></param>
	/// <returns></returns>
	public T CreateSprite<T>(string type) where T : U2DBaseSprite
	{
	    return CreateSprite<T>(type, string.Empty);
	}

	/// <summary>
	/// 创建精灵，根据实际情况创建池，或者从池中取出已经存在的
	/// 如果没有生成池,就初始化型对象
	/// 可以指定名字
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="type"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	public T CreateSprite<T>(string type, string name) where T : U2DBaseSprite
	{
	    // The type's pool is taken, and created if needed; if it is empty, one instance is cloned
	    // from the prototype into it; then the first entry is removed and used.
	    bool preCreated = false;
		LinkedList<GameObject> pool = CreateSpritePool<T>(type);
		//已经存在
		if (pool.Count > 0)
		{
		    preCreated = true;
		}

        //创建指定的原型
        if (!preCreated)
        {
            // A freshly cloned instance is already a copy of the prototype, so only reused pool
            // entries receive Assign below.
            CreateInstance<T>(type, 1);
        }
        
		GameObject go = pool.First.Value;
        pool.RemoveFirst();
	    // The sprite is detached from its pool container to the scene root and activated before
	    // setup.
	    go.transform.parent = null;
		go.SetActive(true);
        

        U2DBaseSprite or = go.GetComponent<U2DBaseSprite>();
		//从池中取出的，拷贝prototype上的属性
		if (preCreated)
		{
		    // Reused entries come from CreateInstance, which made the prototype first, or were
		    // parked by DestroyObject, so protoDict is expected to hold the type.
		    or.Assign(protoDict[type].GetComponent<T>());
        }

        // Without a name the object keeps its current one, e.g. type-id from CreateInstance, or
        // whatever name a previous user set.
        if (!string.IsNullOrEmpty(name))
        {
            or.name = name;
        }

		// StartUp runs after Assign and naming, so it sees the sprite's final settings and name.
		or.StartUp();
		return (T)or;

	}

    /// <summary>
    /// 创建动画精灵
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public U2DAnimatedSprite CreateAnimatedSprite(string type)
    {
        var sprite = this.CreateSprite<U2DAnimatedSprite>(type, string.Empty);
        return sprite;
    }

    #endregion

    #region sprite collection data
    /// <summary>
    /// 根据名称，查找已存在的
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public U2DSpriteCollectionData FindSpriteCollectionData(string name)
    {
        GameObject o;
        if (spriteCollectionDataDict.TryGetValue(name, out o))
        {
            return o.GetComponent<U2DSpriteCollectionData>();
        }

        return null;
    }

    /// <summary>
    /// 存储已经存在的
    /// </summary>
    /// <param name="data"></param>
    public void RegisterSpriteCollectionData(U2DSpriteCollectionData data)
    {
        // Collection data is reparented under tk2dCollectionData and indexed by its current name,
        // replacing any earlier entry with that name.
        if (data.transform.parent != tk2dCollectionDataOb)
        {
            data.transform.parent = tk2dCollectionDataOb;
        }

        spriteCollectionDataDict[data.name] = data.gameObject;
    }

    public void UnReisterSpriteCollectionData(U2DSpriteCollectionData data)
    {
        GameObject o;
        // The entry is removed only if it still points at this object, so a newer object
        // registered under the same name stays registered.
        if (spriteCollectionDataDict.TryGetValue(data.name, out o))
        {
            if (o == data.gameObject)
            {
                spriteCollectionDataDict.Remove(data.name);
            }
        }
    }

    
    /// <summary>
    /// 创建data，直接拷贝原型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public U2DSpriteCollectionData CreateSpriteCollectionData(string type)
    {
        // The clone gets a unique SpriteCollectionData-<id> name, which is its registry key,
        // before Initialize and registration; it keeps the prototype's inactive state.
        GameObject proto = CreateProto<U2DSpriteCollectionData>(type);

        GameObject ob = GameObject.Instantiate(proto) as GameObject;

        U2DSpriteCollectionData data = ob.GetComponent<U2DSpriteCollectionData>();
        data.name = "SpriteCollectionData-" + data.GetInstanceID();
        data.Initialize();
        RegisterSpriteCollectionData(data);
        return data;
    }

    #endregion

    #region sprite animation 

    public void RegisterSpriteAnimation(U2DSpriteAnimation animation)
    {
        if (animation.transform.parent != tk2dAnimationOb)
        {
            animation.transform.parent = tk2dAnimationOb;
        }

        spriteAnimationDict[animation.name] = animation.gameObject;
    }

    public void UnRegisterSpriteAnimation(U2DSpriteAnimation animation)
    {
        GameObject o;
        if (spriteAnimationDict.TryGetValue(animation.name, out o))
        {
            if (o == animation.gameObject)
            {
                spriteAnimationDict.Remove(animation.name);
            }
        }
    }

    /// <summary>
    /// 预先创建池并且初始化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objectProtoType"></param>
    /// <param name="numberOfInstances"></param>
    /// <param name="countOfInstance"></param>
    public void PreFabricate<T>(string objectProtoType, int numberOfInstances, int countOfInstance) where T : U2DBaseSprite
    {
        // numberOfInstances is capped at the capacity, so 10 requested with a capacity of 4
        // creates 4; if the pool already existed, its old capacity stays and the instances are
        // added regardless.
        if (numberOfInstances > countOfInstance)
        {
            numberOfInstances = countOfInstance;
        }
        this.CreateSpritePool<T>(objectProtoType, countOfInstance);
        this.CreateInstance<T>(objectProtoType, numberOfInstances);
    }
    
    /// <summary>
    /// 根据名称，查找已存在的
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public U2DSpriteAnimation FindSpriteAnimation(string name)
    {
        GameObject o;
        if (spriteAnimationDict.TryGetValue(name, out o))
        {
            return o.GetComponent<U2DSpriteAnimation>();
        }

        return null;
    }

    /// <summary>
    /// 创建animation，并注册
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public U2DSpriteAnimation CreateSpriteAnimation(string name)
    {
        GameObject ob = new GameObject(name);
        U2DSpriteAnimation animation = ob.AddComponent<U2DSpriteAnimation>();
        // Setting the component's name renames its GameObject, so the name argument is replaced
        // and the animation is registered and found under SpriteAnimation-<id>.
        animation.name = "SpriteAnimation-" + animation.GetInstanceID();
        RegisterSpriteAnimation(animation);

        return animation;
    }
    #endregion

    #region destroy 

    public void DestroyObject(U2DBaseSprite sprite)
    {
        string pType = sprite.protoType;
        // Sprites with no protoType are destroyed outright.
        if (string.IsNullOrEmpty(pType))
        {
			GameObject.DestroyImmediate(sprite.gameObject);
        }
        else
        {
            // A pooled sprite is parked only if it is registered in sprites; a registered one
            // whose pool is missing or full is unregistered and destroyed instead. An unregistered
            // sprite that has a protoType is neither parked nor destroyed and only reaches
            // UnRegister.
            if (sprites.ContainsKey(sprite.GetInstanceID()))
            {
                SpritePool pool;
                if (!spritePool.TryGetValue(pType, out pool)
                    || pool.IsFull)
                {
                    UnRegister(sprite);
                    GameObject.DestroyImmediate(sprite.gameObject);
                    return;
                }
                else
                {
                    LinkedList<GameObject> gList = pool.gList;
                    gList.AddLast(sprite.gameObject);
                    // Parked sprites go back under their type's pool container and are cleaned up;
                    // CreateSprite later restores them from the prototype with Assign.
                    sprite.transform.parent = tk2dPoolOb.Find(pType);
                    sprite.Cleanup();
                }
            }
        }

        UnRegister(sprite);
    }

    public void DestroyObject(U2DSpriteCollectionData data)
    {
        UnReisterSpriteCollectionData(data);
		GameObject.DestroyImmediate(data.gameObject);
    }
    
    public void DestroyObject(U2DSpriteAnimation animation)
    {
        UnRegisterSpriteAnimation(animation);
		GameObject.DestroyImmediate(animation.gameObject);
    }

    /// <summary>
    /// Dispatch order is sprite, then collection data, then animation, otherwise a plain immediate
    /// destroy; a null object is ignored.
    /// </summary>
    public void DestroyObject(GameObject go)
    {
        if (null == go)
        {
            return;
        }
        
        U2DBaseSprite sprite = go.GetComponent<U2DBaseSprite>();
        if (null != sprite)
        {
            this.DestroyObject(sprite);
            return;
        }

        U2DSpriteCollectionData data = go.GetComponent<U2DSpriteCollectionData>();
        if (null != data)
        {
            this.DestroyObject(data);
            return;
        }

        U2DSpriteAnimation animation = go.GetComponent<U2DSpriteAnimation>();
        if (null != animation)
        {
            this.DestroyObject(animation);
            return;
        }

		GameObject.DestroyImmediate(go);
    }


    #endregion
    
    #region 
	
	public void Register(U2DBaseSprite sprite)
	{
	    // Both indexes are overwritten, so registering under a name already in use moves that name
	    // entry to this sprite.
	    this.sprites[sprite.GetInstanceID()] = sprite;
        this.spriteLookup[sprite.name] = sprite;
	}

	public void UnRegister(U2DBaseSprite sprite)
	{
	    U2DBaseSprite ob;
        if (this.spriteLookup.TryGetValue(sprite.name, out ob))
        {
            if (ob == sprite)
            {
                this.spriteLookup.Remove(sprite.name);
            }
        }

        this.sprites.Remove(sprite.GetInstanceID());
    }
    
    /// <summary>
    /// 名称改变后，删除旧名称的查找项，再用新名称注册
    /// </summary>
    /// <param name="o"></param>
    /// <param name="oldName"></param>
    public void RegisterLookup(U2DBaseSprite o, string oldName)
    {
        // Only registered sprites are re-indexed; e.g. renaming a to b drops the entry for a if it
        // pointed at o, and maps b to o.
        if (!this.sprites.ContainsKey(o.GetInstanceID()))
        {
            return;
        }
        
        U2DBaseSprite sprite;
        if (this.spriteLookup.TryGetValue(oldName, out sprite))
        {
            if (sprite == o)
            {
                this.spriteLookup.Remove(oldName);
            }
        }

        this.spriteLookup[o.name] = o;
    }

	public T FindSprite<T>(string name) where T : U2DBaseSprite
	{	
        U2DBaseSprite or;
        if (!spriteLookup.TryGetValue(name, out or))
		{
			// On a cache miss the scene is searched by name; GameObject.Find only sees active
			// objects, and a hit that carries T is registered for later lookups.
			GameObject go = GameObject.Find(name);
			if (null != go)
			{
                if (null != (or = go.GetComponent<T>()))
				{
					Register(or);
				}
			}
            else
            {
                or = null;
            }
        }
        // or is null when nothing is found or the object lacks T; a cached sprite of a different
        // type makes this cast throw.
        return (T)or;
    }
    #endregion

    #endregion

    #endregion method

}
