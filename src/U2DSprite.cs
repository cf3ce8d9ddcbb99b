/*
 * Binds the base wrapper to a plain tk2dSprite component.
 */
using UnityEngine;

public class U2DSprite : U2DBaseSprite, IU2DBaseSprite, IU2DSprite
{
    protected override void CheckComponent()
    {
		CheckSprite < tk2dSprite >();
    }
}
