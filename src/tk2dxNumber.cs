/*
 * Draws a string as one mesh made of sprite quads, one per character. It looks each character up
 * through a mapping that SetSpriteMapping supplies, so the mapping must be set before any geometry
 * is built. SetGeometry fills the vertex, UV, index and color arrays and measures width and
 * height. Build and UpdateGeometryImpl then copy those arrays into a single mesh, and Build
 * creates that mesh the first time.
 */
using UnityEngine;

public class tk2dxNumber : tk2dBaseSprite {
	public float Width{
		get{return width;}
	}
	public float Height{
		get{return height;}
	}

	#region Unity Editor interface
	/// <summary>
	/// One material, taken from the collection's first valid definition, is used for every
	/// character quad.
	/// </summary>
	protected override void UpdateMaterial() {
	    if (renderer.sharedMaterial != collectionInst.FirstValidDefinition.materialInst) {
	        renderer.material = collectionInst.FirstValidDefinition.materialInst;
	    }
	}

	/// <summary>
	/// Nothing to recolor until a build has produced a mesh with vertices.
	/// </summary>
	protected override void UpdateColors() {
	    if (mesh == null || meshColors == null || meshColors.Length == 0)
	        return;

	    SetColors(meshColors);
	    mesh.colors32 = meshColors;
	}


	protected override void UpdateVertices() {
	    UpdateGeometryImpl();
	}
	#endregion

	#region Sprite API
	/// <summary>
	/// The mesh is created on first use with DontSave so it is not written into the scene, and
	/// OnDestroy releases it.
	/// </summary>
	public override void Build() {
	    SetGeometry();
	    SetColors(meshColors);

	    if (mesh == null) {
	        mesh = new Mesh();
	        mesh.hideFlags = HideFlags.DontSave;
	    }
	    else {
	        mesh.Clear();
	    }

	    mesh.vertices = meshVertices;
	    mesh.colors32 = meshColors;
	    mesh.uv = meshUvs;
	    mesh.triangles = meshIndices;
	    mesh.RecalculateBounds();
	    mesh.bounds = AdjustedMeshBounds(mesh.bounds, renderLayer);

	    GetComponent<MeshFilter>().mesh = mesh;

	    UpdateMaterial();
	}

	protected override int GetCurrentVertexCount() {
	    if (meshVertices == null)
	        return 0;
	    else
	        return meshVertices.Length;
	}

	protected override void UpdateGeometry() {
	    	UpdateGeometryImpl();
	}
	#endregion
        #region Private API

	/// <summary>
	/// Empty vertex arrays, including those left by empty text, go through Build so that the mesh
	/// exists before it is cleared.
	/// </summary>
	private void UpdateGeometryImpl() {
	    if (meshVertices == null || meshVertices.Length == 0)
	        Build();
	    else {
	        SetGeometry();
	        SetColors(meshColors);
	        // Clearing first lets the new vertex count differ from the old one without the old
	        // triangles indexing past the new vertices.
	        mesh.Clear();
	        mesh.vertices = meshVertices;
	        mesh.colors32 = meshColors;
	        mesh.uv = meshUvs;
	        mesh.triangles = meshIndices;
	        mesh.RecalculateBounds();
	        mesh.bounds = AdjustedMeshBounds(mesh.bounds, renderLayer);

	        UpdateCollider();
	    }
	}

