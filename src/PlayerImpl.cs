/*
 * Carries the player's profile as a sparse record: every setter stores its value and raises a
 * matching flag, and the has-methods report those flags. Serialize turns the flagged fields into a
 * count byte followed by one id byte and one value per field, in FIELD_PLAYER_ARR order, and
 * Deserialize reads that layout back by assigning each decoded value to the receiving object.
 * Merge uses the same flags to copy only the set fields from one object onto another. Reader and
 * writer must agree on each id and its byte width, because the stream carries no per-field length.
 */
using U2D.Communication;

/// <summary>
/// The player's profile (message 10166). Only the fields that have been set are written, so an
/// update carries just what changed; MeMgr copies the fields whose has-flag is set.
/// </summary>
public class PlayerImpl : PlayerInf
{

	/// <summary>
	/// Wire ids of the profile fields; each is sent as a single byte before its value, so ids must
	/// stay within 0 to 255 and must match on the writing and reading side.
	/// </summary>
	public const int FIELD_ID = 1;
	public const int FIELD_CON = 2;
	public const int FIELD_MAXLIFE = 3;
	public const int FIELD_LIFE = 4;
	public const int FIELD_MAXPOLAR = 5;
	public const int FIELD_LEVEL = 6;
	public const int FIELD_MAXLEVEL = 7;
	public const int FIELD_ATTACK = 8;
	public const int FIELD_EXP = 9;
	public const int FIELD_EXPTONEXTLEVEL = 10;
	public const int FIELD_DUNGEONID = 11;
	public const int FIELD_CASH = 12;
	public const int FIELD_GOLDCOIN = 13;
	public const int FIELD_IID = 14;
	public const int FIELD_NAME = 15;
	public const int FIELD_LEFTUPDATETIME = 16;
	public const int FIELD_FIGHTSCORE = 17;
	public const int FIELD_PRESTIGE = 18;
	public const int FIELD_CAMPAIGNPOINT = 19;
	public const int FIELD_LEFTUPDATECAMPAIGNTIME = 20;
	public const int FIELD_DEFENSE = 21;
	public const int FIELD_GMLEVEL = 22;
	public const int FIELD_GID = 23;
	public const int FIELD_COMBATGENERALNUM = 24;
	public const int FIELD_ICON = 25;
	public const int FIELD_MATERIALCAPACITY = 26;
	public const int FIELD_AUTOFIGHTCOUNT = 27;
	public const int FIELD_LEFTUPDATEAUTOFIGHTTIME = 28;
	public const int FIELD_ZHANGONG = 29;
	public const int FIELD_ACTIONPOINT = 30;
	public const int FIELD_LEFTUPDATEACTIONPOINT = 31;
	public const int FIELD_VIPLEVEL = 32;
	public const int FIELD_VIPEXP = 33;
	public const int FIELD_DJWSSCORES = 34;
	public const int FIELD_LOTTERYFREETIMES = 35;
	public const int FIELD_LOTTERYLEFTREFRESHTIME = 36;

	/// <summary>
	/// Each backing value is paired with a flag that its property setter raises; no member of this
	/// class clears a flag again, so once set a field stays in every later Serialize and Merge.
	/// </summary>
	private int _id;
	private bool isidChanged = false;

	private int _con;
	private bool isconChanged = false;

	private int _maxLife;
	private bool ismaxLifeChanged = false;

	private int _life;
	private bool islifeChanged = false;

	private int _maxPolar;
	private bool ismaxPolarChanged = false;

	private int _level;
	private bool islevelChanged = false;

	private int _maxLevel;
	private bool ismaxLevelChanged = false;

	private int _attack;
	private bool isattackChanged = false;

	private int _exp;
	private bool isexpChanged = false;

	private int _expToNextLevel;
	private bool isexpToNextLevelChanged = false;

	private int _dungeonId;
	private bool isdungeonIdChanged = false;

	private int _cash;
	private bool iscashChanged = false;

	private int _goldCoin;
	private bool isgoldCoinChanged = false;

	private string _iid;
	private bool isiidChanged = false;

	private string _name;
	private bool isnameChanged = false;

	private int _leftUpdateTime;
	private bool isleftUpdateTimeChanged = false;

	private int _fightScore;
	private bool isfightScoreChanged = false;

	private int _prestige;
	private bool isprestigeChanged = false;

	private int _campaignPoint;
	private bool iscampaignPointChanged = false;

	private int _leftUpdateCampaignTime;
	private bool isleftUpdateCampaignTimeChanged = false;

	private int _defense;
	private bool isdefenseChanged = false;

	private int _gmLevel;
	private bool isgmLevelChanged = false;

	private string _gid;
	private bool isgidChanged = false;

	private int _combatGeneralNum;
	private bool iscombatGeneralNumChanged = false;

	private string _icon;
	private bool isiconChanged = false;

	private int _materialCapacity;
	private bool ismaterialCapacityChanged = false;

	private int _autoFightCount;
	private bool isautoFightCountChanged = false;

	private int _leftUpdateAutoFightTime;
	private bool isleftUpdateAutoFightTimeChanged = false;

	private int _zhanGong;
	private bool iszhanGongChanged = false;

	private int _actionPoint;
	private bool isactionPointChanged = false;

