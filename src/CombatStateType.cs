/// <summary>
/// Four combat states, WaitStart, WaitOperate, Operating and EndGame, numbered zero to three.
/// </summary>
public enum CombatStateType
{
    WaitStart,
    WaitOperate,
    Operating,
    EndGame,
}
