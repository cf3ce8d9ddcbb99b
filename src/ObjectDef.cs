/// <summary>
/// 固定对象的 classId。
/// </summary>
public enum ObjectDef
{
    OBJ_PLAYER = 1,     //玩家
}
