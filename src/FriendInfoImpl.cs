/*
 * Holds a friend record of eight properties and packs it to and from a tag-prefixed byte stream.
 * Each property pairs a backing field with a flag that its setter raises. Serialize gathers the
 * tags of flagged properties in FIELD_FRIENDINFO_ARR order, writes their count, then writes each
 * tag followed by its value; Deserialize reads the same layout and assigns through the setters.
 * Merge copies only flagged values onto another instance. The flags are the only shared state: a
 * property that was never set is left out of both the stream and the merge, even if its value is
 * the default.
 */
using System;

using U2D.Communication;

/// <summary>
/// FriendInfoImpl.
/// </summary>
public class FriendInfoImpl : FriendInfoInf
{
    #region Constructor
    public FriendInfoImpl()
    {
    }
    #endregion
    
    #region Field Tags
    /// <summary>
    /// Tag numbers written before each value on the wire; Deserialize dispatches on the same
    /// numbers, so writer and reader must agree on every one.
    /// </summary>
    public const int FIELD_LEVEL = 1;
    public const int FIELD_NAME  = 2;
    public const int FIELD_IID   = 3;
    public const int FIELD_ICON  = 4;
    public const int FIELD_COMBATGENERALS = 5;
    public const int FIELD_ISONLINE = 6;
    public const int FIELD_ISSTRANGER = 7;
    public const int FIELD_GID = 8;

    /// <summary>
    /// Lists all eight tags in the order Serialize checks them, and its length sizes the scratch
    /// array there, so a new field needs an entry here as well as a case in each switch.
    /// </summary>
    public static int[] FIELD_FRIENDINFO_ARR = new int[] 
    {
        FIELD_LEVEL,
        FIELD_NAME,
        FIELD_IID,
        FIELD_ICON,
        FIELD_COMBATGENERALS,
        FIELD_ISONLINE,
        FIELD_ISSTRANGER,
        FIELD_GID    
    };

    #endregion

    #region Property

    //field level
    private int _level;
    /// <summary>
    /// Raised by the setter even when the new value equals the old; no code in this class lowers
    /// it, so once set, level is sent on every later Serialize and copied on every Merge.
    /// </summary>
    private bool islevelChanged;

    /// <summary>
    /// Reports whether level has ever been assigned, not whether it differs from zero.
    /// </summary>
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

    //field name
    private String _name;
    private bool isnameChanged;

    public bool hasName()
    {
        return isnameChanged;
    }

    public String name
    {
        set
        {
            isnameChanged = true;
            this._name = value;
        }

        get
        {
            return this._name;
        }
    }

    //field iid
    private String _iid;
    private bool isiidChanged;

    public bool hasIid()
    {
        return isiidChanged;
    }

    public String iid
    {
        set
        {
            isiidChanged = true;
            this._iid = value;
        }

        get
        {
            return this._iid;
        }
    }

    //field icon
    private String _icon;
    private bool isiconChanged;

    public bool hasIcon()
    {
        return isiconChanged;
    }

    public String icon
    {
        set
        {
            isiconChanged = true;
            this._icon = value;
        }

        get
        {
            return this._icon;
        }
    }

    //field combatGenerals
    private FriendGeneralInf[] _combatGenerals;
    private bool iscombatGeneralsChanged;

    public bool hasCombatGenerals()
    {
        return iscombatGeneralsChanged;
    }

    /// <summary>
    /// Stores the caller's array reference as given; assigning null still raises the flag, so
    /// Serialize then encodes an explicit null rather than omitting the field.
    /// </summary>
    public FriendGeneralInf[] combatGenerals
    {
        set
        {
            iscombatGeneralsChanged = true;
            this._combatGenerals = value;
        }

        get
        {
            return this._combatGenerals;
        }
    }

    //field isOnline
    private bool _isOnline;
    private bool isisOnlineChanged;

    public bool hasIsOnline()
    {
        return isisOnlineChanged;
    }

    public bool isOnline
    {
        set
        {
            isisOnlineChanged = true;
            this._isOnline = value;
        }

        get
        {
            return this._isOnline;
        }
    }

    //field isStranger
    private bool _isStranger;
    private bool isisStrangerChanged;

    public bool hasIsStranger()
    {
        return isisStrangerChanged;
    }

    public bool isStranger
    {
        set
        {
            isisStrangerChanged = true;
            this._isStranger = value;
        }

        get
        {
            return this._isStranger;
        }
    }

    //field gid
    private String _gid;
    private bool isgidChanged;

    public bool hasGid()
    {
        return isgidChanged;
    }

    public String gid
    {
        set
        {
            isgidChanged = true;
            this._gid = value;
        }

        get
        {
            return this._gid;
        }
    }
    #endregion  //property

