/*
 * Binds the sprite wrapper to a tk2dxNumber component that draws a text string. Setting drawText
 * stores it and rebuilds the mesh immediately. Cleanup empties the text before the base reset.
 */
using UnityEngine;

[RequireComponent( typeof( MeshRenderer ) )]
[RequireComponent( typeof( MeshFilter ) )]
[ExecuteInEditMode]
public class U2DNumber : U2DBaseSprite
{
	private tk2dxNumber number;

    protected override void CheckComponent()
    {
		CheckSprite < tk2dxNumber >();
		// sprite is always a tk2dxNumber here, because CheckSprite just got or added that type.
		number = ( tk2dxNumber )sprite;
    }

	public string drawText
	{
		get
		{
			return number.drawText;
		}
		
		set
		{
			number.drawText = value;
			number.ForceBuild();
		}
	}

	public float Width
	{
		get
		{
			return number.Width;
		}
	}
	
	public float Height
	{
		get
		{
			return number.Height;
		}
	}

	public void SetSpriteMapping(tk2dxNumber.GetSpriteFunc getSprite)
	{
		number.SetSpriteMapping (getSprite);
	}

	public void AddText( string text )
	{
		// Goes through the drawText setter, so each append rebuilds the mesh.
		this.drawText += text;
	}

	public void ClearText()
	{
		this.drawText = string.Empty;
	}

	public override void Cleanup ()
	{
		number.drawText = string.Empty;
		base.Cleanup ();
	}
}