	private int _leftUpdateActionPoint;
	private bool isleftUpdateActionPointChanged = false;

	private int _vipLevel;
	private bool isvipLevelChanged = false;

	private int _vipExp;
	private bool isvipExpChanged = false;

	/// <summary>
	/// The only array-valued field; it is serialized with its own count and a null/empty marker
	/// instead of a single fixed-width value.
	/// </summary>
	private DjwsScoreInfoInf[] _djwsScores;
	private bool isdjwsScoresChanged = false;

	private int _LotteryFreeTimes;
	private bool isLotteryFreeTimesChanged = false;

	private int _LotteryLeftRefreshTime;
	private bool isLotteryLeftRefreshTimeChanged = false;

	/// <summary>
	/// Starts with every flag false, so a fresh instance serializes as the single byte 0 until some
	/// property is assigned.
	/// </summary>
	public PlayerImpl()
	{
	}

	/// <summary>
	/// Lists all 36 ids; Serialize uses its length only as the upper bound for the scratch array of
	/// set ids, so a new field needs an id here as well as its own has-check and switch cases.
	/// </summary>
	public static int[] FIELD_PLAYER_ARR = new int[] {
		FIELD_ID, FIELD_CON, FIELD_MAXLIFE, FIELD_LIFE, FIELD_MAXPOLAR, FIELD_LEVEL, FIELD_MAXLEVEL,
		FIELD_ATTACK, FIELD_EXP, FIELD_EXPTONEXTLEVEL, FIELD_DUNGEONID, FIELD_CASH, FIELD_GOLDCOIN,
		FIELD_IID, FIELD_NAME, FIELD_LEFTUPDATETIME, FIELD_FIGHTSCORE, FIELD_PRESTIGE,
		FIELD_CAMPAIGNPOINT, FIELD_LEFTUPDATECAMPAIGNTIME, FIELD_DEFENSE, FIELD_GMLEVEL, FIELD_GID,
		FIELD_COMBATGENERALNUM, FIELD_ICON, FIELD_MATERIALCAPACITY, FIELD_AUTOFIGHTCOUNT,
		FIELD_LEFTUPDATEAUTOFIGHTTIME, FIELD_ZHANGONG, FIELD_ACTIONPOINT, FIELD_LEFTUPDATEACTIONPOINT,
		FIELD_VIPLEVEL, FIELD_VIPEXP, FIELD_DJWSSCORES, FIELD_LOTTERYFREETIMES,
		FIELD_LOTTERYLEFTREFRESHTIME
	};

	/// <summary>
	/// True once id has been assigned through its setter, even if the value assigned was 0;
	/// Serialize and Merge use this to decide whether id is included.
	/// </summary>
	public bool hasId()
	{
		return isidChanged;
	}

	public int id
	{
		get
		{
			return this._id;
		}
		set
		{
			// Raising the flag on every assignment means any write counts as a change, including
			// one from Deserialize or Merge when this object is their target.
			this.isidChanged = true;
			this._id = value;
		}
	}

	public bool hasCon()
	{
		return isconChanged;
	}

	public int con
	{
		get
		{
			return this._con;
		}
		set
		{
			this.isconChanged = true;
			this._con = value;
		}
	}

	public bool hasMaxLife()
	{
		return ismaxLifeChanged;
	}

	public int maxLife
	{
		get
		{
			return this._maxLife;
		}
		set
		{
			this.ismaxLifeChanged = true;
			this._maxLife = value;
		}
	}

	public bool hasLife()
	{
		return islifeChanged;
	}

	public int life
	{
		get
		{
			return this._life;
		}
		set
		{
			this.islifeChanged = true;
			this._life = value;
		}
	}

	public bool hasMaxPolar()
	{
		return ismaxPolarChanged;
	}

	public int maxPolar
	{
		get
		{
			return this._maxPolar;
		}
		set
		{
			this.ismaxPolarChanged = true;
			this._maxPolar = value;
		}
	}

	public bool hasLevel()
	{
		return islevelChanged;
	}

	/// <summary>
	/// Level travels in two bytes (WriteInt16/ReadInt16), like maxLevel and dungeonId, while most
	/// other int fields take four.
	/// </summary>
	public int level
	{
		get
		{
			return this._level;
		}
		set
		{
			this.islevelChanged = true;
			this._level = value;
		}
	}

	public bool hasMaxLevel()
	{
		return ismaxLevelChanged;
	}

	public int maxLevel
	{
		get
		{
			return this._maxLevel;
		}
		set
		{
			this.ismaxLevelChanged = true;
			this._maxLevel = value;
		}
	}

	public bool hasAttack()
	{
		return isattackChanged;
	}

	public int attack
	{
		get
		{
			return this._attack;
		}
		set
		{
			this.isattackChanged = true;
			this._attack = value;
		}
	}

	public bool hasExp()
	{
		return isexpChanged;
	}

	public int exp
	{
		get
		{
			return this._exp;
		}
		set
		{
			this.isexpChanged = true;
			this._exp = value;
		}
	}

	public bool hasExpToNextLevel()
	{
		return isexpToNextLevelChanged;
	}

	public int expToNextLevel
	{
		get
		{
			return this._expToNextLevel;
		}
		set
		{
			this.isexpToNextLevelChanged = true;
			this._expToNextLevel = value;
		}
	}

