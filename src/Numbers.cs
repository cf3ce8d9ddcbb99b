/*
 * Builds a mesh with one quad per character of text, each quad drawn from an atlas sprite named by
 * the character or by the name a SetSpriteMapping function returns, and hands the mesh to the OT
 * renderer through GetMesh. Each glyph takes a one-unit cell, and every newline steps down one
 * unit. The whole block is then centered on the origin, so Width and Height are cell counts scaled
 * by the object's size. AddText and ClearText rebuild the whole mesh from the stored text, while
 * tintColor and alpha only rewrite vertex colors.
 */
using UnityEngine;

public class Numbers : OTObject
{
    /// <summary>
    /// Maps a one-character string to the atlas sprite name drawn for it.
    /// </summary>
    public delegate string GetSpriteFunc(string c);

    public UIAtlas atlas;
    public string text;


    private Color color = Color.white;
    private float _alpha = 1f;
    /// <summary>
    /// Widest line in cells; height below counts lines.
    /// </summary>
    private float width = 0;
    private float height = 0;

    private Mesh numMesh;
    private GetSpriteFunc getSprite;

    BetterList<Vector3> verts;
    BetterList<Vector2> uvs;
    BetterList<Color> cols;

    public Numbers() { }


    public string Text { get { return text; } }
    public Color tintColor
    {
        get { return color; }
        set
        {
            if (color != value)
            {
                color = value;
                HandleColor();
            }
        }
    }
    public float alpha
    {
        get { return _alpha; }
        set
        {
            if (_alpha != value)
            {
                _alpha = value;
                HandleColor();
            }
        }
    }

    public float Width { get { return width * size.x; } }
    public float Height { get { return height * size.y; } }

    /// <summary>
    /// Clears the text and size but does not rebuild the mesh.
    /// </summary>
    public override void StartUp()
    {
        base.StartUp();
        width = 0;
        height = 0;
        text = null;
    }
    public void AddText(string text)
    {
        // Null or empty text is replaced rather than appended to.
        if (string.IsNullOrEmpty(this.text))
        {
            this.text = text;
        }
        else
        {
            this.text += text;
        }
        UpdateMesh(this.text);
    }

    public void ClearText()
    {
        text = string.Empty;
        UpdateMesh(text);
    }

    void InitMesh()
    {
        numMesh = new Mesh();

        verts = new BetterList<Vector3>();
        uvs = new BetterList<Vector2>();
        cols = new BetterList<Color>();

        width = 0;
        height = 0;
    }

