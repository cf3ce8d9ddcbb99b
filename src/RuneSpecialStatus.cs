/// <summary>
/// Defines rune status flags as distinct powers of two, 1 through 1024, so several fit together in
/// one int.
/// </summary>
public class RuneSpecialStatus
{
    public const int BOMB = 1;
    public const int LASER = 2;
    public const int STONE = 4;
    public const int ICE = 8;
    public const int COPPERCHAIN = 16;
    public const int SILVERCHAIN = 32;
    public const int GOLDCHAIN = 64;
    public const int NETS = 128;
    public const int MIST = 256;
    public const int TIGER = 512;
	public const int RADI = 1024;
}