	protected void SetGeometry() {
		// Null or empty text gives empty mesh arrays.
		if(string.IsNullOrEmpty(drawText)){
		    meshVertices = new Vector3[0];
		    meshUvs = new Vector2[0];
		    meshIndices = new int[0];

			meshColors = new Color32[0];
			return;
		}
	    var chars = drawText.ToCharArray();

	    width = 0;
	    height = 0;
	    {
	        // Width and height
	        float x = 0;
	        float y = height;
	        float charWidth = 0;
	        float charHeight = 0;
	        BetterList<Vector3> vList = new BetterList<Vector3>();
	        BetterList<Vector2> uvList = new BetterList<Vector2>();
	        BetterList<int> idxList = new BetterList<int>();

	        // Generate new vertices, UVs and indices for each letter
	        for (int i = 0; i < chars.Length; i++) {
	            char key =  chars[i];

	            // A newline resets the column and moves down one row, and height grows by one for
	            // each newline.
	            if (key == '\n') {
	                // Go down a line
	                x = 0;
	                y--;
	                height++;
	            }
	            else {
		            // Each character is mapped through getSprite to a sprite name, so a mapping
		            // must have been set before this runs.
		            var sprindex=getSprite(key.ToString());
	                tk2dSpriteDefinition def = collectionInst.GetSpriteDefinition(sprindex);

					var size=def.GetUntrimmedBounds().size;
					charWidth=size.x;
					charHeight=size.y;
	                for (int j = 0; j < 4; j++) {
	                    // Each quad is offset by its column and row in units of the current
	                    // character's size, plus half a size. For example, the third character of
	                    // a 10-unit-wide font at scale 1 is shifted 2*10+5 = 25 on x.
	                    vList.Add(new Vector3((def.positions[j].x + x * charWidth + charWidth/2) * _scale.x,
	                                          (def.positions[j].y + y * charHeight -charHeight/2) * _scale.y));
						uvList.Add(def.uvs[j]);
	                }
	                // Definition indices refer only to the definition's own four vertices, so they
	                // are shifted to this quad's first vertex. For the second character vList.size
	                // is 8, which gives an offset of 4.
	                foreach (int index in def.indices)
	                    idxList.Add(index+vList.size-4);

	                // Width keeps the furthest right edge reached, so the longest line sets it:
	                // three 10-unit characters at scale 1 give 30.
	                x += 1f;
	                // Get total text width
	                if (x*charWidth*_scale.x > width) width = x*charWidth * _scale.x;
	            }
	        }

	        // Get text height
	        if (chars[chars.Length-1] != '\n')
	            height += charHeight*_scale.y;

	        // Align text
			Align(vList);
			
	        // Save results
	        meshVertices = vList.ToArray();
	        meshUvs = uvList.ToArray();
	        meshIndices = idxList.ToArray();
	        // Colors are reallocated to match the vertex count, and the caller fills them with
	        // SetColors.
	        meshColors = new Color32[meshVertices.Length];
	    }
	}

	protected void SetColors(Color32[] dest) {
	    for (int i = 0; i < dest.Length; ++i)
	        dest[i] = _color;
	}
	/// <summary>
	/// Moves every vertex left by half the width and up by half the height, which centres the text
	/// horizontally on the origin.
	/// </summary>
	void Align(BetterList<Vector3> verts) {
	    Vector3 v = new Vector3(-width / 2, height / 2, 0f);
	    for(int i=0;i<verts.size;++i){
		Vector3 e=verts[i];
		e+=v;
		verts[i]=e;
	    }
	}
	#endregion


	/// <summary>
	/// Mesh data is rebuilt at runtime, so none of it is serialized.
	/// </summary>
	[System.NonSerialized]
	Mesh mesh;

	[System.NonSerialized]
	Vector2[] meshUvs;

	[System.NonSerialized]
	Vector3[] meshVertices;

	[System.NonSerialized]
	Color32[] meshColors;

	[System.NonSerialized]
	int[] meshIndices;

	/// <summary>
	/// Set by SetGeometry and read through Width and Height.
	/// </summary>
	float width;
	float height;
	
	/// <summary>
	/// Destroys the mesh this component created so it does not outlive the component.
	/// </summary>
	protected void OnDestroy() {
	    if (mesh) {
	        Destroy(mesh);
	    }
	}
	public delegate string GetSpriteFunc(string c);
	GetSpriteFunc getSprite;
	public void SetSpriteMapping(GetSpriteFunc getSprite){
		this.getSprite=getSprite;
	}

	/// <summary>
	/// The text is read on the next geometry rebuild.
	/// </summary>
	public string drawText;
}
