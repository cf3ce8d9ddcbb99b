using UnityEngine;

//-------------------------------------------------
//! @brief 精灵行为的基类：U2DActionController 开始时调用 Initialize，
//! 之后每帧累加 time 并调用 Execute，Execute 返回 true 表示行为结束
//-------------------------------------------------
public abstract class U2DAction
{
    protected string name;
    /// <summary>
    /// 行为作用的精灵，由控制器在开始时设置
    /// </summary>
    protected U2DBaseSprite owner;
    /// <summary>
    /// 已运行的时间（秒），开始时为 0
    /// </summary>
    protected float time;
    protected float _duration;

    public U2DAction(string name)
    {
        this.name = name;
    }

    public float duration
    {
        get { return _duration; }
        set { _duration = value; }
    }

    protected virtual void Initialize()
    {
        time = 0;
    }

    protected abstract bool Execute();

    /// <summary>
    /// 行为通过它读写精灵的位置、透明度、深度、可见性和大小
    /// </summary>
    protected IU2DBaseSprite GetFunction()
    {
        return owner;
    }

    // 控制器调用：开始并执行第一次
    internal bool Start(U2DBaseSprite owner)
    {
        this.owner = owner;
        Initialize();
        return Execute();
    }

    // 控制器调用：经过 deltaTime 后再执行一次
    internal bool Step(float deltaTime)
    {
        time += deltaTime;
        return Execute();
    }
}
