/*
 * Turns one server operation log record into a display string, with the format chosen by the
 * record type: water, steal or counter.
 */
using U2D.Mgrs;

public class FarmOperLog
{
    int operType;
    string operName;
    int cash;
    int fruitId;
    int fruitNum;
    string logStr;

    public FarmOperLog()
    {

    }

    

    public void Init(FarmOperLogImpl impl)
    {
        OrganizeLog(impl);
    }
    /// <summary>
    /// Only the fields used by the chosen type are copied. An unknown type leaves logStr empty, and
    /// Farm.addLog still stores that empty string. The steal case looks up the crop name in
    /// CropData by fruitId.
    /// </summary>
    void OrganizeLog( FarmOperLogImpl impl )
    {
        operType = impl.type;
        operName = impl.name;
        logStr = string.Empty;
        switch (operType)
        {
            case GlobalConst.LOG_WATER_TYPE:
                logStr = string.Format(GlobalConst.FARM_WATER_LOG, operName);
                break;
            case GlobalConst.LOG_STEAL_TYPE:
                fruitId = impl.fruitId;
                fruitNum = impl.fruitNum;
               
                logStr = string.Format(GlobalConst.FARM_STEAL_LOG, operName, fruitNum, LoadObjectMgr.Instance.GetObjectData<CropData>(fruitId).Name);
                break;
            case GlobalConst.LOG_COUNTER_TYPE:
                cash = impl.cash;
                logStr = string.Format(GlobalConst.FARM_PUNISH_LOG, operName, cash);
                break;
            default:
            break;        
        }
    }
    public string getLog()
    {
        return logStr;
    }
}
