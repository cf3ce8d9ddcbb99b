/// <summary>
/// Polar and rune-type names of the board, as RuneData rows carry them.
/// </summary>
public class KeysConst
{
    public class Polar
    {
        public const string METAL = GlobalConst.METAL;
        public const string WOOD = GlobalConst.WOOD;
        public const string WATER = GlobalConst.WATER;
        public const string FIRE = GlobalConst.FIRE;
        public const string EARTH = GlobalConst.EARTH;
        public const string ATTACK = GlobalConst.ATTACK;
        public const string UNIVERSAL = GlobalConst.UNIVERSAL;
        public const string SOLDIERS = "soldiers";
        public const string SIEGE = "siege";
        public const string NOPOLAR = "nopolar";
        public const string ADDPOLAR = "addpolar";
    }
}
