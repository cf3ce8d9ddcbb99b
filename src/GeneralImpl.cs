/*
 * Holds a general's record of thirteen properties, each with a flag its setter raises, and moves
 * it to and from a tag-prefixed byte stream. Serialize builds the tag list from the flags in
 * FIELD_GENERAL_ARR order, writes its count, then writes each tag with a fixed-width value. The
 * skill list uses a null/empty marker scheme, and each of its elements is handed to SkillImpl.
 * Deserialize reads the same layout into a given object, creating fresh SkillImpl elements, and
 * Merge copies only flagged properties onto another instance.
 */
using U2D.Communication;

/// <summary>
/// GeneralImpl.
/// </summary>
public class GeneralImpl : GeneralInf
{
    #region Constructor
    public GeneralImpl()
    {
    }
    #endregion
    
    #region Field Tags
    /// <summary>
    /// Wire tags 1 to 13; the reader's switch uses the same constants, so no value here can change
    /// without both sides agreeing.
    /// </summary>
    public const int FIELD_ID     = 1;
    public const int FIELD_INDEX  = 2;
    public const int FIELD_CLASSID = 3;
    public const int FIELD_MAXLIFE = 4;
    public const int FIELD_ATTACK  = 5;
    public const int FIELD_LEVEL   = 6;
    public const int FIELD_STAR    = 7;
    public const int FIELD_ISCOMBAT = 8;
    public const int FIELD_ISNEW    = 9;
    public const int FIELD_ISLOCK   = 10;
    public const int FIELD_SKILLLIST = 11;
    public const int FIELD_EXP       = 12;
    public const int FIELD_COMBATPOS = 13;

    /// <summary>
    /// Fixes the order in which Serialize checks the flags and bounds its scratch array; a new
    /// field needs an entry here, cases in both switches and a branch in Merge.
    /// </summary>
    public static int[] FIELD_GENERAL_ARR = new int[] 
    {
        FIELD_ID,
        FIELD_INDEX,
        FIELD_CLASSID,
        FIELD_MAXLIFE,
        FIELD_ATTACK,
        FIELD_LEVEL,
        FIELD_STAR,
        FIELD_ISCOMBAT,
        FIELD_ISNEW,
        FIELD_ISLOCK,
        FIELD_SKILLLIST,
        FIELD_EXP,
        FIELD_COMBATPOS    
    };

    #endregion

    #region Property

    //field id
    private int _id;
    /// <summary>
    /// Raised on every assignment, including one that stores the current value; nothing in this
    /// class lowers it, so once set, id is included in every later Serialize and Merge.
    /// </summary>
    private bool isidChanged;

    public bool hasId()
    {
        return isidChanged;
    }

    public int id
    {
        set
        {
            isidChanged = true;
            this._id = value;
        }

        get
        {
            return this._id;
        }
    }

    //field index
    private int _index;
    private bool isindexChanged;

    public bool hasIndex()
    {
        return isindexChanged;
    }

    public int index
    {
        set
        {
            isindexChanged = true;
            this._index = value;
        }

        get
        {
            return this._index;
        }
    }

    //field classId
    private int _classId;
    private bool isclassIdChanged;

    public bool hasClassId()
    {
        return isclassIdChanged;
    }

    public int classId
    {
        set
        {
            isclassIdChanged = true;
            this._classId = value;
        }

        get
        {
            return this._classId;
        }
    }

    //field maxLife
    private int _maxLife;
    private bool ismaxLifeChanged;

    public bool hasMaxLife()
    {
        return ismaxLifeChanged;
    }

    public int maxLife
    {
        set
        {
            ismaxLifeChanged = true;
            this._maxLife = value;
        }

        get
        {
            return this._maxLife;
        }
    }

    //field attack
    private int _attack;
    private bool isattackChanged;

    public bool hasAttack()
    {
        return isattackChanged;
    }

    public int attack
    {
        set
        {
            isattackChanged = true;
            this._attack = value;
        }

        get
        {
            return this._attack;
        }
    }

    //field level
    private int _level;
    private bool islevelChanged;

    public bool hasLevel()
    {
        return islevelChanged;
    }