	public bool hasDungeonId()
	{
		return isdungeonIdChanged;
	}

	public int dungeonId
	{
		get
		{
			return this._dungeonId;
		}
		set
		{
			this.isdungeonIdChanged = true;
			this._dungeonId = value;
		}
	}

	public bool hasCash()
	{
		return iscashChanged;
	}

	public int cash
	{
		get
		{
			return this._cash;
		}
		set
		{
			this.iscashChanged = true;
			this._cash = value;
		}
	}

	public bool hasGoldCoin()
	{
		return isgoldCoinChanged;
	}

	public int goldCoin
	{
		get
		{
			return this._goldCoin;
		}
		set
		{
			this.isgoldCoinChanged = true;
			this._goldCoin = value;
		}
	}

	public bool hasIid()
	{
		return isiidChanged;
	}

	/// <summary>
	/// iid, name, gid and icon are the string fields; they go through WriteString and ReadString
	/// rather than a fixed width.
	/// </summary>
	public string iid
	{
		get
		{
			return this._iid;
		}
		set
		{
			this.isiidChanged = true;
			this._iid = value;
		}
	}

	public bool hasName()
	{
		return isnameChanged;
	}

	public string name
	{
		get
		{
			return this._name;
		}
		set
		{
			this.isnameChanged = true;
			this._name = value;
		}
	}

	public bool hasLeftUpdateTime()
	{
		return isleftUpdateTimeChanged;
	}

	public int leftUpdateTime
	{
		get
		{
			return this._leftUpdateTime;
		}
		set
		{
			this.isleftUpdateTimeChanged = true;
			this._leftUpdateTime = value;
		}
	}

	public bool hasFightScore()
	{
		return isfightScoreChanged;
	}

	public int fightScore
	{
		get
		{
			return this._fightScore;
		}
		set
		{
			this.isfightScoreChanged = true;
			this._fightScore = value;
		}
	}

	public bool hasPrestige()
	{
		return isprestigeChanged;
	}

	public int prestige
	{
		get
		{
			return this._prestige;
		}
		set
		{
			this.isprestigeChanged = true;
			this._prestige = value;
		}
	}

	public bool hasCampaignPoint()
	{
		return iscampaignPointChanged;
	}

	public int campaignPoint
	{
		get
		{
			return this._campaignPoint;
		}
		set
		{
			this.iscampaignPointChanged = true;
			this._campaignPoint = value;
		}
	}

	public bool hasLeftUpdateCampaignTime()
	{
		return isleftUpdateCampaignTimeChanged;
	}

	public int leftUpdateCampaignTime
	{
		get
		{
			return this._leftUpdateCampaignTime;
		}
		set
		{
			this.isleftUpdateCampaignTimeChanged = true;
			this._leftUpdateCampaignTime = value;
		}
	}

	public bool hasDefense()
	{
		return isdefenseChanged;
	}

	public int defense
	{
		get
		{
			return this._defense;
		}
		set
		{
			this.isdefenseChanged = true;
			this._defense = value;
		}
	}

	public bool hasGmLevel()
	{
		return isgmLevelChanged;
	}

	/// <summary>
	/// gmLevel, combatGeneralNum and vipLevel are sent in a single byte each.
	/// </summary>
	public int gmLevel
	{
		get
		{
			return this._gmLevel;
		}
		set
		{
			this.isgmLevelChanged = true;
			this._gmLevel = value;
		}
	}

	public bool hasGid()
	{
		return isgidChanged;
	}

	public string gid
	{
		get
		{
			return this._gid;
		}
		set
		{
			this.isgidChanged = true;
			this._gid = value;
		}
	}

	public bool hasCombatGeneralNum()
	{
		return iscombatGeneralNumChanged;
	}

	public int combatGeneralNum
	{
		get
		{
			return this._combatGeneralNum;
		}
		set
		{
			this.iscombatGeneralNumChanged = true;
			this._combatGeneralNum = value;
		}
	}

	public bool hasIcon()
	{
		return isiconChanged;
	}

	public string icon
	{
		get
		{
			return this._icon;
		}
		set
		{
			this.isiconChanged = true;
			this._icon = value;
		}
	}

	public bool hasMaterialCapacity()
	{
		return ismaterialCapacityChanged;
	}

	public int materialCapacity
	{
		get
		{
			return this._materialCapacity;
		}
		set
		{
			this.ismaterialCapacityChanged = true;
			this._materialCapacity = value;
		}
	}

	public bool hasAutoFightCount()
	{
		return isautoFightCountChanged;
	}

	public int autoFightCount
	{
		get
		{
			return this._autoFightCount;
		}
		set
		{
			this.isautoFightCountChanged = true;
			this._autoFightCount = value;
		}
	}

	public bool hasLeftUpdateAutoFightTime()
	{
		return isleftUpdateAutoFightTimeChanged;
	}

	public int leftUpdateAutoFightTime
	{
		get
		{
			return this._leftUpdateAutoFightTime;
		}
		set
		{
			this.isleftUpdateAutoFightTimeChanged = true;
			this._leftUpdateAutoFightTime = value;
		}
	}

	public bool hasZhanGong()
	{
		return iszhanGongChanged;
	}

