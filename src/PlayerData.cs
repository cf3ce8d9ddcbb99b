/*
 * Player record: a CharacterDataObject tagged DataType.PLAYER with no fields of its own.
 */
using U2D.Model.DataObjects;

/// <summary>
/// 玩家
/// </summary>
public class PlayerData : CharacterDataObject
{
    public PlayerData(int _classId)
        : base(_classId, (int)DataType.PLAYER)
    {
    }
}
