using UnityEngine;

//-------------------------------------------------
//! @brief 精灵控制器的基类：加到精灵上后，精灵每帧调用 Update
//-------------------------------------------------
public class U2DController
{
    protected U2DBaseSprite owner;

    /// <summary>
    /// 为 false 时精灵不再调用 Update
    /// </summary>
    public bool enabled = true;

    public virtual void SetOwner(U2DBaseSprite owner)
    {
        this.owner = owner;
    }

    public virtual void Update(float deltaTime)
    {
    }
}