	public int zhanGong
	{
		get
		{
			return this._zhanGong;
		}
		set
		{
			this.iszhanGongChanged = true;
			this._zhanGong = value;
		}
	}

	public bool hasActionPoint()
	{
		return isactionPointChanged;
	}

	public int actionPoint
	{
		get
		{
			return this._actionPoint;
		}
		set
		{
			this.isactionPointChanged = true;
			this._actionPoint = value;
		}
	}

	public bool hasLeftUpdateActionPoint()
	{
		return isleftUpdateActionPointChanged;
	}

	public int leftUpdateActionPoint
	{
		get
		{
			return this._leftUpdateActionPoint;
		}
		set
		{
			this.isleftUpdateActionPointChanged = true;
			this._leftUpdateActionPoint = value;
		}
	}

	public bool hasVipLevel()
	{
		return isvipLevelChanged;
	}

	public int vipLevel
	{
		get
		{
			return this._vipLevel;
		}
		set
		{
			this.isvipLevelChanged = true;
			this._vipLevel = value;
		}
	}

	public bool hasVipExp()
	{
		return isvipExpChanged;
	}

	public int vipExp
	{
		get
		{
			return this._vipExp;
		}
		set
		{
			this.isvipExpChanged = true;
			this._vipExp = value;
		}
	}

	public bool hasDjwsScores()
	{
		return isdjwsScoresChanged;
	}

	/// <summary>
	/// Setting this to null or to an empty array both raise the flag, and Serialize encodes the two
	/// cases differently so Deserialize can tell them apart.
	/// </summary>
	public DjwsScoreInfoInf[] djwsScores
	{
		get
		{
			return this._djwsScores;
		}
		set
		{
			this.isdjwsScoresChanged = true;
			this._djwsScores = value;
		}
	}

	public bool hasLotteryFreeTimes()
	{
		return isLotteryFreeTimesChanged;
	}

	/// <summary>
	/// LotteryFreeTimes and LotteryLeftRefreshTime are the last two ids, 35 and 36, both sent as
	/// four-byte integers.
	/// </summary>
	public int LotteryFreeTimes
	{
		get
		{
			return this._LotteryFreeTimes;
		}
		set
		{
			this.isLotteryFreeTimesChanged = true;
			this._LotteryFreeTimes = value;
		}
	}

	public bool hasLotteryLeftRefreshTime()
	{
		return isLotteryLeftRefreshTimeChanged;
	}

	public int LotteryLeftRefreshTime
	{
		get
		{
			return this._LotteryLeftRefreshTime;
		}
		set
		{
			this.isLotteryLeftRefreshTimeChanged = true;
			this._LotteryLeftRefreshTime = value;
		}
	}

