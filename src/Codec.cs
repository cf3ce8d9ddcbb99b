/*
 * Maps numeric message ids to serializer objects, and defines LotteryInfoImpl, a two-field record
 * that is written and read in a tagged field format. Startup hands MessageSerializeMgr one new
 * instance per id. LotteryInfoImpl's property setters raise a per-field changed flag. Serialize
 * writes a count byte, then a tag byte and a value for each requested field. Deserialize reads the
 * same layout back through the setters, so on a LotteryInfoImpl target the flags record which
 * fields arrived. Merge then copies only the flagged fields onto another object.
 */
using U2D.Communication;

public class LoadMessageSerializer 
{
    public LoadMessageSerializer()
    {
    }

    /// <summary>
    /// Makes one Register call per message id, each with a newly built instance. In this table
    /// every CMD_ type has an odd id and every MSG_ type has an even id. The calls are not in
    /// numeric order, so search the whole list for an id before adding a new entry.
    /// </summary>
    public static void Startup()
    {
        MessageSerializeMgr.Register(10030, new MSG_START_NEW_ROUND());

        MessageSerializeMgr.Register(10025, new CMD_START_COMBAT());

        MessageSerializeMgr.Register(10101, new CMD_START_NEW_ROUND());

        MessageSerializeMgr.Register(10103, new CMD_SWITCH_RUNE());

        MessageSerializeMgr.Register(10105, new CMD_USE_SKILL());

        MessageSerializeMgr.Register(10107, new CMD_END_GAME());

        MessageSerializeMgr.Register(10109, new CMD_STRENGTH_GENERAL());

        MessageSerializeMgr.Register(10111, new CMD_EVOLUTION_GENERAL());

        MessageSerializeMgr.Register(10113, new CMD_SELL_GENERALS());

        MessageSerializeMgr.Register(10115, new CMD_SET_GENERAL_FLAG());

        MessageSerializeMgr.Register(10117, new CMD_FIND_FRIEND());

        MessageSerializeMgr.Register(10119, new CMD_ADD_FRIEND());

        MessageSerializeMgr.Register(10121, new CMD_REPLY_ADD_FRIEND());

        MessageSerializeMgr.Register(10123, new CMD_REMOVE_FRIEND());

        MessageSerializeMgr.Register(10127, new CMD_REFRESH_ALL_FRIEND());

        MessageSerializeMgr.Register(10129, new CMD_FRIEND_MESSAGE());

        MessageSerializeMgr.Register(10131, new CMD_TEST_UPDATE_LIFE());

        MessageSerializeMgr.Register(10133, new CMD_TEST_CHANGE_RUNE());

        MessageSerializeMgr.Register(10135, new CMD_TEST_UPDATE_POLAR());

        MessageSerializeMgr.Register(10125, new CMD_SET_MAIN_GENERAL());

        MessageSerializeMgr.Register(10137, new CMD_SELECT_FRIEND_GENERAL());

        MessageSerializeMgr.Register(10139, new CMD_GET_FRIEND_LIST());

        MessageSerializeMgr.Register(10141, new CMD_DELETE_MESSAGE());

        MessageSerializeMgr.Register(10143, new CMD_GET_ENEMY_LIST());

        MessageSerializeMgr.Register(10145, new CMD_REFRESH_ENEMY_LIST());

        MessageSerializeMgr.Register(10147, new CMD_ADD_CHALLENGE_POINT());

        MessageSerializeMgr.Register(10149, new CMD_RECRUIT_GENERAL());

        MessageSerializeMgr.Register(10151, new CMD_OPEN_TREASURE_BOX());

        MessageSerializeMgr.Register(10153, new CMD_ENTER_SHADOW_COMBAT());

        MessageSerializeMgr.Register(10167, new CMD_COMPOSE_MIBAO());

        MessageSerializeMgr.Register(10173, new CMD_GET_MIBAO());

        MessageSerializeMgr.Register(10159, new CMD_ADD_MIBAO_DEFENSE());

        MessageSerializeMgr.Register(10161, new CMD_GET_ROB_LIST());

        MessageSerializeMgr.Register(10155, new CMD_INVITE_JOIN_PK());

        MessageSerializeMgr.Register(10169, new CMD_GET_REVENGE_MIBAO());

        MessageSerializeMgr.Register(10171, new CMD_SUB_MIBAO_DEFENSE());

        MessageSerializeMgr.Register(10175, new CMD_ADD_CAMPAIGN_POINT());

        MessageSerializeMgr.Register(10177, new CMD_REFRESH_DAILY_TASK());

        MessageSerializeMgr.Register(10179, new CMD_OPEN_DAILY_DLG());

        MessageSerializeMgr.Register(10181, new CMD_CHECK_COMBAT_RESULT());

        MessageSerializeMgr.Register(10183, new CMD_ADD_CON_POINT());

        MessageSerializeMgr.Register(10185, new CMD_SELL_ITEM());

        MessageSerializeMgr.Register(10187, new CMD_LOG_TO_SERVER());

        MessageSerializeMgr.Register(10189, new CMD_ADD_MATERIAL_CAPACITY());

        MessageSerializeMgr.Register(10191, new CMD_AUTO_FIGHT());

        MessageSerializeMgr.Register(10193, new CMD_ADD_AUTO_FIGHT_COUNT());

        MessageSerializeMgr.Register(10195, new CMD_REMOVE_COMBAT());

        MessageSerializeMgr.Register(10197, new CMD_RECORD_CLIENT_ERROR());

        MessageSerializeMgr.Register(10199, new CMD_QUICK_END_DAILY_TASK());

        MessageSerializeMgr.Register(10201, new CMD_QUAN_GENERAL());

        MessageSerializeMgr.Register(10225, new CMD_VIEW_FARM());

        MessageSerializeMgr.Register(10205, new CMD_LEAVE_FARM());

        MessageSerializeMgr.Register(10207, new CMD_PLANT_CROP());

        MessageSerializeMgr.Register(10209, new CMD_GET_FRUIT());

        MessageSerializeMgr.Register(10211, new CMD_ADD_GROUND());

        MessageSerializeMgr.Register(10213, new CMD_WATER_GROUND());

        MessageSerializeMgr.Register(10215, new CMD_GET_FRIEND_FARM_INFO());

        MessageSerializeMgr.Register(10217, new CMD_GET_ALL_FRUIT());

        MessageSerializeMgr.Register(10219, new CMD_BUY_SENTRY());

        MessageSerializeMgr.Register(10221, new CMD_USE_FERTILIZER());

        MessageSerializeMgr.Register(10223, new CMD_BUY_ITEM());

        MessageSerializeMgr.Register(10203, new CMD_GET_YZZ_REVENGE_LIST());

        MessageSerializeMgr.Register(10227, new CMD_ADD_JUNLING());

        MessageSerializeMgr.Register(10229, new CMD_GET_FIGHTSCORE_ENEMY());

        MessageSerializeMgr.Register(10231, new CMD_REFRESH_FIGHTSCORE_ENEMY());

        MessageSerializeMgr.Register(10233, new CMD_GET_ZHANGONG_RANK());

        MessageSerializeMgr.Register(10235, new CMD_REMOVE_REVENGE());

        MessageSerializeMgr.Register(10237, new CMD_UPDATE_GUIDE_INFO());

        MessageSerializeMgr.Register(10239, new CMD_APPLY_CHARGE());

        MessageSerializeMgr.Register(10241, new CMD_CHARGE_RET());

        MessageSerializeMgr.Register(10243, new CMD_GET_DJWS_RANK());

        MessageSerializeMgr.Register(10245, new CMD_REFRESH_LOTTERY());

        MessageSerializeMgr.Register(10247, new CMD_DO_LOTTERY());

        MessageSerializeMgr.Register(10249, new CMD_SHIELD_LOTTERY());

        MessageSerializeMgr.Register(10251, new CMD_GET_LOTTERY_LIST());

        MessageSerializeMgr.Register(10253, new CMD_SELL_BOOK());

        MessageSerializeMgr.Register(10255, new CMD_DO_BENEFIT_TASK());

        MessageSerializeMgr.Register(10257, new CMD_REPLACE_NAME());

        MessageSerializeMgr.Register(10259, new CMD_ADD_CASH());

        MessageSerializeMgr.Register(10261, new CMD_SEND_PLAYER_MAC());

        // The CMD_CLIENT_ types use their own odd range, from 20001 to 20011, apart from the 10xxx
        // ids above.
        MessageSerializeMgr.Register(20001, new CMD_CLIENT_START_COMBAT());

        MessageSerializeMgr.Register(20003, new CMD_CLIENT_STRENGTH_GENERAL());

        MessageSerializeMgr.Register(20005, new CMD_CLIENT_EVOLUTION_GENERAL());

        MessageSerializeMgr.Register(20007, new CMD_CLIENT_SELL_GENERAL());

        MessageSerializeMgr.Register(20009, new CMD_CLIENT_ADD_GENERAL());

        MessageSerializeMgr.Register(20011, new CMD_CLIENT_REFRESH_YZZ());

        // From here on every id is even and belongs to an MSG_ type. MSG_START_NEW_ROUND at 10030
        // is the one MSG_ entry placed earlier.
        MessageSerializeMgr.Register(10118, new MSG_END_GAME());

        MessageSerializeMgr.Register(10156, new MSG_COMBAT_INFO());

        MessageSerializeMgr.Register(10158, new MSG_COMBAT_SWITCH_RUNE());

        MessageSerializeMgr.Register(10160, new MSG_COMBAT_USE_SKILL());

        MessageSerializeMgr.Register(10162, new MSG_SEND_PLAYER_INFO());

        MessageSerializeMgr.Register(10164, new MSG_SELL_GENERALS());

        MessageSerializeMgr.Register(10166, new MSG_UPDATE_PLAYER_INFO());

        MessageSerializeMgr.Register(10168, new MSG_UPDATE_GENERAL_INFO());

        MessageSerializeMgr.Register(10170, new MSG_UPDATE_SKILL_INFO());

        MessageSerializeMgr.Register(10172, new MSG_UPDATE_ITEM_INFO());

        MessageSerializeMgr.Register(10174, new MSG_UPDATE_PASSIVESKILL_INFO());

        MessageSerializeMgr.Register(10176, new MSG_ALL_GENERAL_LIST());

        MessageSerializeMgr.Register(10178, new MSG_START_COMBAT());

        MessageSerializeMgr.Register(10180, new MSG_REMOVE_GENERAL());

        MessageSerializeMgr.Register(10182, new MSG_SEND_PROMT());

        MessageSerializeMgr.Register(10184, new MSG_ALL_FRIEND_LIST());

        MessageSerializeMgr.Register(10186, new MSG_UPDATE_FRIEND_LIST());

        MessageSerializeMgr.Register(10188, new MSG_REPLY_ADD_FRIEND());

        MessageSerializeMgr.Register(10190, new MSG_REMOVE_FRIEND());

        MessageSerializeMgr.Register(10192, new MSG_ADD_FRIEND());

        MessageSerializeMgr.Register(10194, new MSG_FIND_FRIEND());

        MessageSerializeMgr.Register(10196, new MSG_START_PLAY_VIDEO());

        MessageSerializeMgr.Register(10202, new MSG_FRIEND_MESSAGE());

        MessageSerializeMgr.Register(10198, new MSG_VIDEO_SWITCH_RUNE());

        MessageSerializeMgr.Register(10200, new MSG_VIDEO_USE_SKILL());

        MessageSerializeMgr.Register(10210, new MSG_SELECT_FRIEND_GENERAL());

        MessageSerializeMgr.Register(10206, new MSG_ITEM_LIST());

        MessageSerializeMgr.Register(10208, new MSG_REMOVE_ITEM_LIST());

        MessageSerializeMgr.Register(10214, new MSG_SHADOW_ENEMY());

        MessageSerializeMgr.Register(10222, new MSG_SHADOW_COMBAT_INFO());

        MessageSerializeMgr.Register(10216, new MSG_UPDATE_DAILY_INFO());

        MessageSerializeMgr.Register(10218, new MSG_CLEAR_DAILY_INFO());

        MessageSerializeMgr.Register(10220, new MSG_RECRUIT_GENERAL());

        MessageSerializeMgr.Register(10236, new MSG_UPDATE_MIBAO_INFO());

        MessageSerializeMgr.Register(10240, new MSG_GET_ROB_LIST());

        MessageSerializeMgr.Register(10242, new MSG_UPDATE_REVENGES_INFO());

        MessageSerializeMgr.Register(10224, new MSG_INVITE_JOIN_PK());

        MessageSerializeMgr.Register(10232, new MSG_SEND_ALL_MIBAO_INFO());

        MessageSerializeMgr.Register(10234, new MSG_SUB_MIBAO_DEFENSE());

        MessageSerializeMgr.Register(10226, new MSG_FORCE_END_PK());

        MessageSerializeMgr.Register(10238, new MSG_GET_MIBAO_BONUS());

        MessageSerializeMgr.Register(10228, new MSG_DAILY_TASK_REFRESH_ALL());

        MessageSerializeMgr.Register(10230, new MSG_DAILY_TASK_REFRESH());

        MessageSerializeMgr.Register(10244, new MSG_DAILY_TASK_REFRESH_OTHER());

        MessageSerializeMgr.Register(10246, new MSG_DAILY_TASK_CLEAR_ALL_TASK());

        MessageSerializeMgr.Register(10248, new MSG_DAILY_TASK_OPEN_DLG());

        MessageSerializeMgr.Register(10252, new MSG_SEND_MIBAO_MESSAGE());

        MessageSerializeMgr.Register(10254, new MSG_SEND_MATERIAL_LIST());

        MessageSerializeMgr.Register(10256, new MSG_AUTO_FIGHT_BONUS());

        MessageSerializeMgr.Register(10258, new MSG_STRENGTH_GENERAL());

        MessageSerializeMgr.Register(10260, new MSG_QUAN_RESULT());

        MessageSerializeMgr.Register(10278, new MSG_SEND_FARM_INFO());

        MessageSerializeMgr.Register(10280, new MSG_UPDATE_FARM_INFO());

        MessageSerializeMgr.Register(10266, new MSG_UPDATE_GROUND_INFO());

        MessageSerializeMgr.Register(10268, new MSG_UPDATE_SENTRY_INFO());

        MessageSerializeMgr.Register(10270, new MSG_UPDATE_FARM_OPERLOG());

        MessageSerializeMgr.Register(10272, new MSG_OPEN_FARM_DLG());

        MessageSerializeMgr.Register(10274, new MSG_GET_FRIEND_FARM_INFO());

        MessageSerializeMgr.Register(10276, new MSG_ADD_CASH_BY_FRUIT());

        MessageSerializeMgr.Register(10262, new MSG_SYSTEM_TIPS());

        MessageSerializeMgr.Register(10264, new MSG_YZZ_REVENGE_LIST());

        MessageSerializeMgr.Register(10282, new MSG_SEND_FIGHTSCORE_ENEMY_INFO());

        MessageSerializeMgr.Register(10284, new MSG_UPDATE_FIGHTSCORE_ENEMY_INFO());

        MessageSerializeMgr.Register(10286, new MSG_REFRESH_FIGHTSCORE_FRIEND_LIST());

        MessageSerializeMgr.Register(10288, new MSG_ZHANGONG_RANK());

        MessageSerializeMgr.Register(10290, new MSG_REMOVE_REVENGE());

        MessageSerializeMgr.Register(10292, new MSG_UPDATE_REVENGE());

        MessageSerializeMgr.Register(10294, new MSG_BUY_ITEM());

        MessageSerializeMgr.Register(10296, new MSG_GUIDE_INFO());

        MessageSerializeMgr.Register(10298, new MSG_SAVE_GUIDE_RESULT());

        MessageSerializeMgr.Register(10300, new MSG_CLOSE_WAITSERVERDATADLG());

        MessageSerializeMgr.Register(10302, new MSG_CHARGE_INFO());

        MessageSerializeMgr.Register(10304, new MSG_DJWS_RANK());

        MessageSerializeMgr.Register(10306, new MSG_REFRESH_LOTTERY());

        MessageSerializeMgr.Register(10308, new MSG_DO_LOTTERY());

        MessageSerializeMgr.Register(10310, new MSG_SHIELD_LOTTERY());

        MessageSerializeMgr.Register(10312, new MSG_GET_LOTTERY_LIST());

        MessageSerializeMgr.Register(10314, new MSG_SEND_ALL_BOOK_LIST());

        MessageSerializeMgr.Register(10316, new MSG_ADD_BOOK());

        MessageSerializeMgr.Register(10318, new MSG_REMVOE_BOOK());

        MessageSerializeMgr.Register(10320, new MSG_BENEFIF());

        MessageSerializeMgr.Register(10322, new MSG_BENEFIT_LIST());

        MessageSerializeMgr.Register(10324, new MSG_REPLACE_NAME());

        MessageSerializeMgr.Register(10326, new MSG_CHARGE_RET());

        MessageSerializeMgr.Register(10328, new MSG_REWARD_INFO());

        MessageSerializeMgr.Register(10330, new MSG_GENERALSTRENGTH_FAIL());

        MessageSerializeMgr.Register(10332, new MSG_STARTCOMBAT_FAIL());

        MessageSerializeMgr.Register(10334, new MSG_AUTOFIGHT_FAIL());

        MessageSerializeMgr.Register(10336, new MSG_SHADOWCOMBAT_FAIL());

        MessageSerializeMgr.Register(10338, new MSG_LOTTERY_FAIL());

        MessageSerializeMgr.Register(10340, new MSG_LOGIN_NOTIFY_TIP());

        MessageSerializeMgr.Register(10342, new MSG_GET_PLAYER_MAC());

        MessageSerializeMgr.Register(10344, new MSG_BROADCAST());
    }
}

