/*
 * Turns a list of sprite names from a UI atlas into the frames the base container draws, one frame
 * per name with corner UVs, pixel size, padded size and offset. The atlas and names may change
 * through the properties or by writing the public fields directly. Update compares the fields with
 * private snapshots and, on a difference, refreshes the texture array and sets dirtyContainer so
 * frames are rebuilt through GetFrames.
 */
using UnityEngine;

public class AtlasContainer : OTContainer
{
	public UIAtlas	_atlas;
	public string[] _sprites;

    /// <summary>
    /// Snapshots of the public fields as last seen, so Update can spot direct writes to those
    /// fields.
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
                // The container gets a one-element texture array holding the atlas texture, or
                // null when the atlas or its texture is missing.
                texture = (null != _atlas && null != _atlas.texture) ? new Texture[] { _atlas.texture } : null;
                dirtyContainer = true;
                // Syncing the snapshot keeps the next Update from treating this change as a new
                // one.
                _atlas_ = _atlas;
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
                this.dirtyContainer = true;
                _sprites_ = _sprites;
            }
		}
	}
    #endregion

    protected override Frame[] GetFrames()
    {
		// A missing atlas, texture or name list gives an empty array rather than null.
		if (null == _atlas || null == _atlas.texture || _sprites == null || _sprites.Length <= 0)
		{
			return new Frame[0];
		}

        // 创建Frame数组
        Frame[] res = new Frame[_sprites.Length];
		for (int i = 0; i < _sprites.Length; ++i)
		{
			IAtlas.Sprite sprite = _atlas.GetSprite(_sprites[i]);
			if (null == sprite)
			{
				// An unknown name leaves res[i] null, so the array still has one slot per name.
				continue;
			}

			Texture spriteTexture = _atlas.GetTexture(sprite);
			// Converts the sprite's pixel rectangle to 0..1 coordinates of its texture.
			Rect rect = NGUIMath.ConvertToTexCoords(sprite.outer, spriteTexture.width, spriteTexture.height);
			Vector2 uvLeftTop = new Vector2(rect.xMin, rect.yMin);
            Vector2 uvRightBottom = new Vector2(rect.xMax, rect.yMax);

            // 设置UV
            // 默认顶点像素序列:左下—>右下—>右上—>左上
            Frame frame;
            frame = new Frame();
            frame.uv = new Vector2[4];
            if (sprite.rotated)
			{
                // 设置旋转的像素序列为：右下->右上->左上->左下
				frame.uv[3] = new Vector2(uvLeftTop.x, uvRightBottom.y);
                frame.uv[2] = uvLeftTop;                
                frame.uv[1] = new Vector2(uvRightBottom.x, uvLeftTop.y);
                frame.uv[0] = uvRightBottom;

				frame.size = new Vector2(sprite.outer.height, sprite.outer.width);
				// Width and height swap for a rotated sprite, and padding is a fraction of the
				// outer size: a 20x10 sprite with padding 0.1 left and right gets an image width
				// of 10*1.2=12 here.
				frame.imageSize = new Vector2(sprite.outer.height * (1 + sprite.paddingLeft + sprite.paddingRight), sprite.outer.width * (1 + sprite.paddingTop + sprite.paddingBottom));
            }
            else
            {
                // 默认像素序列：左下->右下->右上->左上
                frame.uv[0] = new Vector2(uvLeftTop.x, uvRightBottom.y);
                frame.uv[1] = uvRightBottom;
                frame.uv[2] = new Vector2(uvRightBottom.x, uvLeftTop.y);
                frame.uv[3] = uvLeftTop;

                frame.size = new Vector2(sprite.outer.width, sprite.outer.height);
                frame.imageSize = new Vector2(sprite.outer.width * (1 + sprite.paddingLeft + sprite.paddingRight), sprite.outer.height * (1 + sprite.paddingTop + sprite.paddingBottom));
            }

            // Offset is in pixels: paddingLeft 0.1 on a 20-pixel-wide frame gives x = 2.
            frame.offset = new Vector2(sprite.paddingLeft * frame.size.x, sprite.paddingTop * frame.size.y);
            frame.rotation = 0;
            frame.name = "frame" + i;
            frame.index = sprite.index;
            res[i] = frame;
        }

        return res;
    }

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
            dirtyContainer = true;
        }

        if (_sprites != _sprites_)
        {
            _sprites_ = _sprites;
            dirtyContainer = true;
        }

        base.Update();
    }

    public override void Reset()
    {
        dirtyContainer = true;
        // Marking dirty before Update forces a rebuild even when neither field changed.
        Update();
    }
}
