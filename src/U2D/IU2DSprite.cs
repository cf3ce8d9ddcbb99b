/// <summary>
/// 普通精灵（U2DSprite）的接口
/// </summary>
public interface IU2DSprite : IU2DBaseSprite
{
}
