/*
 * Uses tk2dSlicedSprite as the concrete sprite, got or added in Awake.
 */
using UnityEngine;

public class U2DSlicedSprite : U2DBaseSprite, IU2DBaseSprite, IU2DSlicedSprite
{
    protected void Awake()
    {
        base.Awake();
    }

    protected override void CheckComponent()
    {
		CheckSprite < tk2dSlicedSprite >();
    }
}
