/// <summary>
/// Rune class ids as MoveAni names them: the five elements (1-5), the two skeleton runes that
/// hit the life bar (6, 7) and the universal rune (8); see RuneMgr.classId2RunePolar.
/// </summary>
public class ClassId
{
    public const int METAL = 1;
    public const int WOOD = 2;
    public const int WATER = 3;
    public const int FIRE = 4;
    public const int EARTH = 5;
    public const int HEART = 6;
    public const int LUCKY = 7;
    public const int GODS = 8;
}
