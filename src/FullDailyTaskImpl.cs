/*
 * Holds a daily task record of ten properties, each with a flag raised by its setter, and converts
 * it to and from a tag-prefixed byte layout: a count byte, then a tag byte and a value per field.
 * Unlike the flag-driven writers, Serialize here sends exactly the tags the caller passes, whether
 * or not they were ever set, so an unset property goes out as its default value. Deserialize
 * assigns through the setters, and Merge copies only flagged properties onto another instance.
 */
using System;

using U2D.Communication;

/// <summary>
/// FullDailyTaskImpl.
/// </summary>
public class FullDailyTaskImpl : FullDailyTaskInf
{
    #region Constructor
    public FullDailyTaskImpl()
    {
    }
    #endregion
    
    #region Field Tags
    /// <summary>
    /// Tags 1 to 10 name each field on the wire; Serialize and Deserialize switch on these same
    /// values.
    /// </summary>
    public const int FIELD_TASKINDEX = 1;
    public const int FIELD_TASKSTAR  = 2;
    public const int FIELD_JUNLING   = 3;
    public const int FIELD_RECEIVETIME = 4;
    public const int FIELD_TASKBONUS = 5;
    public const int FIELD_MAXTIMES  = 6;
    public const int FIELD_CURTIMES  = 7;
    public const int FIELD_TASKDESC  = 8;
    public const int FIELD_ISEND     = 9;
    public const int FIELD_TASKNAME  = 10;

    /// <summary>
    /// Holds all ten tags; a caller can pass this array to Serialize to send every field.
    /// </summary>
    public static int[] FIELD_FULLDAILYTASK_ARR = new int[] 
    {
        FIELD_TASKINDEX,
        FIELD_TASKSTAR,
        FIELD_JUNLING,
        FIELD_RECEIVETIME,
        FIELD_TASKBONUS,
        FIELD_MAXTIMES,
        FIELD_CURTIMES,
        FIELD_TASKDESC,
        FIELD_ISEND,
        FIELD_TASKNAME    
    };

    #endregion

    #region Property

    //field taskIndex
    private int _taskIndex;
    /// <summary>
    /// Raised by the setter and never lowered in this class. It steers Merge only, since Serialize
    /// here does not consult the flags.
    /// </summary>
    private bool istaskIndexChanged;

    public bool hasTaskIndex()
    {
        return istaskIndexChanged;
    }

    public int taskIndex
    {
        set
        {
            istaskIndexChanged = true;
            this._taskIndex = value;
        }

        get
        {
            return this._taskIndex;
        }
    }

    //field taskStar
    private int _taskStar;
    private bool istaskStarChanged;

    public bool hasTaskStar()
    {
        return istaskStarChanged;
    }

    public int taskStar
    {
        set
        {
            istaskStarChanged = true;
            this._taskStar = value;
        }

        get
        {
            return this._taskStar;
        }
    }

    //field junLing
    private int _junLing;
    private bool isjunLingChanged;

    public bool hasJunLing()
    {
        return isjunLingChanged;
    }

    public int junLing
    {
        set
        {
            isjunLingChanged = true;
            this._junLing = value;
        }

        get
        {
            return this._junLing;
        }
    }

    //field receiveTime
    private long _receiveTime;
    private bool isreceiveTimeChanged;

    public bool hasReceiveTime()
    {
        return isreceiveTimeChanged;
    }

    public long receiveTime
    {
        set
        {
            isreceiveTimeChanged = true;
            this._receiveTime = value;
        }

        get
        {
            return this._receiveTime;
        }
    }

    //field taskBonus
    private String _taskBonus;
    private bool istaskBonusChanged;

    public bool hasTaskBonus()
    {
        return istaskBonusChanged;
    }

    public String taskBonus
    {
        set
        {
            istaskBonusChanged = true;
            this._taskBonus = value;
        }

        get
        {
            return this._taskBonus;
        }
    }