    public int level
    {
        set
        {
            islevelChanged = true;
            this._level = value;
        }

        get
        {
            return this._level;
        }
    }

    //field star
    private int _star;
    private bool isstarChanged;

    public bool hasStar()
    {
        return isstarChanged;
    }

    public int star
    {
        set
        {
            isstarChanged = true;
            this._star = value;
        }

        get
        {
            return this._star;
        }
    }

    //field isCombat
    private bool _isCombat;
    private bool isisCombatChanged;

    public bool hasIsCombat()
    {
        return isisCombatChanged;
    }

    public bool isCombat
    {
        set
        {
            isisCombatChanged = true;
            this._isCombat = value;
        }

        get
        {
            return this._isCombat;
        }
    }

    //field isNew
    private bool _isNew;
    private bool isisNewChanged;

    public bool hasIsNew()
    {
        return isisNewChanged;
    }

    public bool isNew
    {
        set
        {
            isisNewChanged = true;
            this._isNew = value;
        }

        get
        {
            return this._isNew;
        }
    }

    //field isLock
    private bool _isLock;
    private bool isisLockChanged;

    public bool hasIsLock()
    {
        return isisLockChanged;
    }

    public bool isLock
    {
        set
        {
            isisLockChanged = true;
            this._isLock = value;
        }

        get
        {
            return this._isLock;
        }
    }

    //field skillList
    private SkillInf[] _skillList;
    /// <summary>
    /// Holds the array reference passed in; Serialize casts each element, so every non-null element
    /// must be a SkillImpl.
    /// </summary>
    private bool isskillListChanged;

    public bool hasSkillList()
    {
        return isskillListChanged;
    }

    public SkillInf[] skillList
    {
        set
        {
            isskillListChanged = true;
            this._skillList = value;
        }

        get
        {
            return this._skillList;
        }
    }

    //field exp
    private int _exp;
    private bool isexpChanged;

    public bool hasExp()
    {
        return isexpChanged;
    }

    public int exp
    {
        set
        {
            isexpChanged = true;
            this._exp = value;
        }

        get
        {
            return this._exp;
        }
    }

    //field combatPos
    private int _combatPos;
    private bool iscombatPosChanged;

    public bool hasCombatPos()
    {
        return iscombatPosChanged;
    }

    public int combatPos
    {
        set
        {
            iscombatPosChanged = true;
            this._combatPos = value;
        }

        get
        {
            return this._combatPos;
        }
    }
    #endregion  //property