	/// <summary>
	/// Writes only the fields whose has-flag is set, so a fresh PlayerImpl with just life and cash
	/// assigned becomes: byte 2, byte 4, life as Int32, byte 12, cash as Int32. The field order on
	/// the wire is the order of the checks below, which follows the id numbers.
	/// </summary>
	public static void Serialize(PackOutstream packStream, PlayerImpl packOb)
	{
		// A null object is written as a bare count of 0, the same byte an object with no set
		// fields produces, and Deserialize treats both as no fields.
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		// Scratch array sized for every possible field; fieldCount is both the next free slot and,
		// after the checks, the number of set fields.
		int[] tmpfields = new int[FIELD_PLAYER_ARR.Length];
		int fieldCount = 0;
		// One check per field in ascending id order; each set flag appends its id to tmpfields.
		if (packOb.hasId())
		{
			tmpfields[fieldCount++] = FIELD_ID;
		}
		if (packOb.hasCon())
		{
			tmpfields[fieldCount++] = FIELD_CON;
		}
		if (packOb.hasMaxLife())
		{
			tmpfields[fieldCount++] = FIELD_MAXLIFE;
		}
		if (packOb.hasLife())
		{
			tmpfields[fieldCount++] = FIELD_LIFE;
		}
		if (packOb.hasMaxPolar())
		{
			tmpfields[fieldCount++] = FIELD_MAXPOLAR;
		}
		if (packOb.hasLevel())
		{
			tmpfields[fieldCount++] = FIELD_LEVEL;
		}
		if (packOb.hasMaxLevel())
		{
			tmpfields[fieldCount++] = FIELD_MAXLEVEL;
		}
		if (packOb.hasAttack())
		{
			tmpfields[fieldCount++] = FIELD_ATTACK;
		}
		if (packOb.hasExp())
		{
			tmpfields[fieldCount++] = FIELD_EXP;
		}
		if (packOb.hasExpToNextLevel())
		{
			tmpfields[fieldCount++] = FIELD_EXPTONEXTLEVEL;
		}
		if (packOb.hasDungeonId())
		{
			tmpfields[fieldCount++] = FIELD_DUNGEONID;
		}
		if (packOb.hasCash())
		{
			tmpfields[fieldCount++] = FIELD_CASH;
		}
		if (packOb.hasGoldCoin())
		{
			tmpfields[fieldCount++] = FIELD_GOLDCOIN;
		}
		if (packOb.hasIid())
		{
			tmpfields[fieldCount++] = FIELD_IID;
		}
		if (packOb.hasName())
		{
			tmpfields[fieldCount++] = FIELD_NAME;
		}
		if (packOb.hasLeftUpdateTime())
		{
			tmpfields[fieldCount++] = FIELD_LEFTUPDATETIME;
		}
		if (packOb.hasFightScore())
		{
			tmpfields[fieldCount++] = FIELD_FIGHTSCORE;
		}
		if (packOb.hasPrestige())
		{
			tmpfields[fieldCount++] = FIELD_PRESTIGE;
		}
		if (packOb.hasCampaignPoint())
		{
			tmpfields[fieldCount++] = FIELD_CAMPAIGNPOINT;
		}
		if (packOb.hasLeftUpdateCampaignTime())
		{
			tmpfields[fieldCount++] = FIELD_LEFTUPDATECAMPAIGNTIME;
		}
		if (packOb.hasDefense())
		{
			tmpfields[fieldCount++] = FIELD_DEFENSE;
		}
		if (packOb.hasGmLevel())
		{
			tmpfields[fieldCount++] = FIELD_GMLEVEL;
		}
		if (packOb.hasGid())
		{
			tmpfields[fieldCount++] = FIELD_GID;
		}
		if (packOb.hasCombatGeneralNum())
		{
			tmpfields[fieldCount++] = FIELD_COMBATGENERALNUM;
		}
		if (packOb.hasIcon())
		{
			tmpfields[fieldCount++] = FIELD_ICON;
		}
		if (packOb.hasMaterialCapacity())
		{
			tmpfields[fieldCount++] = FIELD_MATERIALCAPACITY;
		}
		if (packOb.hasAutoFightCount())
		{
			tmpfields[fieldCount++] = FIELD_AUTOFIGHTCOUNT;
		}
		if (packOb.hasLeftUpdateAutoFightTime())
		{
			tmpfields[fieldCount++] = FIELD_LEFTUPDATEAUTOFIGHTTIME;
		}
		if (packOb.hasZhanGong())
		{
			tmpfields[fieldCount++] = FIELD_ZHANGONG;
		}
		if (packOb.hasActionPoint())
		{
			tmpfields[fieldCount++] = FIELD_ACTIONPOINT;
		}
		if (packOb.hasLeftUpdateActionPoint())
		{
			tmpfields[fieldCount++] = FIELD_LEFTUPDATEACTIONPOINT;
		}
		if (packOb.hasVipLevel())
		{
			tmpfields[fieldCount++] = FIELD_VIPLEVEL;
		}
		if (packOb.hasVipExp())
		{
			tmpfields[fieldCount++] = FIELD_VIPEXP;
		}
		if (packOb.hasDjwsScores())
		{
			tmpfields[fieldCount++] = FIELD_DJWSSCORES;
		}
		if (packOb.hasLotteryFreeTimes())
		{
			tmpfields[fieldCount++] = FIELD_LOTTERYFREETIMES;
		}
		if (packOb.hasLotteryLeftRefreshTime())
		{
			tmpfields[fieldCount++] = FIELD_LOTTERYLEFTREFRESHTIME;
		}

		// Copies the set ids into an array of exact length so len below equals the number of
		// id/value pairs written.
		int[] fields = new int[fieldCount];
		for (int k = 0; k < fieldCount; k++)
		{
			fields[k] = tmpfields[k];
		}

		int len = fields.Length;
		// No set fields: a single 0 byte ends the record, matching the early return in
		// Deserialize.
		if (len < 1)
		{
			packStream.WriteUint8(0);
			return;
		}
		// The count fits one byte since at most 36 fields can be set.
		packStream.WriteUint8((uint)len);

		// Walks the ids in the order collected, writing the id byte and then the value for each.
		for (int i = 0; i < len; i++)
		{
			int field = fields[i];
			// Each value is preceded by its id byte so the reader knows which field, and so which
			// width, follows.
			packStream.WriteUint8((uint)field);
			switch (field)
			{

				case PlayerImpl.FIELD_ID:
					packStream.WriteInt32(packOb.id);
					break;
				case PlayerImpl.FIELD_CON:
					packStream.WriteInt32(packOb.con);
					break;
				case PlayerImpl.FIELD_MAXLIFE:
					packStream.WriteInt32(packOb.maxLife);
					break;
				case PlayerImpl.FIELD_LIFE:
					packStream.WriteInt32(packOb.life);
					break;
				case PlayerImpl.FIELD_MAXPOLAR:
					packStream.WriteInt32(packOb.maxPolar);
					break;
				case PlayerImpl.FIELD_LEVEL:
					// Two-byte write; Deserialize must read this id with ReadInt16 or every later
					// field would be read from the wrong offset.
					packStream.WriteInt16(packOb.level);
					break;
				case PlayerImpl.FIELD_MAXLEVEL:
					packStream.WriteInt16(packOb.maxLevel);
					break;
				case PlayerImpl.FIELD_ATTACK:
					packStream.WriteInt32(packOb.attack);
					break;
				case PlayerImpl.FIELD_EXP:
					packStream.WriteInt32(packOb.exp);
					break;
				case PlayerImpl.FIELD_EXPTONEXTLEVEL:
					packStream.WriteInt32(packOb.expToNextLevel);
					break;
				case PlayerImpl.FIELD_DUNGEONID:
					// dungeonId is also sent in two bytes.
					packStream.WriteInt16(packOb.dungeonId);
					break;
				case PlayerImpl.FIELD_CASH:
					packStream.WriteInt32(packOb.cash);
					break;
				case PlayerImpl.FIELD_GOLDCOIN:
					packStream.WriteInt32(packOb.goldCoin);
					break;
				case PlayerImpl.FIELD_IID:
					// Strings go through WriteString and are read back by ReadString in
					// Deserialize.
					packStream.WriteString(packOb.iid);
					break;
				case PlayerImpl.FIELD_NAME:
					packStream.WriteString(packOb.name);
					break;
				case PlayerImpl.FIELD_LEFTUPDATETIME:
					packStream.WriteInt32(packOb.leftUpdateTime);
					break;
				case PlayerImpl.FIELD_FIGHTSCORE:
					packStream.WriteInt32(packOb.fightScore);
					break;
				case PlayerImpl.FIELD_PRESTIGE:
					packStream.WriteInt32(packOb.prestige);
					break;
				case PlayerImpl.FIELD_CAMPAIGNPOINT:
					packStream.WriteInt32(packOb.campaignPoint);
					break;
				case PlayerImpl.FIELD_LEFTUPDATECAMPAIGNTIME:
					packStream.WriteInt32(packOb.leftUpdateCampaignTime);
					break;
				case PlayerImpl.FIELD_DEFENSE:
					packStream.WriteInt32(packOb.defense);
					break;
				case PlayerImpl.FIELD_GMLEVEL:
					// One-byte write, paired with ReadInt8 on the reading side.
					packStream.WriteInt8(packOb.gmLevel);
					break;
				case PlayerImpl.FIELD_GID:
					packStream.WriteString(packOb.gid);
					break;
				case PlayerImpl.FIELD_COMBATGENERALNUM:
					packStream.WriteInt8(packOb.combatGeneralNum);
					break;
				case PlayerImpl.FIELD_ICON:
					packStream.WriteString(packOb.icon);
					break;
				case PlayerImpl.FIELD_MATERIALCAPACITY:
					packStream.WriteInt32(packOb.materialCapacity);
					break;
				case PlayerImpl.FIELD_AUTOFIGHTCOUNT:
					packStream.WriteInt32(packOb.autoFightCount);
					break;
				case PlayerImpl.FIELD_LEFTUPDATEAUTOFIGHTTIME:
					packStream.WriteInt32(packOb.leftUpdateAutoFightTime);
					break;
				case PlayerImpl.FIELD_ZHANGONG:
					packStream.WriteInt32(packOb.zhanGong);
					break;
				case PlayerImpl.FIELD_ACTIONPOINT:
					packStream.WriteInt32(packOb.actionPoint);
					break;
				case PlayerImpl.FIELD_LEFTUPDATEACTIONPOINT:
					packStream.WriteInt32(packOb.leftUpdateActionPoint);
					break;
				case PlayerImpl.FIELD_VIPLEVEL:
					packStream.WriteInt8(packOb.vipLevel);
					break;
				case PlayerImpl.FIELD_VIPEXP:
					packStream.WriteInt32(packOb.vipExp);
					break;
				case PlayerImpl.FIELD_DJWSSCORES:
					// Array layout: a length byte, then either the elements or, for a zero length,
					// a marker byte that distinguishes null from empty.
					DjwsScoreInfoInf[] djwsScores = packOb.djwsScores;
					// Null is sent as length 0 followed by marker 0.
					if (djwsScores == null)
					{
						packStream.WriteUint8(0);
						packStream.WriteUint8(0);
					}
					else
					{
						// The element count is written as one unsigned byte.
						packStream.WriteUint8((uint)djwsScores.Length);
						// An empty array is sent as length 0 followed by marker 1; Deserialize
						// reads the marker only when the length is 0.
						if (djwsScores.Length == 0)
						{
							packStream.WriteUint8(1);
						}
						else
						{
							for (int j = 0; j < djwsScores.Length; j++)
							{
								// Each element is passed with the fixed list
								// FIELD_DJWSSCOREINFO_ARR as its fields argument; no marker byte
								// follows a non-empty array.
								DjwsScoreInfoImpl.Serialize(packStream, djwsScores[j], DjwsScoreInfoImpl.FIELD_DJWSSCOREINFO_ARR);
							}
						}
					}
					break;
				case PlayerImpl.FIELD_LOTTERYFREETIMES:
					packStream.WriteInt32(packOb.LotteryFreeTimes);
					break;
				case PlayerImpl.FIELD_LOTTERYLEFTREFRESHTIME:
					packStream.WriteInt32(packOb.LotteryLeftRefreshTime);
					break;
				// Ids outside the known set would write nothing after their id byte; the checks
				// above only ever collect known ids.
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Reads the layout Serialize writes and assigns each decoded value through recvObj's setters,
	/// so fields absent from the stream keep whatever recvObj already held. recvObj must be
	/// non-null when the count is above zero, and the same object is returned.
	/// </summary>
	public static PlayerInf Deserialize(PackInstream packStream, PlayerInf recvObj)
	{
		// The count is one unsigned byte, so at most 255 id/value pairs can follow; the cast to
		// int cannot make it negative, leaving 0 as the only empty case.
		int len = (int)packStream.ReadUint8();
		// A count of 0, from a null object or one with no set fields, leaves recvObj untouched.
		if (len <= 0)
		{
			return recvObj;
		}

		int field;
		for (int i = 0; i < len; i++)
		{
			// Ids arrive in whatever order the writer used; each case reads exactly the width its
			// Serialize case wrote.
			field = (int)packStream.ReadUint8();
			switch (field)
			{
				case PlayerImpl.FIELD_ID:
					// Assigning through the property raises the has-flag on recvObj when it is a
					// PlayerImpl, so the result can be passed on to Merge.
					recvObj.id = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_CON:
					recvObj.con = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_MAXLIFE:
					recvObj.maxLife = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_LIFE:
					recvObj.life = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_MAXPOLAR:
					recvObj.maxPolar = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_LEVEL:
					// Read in two bytes to mirror WriteInt16 and widened into the int property.
					recvObj.level = packStream.ReadInt16();
					break;
				case PlayerImpl.FIELD_MAXLEVEL:
					recvObj.maxLevel = packStream.ReadInt16();
					break;
				case PlayerImpl.FIELD_ATTACK:
					recvObj.attack = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_EXP:
					recvObj.exp = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_EXPTONEXTLEVEL:
					recvObj.expToNextLevel = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_DUNGEONID:
					recvObj.dungeonId = packStream.ReadInt16();
					break;
				case PlayerImpl.FIELD_CASH:
					recvObj.cash = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_GOLDCOIN:
					recvObj.goldCoin = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_IID:
					// iid, name, gid and icon are read with ReadString, the counterpart of
					// WriteString.
					recvObj.iid = packStream.ReadString();
					break;
				case PlayerImpl.FIELD_NAME:
					recvObj.name = packStream.ReadString();
					break;
				case PlayerImpl.FIELD_LEFTUPDATETIME:
					recvObj.leftUpdateTime = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_FIGHTSCORE:
					recvObj.fightScore = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_PRESTIGE:
					recvObj.prestige = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_CAMPAIGNPOINT:
					recvObj.campaignPoint = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_LEFTUPDATECAMPAIGNTIME:
					recvObj.leftUpdateCampaignTime = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_DEFENSE:
					recvObj.defense = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_GMLEVEL:
					// One-byte read matching WriteInt8; combatGeneralNum and vipLevel follow the
					// same rule.
					recvObj.gmLevel = packStream.ReadInt8();
					break;
				case PlayerImpl.FIELD_GID:
					recvObj.gid = packStream.ReadString();
					break;
				case PlayerImpl.FIELD_COMBATGENERALNUM:
					recvObj.combatGeneralNum = packStream.ReadInt8();
					break;
				case PlayerImpl.FIELD_ICON:
					recvObj.icon = packStream.ReadString();
					break;
				case PlayerImpl.FIELD_MATERIALCAPACITY:
					recvObj.materialCapacity = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_AUTOFIGHTCOUNT:
					recvObj.autoFightCount = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_LEFTUPDATEAUTOFIGHTTIME:
					recvObj.leftUpdateAutoFightTime = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_ZHANGONG:
					recvObj.zhanGong = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_ACTIONPOINT:
					recvObj.actionPoint = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_LEFTUPDATEACTIONPOINT:
					recvObj.leftUpdateActionPoint = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_VIPLEVEL:
					recvObj.vipLevel = packStream.ReadInt8();
					break;
				case PlayerImpl.FIELD_VIPEXP:
					recvObj.vipExp = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_DJWSSCORES:
					DjwsScoreInfoInf[] djwsScores;
					// Length byte; when it is 0 one more byte is read to tell null (0) from empty
					// (nonzero).
					int djwsScoresLen = (int)packStream.ReadUint8();
					// The && short-circuits, so the marker byte is consumed only for a zero
					// length; a non-empty array has no marker after its length.
					if (djwsScoresLen == 0 && packStream.ReadUint8() == 0)
					{
						djwsScores = null;
					}
					else
					{
						// Runs for a zero length with a nonzero marker too, giving an empty array;
						// for length 3 it allocates three new DjwsScoreInfoImpl objects and fills
						// each in turn.
						djwsScores = new DjwsScoreInfoImpl[djwsScoresLen];
						for (int j = 0; j < djwsScores.Length; j++)
						{
							djwsScores[j] = new DjwsScoreInfoImpl();
							// Each element is allocated above before DjwsScoreInfoImpl.Deserialize
							// is called on it.
							DjwsScoreInfoImpl.Deserialize(packStream, djwsScores[j]);
						}
					}
					// Replaces the previous array as a whole; entries are not combined with any
					// array recvObj held before.
					recvObj.djwsScores = djwsScores;
					break;
				case PlayerImpl.FIELD_LOTTERYFREETIMES:
					recvObj.LotteryFreeTimes = packStream.ReadInt32();
					break;
				case PlayerImpl.FIELD_LOTTERYLEFTREFRESHTIME:
					recvObj.LotteryLeftRefreshTime = packStream.ReadInt32();
					break;
				// An unknown id reads no value bytes, so any value the writer put after it would
				// be taken as the next id; both sides must share the same id table.
				default:
					break;
			}
		}

		// The same instance that was passed in, returned so callers can assign or chain the
		// result.
		return recvObj;
	}

	/// <summary>
	/// Copies each field whose has-flag is set on srcOb onto mergeOb and leaves the rest of mergeOb
	/// as it was, e.g. a delta that only set cash and life updates just those two. srcOb must be
	/// non-null, and the assignments go through mergeOb's setters.
	/// </summary>
	public static void Merge(PlayerImpl srcOb, PlayerInf mergeOb)
	{
		// Same field order as Serialize; here the order has no effect since each field is copied
		// independently.
		if (srcOb.hasId())
		{
			mergeOb.id = srcOb.id;
		}
		if (srcOb.hasCon())
		{
			mergeOb.con = srcOb.con;
		}
		if (srcOb.hasMaxLife())
		{
			mergeOb.maxLife = srcOb.maxLife;
		}
		if (srcOb.hasLife())
		{
			mergeOb.life = srcOb.life;
		}
		if (srcOb.hasMaxPolar())
		{
			mergeOb.maxPolar = srcOb.maxPolar;
		}
		if (srcOb.hasLevel())
		{
			mergeOb.level = srcOb.level;
		}
		if (srcOb.hasMaxLevel())
		{
			mergeOb.maxLevel = srcOb.maxLevel;
		}
		if (srcOb.hasAttack())
		{
			mergeOb.attack = srcOb.attack;
		}
		if (srcOb.hasExp())
		{
			mergeOb.exp = srcOb.exp;
		}
		if (srcOb.hasExpToNextLevel())
		{
			mergeOb.expToNextLevel = srcOb.expToNextLevel;
		}
		if (srcOb.hasDungeonId())
		{
			mergeOb.dungeonId = srcOb.dungeonId;
		}
		if (srcOb.hasCash())
		{
			mergeOb.cash = srcOb.cash;
		}
		if (srcOb.hasGoldCoin())
		{
			mergeOb.goldCoin = srcOb.goldCoin;
		}
		if (srcOb.hasIid())
		{
			mergeOb.iid = srcOb.iid;
		}
		if (srcOb.hasName())
		{
			mergeOb.name = srcOb.name;
		}
		if (srcOb.hasLeftUpdateTime())
		{
			mergeOb.leftUpdateTime = srcOb.leftUpdateTime;
		}
		if (srcOb.hasFightScore())
		{
			mergeOb.fightScore = srcOb.fightScore;
		}
		if (srcOb.hasPrestige())
		{
			mergeOb.prestige = srcOb.prestige;
		}
		if (srcOb.hasCampaignPoint())
		{
			mergeOb.campaignPoint = srcOb.campaignPoint;
		}
		if (srcOb.hasLeftUpdateCampaignTime())
		{
			mergeOb.leftUpdateCampaignTime = srcOb.leftUpdateCampaignTime;
		}
		if (srcOb.hasDefense())
		{
			mergeOb.defense = srcOb.defense;
		}
		if (srcOb.hasGmLevel())
		{
			mergeOb.gmLevel = srcOb.gmLevel;
		}
		if (srcOb.hasGid())
		{
			mergeOb.gid = srcOb.gid;
		}
		if (srcOb.hasCombatGeneralNum())
		{
			mergeOb.combatGeneralNum = srcOb.combatGeneralNum;
		}
		if (srcOb.hasIcon())
		{
			mergeOb.icon = srcOb.icon;
		}
		if (srcOb.hasMaterialCapacity())
		{
			mergeOb.materialCapacity = srcOb.materialCapacity;
		}
		if (srcOb.hasAutoFightCount())
		{
			mergeOb.autoFightCount = srcOb.autoFightCount;
		}
		if (srcOb.hasLeftUpdateAutoFightTime())
		{
			mergeOb.leftUpdateAutoFightTime = srcOb.leftUpdateAutoFightTime;
		}
		if (srcOb.hasZhanGong())
		{
			mergeOb.zhanGong = srcOb.zhanGong;
		}
		if (srcOb.hasActionPoint())
		{
			mergeOb.actionPoint = srcOb.actionPoint;
		}
		if (srcOb.hasLeftUpdateActionPoint())
		{
			mergeOb.leftUpdateActionPoint = srcOb.leftUpdateActionPoint;
		}
		if (srcOb.hasVipLevel())
		{
			mergeOb.vipLevel = srcOb.vipLevel;
		}
		if (srcOb.hasVipExp())
		{
			mergeOb.vipExp = srcOb.vipExp;
		}
		if (srcOb.hasDjwsScores())
		{
			// The array reference is assigned, so both objects then share one array and changes to
			// its elements show through either.
			mergeOb.djwsScores = srcOb.djwsScores;
		}
		if (srcOb.hasLotteryFreeTimes())
		{
			mergeOb.LotteryFreeTimes = srcOb.LotteryFreeTimes;
		}
		if (srcOb.hasLotteryLeftRefreshTime())
		{
			// Last copied field; a new field added to the class needs its own check here as well
			// as in Serialize and Deserialize.
			mergeOb.LotteryLeftRefreshTime = srcOb.LotteryLeftRefreshTime;
		}
	}
}
