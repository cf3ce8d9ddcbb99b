using UnityEngine;

/// <summary>
/// Plain holder; unset strings stay null and dugeonId stays 0.
/// </summary>
public class BattleInfo
{
    /// <summary>
    /// DungeonID
    /// </summary>
    public int dugeonId;

    /// <summary>
    /// ステージ移動時に使用する保管場所（のごった煮）
    /// </summary>
    public string Preob;
    public string battleName;
    public string mapName;
    /// <summary>
    /// Stored as text, so parse before numeric use.
    /// </summary>
    public string EmpLevel;
}
