/*
 * Shared integer and string constants: item slot numbers, the string keys for packed data fields,
 * NPC tactic kinds, and the codes that select rune animations, player animations and game
 * messages. The classes hold only constants, so there is no state and no call order; a value's
 * meaning lives wholly in the code that switches on it or looks it up.
 */
using UnityEngine;

public class ItemPos {
    /// <summary>
    /// StartPos and EndPos bound an inclusive range, so PosNum equals EndPos minus StartPos plus
    /// one: 106 - 101 + 1 = 6; changing one of the three means changing the others to match.
    /// </summary>
    public const int StartPos = 101;
    public const int EndPos = 106;
    public const int PosNum = 6;

    public const int Pos1 = 101;
    public const int Pos2 = 102;
    public const int Pos3 = 103;
    public const int Pos4 = 104;
    public const int Pos5 = 105;
    public const int Pos6 = 106;
    /// <summary>
    /// Lies outside the 101 to 106 range, so it can never be mistaken for a real slot.
    /// </summary>
    public const int ErrorPos = -1;
}

public class PackField {
    /// <summary>
    /// Each value is the literal key text and the constant's name is only a C# alias, so renaming a
    /// constant is harmless but editing its string changes the key that is read or written.
    /// </summary>
    public const string ID = "id";
    public const string CLASSID = "classId";
    public const string CD = "cd";
    //技能道具术语
    public const string MAXLIFE = "maxLife";
    public const string CURLIFE = "curLife";
    public const string MAXPOLAR = "maxPolar";
    public const string SKILLNUM = "skillNum";
    public const string SKILLINFO = "skillInfo";
    public const string CARDNUM = "cardNum";
    public const string CARDINFO = "cardInfo";
    public const string DESC = "desc";
    public const string ISACTIVE = "isActive";
    public const string POSITION = "position";
    public const string NAME = "name";
    public const string TYPE = "type";

    //技能信息
    public const string DAMAGEID = "damageId";
    public const string DAMAGE = "damage";
    public const string INFO = "info";

    //技能实例信息
    public const string SKILLID = "skillId";

    //卡牌实例信息
    public const string CARDID = "cardId";

    //卡牌信息
    public const string AMOUNT = "amount";

    //使用卡牌的参数
    public const string VALUE = "value";

    //技能五行属性
    public const string POLAR = "polar";

    //属性图标
    public const string ICON = "icon";

    //技能五行属性列表
    public const string POLARLIST = "polarList";

    //是否是变身技能
    public const string ISCHANGE = "isChange";


    //技能使用需要消耗的五行属性
    public const string SKILLPOLAR = "skillPolar";

    //各属性的技能使用权重
    public const string TACTICWEIGHT = "tacticWeight";

    //3消用的行列信息
    public const string ROW = "row";
    public const string COLUMN = "column";

    //存储副本中角色或怪物相应回合可以出的符石元素
    public const string RUNEINFO = "runeInfo";

    //游戏信息相关术语
    public const string FROMINDEX = "fromIndex";
    /// <summary>
    /// Unlike its neighbours, this value starts with an uppercase letter; a key with different case
    /// is a different string, so keep the text exactly as written.
    /// </summary>
    public const string TOINDEX = "ToIndex";

    public const string FROMID = "fromId";
    public const string TOID = "toId";

    public const string MOVERUNE = "moveRune";
    public const string CHANGERUNE = "changeRune";
    public const string RUNE = "rune";
    /// <summary>
    /// The value's spelling does not follow the constant's name; the string is what is used, so it
    /// must stay as written.
    /// </summary>
    public const string COMBORUNE = "cmoboRune";
    /// <summary>
    /// The key text is operatorId, longer than the constant's name.
    /// </summary>
    public const string OPERATOR = "operatorId";
    public const string NEEDRUNEID = "needRuneId";
    public const string RECOVER = "recover";
    public const string RECOVERID = "recoverId";

    public const string NUM = "num";
    public const string RUNELIST = "runeList";

    public const string CONTAINER = "container";

    /// <summary>
    /// Maps to the key specialStatus, not status.
    /// </summary>
    public const string STATUS = "specialStatus";

    public const string SPRITE = "sprite";

    //队列武将相关术语
    public const string GENERALNUM = "generalNum";
    public const string GENERALID = "generalId";

