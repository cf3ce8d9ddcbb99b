/*
 * Wraps a U2DBaseSprite owner. Every sprite property and method here forwards straight to that
 * owner, and the class itself keeps a set of controllers keyed by the simple name of each
 * controller's runtime type. AddController stores a controller and hands it the owner sprite. The
 * Controller lookups, RemoveController and ClearControllers all work on that same dictionary.
 * Update must be called from outside, and it steps each enabled controller by Time.deltaTime.
 */
using UnityEngine;
using System.Collections.Generic;
using tk2dRuntime;

public class tk2dxController : IU2DController, IU2DBaseSprite {
	private U2DBaseSprite owner = null;
	/// <summary>
	/// AddController creates this on first use, so it stays null until a controller is added, and
	/// every reader checks for null first.
	/// </summary>
	private Dictionary<string, U2DController> controllerDict = null;

	public tk2dxController (U2DBaseSprite owner) {
		this.owner = owner;
	}

	public U2DController Controller (string name) {
		U2DController c;
		if (null != controllerDict && controllerDict.TryGetValue (name, out c)) {
			return c;
		}
		return null;
	}
	
	/// <summary>
	/// Only Type.Name is used, so types with the same simple name in different namespaces share one
	/// key. Because AddController keys by the runtime type, asking for a base class or interface
	/// name finds nothing.
	/// </summary>
	public U2DController Controller (System.Type type) {
		return this.Controller (type.Name);
	}
	
	public U2DController Controller <T> () {
		return this.Controller (typeof(T).Name);
	}
	
	public void AddController (U2DController c) {
		if (null == controllerDict)
			controllerDict = new Dictionary<string, U2DController> ();
		
		// A second controller of the same runtime type replaces the first, and the first is no
		// longer stepped by Update.
		controllerDict [c.GetType ().Name] = c;
		c.SetOwner (this.owner);
	}

	public void RemoveController (U2DController c) {
		if (null != controllerDict) {
			// Removal goes by type name, not by identity, so passing any instance of a type
			// removes whichever controller is stored under that name.
			string n = c.GetType ().Name;
			controllerDict.Remove (n);
		}
	}
	
	public void ClearControllers () {
		if (null != controllerDict) {
			controllerDict.Clear ();
		}
	}
	
	public void SetSprite (U2DSpriteCollectionData data, string spriteName) {
		owner.SetSprite (data, spriteName);
	}

	public void SetSprite (U2DSpriteCollectionData data) {
		owner.SetSprite (data);
	}
	
	public bool visible {
		set {
			owner.visible = value;
		}
		get {
			return owner.visible;
		}
	}
	public float depth {
		set {
			owner.depth = value;
		}
		get {
			return owner.depth;
		}
	}
	public Vector2 size {
		set {
			owner.size = value;
		}
		get {
			return owner.size;
		}
	}
	public Vector2 position {
		set {
			owner.position = value;
		}
		get {
			return owner.position;
		}
	}
	public float alpha {
		set {
			owner.alpha = value;
		}
		get {
			return owner.alpha;
		}
	}
	public Color color {
		set {
			owner.color = value;
		}
		get {
			return owner.color;
		}
	}
	public void MakePixelPerfect () {
		owner.MakePixelPerfect ();
	}
	public string name {
		set {
			owner.name = value;
		}
		get {
			return owner.name;
		}
	}
	public Vector2 imageSize {
		get {
			return owner.imageSize;
		}
	}
	public U2DSpriteCollectionData Collection {
		get {
			return owner.Collection;
		}
		set {
			owner.Collection = value;
		}
	}
	public bool spriteEnable {
		get {
			return owner.spriteEnable;
		}
		set {
			owner.spriteEnable = value;
		}
	}
	public bool flipHorizontal {
		get {
			return owner.flipHorizontal;
		}
		set {
			owner.flipHorizontal = value;
		}
	}
	public bool flipVertical {
		get {
			return owner.flipVertical;
		}
		set {
			owner.flipVertical = value;
		}
	}
	public string layerName {
		get {
			return owner.layerName;
		}
		set {
			owner.layerName = value;
		}
	}
	public int layer {
		get {
			return owner.layer;
		}
		set {
			owner.layer = value;
		}
	}
	public void ChildOf (Component parent) {
		owner.ChildOf (parent);
	}
	public void ChildOf (Transform parent) {
		owner.ChildOf (parent);
	}
	public void ChildOf (GameObject parent) {
		owner.ChildOf (parent);
	}

	public void ChildOf () {
		owner.ChildOf ();
	}

	public virtual void Update () {
		// 处理控制器
		if (null != controllerDict && controllerDict.Count > 0) {
			// Controllers must not be added or removed while this loop runs, because changing a
			// Dictionary while enumerating it throws InvalidOperationException.
			foreach (KeyValuePair<string, U2DController> kvp in controllerDict) {
				if (kvp.Value.enabled) kvp.Value.Update (Time.deltaTime);
			}
		}
	}
}
