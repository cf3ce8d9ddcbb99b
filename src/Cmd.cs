/// <summary>
/// Holds integer command codes as public constants, each an even number from 2 to 24 with 12 left
/// out, so code can name a command instead of writing its number.
/// </summary>
public class Cmd
{
	    public const int CMD_SWITHC_RUNE = 2;

	    public const int CMD_USE_ITEM = 4;

	    public const int CMD_USE_SKILL = 6;

	    public const int CMD_RESTART = 8;

	    public const int CMD_START_NEW_ROUND = 10;

	    public const int CMD_SET_MONSTER = 14;

	    public const int CMD_START_COUNT_TIME = 16;

	    public const int CMD_ACCOUNT_LOGIN = 18;

	    public const int CMD_EXIT_GAME = 20;

	    public const int CMD_START_QTDL = 22;

	    public const int CMD_END_GAME = 24;
}