    public const string LEVEL = "level";
    public const string ATTACK = "attack";
    public const string STAR = "star";
    public const string GENERALINFO = "generalInfo";
    public const string SCORE = "score";
    public const string TIME = "time";
    public const string TEXT = "text";

    public const string LEFT = "left";
    public const string ARM = "arm";
    /// <summary>
    /// Both energy keys spell Energy in full although the constant names do not.
    /// </summary>
    public const string CURENERGE = "curEnergy";
    public const string MAXENERGE = "maxEnergy";
    public const string ROUND = "round";
    public const string MAXROUND = "maxRound";

    public const string ISCOMBATGENERAL = "isCombatGeneral";
    public const string COLOR = "color";
    public const string EXP = "exp";
    public const string CASH = "cash";

    //奇门界面
    public const string GENERALLIST = "generalList";

    //图标查看界面
    public const string RETURNDLG = "returnDlg";
    public const string METHOD = "method";
}

/// <summary>
/// Integer kinds of NPC tactic, numbered 1 to 5 with no gaps.
/// </summary>
public class NpcTacticType {
    //当前回合的下一回合
    //五行属性列表
    public const int NORMALPOLAR = 1;

    //技能属性列表
    public const int SKILLPOLAR = 2;

    //直接给出4个元素
    public const int FOURRUNES = 3;

    //给出一个加指定元素的功能1
    public const int SPECIALRUNEA = 4;

    //给出一个加指定元素的功能2
    public const int SPECIALRUNEB = 5;
}

// for battle animation trigger

public class RuneAniType {
    /// <summary>
    /// Codes run 1 to 17 without gaps and are distinct only within this class; the same numbers
    /// recur in PlayerAniType and GameMessageType, for instance InvaildOperate is 5 in both
    /// animation classes.
    /// </summary>
    public const int DestoryRune = 1;
    public const int MoveRune = 2;
    public const int CreateRune = 3;
    public const int SwitchRune = 4;
    public const int InvaildOperate = 5;
    public const int FourRuneTip = 6;
    public const int InitRune = 7;
    public const int RefreshRune = 8;
    public const int PromptByCard = 9;
    public const int ChangeBomb = 10;
    public const int ChangeLaser = 11;
    public const int StatusByIndex = 12;
    public const int StatusByRune = 13;
    public const int RefreshStatusByIndex = 14;
    public const int CheckRuneInfo = 15;
    public const int ChangeRuneInfo = 16;
    public const int TipMessage = 17;
}

public class PlayerAniType {
    /// <summary>
    /// Codes run 1 to 25 without gaps and share numbers with RuneAniType, so a code means nothing
    /// unless the class it came from is known.
    /// </summary>
    public const int RuneAttack = 1;
    public const int AddPolar = 2;
    public const int RefreshAfterUseSkill = 3;
    public const int OverTime = 4;
    public const int InvaildOperate = 5;
    public const int RefreshSingleSkill = 6;
    public const int SetHeroInfo = 7;
    public const int SetMonsterInfo = 8;
    public const int RefreshCard = 9;
    public const int RefreshPolar = 10;
    public const int RefreshItemAfterUse = 11;
    public const int SetPlayerInfo = 12;
    public const int Recover = 13;
    public const int ZbmmPlayerInfo = 14;
    public const int AddScore = 15;
    public const int UpdatePlayer = 16;
    public const int UpdateMonster = 17;
    public const int CcshPlayerInfo = 18;
    public const int Arm = 19;
    public const int CurEnergy = 20;
    public const int GpcmPlayerInfo = 21;
    public const int CxbzPlayerInfo = 22;
    public const int CxbzMonsterInfo = 23;
    public const int ChangePlayerMaxLife = 24;
    public const int RefreshAllSkill = 25;
}

public class GameMessageType {
    /// <summary>
    /// No constant here has the value 2; the codes are 1 and then 3 to 9.
    /// </summary>
    public const int EndGame = 1;
    public const int StartGame = 3;
    public const int DoBeginAction = 4;
    public const int DoEndAction = 5;
    public const int StartNewRound = 6;
    public const int EndCountTime = 7;
    public const int AddCountTime = 8;
    public const int SetCombatRound = 9;
}
