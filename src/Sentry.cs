/*
 * Farm guard object cloned from a class id. It holds an absolute expiry time and two rates taken
 * from server SentryImpl messages, and IsVaild compares the expiry with the current time.
 */
using U2D.Mgrs;
using U2D.Model.Clone;

public class Sentry : Basic
{
    long disableTime;          // 过期时间
    int catchRate;             // 抓取概率
    int counterRatio;          // 报复比例

    public Sentry(int classId) : base(classId)
    {
    }

    public void Init(SentryImpl impl)
    {
        // leftTime / 1000 uses integer division, so a value of 2999 adds only 2.
        disableTime = GlobalFunction.GetTime() + impl.leftTime / 1000;
        catchRate = impl.catchRate;
        counterRatio = impl.countRatio;
    }

    public void UpdateSentry(SentryImpl impl)
    {
        if(impl.hasLeftTime())
        {
            disableTime = GlobalFunction.GetTime() + impl.leftTime / 1000;
        }
        if(impl.hasCatchRate())
        {
            catchRate = impl.catchRate;
        }
        if(impl.hasCountRatio())
        {
            counterRatio = impl.countRatio;
        }
    }

    /// <summary>
    /// The comparison is strict: the sentry stops being valid at the moment the clock reaches
    /// disableTime.
    /// </summary>
    public bool IsVaild()
    {
        long curTime = GlobalFunction.GetTime();
        if (curTime < disableTime)
        {
            return true;
        }
        else
            return false;
    }

    public long DisableTime
    {
        get
        {
            return disableTime;
        }
    }
    public int CatchRate
    {
        get
        {
            return catchRate;
        }
    }
    public int CounterRatio
    {
        get
        {
            return counterRatio;
        }
    }
}
