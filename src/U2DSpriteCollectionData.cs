/*
 * Wraps a tk2dSpriteCollectionData on the same object. Initialize gets or adds it and registers
 * the wrapper with tk2dx, and OnDestroy unregisters it. Renaming re-registers under the new name.
 * Per-sprite queries look up a definition by name and read its bounds, UVs or material.
 */
using UnityEngine;

public class U2DSpriteCollectionData : MonoBehaviour, IU2DSpriteCollectionData
{
    public tk2dSpriteCollectionData data;

	protected void Awake()
	{
		Initialize();
	}

	protected void OnDestroy()
	{
		tk2dxNS.tk2dx.UnRegisterSpriteCollectionData(this);
	}

	public void Initialize()
	{
	    data = GetComponent<tk2dSpriteCollectionData>();

        if (data == null)
            data = gameObject.AddComponent<tk2dSpriteCollectionData>();

        tk2dxNS.tk2dx.RegisterSpriteCollectionData(this);
	}

	public string name
	{
		get
		{
			return base.name;
		}
		
		set
		{
			tk2dxNS.tk2dx.UnRegisterSpriteCollectionData( this );
			base.name = value;
			tk2dxNS.tk2dx.RegisterSpriteCollectionData( this );
		}
	}

	public string defaultClipName
	{
		get
		{
			// Name of the first valid definition, used by SetSprite(data) as the default sprite.
			return data.FirstValidDefinition.name;
		}
	}

	public Vector2 GetSpriteSize(string name)
	{
		// Trimmed bounds; GetSpriteImageSize below uses the untrimmed bounds.
		return data.GetSpriteDefinition(name).GetBounds().size;
	}

	public Vector2 GetSpriteImageSize(string name)
	{
		return data.GetSpriteDefinition(name).GetUntrimmedBounds().size;
	}

	public Vector2[] GetSpriteUVs(string name)
	{
		return data.GetSpriteDefinition(name).uvs;
	}

	public Material GetSpriteMaterial(string name)
	{
		return data.GetSpriteDefinition(name).materialInst;
	}
}
