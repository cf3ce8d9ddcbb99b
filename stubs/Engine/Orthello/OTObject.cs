// Stand-in for the Orthello 2D toolkit's objects: OT (its shared materials), OTObject (a 2D object
// with a size, visibility and a mesh its subclass supplies) and OTSprite. Nothing is drawn; a dirty
// mesh is fetched again from GetMesh on the next frame and handed to the object's MeshFilter.
using UnityEngine;

public static class OT
{
	private static Material transparent;

	public static Material materialTransparent
	{
		get
		{
			if (transparent == null)
			{
				transparent = new Material(Shader.Find("Orthello/Transparent"));
			}
			return transparent;
		}
	}
}

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class OTObject : MonoBehaviour
{
	private bool _visible = true;

	/// <summary>Set when the mesh must be fetched again from GetMesh.</summary>
	protected bool meshDirty = true;

	public Vector2 size { get; } = Vector2.one;

	public bool visible
	{
		get { return _visible; }
		set
		{
			_visible = value;
			if (otRenderer != null)
			{
				otRenderer.enabled = value;
			}
		}
	}

	public Renderer otRenderer
	{
		get { return GetComponent<Renderer>(); }
	}

	/// <summary>Called when the object is taken into use.</summary>
	public virtual void StartUp()
	{
		meshDirty = true;
	}

	protected virtual Mesh GetMesh()
	{
		return null;
	}

	protected void Update()
	{
		if (meshDirty)
		{
			meshDirty = false;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null)
			{
				filter.mesh = GetMesh();
			}
		}
	}

	protected void OnDestroy()
	{
	}
}

public class OTSprite : OTObject
{
}
