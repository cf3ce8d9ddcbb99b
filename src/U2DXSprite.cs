/*
 * Uses a tk2dxSprite component whose spriteState selects the gray, highlight or normal look.
 * ownerSprite gives typed access to it.
 */
using UnityEngine;

public class U2DXSprite : U2DSprite
{
	protected override void CheckComponent()
	{
		CheckSprite< tk2dxSprite >();
	}

	public tk2dxSprite ownerSprite
	{
		get
		{
			return sprite as tk2dxSprite;
		}
	}

	public void SetGray()
	{
		ownerSprite.spriteState = tk2dxSprite.SpriteState.GRAY;
	}

	public void SetHightLight()
	{
		ownerSprite.spriteState = tk2dxSprite.SpriteState.HIGHLIGHT;
	}

	public void SetNormal()
	{
		ownerSprite.spriteState = tk2dxSprite.SpriteState.NORMAL;
	}
}
