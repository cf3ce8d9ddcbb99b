/*
 * Carries a combat's id, seed, player, monster, dungeon id, mode and id list between the wire and
 * an object. Every setter raises a per-field flag. Serialize first turns the raised flags into an
 * exact-size field list and then writes a tag and value for each entry. Deserialize applies tagged
 * values to the object it is handed, and Merge copies flagged values into another object. The
 * nested player and monster go through CombatPlayerImpl and CombatMonsterImpl.
 */
using U2D.Communication;

/// <summary>
/// A combat as the server starts it (message 10178). Like CombatParaImpl it writes only the fields
/// that have been set; player and monster are written whole.
/// </summary>
public class CombatImpl : CombatInf
{

	/// <summary>
	/// These are one-byte tags placed before each value; the writer and reader below must use the
	/// same width per tag.
	/// </summary>
	public const int FIELD_COMBATID = 1;
	public const int FIELD_SEED = 2;
	public const int FIELD_PLAYER = 3;
	public const int FIELD_MONSTER = 4;
	public const int FIELD_DUNGEONID = 5;
	public const int FIELD_COMBATMODE = 6;
	public const int FIELD_IDARR = 7;

	private int _combatId;
	/// <summary>
	/// Starts false, becomes true on any assignment, including null or an unchanged value, and is
	/// not reset anywhere in this class.
	/// </summary>
	private bool iscombatIdChanged = false;

	private long _seed;
	private bool isseedChanged = false;

	private CombatPlayerInf _player;
	private bool isplayerChanged = false;

	private CombatMonsterInf _monster;
	private bool ismonsterChanged = false;

	private int _dungeonId;
	private bool isdungeonIdChanged = false;

	private int _combatMode;
	private bool iscombatModeChanged = false;

	private int[] _idArr;
	private bool isidArrChanged = false;

	public CombatImpl()
	{
	}

	/// <summary>
	/// Gives the capacity of the scratch array in Serialize, since at most all seven flags can be
	/// set.
	/// </summary>
	public static int[] FIELD_COMBAT_ARR = new int[] { FIELD_COMBATID, FIELD_SEED, FIELD_PLAYER, FIELD_MONSTER, FIELD_DUNGEONID, FIELD_COMBATMODE, FIELD_IDARR };

	public bool hasCombatId()
	{
		return iscombatIdChanged;
	}

	public int combatId
	{
		get
		{
			return this._combatId;
		}
		set
		{
			this.iscombatIdChanged = true;
			this._combatId = value;
		}
	}

	public bool hasSeed()
	{
		return isseedChanged;
	}

	public long seed
	{
		get
		{
			return this._seed;
		}
		set
		{
			this.isseedChanged = true;
			this._seed = value;
		}
	}

	public bool hasPlayer()
	{
		return isplayerChanged;
	}

	public CombatPlayerInf player
	{
		get
		{
			return this._player;
		}
		set
		{
			this.isplayerChanged = true;
			this._player = value;
		}
	}

	public bool hasMonster()
	{
		return ismonsterChanged;
	}

