
/// <summary>
/// A plain custom sprite that exposes its attached RuneAction as its action controller.
/// </summary>
public class OtherAniObject : CustomSprite
{
	public OtherAniObject()
	{
	}

    public override U2DActionController GetActionController()
    {
        return Controller(typeof(RuneAction)) as RuneAction;
    }
}