    #region Serialize/Deserialize
    /// <summary>
    /// Example: after setting only id = 500 and isLock = true, Serialize writes 2, tag 1, id as
    /// four bytes, tag 10, then one bool. A null packOb and a general with no flags set both yield
    /// one zero byte; the reader cannot tell them apart and leaves its target as it was.
    /// </summary>
    public static void Serialize(PackOutstream packStream, GeneralImpl packOb)
    {
        if (packOb == null) {
            packStream.WriteUint8(0);
            return;
        }
        
        int num = 0;
        // Thirteen slots, one per tag, is the most that can be flagged, so num stays in range.
        int[] sendFields = new int[FIELD_GENERAL_ARR.Length];
        if (packOb.hasId())
        {
            sendFields[num++] = FIELD_ID;
        }

        if (packOb.hasIndex())
        {
            sendFields[num++] = FIELD_INDEX;
        }

        if (packOb.hasClassId())
        {
            sendFields[num++] = FIELD_CLASSID;
        }

        if (packOb.hasMaxLife())
        {
            sendFields[num++] = FIELD_MAXLIFE;
        }

        if (packOb.hasAttack())
        {
            sendFields[num++] = FIELD_ATTACK;
        }

        if (packOb.hasLevel())
        {
            sendFields[num++] = FIELD_LEVEL;
        }

        if (packOb.hasStar())
        {
            sendFields[num++] = FIELD_STAR;
        }

        if (packOb.hasIsCombat())
        {
            sendFields[num++] = FIELD_ISCOMBAT;
        }

        if (packOb.hasIsNew())
        {
            sendFields[num++] = FIELD_ISNEW;
        }

        if (packOb.hasIsLock())
        {
            sendFields[num++] = FIELD_ISLOCK;
        }

        if (packOb.hasSkillList())
        {
            sendFields[num++] = FIELD_SKILLLIST;
        }

        if (packOb.hasExp())
        {
            sendFields[num++] = FIELD_EXP;
        }

        if (packOb.hasCombatPos())
        {
            sendFields[num++] = FIELD_COMBATPOS;
        }

        // Copies out the filled prefix so that fieldsLength matches the tags actually written.
        int[] src = new int[num];
        for (int i = 0; i < num; i++)
        {
            src[i] = sendFields[i];
        }

        int fieldsLength = src.Length;

        if (fieldsLength < 1)
        {
            packStream.WriteUint8(0);
            return;
        }

        // At most thirteen, so the count fits in its single byte.
        packStream.WriteUint8(((uint)fieldsLength));

        for (int i = 0; i < fieldsLength; i++)
        {
            int curField = src[i];
            
            packStream.WriteUint8(((uint)curField));

            switch (curField)
            {
                case FIELD_ID:
                {
                    // Widths per tag: id, maxLife, attack and exp are 32-bit; classId and level
                    // are 16-bit; index, star and combatPos are 8-bit; the three flags are bools.
                    // Deserialize must read each with the matching width.
                    packStream.WriteInt32(packOb.id);
                    break;
                }
                case FIELD_INDEX:
                {
                    packStream.WriteInt8(packOb.index);
                    break;
                }
                case FIELD_CLASSID:
                {
                    packStream.WriteInt16(packOb.classId);
                    break;
                }
                case FIELD_MAXLIFE:
                {
                    packStream.WriteInt32(packOb.maxLife);
                    break;
                }
                case FIELD_ATTACK:
                {
                    packStream.WriteInt32(packOb.attack);
                    break;
                }
                case FIELD_LEVEL:
                {
                    packStream.WriteInt16(packOb.level);
                    break;
                }
                case FIELD_STAR:
                {
                    packStream.WriteInt8(packOb.star);
                    break;
                }
                case FIELD_ISCOMBAT:
                {
                    packStream.WriteBool(packOb.isCombat);
                    break;
                }
                case FIELD_ISNEW:
                {
                    packStream.WriteBool(packOb.isNew);
                    break;
                }
                case FIELD_ISLOCK:
                {
                    packStream.WriteBool(packOb.isLock);
                    break;
                }
                case FIELD_SKILLLIST:
                {
                    // null becomes 0,0, an empty array becomes 0,1, and otherwise the length byte
                    // is followed by each skill. Example: three skills write 3 and then three
                    // SkillImpl encodings with no separator, so the reader depends on each
                    // encoding ending where the next begins.
                    SkillInf[] tmp = packOb.skillList;
                    if (tmp == null)
                    {
                        packStream.WriteUint8(0);
                        packStream.WriteUint8(0);
                        break;
                    }

                    packStream.WriteUint8(((uint)tmp.Length));
                    if (tmp.Length == 0)
                    {
                        packStream.WriteUint8(1);
                        break;
                    }

                    for (int j = 0; j < tmp.Length; j++)
                    {
                        // An element that is some other SkillInf implementation makes this cast
                        // throw InvalidCastException; a null element passes the cast and is handed
                        // to SkillImpl.Serialize as null.
                        SkillImpl.Serialize(packStream, ((SkillImpl)tmp[j]));
                    }
                    break;
                }
                case FIELD_EXP:
                {
                    packStream.WriteInt32(packOb.exp);
                    break;
                }
                case FIELD_COMBATPOS:
                {
                    packStream.WriteInt8(packOb.combatPos);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Fills recvObj from the stream in tag order and returns it. Tags absent from the stream leave
    /// recvObj's values as they were, a count of zero returns it unchanged, and a repeated tag
    /// overwrites the earlier value.
    /// </summary>
    public static GeneralInf Deserialize(PackInstream packStream, GeneralInf recvObj)
    {
        int fieldsLength = (int)packStream.ReadUint8();
        if (fieldsLength <= 0)
        {
            return recvObj;
        }

        for (int i = 0; i < fieldsLength; i++)
        {
            // Each tag byte selects the case whose read width matches what Serialize wrote for
            // that tag; a tag with no case reads no value.
            int curField = (int)packStream.ReadUint8();

            switch (curField)
            {
                case FIELD_ID:
                {
                    recvObj.id = packStream.ReadInt32();
                    break;
                }
                case FIELD_INDEX:
                {
                    recvObj.index = packStream.ReadInt8();
                    break;
                }
                case FIELD_CLASSID:
                {
                    recvObj.classId = packStream.ReadInt16();
                    break;
                }
                case FIELD_MAXLIFE:
                {
                    recvObj.maxLife = packStream.ReadInt32();
                    break;
                }
                case FIELD_ATTACK:
                {
                    recvObj.attack = packStream.ReadInt32();
                    break;
                }
                case FIELD_LEVEL:
                {
                    recvObj.level = packStream.ReadInt16();
                    break;
                }
                case FIELD_STAR:
                {
                    recvObj.star = packStream.ReadInt8();
                    break;
                }
                case FIELD_ISCOMBAT:
                {
                    recvObj.isCombat = packStream.ReadBool();
                    break;
                }
                case FIELD_ISNEW:
                {
                    recvObj.isNew = packStream.ReadBool();
                    break;
                }
                case FIELD_ISLOCK:
                {
                    recvObj.isLock = packStream.ReadBool();
                    break;
                }
                case FIELD_SKILLLIST:
                {
                    SkillInf[] tmp;
                    int tmpLength = (int)packStream.ReadUint8();
                    // Because of &&, the marker byte is read only when the length is 0, matching
                    // the writer, which emits a marker only in that case. Marker 0 restores null,
                    // and any other marker gives an empty array.
                    if (tmpLength == 0 && packStream.ReadUint8() == 0)
                    {
                        tmp = null;
                    }
                    else
                    {
                        // Elements are new SkillImpl instances, so the cast two lines below always
                        // succeeds and the array shares nothing with the previous skillList.
                        tmp = new SkillImpl[tmpLength];
                        for (int j = 0; j < tmp.Length; j++)
                        {
                            tmp[j] = new SkillImpl();
                            SkillImpl.Deserialize(packStream, (SkillImpl)tmp[j]);
                        }
                    }

                    recvObj.skillList = tmp;
                    break;
                }
                case FIELD_EXP:
                {
                    recvObj.exp = packStream.ReadInt32();
                    break;
                }
                case FIELD_COMBATPOS:
                {
                    recvObj.combatPos = packStream.ReadInt8();
                    break;
                }

            }
        }

        return recvObj;
    }

    /// <summary>
    /// Applies srcOb's flagged properties to mergeOb through its setters and skips the rest.
    /// skillList is copied as a reference, so later changes to that array show in both objects.
    /// Neither argument may be null.
    /// </summary>
    public static void Merge(GeneralImpl srcOb, GeneralInf mergeOb)
    {
        if (srcOb.hasId())
        {
            mergeOb.id = srcOb.id;
        }

        if (srcOb.hasIndex())
        {
            mergeOb.index = srcOb.index;
        }

        if (srcOb.hasClassId())
        {
            mergeOb.classId = srcOb.classId;
        }

        if (srcOb.hasMaxLife())
        {
            mergeOb.maxLife = srcOb.maxLife;
        }

        if (srcOb.hasAttack())
        {
            mergeOb.attack = srcOb.attack;
        }

        if (srcOb.hasLevel())
        {
            mergeOb.level = srcOb.level;
        }

        if (srcOb.hasStar())
        {
            mergeOb.star = srcOb.star;
        }

        if (srcOb.hasIsCombat())
        {
            mergeOb.isCombat = srcOb.isCombat;
        }

        if (srcOb.hasIsNew())
        {
            mergeOb.isNew = srcOb.isNew;
        }

        if (srcOb.hasIsLock())
        {
            mergeOb.isLock = srcOb.isLock;
        }

        if (srcOb.hasSkillList())
        {
            mergeOb.skillList = srcOb.skillList;
        }

        if (srcOb.hasExp())
        {
            mergeOb.exp = srcOb.exp;
        }

        if (srcOb.hasCombatPos())
        {
            mergeOb.combatPos = srcOb.combatPos;
        }

    }
    #endregion    //serialize/deserialize
}