/// <summary>
/// Keeps both lottery fields together with a flag for each field that shows whether its setter has
/// run. Serialize, Deserialize and Merge are static, so they act on whatever LotteryInfoInf objects
/// are passed to them.
/// </summary>
public class LotteryInfoImpl : LotteryInfoInf
{
	public LotteryInfoImpl()
	{
	}

    /// <summary>
    /// Passing this array as the fields argument to Serialize writes every field. With classId 5
    /// and canSelect true, the output is count 2, then tag 1 with 5, then tag 2 with true.
    /// </summary>
    public static int[] FIELD_LOTTERYINFO_ARR = { 
        FIELD_CLASSID, 
		FIELD_CANSELECT, 
    };

    /// <summary>
    /// These constants are the tag bytes on the wire. A reader and its writer must use the same
    /// number for the same field.
    /// </summary>
    public const int FIELD_CLASSID = 1;
    private int _classId;
    /// <summary>
    /// Starts false and is set to true by the classId setter. Nothing in this class ever clears it.
    /// </summary>
    private bool isclassIdChanged = false;
    public bool hasClassId() { return isclassIdChanged; }
    public int classId
    {
        get{ return _classId; }
        set
        {
            // The flag is raised on every assignment, including one that stores the same value or
            // the default 0. So hasClassId reports that the setter ran, not that the value
            // differs.
            isclassIdChanged = true;
            _classId = value;
        }
    }
    public const int FIELD_CANSELECT = 2;
    private bool _canSelect;
    /// <summary>
    /// Works like isclassIdChanged: only the canSelect setter raises it, and nothing here lowers
    /// it.
    /// </summary>
    private bool iscanSelectChanged = false;
    public bool hasCanSelect() { return iscanSelectChanged; }
    public bool canSelect
    {
        get{ return _canSelect; }
        set
        {
            // Raised even when false is assigned. Without it, Merge could not tell an explicit
            // false from a field that was never set.
            iscanSelectChanged = true;
            _canSelect = value;
        }
    }