    #region Serialize/Deserialize
    /// <summary>
    /// Writes one count byte, then for each flagged property its tag byte and value. Example: with
    /// only level = 12 and gid set, the output is 2, tag 1, level as 16 bits, tag 8, the gid
    /// string. A null object and an object with nothing flagged both produce a single zero byte,
    /// which Deserialize reads as no fields.
    /// </summary>
    public static void Serialize(PackOutstream packStream, FriendInfoImpl packOb)
    {
        if (packOb == null) {
            packStream.WriteUint8(0);
            return;
        }
        
        int num = 0;
        // Sized to the full tag list, the most entries possible, so num++ cannot run past the end;
        // only the first num slots get filled.
        int[] sendFields = new int[FIELD_FRIENDINFO_ARR.Length];
        if (packOb.hasLevel())
        {
            sendFields[num++] = FIELD_LEVEL;
        }

        if (packOb.hasName())
        {
            sendFields[num++] = FIELD_NAME;
        }

        if (packOb.hasIid())
        {
            sendFields[num++] = FIELD_IID;
        }

        if (packOb.hasIcon())
        {
            sendFields[num++] = FIELD_ICON;
        }

        if (packOb.hasCombatGenerals())
        {
            sendFields[num++] = FIELD_COMBATGENERALS;
        }

        if (packOb.hasIsOnline())
        {
            sendFields[num++] = FIELD_ISONLINE;
        }

        if (packOb.hasIsStranger())
        {
            sendFields[num++] = FIELD_ISSTRANGER;
        }

        if (packOb.hasGid())
        {
            sendFields[num++] = FIELD_GID;
        }

        // Trims to the filled prefix so that its length is exactly the count written below.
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

        // The count fits in one unsigned byte because there are at most eight tags.
        packStream.WriteUint8(((uint)fieldsLength));

        for (int i = 0; i < fieldsLength; i++)
        {
            int curField = src[i];
            
            packStream.WriteUint8(((uint)curField));

            switch (curField)
            {
                case FIELD_LEVEL:
                {
                    // Level travels as 16 bits and must be read back with ReadInt16 to keep the
                    // stream in step.
                    packStream.WriteInt16(packOb.level);
                    break;
                }
                case FIELD_NAME:
                {
                    packStream.WriteString(packOb.name);
                    break;
                }
                case FIELD_IID:
                {
                    packStream.WriteString(packOb.iid);
                    break;
                }
                case FIELD_ICON:
                {
                    packStream.WriteString(packOb.icon);
                    break;
                }
                case FIELD_COMBATGENERALS:
                {
                    // Array encoding: null is written as two zero bytes, an empty array as length
                    // 0 then a 1 marker, and a non-empty array as its length followed by each
                    // element. The marker byte lets the reader tell null from empty, since both
                    // start with length 0.
                    FriendGeneralInf[] tmp = packOb.combatGenerals;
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
                        // Each element is written with the full FriendGeneralImpl tag list, not
                        // only the tags it has set.
                        FriendGeneralImpl.Serialize(packStream, tmp[j], FriendGeneralImpl.FIELD_FRIENDGENERAL_ARR);
                    }
                    break;
                }
                case FIELD_ISONLINE:
                {
                    packStream.WriteBool(packOb.isOnline);
                    break;
                }
                case FIELD_ISSTRANGER:
                {
                    packStream.WriteBool(packOb.isStranger);
                    break;
                }
                case FIELD_GID:
                {
                    packStream.WriteString(packOb.gid);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Reads the layout Serialize writes into recvObj and returns that same instance. Fields absent
    /// from the stream keep their current values, and a zero count returns recvObj untouched.
    /// </summary>
    public static FriendInfoInf Deserialize(PackInstream packStream, FriendInfoInf recvObj)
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
                case FIELD_LEVEL:
                {
                    recvObj.level = packStream.ReadInt16();
                    break;
                }
                case FIELD_NAME:
                {
                    recvObj.name = packStream.ReadString();
                    break;
                }
                case FIELD_IID:
                {
                    recvObj.iid = packStream.ReadString();
                    break;
                }
                case FIELD_ICON:
                {
                    recvObj.icon = packStream.ReadString();
                    break;
                }
                case FIELD_COMBATGENERALS:
                {
                    FriendGeneralInf[] tmp;
                    // Because of &&, the second byte is read only when the length is 0, which
                    // matches the writer. Example: bytes 0,0 give null, bytes 0,1 give an empty
                    // array, and 3 followed by three encodings gives three new elements.
                    int tmpLength = (int)packStream.ReadUint8();
                    if (tmpLength == 0 && packStream.ReadUint8() == 0)
                    {
                        tmp = null;
                    }
                    else
                    {
                        // Each element is a fresh FriendGeneralImpl filled from the stream, so the
                        // result shares no objects with earlier data.
                        tmp = new FriendGeneralImpl[tmpLength];
                        for (int j = 0; j < tmp.Length; j++)
                        {
                            tmp[j] = new FriendGeneralImpl();
                            FriendGeneralImpl.Deserialize(packStream, (FriendGeneralImpl)tmp[j]);
                        }
                    }

                    recvObj.combatGenerals = tmp;
                    break;
                }
                case FIELD_ISONLINE:
                {
                    recvObj.isOnline = packStream.ReadBool();
                    break;
                }
                case FIELD_ISSTRANGER:
                {
                    recvObj.isStranger = packStream.ReadBool();
                    break;
                }
                case FIELD_GID:
                {
                    recvObj.gid = packStream.ReadString();
                    break;
                }

            }
        }

        return recvObj;
    }

    /// <summary>
    /// Copies each flagged property of srcOb onto mergeOb through its setter and leaves unflagged
    /// ones alone. combatGenerals is copied as a reference, so afterwards both objects share one
    /// array. srcOb must be non-null.
    /// </summary>
    public static void Merge(FriendInfoImpl srcOb, FriendInfoInf mergeOb)
    {
        if (srcOb.hasLevel())
        {
            mergeOb.level = srcOb.level;
        }

        if (srcOb.hasName())
        {
            mergeOb.name = srcOb.name;
        }

        if (srcOb.hasIid())
        {
            mergeOb.iid = srcOb.iid;
        }

        if (srcOb.hasIcon())
        {
            mergeOb.icon = srcOb.icon;
        }

        if (srcOb.hasCombatGenerals())
        {
            mergeOb.combatGenerals = srcOb.combatGenerals;
        }

        if (srcOb.hasIsOnline())
        {
            mergeOb.isOnline = srcOb.isOnline;
        }

        if (srcOb.hasIsStranger())
        {
            mergeOb.isStranger = srcOb.isStranger;
        }

        if (srcOb.hasGid())
        {
            mergeOb.gid = srcOb.gid;
        }

    }
    #endregion    //serialize/deserialize
}