    //field maxTimes
    private int _maxTimes;
    private bool ismaxTimesChanged;

    public bool hasMaxTimes()
    {
        return ismaxTimesChanged;
    }

    public int maxTimes
    {
        set
        {
            ismaxTimesChanged = true;
            this._maxTimes = value;
        }

        get
        {
            return this._maxTimes;
        }
    }

    //field curTimes
    private int _curTimes;
    private bool iscurTimesChanged;

    public bool hasCurTimes()
    {
        return iscurTimesChanged;
    }

    public int curTimes
    {
        set
        {
            iscurTimesChanged = true;
            this._curTimes = value;
        }

        get
        {
            return this._curTimes;
        }
    }

    //field taskDesc
    private String _taskDesc;
    private bool istaskDescChanged;

    public bool hasTaskDesc()
    {
        return istaskDescChanged;
    }

    public String taskDesc
    {
        set
        {
            istaskDescChanged = true;
            this._taskDesc = value;
        }

        get
        {
            return this._taskDesc;
        }
    }

    //field isEnd
    private int _isEnd;
    /// <summary>
    /// isEnd is an int rather than a bool, and it travels as one signed byte.
    /// </summary>
    private bool isisEndChanged;

    public bool hasIsEnd()
    {
        return isisEndChanged;
    }

    public int isEnd
    {
        set
        {
            isisEndChanged = true;
            this._isEnd = value;
        }

        get
        {
            return this._isEnd;
        }
    }

    //field taskName
    private String _taskName;
    private bool istaskNameChanged;

    public bool hasTaskName()
    {
        return istaskNameChanged;
    }

    public String taskName
    {
        set
        {
            istaskNameChanged = true;
            this._taskName = value;
        }
        get
        {
            return this._taskName;
        }
    }

    #endregion  //property