    /// <summary>
    /// Writes only the fields named in fields, in that order. For each one it writes the tag byte
    /// and then the value taken from packOb. fields must not be null, because its Length is read
    /// with no check. A tag listed twice is written twice.
    /// </summary>
    public static void Serialize(PackOutstream packStream, LotteryInfoInf packOb, int[] fields)
    {
        // A null object is encoded as a lone 0 count byte. Deserialize reads that as no fields and
        // returns its target unchanged.
        if (packOb == null)
        {
            packStream.WriteUint8(0);
            return;
        }

        int len = fields.Length;
        // An empty field list writes a 0 count, the same as the null case above.
        if (len < 1)
        {
            packStream.WriteUint8(0);
            return;
        }
        // The count covers every entry in fields, including tags the switch does not know.
        packStream.WriteUint8((uint)len);
        for (int idx = 0; idx < len; idx++)
        {
            int field = fields[idx];
            // The tag goes in front of each value so the reader can match the field without
            // relying on position. For example, fields {2} gives count 1, tag 2, then the bool.
            packStream.WriteUint8((uint)field);
            switch (field)
            {
                case FIELD_CLASSID: //class_id
                    // classId goes out through WriteInt16 and comes back through ReadInt16. Keep
                    // these two calls matched whenever the field type changes.
                    packStream.WriteInt16(packOb.classId);
                    break;
				
		case FIELD_CANSELECT: //can_select
                    packStream.WriteBool(packOb.canSelect);
                    break;
				

            // An unknown tag still has its tag byte and count slot written, but no value.
            // Deserialize likewise reads no value for an unknown tag, so the next tag stays
            // aligned.
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Fills recvObj in place and returns the same reference. Fields that are absent from the
    /// stream keep their current values. When recvObj is a LotteryInfoImpl, every field that is
    /// read also raises its changed flag. For example, count 1, tag 2, false sets only canSelect,
    /// and hasClassId stays as it was.
    /// </summary>
    public static LotteryInfoInf Deserialize(PackInstream packStream, LotteryInfoInf recvObj)
    {
        int num = (int)packStream.ReadUint8();
        // The value comes from an unsigned byte, so this branch is taken only for 0. That is the
        // encoding Serialize uses for a null object or an empty field list.
        if (num <= 0)
        {
            return recvObj;
        }

        for (int i = 0; i < num; i++)
        {
            // Fields may arrive in any order. If a tag repeats, the later value overwrites the
            // earlier one.
            int field = (int)packStream.ReadUint8();
            switch (field)
            {
                case FIELD_CLASSID: //class_id
                    // Assigns through the interface property. On a LotteryInfoImpl this is the
                    // setter that raises isclassIdChanged.
                    recvObj.classId = packStream.ReadInt16();
                    break;
				
		case FIELD_CANSELECT: //can_select
                    recvObj.canSelect = packStream.ReadBool();
                    break;
				

            // Consumes no value bytes. This matches the writer, which emits only a tag for tags it
            // does not recognise.
            default:
                break;
            }
        }

        // If recvObj was null and the count was 0, null is returned.
        return recvObj;
    }

    /**
     * 融合延时字段
     */
    public static void Merge(LotteryInfoImpl srcOb, LotteryInfoInf mergeOb)
    {
        // Copies a field only when its flag on srcOb is set, so fields srcOb never received leave
        // mergeOb's values as they were. For example, after a Deserialize that carried only tag 2,
        // only canSelect is copied. srcOb must not be null.
        if (srcOb.hasClassId())
        {
            mergeOb.classId = srcOb.classId;
        }
	if (srcOb.hasCanSelect())
        {
            mergeOb.canSelect = srcOb.canSelect;
        }
    }
}
