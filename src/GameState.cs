/// <summary>
/// Game phases numbered from 1, WaitStartCommand = 1 through EndGame = 4.
/// </summary>
public enum GameState
{
    WaitStartCommand = 1,
    WaitOperateCommand,
    OperateTime,
    EndGame
}