    void UpdateMesh(string drawText)
    {
        // Checks the stored Text, not drawText; with no text or no atlas the object is only hidden
        // and its previous mesh is left as is, which is how ClearText hides the text.
        if (string.IsNullOrEmpty(Text) || null == atlas)
        {
            visible = false;
            return;
        }
        visible = true;

        // Each rebuild starts from a new Mesh with size reset to 0.
        InitMesh();

        char[] chars = drawText.ToCharArray();

        float curWidth = 0;
        // Starts at 0 since InitMesh just reset height; each newline moves down one unit and
        // counts one more line.
        float curHeigth = height;

        for (int i = 0; i < chars.Length; ++i)
        {
            char c = chars[i];
            if (c == '\n')
            {
                curWidth = 0;
                curHeigth--;
                height++;
                continue;
            }

            IAtlas.Sprite sprite;
            if (null != getSprite)
            {
                sprite = atlas.GetSprite(getSprite(c.ToString()));
            }
            else
            {
                sprite = atlas.GetSprite(c.ToString());
            }

            // Characters with no sprite are skipped without advancing the cell, so they take no
            // space.
            if (null == sprite)
                continue;

            Texture tex = atlas.GetTexture(sprite);
            Rect uvRect = NGUIMath.ConvertToTexCoords(sprite.outer, tex.width, tex.height);

            Vector2 min = new Vector2(uvRect.xMin, uvRect.yMin);
            Vector2 max = new Vector2(uvRect.xMax, uvRect.yMax);

            // Padding is stored as a fraction of the sprite's outer size and becomes pixels here.
            float paddingLeft = sprite.paddingLeft * sprite.outer.width;
            float paddingTop = sprite.paddingTop * sprite.outer.height;
            float paddingRight = sprite.paddingRight * sprite.outer.width;
            float paddingBottom = sprite.paddingBottom * sprite.outer.height;

            float totalWidth = paddingLeft + sprite.outer.width + paddingRight;
            float totalHeight = paddingTop + sprite.outer.height + paddingBottom;

            // The glyph is fitted into its one-unit cell by its padded size: with width 20 and 0.1
            // padding on each side, total is 24 and the quad spans x from 2/24 to 22/24. Corners
            // go top-right, bottom-right, bottom-left, top-left.
            verts.Add(new Vector3(curWidth + ((sprite.outer.width + paddingLeft) / totalWidth), curHeigth - (paddingTop / totalHeight), 0));
            verts.Add(new Vector3(curWidth + ((sprite.outer.width + paddingLeft) / totalWidth), curHeigth - ((paddingTop + sprite.outer.height) / totalHeight), 0));
            verts.Add(new Vector3(curWidth + (paddingLeft / totalWidth), curHeigth - ((paddingTop + sprite.outer.height) / totalHeight), 0));
            verts.Add(new Vector3(curWidth + (paddingLeft / totalWidth), curHeigth - (paddingTop / totalHeight), 0));

            // UV corners follow the same order as the four vertices above.
            uvs.Add(max);
            uvs.Add(new Vector2(max.x, min.y));
            uvs.Add(min);
            uvs.Add(new Vector2(min.x, max.y));

            cols.Add(tintColor);
            cols.Add(tintColor);
            cols.Add(tintColor);
            cols.Add(tintColor);

            curWidth += 1;
            if (curWidth > width)
                width = curWidth;
        }

        // A last line not ended by a newline is counted, so "12\n34" gives 2 lines and width 2.
        if (chars.Length > 0 && chars[chars.Length - 1] != '\n')
            height++;

        // Cells span x from 0 to width and y from 0 down to -height, so shifting by half of each
        // centers the block.
        Align();

        BetterList<int> trianges = new BetterList<int>();
        for (int i = 0; i < verts.size; i += 4)
        {
            // Two triangles per quad, (0,1,2) and (0,2,3), relative to its first vertex.
            trianges.Add(i);
            trianges.Add(i + 1);
            trianges.Add(i + 2);

            trianges.Add(i);
            trianges.Add(i + 2);
            trianges.Add(i + 3);
        }

        numMesh.vertices = verts.ToArray();
        numMesh.uv = uvs.ToArray();
        numMesh.triangles = trianges.ToArray();
        if (verts.size > 0)
            HandleColor();
        // Each rebuild creates a fresh transparent material using the atlas's first texture;
        // OnDestroy destroys the current one.
        otRenderer.material = new Material(OT.materialTransparent);
        otRenderer.material.mainTexture = atlas.GetTexture(0);

        meshDirty = true;
    }


    protected virtual void HandleColor()
    {
        if (string.IsNullOrEmpty(Text) || null == atlas)
        {
            return;
        }

        // The alpha property replaces the tint's own alpha.
        Color c = tintColor;
        c.a = alpha;
        Color[] cs = new Color[] { c, c, c, c };
        // A four-color array fits a single glyph; longer text needs one color per vertex.
        if (numMesh.vertexCount > 4)
        {
            cs = new Color[numMesh.vertexCount];
            for (int i = 0; i < numMesh.vertexCount; i++)
            {
                cs[i] = c;
            }
        }
        numMesh.colors = cs;
    }
    protected override Mesh GetMesh()
    {
        return numMesh;
    }

    public void SetSpriteMapping(GetSpriteFunc getSprite)
    {
        this.getSprite = getSprite;
    }

    private void Align()
    {
        Vector3 alignPos = new Vector3(-width / 2, height / 2, 0);
        Vector3 p;
        for (int index = 0; index < verts.size; index++)
        {
            p = verts[index];
            p += alignPos;
            verts[index] = p;
        }
    }

    protected void OnDestroy()
    {
        DestroyImmediate(otRenderer.material);
        base.OnDestroy();
    }
}