	public CombatMonsterInf monster
	{
		get
		{
			return this._monster;
		}
		set
		{
			this.ismonsterChanged = true;
			this._monster = value;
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

	public bool hasCombatMode()
	{
		return iscombatModeChanged;
	}

	public int combatMode
	{
		get
		{
			return this._combatMode;
		}
		set
		{
			this.iscombatModeChanged = true;
			this._combatMode = value;
		}
	}

	public bool hasIdArr()
	{
		return isidArrChanged;
	}

	public int[] idArr
	{
		get
		{
			return this._idArr;
		}
		set
		{
			this.isidArrChanged = true;
			this._idArr = value;
		}
	}

	public static void Serialize(PackOutstream packStream, CombatImpl packOb)
	{
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		// Flags are tested in tag order, so fields comes out sorted by tag; tmpfields is oversized
		// and then copied into an array of exactly fieldCount entries.
		int[] tmpfields = new int[FIELD_COMBAT_ARR.Length];
		int fieldCount = 0;
		if (packOb.hasCombatId())
		{
			tmpfields[fieldCount++] = FIELD_COMBATID;
		}
		if (packOb.hasSeed())
		{
			tmpfields[fieldCount++] = FIELD_SEED;
		}
		if (packOb.hasPlayer())
		{
			tmpfields[fieldCount++] = FIELD_PLAYER;
		}
		if (packOb.hasMonster())
		{
			tmpfields[fieldCount++] = FIELD_MONSTER;
		}
		if (packOb.hasDungeonId())
		{
			tmpfields[fieldCount++] = FIELD_DUNGEONID;
		}
		if (packOb.hasCombatMode())
		{
			tmpfields[fieldCount++] = FIELD_COMBATMODE;
		}
		if (packOb.hasIdArr())
		{
			tmpfields[fieldCount++] = FIELD_IDARR;
		}

		// Example: with only combatId 5 and combatMode 2 set, tmpfields is {1, 6, 0, 0, 0, 0, 0},
		// fieldCount is 2, and the output is 2, tag 1, 5 as Int32, tag 6, 2 as Int8.
		int[] fields = new int[fieldCount];
		for (int k = 0; k < fieldCount; k++)
		{
			fields[k] = tmpfields[k];
		}

		int len = fields.Length;
		// A combat with no flagged field, like a null combat, yields a single 0, which Deserialize
		// reads as nothing to apply.
		if (len < 1)
		{
			packStream.WriteUint8(0);
			return;
		}
		packStream.WriteUint8((uint)len);

		for (int i = 0; i < len; i++)
		{
			int field = fields[i];
			packStream.WriteUint8((uint)field);
			switch (field)
			{

				case CombatImpl.FIELD_COMBATID:
					packStream.WriteInt32(packOb.combatId);
					break;
				case CombatImpl.FIELD_SEED:
					// The seed goes out as 64 bits, so the room's random sequence matches the server's.
					packStream.WriteInt64(packOb.seed);
					break;
				case CombatImpl.FIELD_PLAYER:
					CombatPlayerImpl.Serialize(packStream, packOb.player, CombatPlayerImpl.FIELD_COMBATPLAYER_ARR);
					break;
				case CombatImpl.FIELD_MONSTER:
					CombatMonsterImpl.Serialize(packStream, packOb.monster, CombatMonsterImpl.FIELD_COMBATMONSTER_ARR);
					break;
				case CombatImpl.FIELD_DUNGEONID:
					// dungeonId goes out as Int16 and combatMode as Int8, so values must fit those
					// widths; Deserialize reads the same widths.
					packStream.WriteInt16(packOb.dungeonId);
					break;
				case CombatImpl.FIELD_COMBATMODE:
					packStream.WriteInt8(packOb.combatMode);
					break;
				case CombatImpl.FIELD_IDARR:
					int[] idArr = packOb.idArr;
					// The id list uses the count-and-marker layout: null is 0,0, empty is 0,1, and
					// {4, 8} is 2, 4, 8.
					if (idArr == null)
					{
						packStream.WriteUint8(0);
						packStream.WriteUint8(0);
					}
					else
					{
						packStream.WriteUint8((uint)idArr.Length);
						if (idArr.Length == 0)
						{
							packStream.WriteUint8(1);
						}
						else
						{
							for (int j = 0; j < idArr.Length; j++)
							{
								packStream.WriteInt32(idArr[j]);
							}
						}
					}
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Tags can arrive in any order, since each value carries its own tag; a repeated tag
	/// overwrites the earlier value, and recvObj must be non-null when the count is nonzero.
	/// </summary>
	public static CombatInf Deserialize(PackInstream packStream, CombatInf recvObj)
	{
		int len = (int)packStream.ReadUint8();
		if (len <= 0)
		{
			return recvObj;
		}

		int field;
		for (int i = 0; i < len; i++)
		{
			field = (int)packStream.ReadUint8();
			switch (field)
			{
				case CombatImpl.FIELD_COMBATID:
					recvObj.combatId = packStream.ReadInt32();
					break;
				case CombatImpl.FIELD_SEED:
					recvObj.seed = packStream.ReadInt64();
					break;
				case CombatImpl.FIELD_PLAYER:
					// The player and monster objects must be attached before this call; their fields are
					// read into them.
					recvObj.player = CombatPlayerImpl.Deserialize(packStream, recvObj.player);
					break;
				case CombatImpl.FIELD_MONSTER:
					recvObj.monster = CombatMonsterImpl.Deserialize(packStream, recvObj.monster);
					break;
				case CombatImpl.FIELD_DUNGEONID:
					recvObj.dungeonId = packStream.ReadInt16();
					break;
				case CombatImpl.FIELD_COMBATMODE:
					recvObj.combatMode = packStream.ReadInt8();
					break;
				case CombatImpl.FIELD_IDARR:
					int[] idArr;
					int idArrLen = (int)packStream.ReadUint8();
					// The marker is read only when the count is 0; a nonzero marker yields an
					// empty array.
					if (idArrLen == 0 && packStream.ReadUint8() == 0)
					{
						idArr = null;
					}
					else
					{
						idArr = new int[idArrLen];
						for (int j = 0; j < idArr.Length; j++)
						{
							idArr[j] = packStream.ReadInt32();
						}
					}
					recvObj.idArr = idArr;
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Only values whose flags are set on srcOb reach mergeOb, each through mergeOb's setter; unset
	/// fields keep mergeOb's current values.
	/// </summary>
	public static void Merge(CombatImpl srcOb, CombatInf mergeOb)
	{
		if (srcOb.hasCombatId())
		{
			mergeOb.combatId = srcOb.combatId;
		}
		if (srcOb.hasSeed())
		{
			mergeOb.seed = srcOb.seed;
		}
		if (srcOb.hasPlayer())
		{
			mergeOb.player = srcOb.player;
		}
		if (srcOb.hasMonster())
		{
			mergeOb.monster = srcOb.monster;
		}
		if (srcOb.hasDungeonId())
		{
			mergeOb.dungeonId = srcOb.dungeonId;
		}
		if (srcOb.hasCombatMode())
		{
			mergeOb.combatMode = srcOb.combatMode;
		}
		if (srcOb.hasIdArr())
		{
			mergeOb.idArr = srcOb.idArr;
		}
	}
}
