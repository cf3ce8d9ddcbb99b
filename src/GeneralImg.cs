/*
 * A character whose action controller is looked up as a RuneAction, with one extra sprite field,
 * mainViceImg.
 */
using UnityEngine;

public class GeneralImg : CustomCharacter
{
    public OTSprite mainViceImg;

    public GeneralImg()
    {
    }

    public override U2DActionController GetActionController()
    {
        return Controller(typeof(RuneAction)) as RuneAction;
    }
}
