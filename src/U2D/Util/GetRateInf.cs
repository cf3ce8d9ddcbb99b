namespace U2D.Util
{
    /// <summary>
    /// 可按概率（权重）选取的对象。
    /// </summary>
    public interface GetRateInf
    {
        int GetRate();
    }
}
