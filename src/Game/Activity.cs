namespace Game
{
    /// <summary>
    /// 活动类型（客户端的 acType，从 1 开始）。
    /// </summary>
    public enum Activity
    {
        LINHUAILUSU = 2,    //临淮鲁肃
    }
}
