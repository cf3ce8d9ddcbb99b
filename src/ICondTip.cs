/// <summary>
/// Exposes a single read-only CanRun flag; implementers decide how it is computed.
/// </summary>
public interface ICondTip
{
    bool CanRun
    {
        get;
    }
}
