/// <summary>
/// 九宫格精灵（U2DSlicedSprite）的接口
/// </summary>
public interface IU2DSlicedSprite : IU2DBaseSprite
{
}