    #region Serialize/Deserialize
    /// <summary>
    /// Writes the caller's field list in the caller's order. Example: fields {1, 4} with taskIndex
    /// 3 writes 2, tag 1, a single byte 3, tag 4, then an eight-byte receiveTime. A null packOb or
    /// an empty list writes a single zero byte. fields must be non-null, because fields.Length is
    /// read right after the packOb check.
    /// </summary>
    public static void Serialize(PackOutstream packStream, FullDailyTaskInf packOb, int[] fields)
    {
        if (packOb == null) {
            packStream.WriteUint8(0);
            return;
        }
        
        int fieldsLength = fields.Length;
        // Refers to the caller's array rather than a copy; it is only read here.
        int[] src = fields;
        if (fieldsLength < 1)
        {
            packStream.WriteUint8(0);
            return;
        }

        packStream.WriteUint8(((uint)fieldsLength));

        for (int i = 0; i < fieldsLength; i++)
        {
            int curField = src[i];
            
            // A tag that matches no case below is still written here with no value after it;
            // Deserialize likewise reads no value for a tag it does not know, so the two stay in
            // step.
            packStream.WriteUint8(((uint)curField));

            switch (curField)
            {
                case FIELD_TASKINDEX:
                {
                    // taskIndex, taskStar, junLing, maxTimes, curTimes and isEnd each travel as
                    // one signed byte, and receiveTime as eight bytes; the reader must use the
                    // same widths.
                    packStream.WriteInt8(packOb.taskIndex);
                    break;
                }
                case FIELD_TASKSTAR:
                {
                    packStream.WriteInt8(packOb.taskStar);
                    break;
                }
                case FIELD_JUNLING:
                {
                    packStream.WriteInt8(packOb.junLing);
                    break;
                }
                case FIELD_RECEIVETIME:
                {
                    packStream.WriteInt64(packOb.receiveTime);
                    break;
                }
                case FIELD_TASKBONUS:
                {
                    packStream.WriteString(packOb.taskBonus);
                    break;
                }
                case FIELD_MAXTIMES:
                {
                    packStream.WriteInt8(packOb.maxTimes);
                    break;
                }
                case FIELD_CURTIMES:
                {
                    packStream.WriteInt8(packOb.curTimes);
                    break;
                }
                case FIELD_TASKDESC:
                {
                    packStream.WriteString(packOb.taskDesc);
                    break;
                }
                case FIELD_ISEND:
                {
                    packStream.WriteInt8(packOb.isEnd);
                    break;
                }
                case FIELD_TASKNAME:
                {
                    packStream.WriteString(packOb.taskName);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Mirrors Serialize by reading a count, then for each tag a value of the matching width, and
    /// assigning it through recvObj's setters. Returns recvObj; a zero count leaves it unchanged.
    /// </summary>
    public static FullDailyTaskInf Deserialize(PackInstream packStream, FullDailyTaskInf recvObj)
    {
        int fieldsLength = (int)packStream.ReadUint8();
        if (fieldsLength <= 0)
        {
            return recvObj;
        }

        for (int i = 0; i < fieldsLength; i++)
        {
            int curField = (int)packStream.ReadUint8();

            switch (curField)
            {
                case FIELD_TASKINDEX:
                {
                    // Reading with a width different from the writer's would shift every later tag
                    // in the stream.
                    recvObj.taskIndex = packStream.ReadInt8();
                    break;
                }
                case FIELD_TASKSTAR:
                {
                    recvObj.taskStar = packStream.ReadInt8();
                    break;
                }
                case FIELD_JUNLING:
                {
                    recvObj.junLing = packStream.ReadInt8();
                    break;
                }
                case FIELD_RECEIVETIME:
                {
                    recvObj.receiveTime = packStream.ReadInt64();
                    break;
                }
                case FIELD_TASKBONUS:
                {
                    recvObj.taskBonus = packStream.ReadString();
                    break;
                }
                case FIELD_MAXTIMES:
                {
                    recvObj.maxTimes = packStream.ReadInt8();
                    break;
                }
                case FIELD_CURTIMES:
                {
                    recvObj.curTimes = packStream.ReadInt8();
                    break;
                }
                case FIELD_TASKDESC:
                {
                    recvObj.taskDesc = packStream.ReadString();
                    break;
                }
                case FIELD_ISEND:
                {
                    recvObj.isEnd = packStream.ReadInt8();
                    break;
                }
                case FIELD_TASKNAME:
                {
                    recvObj.taskName = packStream.ReadString();
                    break;
                }

            }
        }

        return recvObj;
    }

    /// <summary>
    /// Copies only flagged properties from srcOb onto mergeOb. Because the setters raise flags, a
    /// FullDailyTaskImpl target then reports those fields as set too.
    /// </summary>
    public static void Merge(FullDailyTaskImpl srcOb, FullDailyTaskInf mergeOb)
    {
        if (srcOb.hasTaskIndex())
        {
            mergeOb.taskIndex = srcOb.taskIndex;
        }

        if (srcOb.hasTaskStar())
        {
            mergeOb.taskStar = srcOb.taskStar;
        }

        if (srcOb.hasJunLing())
        {
            mergeOb.junLing = srcOb.junLing;
        }

        if (srcOb.hasReceiveTime())
        {
            mergeOb.receiveTime = srcOb.receiveTime;
        }

        if (srcOb.hasTaskBonus())
        {
            mergeOb.taskBonus = srcOb.taskBonus;
        }

        if (srcOb.hasMaxTimes())
        {
            mergeOb.maxTimes = srcOb.maxTimes;
        }

        if (srcOb.hasCurTimes())
        {
            mergeOb.curTimes = srcOb.curTimes;
        }

        if (srcOb.hasTaskDesc())
        {
            mergeOb.taskDesc = srcOb.taskDesc;
        }

        if (srcOb.hasIsEnd())
        {
            mergeOb.isEnd = srcOb.isEnd;
        }

        if (srcOb.hasTaskName())
        {
            mergeOb.taskName = srcOb.taskName;
        }

    }
    #endregion    //serialize/deserialize
}
