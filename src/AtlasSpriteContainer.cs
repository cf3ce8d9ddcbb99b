/*
 * Describes a UI atlas's named sprites to the sprite-atlas base class as pixel-space entries, one
 * per name, each with origin, size, padded frame size, offset and rotation flag. The property
 * setters only store the new value. Update picks the change up by comparing the fields with
 * private snapshots, then refreshes the texture array, rebuilds atlasData and sets dirtyContainer.
 */
using UnityEngine;

public class AtlasSpriteContainer : OTSpriteAtlas
{
    public UIAtlas _atlas;
    public string[] _sprites;

    /// <summary>
    /// Snapshots of the fields as last handled; the setters leave them alone, so Update treats
    /// setter changes as differences.
    /// </summary>
    private UIAtlas _atlas_;
    private string[] _sprites_;

    #region 对外接口
    public UIAtlas atlas
    {
        get
        {
            return _atlas;
        }
        set
        {
            if (_atlas != value)
            {
                _atlas = value;
                texture = (null != _atlas && null != _atlas.texture) ? new Texture[] { _atlas.texture } : null;
                dirtyContainer = true;
            }
        }
    }

    public string[] sprites
    {
        get
        {
            return _sprites;
        }
        set
        {
            if (_sprites != value)
            {
                _sprites = value;
                dirtyContainer = true;
            }
        }
    }
    #endregion

    #region OTSpriteAtlas实现

    OTAtlasData[] RebuildAtlasData()
    {
        // Without an atlas, texture or names, the atlas data is an empty array.
        if (null == _atlas || null == _atlas.texture || _sprites == null || _sprites.Length <= 0)
        {
            return new OTAtlasData[0];
        }

        OTAtlasData[] result = new OTAtlasData[_sprites.Length];
        for (int i = 0; i < _sprites.Length; ++i)
        {
            IAtlas.Sprite sprite = _atlas.GetSprite(_sprites[i]);
            if (null == sprite)
            {
                // An unknown name leaves result[i] null.
                continue;
            }

            OTAtlasData data = new OTAtlasData();
            data.rotated = sprite.rotated;
            data.name = "frame" + i;
            // Position is the outer rectangle's minimum corner in pixels and is not affected by
            // rotation.
            data.position = new Vector2(sprite.outer.xMin, sprite.outer.yMin);

            if (data.rotated)
            {
                data.size = new Vector2(sprite.outer.height, sprite.outer.width);
                data.frameSize = new Vector2(sprite.outer.height * (1 + sprite.paddingLeft + sprite.paddingRight), sprite.outer.width * (1 + sprite.paddingTop + sprite.paddingBottom));
                // Sides swap before padding is applied: a 20x10 sprite with paddingLeft 0.1 gets
                // an offset x of 10*0.1=1 when rotated and 20*0.1=2 otherwise.
                data.offset = new Vector2(sprite.outer.height * sprite.paddingLeft, sprite.outer.width * sprite.paddingTop);
            }
            else
            {
                data.size = new Vector2(sprite.outer.width, sprite.outer.height);
                data.frameSize = new Vector2(sprite.outer.width * (1 + sprite.paddingLeft + sprite.paddingRight), sprite.outer.height * (1 + sprite.paddingTop + sprite.paddingBottom));
                data.offset = new Vector2(sprite.outer.width * sprite.paddingLeft, sprite.outer.height * sprite.paddingTop);
            }

            data.textureIndex = sprite.index;
            result[i] = data;
        }
        return result;
    }

    void ResetAtlasData()
    {
		// atlasReady is false while atlasData is replaced and becomes true once the new array is
		// in place.
		atlasReady = false;
		atlasData = RebuildAtlasData();
        atlasReady = true;
    }
	
	#endregion

	#region 重写MonoBehaviour方法
	// Use this for initialization
    protected new void Start()
    {
        _atlas_ = _atlas;
        _sprites_ = _sprites;
        base.Start();
    }

    // Update is called once per frame
    protected new void Update()
    {
        if (_atlas != _atlas_)
        {
            _atlas_ = _atlas;
            texture = (null != _atlas && null != _atlas.texture) ? new Texture[] { _atlas.texture } : null;
            // Both branches can run in one frame, rebuilding the data twice when the atlas and the
            // names change together.
            ResetAtlasData();
            dirtyContainer = true;
        }

        if (_sprites != _sprites_)
        {
            _sprites_ = _sprites;
            ResetAtlasData();
            dirtyContainer = true;
        }

        base.Update();
    }
    #endregion

    /// <summary>
    /// Runs Update at once; atlasData itself is rebuilt only if a field differs from its snapshot.
    /// </summary>
    public override void Reset()
    {
        dirtyContainer = true;
        Update();
    }
}
