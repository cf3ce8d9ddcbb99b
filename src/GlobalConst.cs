using System;
using U2D.Util;
using U2D.DesignPattern;
using U2D.Mgrs.Log;

/*
* @brief 全局常量定义
*/
public class GlobalConst : U2D.Util.GlobalConst
{
	public const string SG_CLIENT_VER = "0.10.1011.patch";
	public const string SG_SERVER_VER = "0.10.1011.patch";
  
#region 对像标识
    /// <summary>
    /// 符文相关
    /// </summary>
    public const int OBJECT_TYPE_RUNE = 5;

    /// <summary>
    /// 技能相关
    /// </summary>
    public const int OBJECT_TYPE_SKILL = 6;

    /// <summary>
    /// 武将相关
    /// </summary>
    public const int OBJECT_TYPE_GENERAL = 7;

    /// <summary>
    /// 英雄相关
    /// </summary>
    public const int OBJECT_TYPE_HERO = 8;

    /// <summary>
    /// 农田相关
    /// </summary>
    public const int OBJECT_TYPE_CROP = 9;

    /// <summary>
    /// 武将哨兵
    /// </summary>
    public const int OBJECT_TYPE_SENTRY = 10;

    /// <summary>
    /// 天书相关
    /// </summary>
    public const int OBJECT_TYEP_BOOK = 11;
#endregion

#region 内功
    /// <summary>
    /// The internal-power type is one of 0, 1 or 2. Zero means none.
    /// </summary>
    public const int NONE = 0;		// 无内功
    public const int MALE = 1;		// 男性内功
    public const int FEMALE = 2;	// 女性内功
#endregion

#region 心法
    public const string METAL = "Metal";		// 金性心法
    public const string WOOD = "Wood";			// 木性心法
    public const string WATER = "Water";		// 水性心法
    public const string FIRE = "Fire";			// 火性心法
    public const string EARTH = "Earth";			// 土性心法
#endregion

#region 技能类型
    public const string ATTACK = "attack";						// 攻击型技能
    public const string UNIVERSAL = "universal";				// 第5行技能
#endregion

#region 战局数据
    /// <summary>
    /// The board is 8 by 8, so it has 64 cells, and row and column indexes run from 0 to 7.
    /// </summary>
    public const int MAXPOLARVALUE = 3000;	// 战局中极性最大值
    public const int ROW = 8;				// 战局中棋盘行数
    public const int COLUMN = 8;			// 战局中棋盘列数
    /// <summary>
    /// Directions 0-3 are straight and 4-7 are diagonal, so the eight values can index an array of
    /// length 8.
    /// </summary>
    public const int TOPDIR = 0;			// 横向排方向之上
    public const int LEFTDIR = 1;			// 横向排方向之左
    public const int RIGHTDIR = 2;			// 横向排方向之右
    public const int BOTTOMDIR = 3;			// 横向排方向之下
    public const int TOPLEFTDIR = 4;		// 斜向排方向之上左
    public const int TOPRIGHTDIR = 5;		// 斜向排方向之上右
    public const int BOTTOMLEFTDIR = 6;		// 斜向排方向之下左
    public const int BOTTOMRIGHTDIR = 7;	// 斜向排方向之下右
#endregion

#region 棋盘控制方案
	/// <summary>
	/// 引爆
	/// </summary>
	public const int BOMB = 0x1;

	/// <summary>
	/// 破阵
	/// </summary>
	public const int LASER = 0x2;

	/// <summary>
	/// 石化
	/// </summary>
	public const int STONE = 0x4;

	/// <summary>
	/// 冰冻
	/// </summary>
	public const int ICE = 0x8;

	/// <summary>
	/// 铜索
	/// </summary>
	public const int COPPERCHAIN = 0x10;

	/// <summary>
	/// 银索
	/// </summary>
	public const int SILVERCHAIN = 0x20;

	/// <summary>
	/// 金索
	/// </summary>
	public const int GOLDCHAIN = 0x40;

	/// <summary>
	/// 千花川
	/// </summary>
	public const int NET = 0x80;

	/// <summary>
	/// 雾隐林
	/// </summary>
	public const int MIST = 0x100;

	/// <summary>
	/// 虎啸
	/// </summary>
	public const int TIGER = 0x200;

	/// <summary>
	/// 刃狱
	/// </summary>
	public const int RADI = 0x400;

	/// <summary>
	/// 针锋
	/// </summary>
	public const int ZHENFENG = 0x800;

	/// <summary>
	/// 彩虹羽
	/// </summary>
	public const int CAIHONGYU = 0x1000;

	/// <summary>
	/// 玄窝
	/// </summary>
	public const int XUANWO = 0x2000;

	/// <summary>
	/// 火焰虫蜂
	/// </summary>
	public const int HUOYANCHONGFENG = 0x4000;

	/// <summary>
	/// 闪电球
	/// </summary>
	public const int SHANDIANQIU = 0x8000;

	/// <summary>
	/// 连锁风暴
	/// </summary>
	public const int LIANSUOFENGBAO = 0x10000;

	/// <summary>
	/// 神圣之光
	/// </summary>
	public const int SHENSHENGZHIGUANG = 0x20000;

	/// <summary>
	/// 双刀斩
	/// </summary>
	public const int SHUANGDAOZHAN = 0x40000;

#endregion

#region 战斗
    /// <summary>
    /// Combat types run from 1 to 15. The values of types marked as deleted (6 and 11) should not
    /// be given to new types.
    /// </summary>
    public const int COMBAT_TYPE_PK = 1;			//玩家战场
    public const int COMBAT_TYPE_DJWS = 2;			//必杀技
    public const int COMBAT_TYPE_CCSH = 3;			//副本战场
    public const int COMBAT_TYPE_ZBMM = 4;			//魔梦战场
    public const int COMBAT_TYPE_QTDL = 5;			//体力战场
    public const int COMBAT_TYPE_GPCM = 6;			//先攻宝箱快速战斗(已删除)
    public const int COMBAT_TYPE_CXBZ = 7;			//快速战斗
    public const int COMBAT_TYPE_YZZ = 8;			//仇敌战场
    public const int COMBAT_TYPE_MIBAO = 9;			//秘宝抢夺战场
    public const int COMBAT_TYPE_JDZH = 10;			//决斗战场
    public const int COMBAT_TYPE_ZJQC = 11;			//助军抢粮(已删除)
    public const int COMBAT_TYPE_LHLS = 12;			//连环劳神
    public const int COMBAT_TYPE_G1 = 13;			//可引导战斗1
    public const int COMBAT_TYPE_G2 = 14;			//可引导战斗2
    public const int COMBAT_TYPE_G3 = 15;			//可引导战斗3

    /// <summary>
    /// -1 means no activity and stays apart from the activity ids 1 and 2.
    /// </summary>
    public const int ACTP_NONE = -1;
    public const int ACTP_JDZH = 1;					//活动-决斗战场
    public const int ACTP_LHLS = 2;					//活动-连环劳神
#endregion

#region 玩家标记
    public const int PLAYER_NO_ROOM_STATE = 0;		// 无房间状态
    public const int PLAYER_ENTER_ROOM_STATE = 1;	// 进入房间状态
    public const int PLAYER_COMBAT_WAIT_STATE = 2;	// 发起战局挑战或者加入战局挑战排队中状态
    public const int PLAYER_COMBAT_START_STATE = 3;	// 战局开始状态
#endregion

#region 武将
    public const int GENERAL_MAX_STAR = 9;			// 武将星级上限
#endregion

#region 场景
    public const int SHOW_LOG = 1;						//显示日志
#endregion

#region 玩家操作动作
    /// <summary>
    /// Qualities run from 1 to 5. RED and PURPLE have the same label but different values.
    /// </summary>
    public const int WHITE_QUALITY = 1;					//普通
    public const int YELLOW_QUALITY = 2;				//精良
    public const int BLUE_QUALITY = 3;					//优秀
    public const int RED_QUALITY = 4;					//极品
    public const int PURPLE_QUALITY = 5;				//极品


    /// <summary>
    /// These are general action codes from 1 to 6, and each must stay unique.
    /// </summary>
    public const int G_COMBAT_FLAG = 1;					// 武将上阵
    public const int G_CANCEL_COMBAT_FLAG = 2;			// 武将下阵
    public const int G_LOCK_FLAG = 3;					// 武将锁定
    public const int G_CANCEL_LOCK_FLAG = 4;			// 武将取消锁定
    public const int G_USED_FLAG = 5;					// 武将养成
    public const int G_REPLACE_COMBAT_FLAG = 6;			//武将替换

    public const int PLAY_MODE_NORMAL = 1;				// 普通模式
    public const int PLAY_MODE_VIDEO = 2;				// 录屏模式

    /// <summary>
    /// Five combat generals, matching the five slot unlock levels LEVEL_NEED_COMBAT_POS_1 to _5.
    /// </summary>
    public const int MAX_COMBATGENERAL_NUM = 5;			// 战斗武将最大个数
    public const int MAX_FRIEND_NUM = 100;				// 好友人数最大上限
    public const int MIN_FRIEND_LEVEL = 15;				// 成为好友的最小等级
    public const int MAX_GENERALS = 30;					// 玩家能够拥有的最大武将个数
    /// <summary>
    /// Must stay greater than MAX_GENERALS (30).
    /// </summary>
    public const int GENERAL_CONTAINER_CAPACITY = 100;	// 一定要比MAX_GENERALS大
    public const int MIN_SHADOW_LEVEL = 20;				// 能查看玩家阵容的最低等级
    public const int MIN_PK_LEVEL = 30;					// 能PK最低等级
    public const int MAX_CHALLENGE_POINT = 4;			// 最大挑战点
    public const int MIN_SHADOW_DUNGEONID = 10;			// 能查看玩家阵容的关卡
	/// <summary>
	/// 2,100,000,000 is 47,483,647 below int.MaxValue (MAX_VALUE), which leaves room before an int
	/// overflows.
	/// </summary>
	public const int MAX_CASH = 2100000000;				// 玩家最大元宝数量
	public const int MAX_GOLD_COIN = 2100000000;			// 玩家最大铜钱数量


    public const String SKILL_TYPE_DAMAGE = "damage";			//攻击
    public const String SKILL_TYPE_RECOVER = "recover";			//回血
    public const String SKILL_TYPE_NORMAL = "normal";			//普通技
    public const String SKILL_TYPE_BUFF = "buff";				// BUFF
    public const String SKILL_TYPE_DEBUFF = "debuff";			// DEBUFF

    public const int MP_OPP_POS = 1;				// 对方阵位
    public const int MP_OUR_POS = 2;				// 玩家阵位
    public const int MP_TARGET_RUNE = 3;			// 目标符文
    public const int MP_CHESSBOARD_CENTER = 4;		// 棋盘中心
    public const int MP_RUNE_ROW = 5;				// 符文行数
    public const int MP_RUNE_COL = 6;				// 符文列数

	public const int FREE_RECRUIT = 1;				// 免费招募1次
	/// <summary>
	/// The cost per recruit here matches GOLDCOIN_NUM_TO_RECRUIT and FIGHTSCORE_TO_RECRUIT below.
	/// </summary>
	public const int GOLDCOIN_RECRUIT = 2;			// 用10铜钱\1000声望招募1次
	public const int FIGHTSCORE_RECRUIT = 3;		// 用200战力招募1次
	public const int MIN_RECRUIT_LEVEL = 15;		// 招募需要用户达到最小等级
	public const int GOLDCOIN_NUM_TO_RECRUIT = 10; // 每次需要10铜钱来招募
	public const int FIGHTSCORE_TO_RECRUIT = 200;	// 每次需要200战力来招募
	public const int FREE_RECRUIT_TIME = 1;			// 每24小时免费招1次
	public const int RECRUIT_TO_PRESTIGE = 10;		// 招募每次获取的声望数量

	/// <summary>
	/// Daily counter ids from 1 to 10. Id 6 is described as weekly even though its name says daily.
	/// </summary>
	public const int DAILY_FREE_RECRUIT = 1;		// 日常免费招募
	public const int DAILY_ADD_CON_TIMES = 2;		// 战役每日加成
	public const int DAILY_ADD_CAMPAIGN_TIMES = 3;	// 每日增加次数
	public const int DAILY_AUTO_FIGHT = 4;			// 每日使用扫荡符
	public const int DAILY_BENEFIT_CASH = 5;		// 每日黑市商人元宝兑换
	public const int DAILY_BENEFIT_CON = 6;			// 每周黑市商人战功兑换
	public const int DAILY_LHLS_L1_TIMES = 7;		// 连环劳神易次数
	public const int DAILY_LHLS_L2_TIMES = 8;		// 连环劳神难次数
	public const int DAILY_LHLS_L3_TIMES = 9;		// 连环劳神困难次数
	public const int DAILY_LOGIN_BONUS = 10;		// 每日领取登录奖励
    #region 可操作的性格 对应表
    /// <summary>
    /// Secret-treasure exchange table ids from 1 to 6.
    /// </summary>
    public const int MIBAO_ZHENFA = 1;				//指挥神斧兑换表
    public const int MIBAO_SHENJU = 2;				//武魂神缘兑换表
    public const int MIBAO_XUANZHANLIN = 3;			//符文玄占令兑换表
    public const int MIBAO_JUBAOPENG = 4;			//聚宝袍兑换表
    public const int MIBAO_DIANJIANGTAI = 5;		//调兵将台兑换表
    public const int MIBAO_SHENWANG = 6;			//神策玉佩兑换表
    #endregion

    public const int MIBAO_MAXLEVEL = 100;			// 秘宝的最大经验值对应的等级

    public const int MAX_CAMPAIGN_POINT = 5;		// 战役次数上限

    #region 仇报增加/删除仇敌
    /// <summary>
    /// Revenge list operations from 1 to 4.
    /// </summary>
    public const int REMOVE_MIBAO_REVENGE = 1;			// 移除仇敌
    public const int ADD_MIBAO_REVENGE = 2;				// 增加仇敌
    public const int CLEAN_MIBAO_REVENCE = 3;			// 一键清除仇敌
    public const int RESET_MIBAO_REVENCE = 4;			// 重置仇敌
    #endregion

    public const int MIBAO_COMBAT_SUBTYPE_REVENGE = 1;	// 秘宝怨魂战场
    public const int MIBAO_COMBAT_SUBTYPE_ROB = 2;		// 秘宝抢夺战场
#endregion

#region GM命令名称
    public const string GT_ENTER_COMBAT = "enterCombat";
    public const string GT_FOUR_DESTROY = "destroyFourRune";
    public const string GT_USE_SKILL = "useSkill";
    public const string GT_USE_SKILL2 = "useSkill2";
    public const string GT_USE_SKILL3 = "useSkill3";
    public const string GT_SKELETON_DESTROY = "destroySkeleton";
    /// <summary>
    /// Each constant's number is one higher than the number in its string value; the server name is
    /// the string.
    /// </summary>
    public const string GT_SET_GENERAL_COMBAT2 = "setGeneralCombat1";
    public const string GT_SET_GENERAL_COMBAT3 = "setGeneralCombat2";
    public const string GT_SET_GENERAL_COMBAT4 = "setGeneralCombat3";
    public const string GT_SET_GENERAL_COMBAT5 = "setGeneralCombat4";
    public const string GT_STRENGTH_GENERAL = "strengthGeneral";
    public const string GT_COLLECT_POLAR = "collectPolar";
    public const string GT_UNIVERSAL_DESTROY = "destroyUniversal";
    public const string GT_DO_LOTTERY = "dolottery";
    public const string GT_OPER_ROUND = "operRound";
    public const string GT_COMBAT_BONUS = "combatBonus";
    public const string GT_CANCEL_SKILL = "cancelSkill";
    public const string GT_BENEFIT = "benefit";
    public const string GT_COMBAT_1 = "guideCombat1";
    public const string GT_COMBAT_2 = "guideCombat2";
    /// <summary>
    /// The string is matched exactly as written, so its spelling differs from the other guide
    /// names.
    /// </summary>
    public const string GT_COMBAT_3 = "guideComabt3";
    public const string GT_ENTER_GC1 = "guideEnterCombat1";
    public const string GT_ENTER_TIPS = "enterWorldTips";
    public const string GT_ENTER_GC2 = "guideEnterCombat2";
    public const string GT_ENTER_GC3 = "guideEnterCombat3";
    public const string GT_LHLS = "guideLHLS";
#endregion

#region 背包物品类型
	public const int ITEM_EVOLUTION_TYPE = 0;		//进化道具
	public const int ITEM_GENERAL_TYPE = 1;			//武将道具
	public const int ITEM_MIBAO_TYPE = 2;			//秘宝道具
	public const int ITEM_ATTRIB_TYPE = 3;			//谱录道具
	public const int ITEM_MANOR_TYPE = 4;			//藏宝道具
	public const int ITEM_CASH_TYPE = 5;			//实物奖励
	public const int ITEM_SKILL_TYPE = 6;			//技能点
	public const int ITEM_GENERAL_STRENGTH_TYPE = 7;//武将强化道具
#endregion

	/// <summary>
	/// 0x7fffffff = 2,147,483,647, which is int.MaxValue.
	/// </summary>
	public const int MAX_VALUE = 0x7fffffff;		//最大整数值

    /* 以下是战斗结果 */
    public const int COMBAT_RESULT_WIN = 1;
    /// <summary>
    /// Loss is -1, a draw is 0 and a win is 1, so the sign of the value gives the outcome.
    /// </summary>
    public const int COMBAT_RESULT_FAILED = -1;
    public const int COMBAT_RESULT_DRAW = 0;

	public const int MAX_LEVEL = 200;				//玩家的等级上限
	public const int MAX_DUNGEON_LEVEL = 100;		//玩家可攻略的关卡等级上限
	public const int MAX_AUTOFIGHT_COUNT = 10;		//自动攻略的最大次数

    /* 以下是日志标志 */
    public const int IMP_LOG_COMBAT = 1;			//战斗日志
    public const int IMP_LOG_CLIENT_ERROR = 2;		//客户端错误日志
    public const int C_LOG_FAILED = 1;				//战斗失败
    public const int CL_LOG_ERROR = 1;				//客户端错误

	/// <summary>
	/// The paid refresh limit of 15 is below the daily finish limit of 19.
	/// </summary>
	public const int DAILYTASK_FORBID_REFRESH_TIMES = 15;	//每天玩家主城付费刷心路里程碑任务的最大次数
	public const int DAILYTASK_MAX_FINISH_TIMES = 19;		//玩家每天可完成心路里程碑任务的最大次数
	public const int DAILYTASK_MAX_TASK_PER_SELECT = 5;		//玩家每次都的心路历程个数

#region 农田特色
	/// <summary>
	/// 额外生命最大值
	/// </summary>
	public const int MAX_EXTRA_LIFE = 600;

	/// <summary>
	/// 额外攻击最大值
	/// </summary>
	public const int MAX_EXTRA_ATTACK = 200;

	/// <summary>
	/// 额外天地之间最大值
	/// </summary>
	public const int FARM_MAX_LEVEL = 100;

	/// <summary>
	/// 不带给敌方额外伤害的地格
	/// </summary>
	public const int GROUND_NO_DAMAGE = 0;

	/// <summary>
	/// 带给敌方的额外伤害是暗毒
	/// </summary>
	public const int GROUND_DAMAGE_TYPE_GANHAN = 1;
#endregion

#region 天地之间
	/// <summary>
	/// 浇水获得的行动元气
	/// </summary>
	public const int WATER_GROUND_ACTION_POINT = 1;

	/// <summary>
	/// 浇水获得的经验值
	/// </summary>
	public const int WATER_GROUND_EXP = 5;

	/// <summary>
	/// 记录可操作的天地之间纺专件
	/// </summary>
	public const int FARM_MAX_OPERLOG = 10;

	/// <summary>
	/// 刷新出的可操作地格最多个数
	/// </summary>
	public const int MAX_GROUND_NUM = 30;
#endregion

	/// <summary>
	/// 浇水日志
	/// </summary>
	public const int LOG_WATER_TYPE = 1;

	/// <summary>
	/// 偷取日志
	/// </summary>
	public const int LOG_STEAL_TYPE = 2;

	/// <summary>
	/// 反击日志
	/// </summary>
	public const int LOG_COUNTER_TYPE = 3;
	public const string FARM_WATER_LOG = "{0}给你的土地浇了水。";
	public const string FARM_STEAL_LOG = "{0}偷走了你{1}个{2}。";
	public const string FARM_PUNISH_LOG = "{0}偷菜时被哨兵抓住，赔给你{1}粮草。";

#region 商城相关
	/// <summary>
	/// 使用元宝购买商店物品
	/// </summary>
	public const int BUY_ITEM_USE_CASH = 1;

	/// <summary>
	/// 使用军令购买商店物品
	/// </summary>
	public const int BUY_ITEM_USE_JUNLING = 2;

	/// <summary>
	/// 使用战功购买商店物品
	/// </summary>
	public const int BUY_ITEM_USE_SCORE = 3;

	/// <summary>
	/// 使用声望购买商店物品
	/// </summary>
	public const int BUY_ITEM_USE_PRESTIGE = 4;

	/// <summary>
	/// 玩家每天增加征讨食的次数上限
	/// </summary>
	public const int MAX_ADD_CON_TIMES = 5;

	/// <summary>
	/// 低级天地会令牌
	/// </summary>
	public const int USE_LOW_TLD = 1;

	/// <summary>
	/// 中级天地会令牌
	/// </summary>
	public const int USE_MIDDLE_TLD = 2;

	/// <summary>
	/// 高级天地会令牌
	/// </summary>
	public const int USE_HIGHER_TLD = 3;

	/// <summary>
	/// 4级天地会令牌
	/// </summary>
	public const int USE_4_JI_TLD = 4;

	/// <summary>
	/// 军令
	/// </summary>
	public const int USE_JUNLING = 5;

	/// <summary>
	/// 玩家每天增加战役次数的上限
	/// </summary>
	public const int MAX_ADD_CAMPAIGN_POINT_TIMES = 5;

	/// <summary>
	/// Vip最大等级
	/// </summary>
	public const int MAX_VIP_LEVEL = 9;

	/// <summary>
	/// 玩家初始战功值
	/// </summary>
	public const int INIT_ZHANGONG_VALUE = 2000;

	/// <summary>
	/// 玩家每单最大掠夺铜钱数
	/// </summary>
	public const int MAX_PLUNDER_CASH = 100000;

	/// <summary>
	/// 玩家每单最少掠夺战功值
	/// </summary>
	public const int MIN_PLUNDER_ZHANGONG = 20;

	/// <summary>
	/// 玩家每单最少掠夺铜钱数
	/// </summary>
	public const int MIN_PLUNDER_CASH = 1000;

	/// <summary>
	/// 玩家每单最少损失战功值
	/// </summary>
	public const int MIN_LOSE_ZHANGONG = 10;

	/// <summary>
	/// 玩家每单最少损失铜钱数
	/// </summary>
	public const int MIN_LOSE_CASH = 500;

	/// <summary>
	/// 玩家每单最少上"请上缴1000战功"的排行榜的战功数
	/// </summary>
	public const int MIN_ZHANGONG_IN_TOPLIST = 3000;

	/// <summary>
	/// 战力连战的敌将个数
	/// </summary>
	public const int FIGHTSCORE_COMBAT_ENEMY_NUM = 6;

	/// <summary>
	/// 解锁战力连战的最低等级
	/// </summary>
	public const int FIGHTSCORE_COMBAT_MIN_LEVEL = 15;

	/// <summary>
	/// 使用战力连战的战力消耗
	/// </summary>
	public const int FIGHTSCORE_COMBAT_NEED_CASH = 200;
#endregion

#region 助军抢粮
	/// <summary>
	/// Subtypes for a combat type whose comment marks it as deleted.
	/// </summary>
	public const int ZJQC_COMBAT_SUBTYPE_FRIEND = 1;	// 助军抢粮战场-好友部分
	public const int ZJQC_COMBAT_SUBTYPE_RANDOM = 2;	// 助军抢粮战场-随机对手
#endregion

#region 副本解锁条件
	/// <summary>
	/// The unlock dungeon ids are not in unlock order: ids 11 unlock two systems together.
	/// </summary>
	public const int MIN_JUNYING_DUNGEONID = 1;		// 军营系统解锁条件
	public const int MIN_ZHAOMU_DUNGEONID = 7;		// 招募系统解锁条件
	public const int MIN_HAOYOU_DUNGEONID = 12;		// 好友系统解锁条件
	public const int MIN_MIBAO_DUNGEONID = 5;		// 秘宝系统解锁条件
	public const int MIN_LEITAI_DUNGEONID = 11;		// 擂台系统解锁条件
	public const int MIN_LINGDI_DUNGEONID = 11;		// 领地系统解锁条件
	public const int MIN_CHONGZHI_DUNGEONID = 6;	// 充值系统解锁条件
#endregion

#region 91互娱
	public const int APPID_91ANDROID = 0;
	public const String APPKEY_91ANDROID = "YOUR_91_ANDROID_APP_KEY";

	public const int APPID_91IOS = 0;
	public const String APPKEY_91IOS = "YOUR_91_IOS_APP_KEY";

	public const String GOURL_91 = "http://service.sj.91.com/usercenter/ap.aspx?";
#endregion

	public const int GENERAL_MAX_LEVEL = 150;		// 武将最大等级
	
#region 转盘抽奖
	public const int LOTTERY_GENERAL_NUM = 7;		// 一轮转盘抽奖中可能抽中的武将个数
	public const int LOTTERY_DO_GOLDCOIN = 6;		// 进行一次非免费抽奖需要的金币
	public const int LOTTERY_SHIELD_GOLDCOIN = 1;	// 屏蔽武将需要的金币
	public const int LOTTERY_MAX_FREE_TIMES = 1;	// 每天能够免费抽取转盘次数

	public const int LOTTERY_MAX_SHIELD_NUM = 1;	// 每年增加屏蔽武将的最大次数
	public const int LOTTERY_REFRESH_CASH = 3000;	// 每年刷新屏蔽武将需要的铜钱数
#endregion	
	public const int MAX_USER_NAME_LENGTH = 10;		// 玩家姓名最大长度

	public const String BENEFIT_DAILY_CASH = "daily_cash";		// 每天的元宝兑换
	public const String BENEFIT_DAILY_CON = "daily_con";		// 每周的战功兑换
	public const String BENEFIT_DUNGEON_GOLDCOIN = "dungeon_goldcoin";	// 商人宝藏是否抽取过战报停留时间最长的铜钱货物
	public const String BENEFIT_SCORE_CASH = "score_cash";		// 商人宝藏是否抽取过战功最多的元宝货物
	public const String BENEFIT_GRAND_SLAM = "grand_slam";		// 种族灭绝是否已经完成

	/// <summary>
	/// The star score thresholds rise in order: 1 &lt; 60 &lt; 90.
	/// </summary>
	public const int TRIPLE_STAR_SCORE = 90;		// 评定为三星战局的战局评分
	public const int DOUBLE_STAR_SCORE = 60;		// 评定为二星战局的战局评分
	public const int SINGLE_STAR_SCORE = 1;			// 评定为一星战局的战局评分,验证:玩家成功完成战局,得到战局评分最低数

	public const int MAX_REVENGE_NUM = 10;			// 秘宝怨魂战场一次出现仇敌的最大数量

#region 充值类型
	public const int CHARGE_TYPE_1 = 1;				// 普通充值类型
	public const int CHARGE_TYPE_2 = 2;				// 自从某天修改好友id后,第一次充值
	public const int CHARGE_TYPE_3 = 3;				// 折扣充值，不增加VIP
	public const int CHARGE_TYPE_4 = 4;				// 日冲首充
#endregion

#region  解锁新阵位需求等级
	/// <summary>
	/// Slot unlock levels never go down, from 1 to 30 in steps of 5 after the second slot.
	/// </summary>
	public const int LEVEL_NEED_COMBAT_POS_1 = 1;	// 一阵位（道士）
	public const int LEVEL_NEED_COMBAT_POS_2 = 15;	// 二阵位（法师）
	public const int LEVEL_NEED_COMBAT_POS_3 = 20;	// 三阵位（神将）
	public const int LEVEL_NEED_COMBAT_POS_4 = 25;	// 四阵位（力士）
	public const int LEVEL_NEED_COMBAT_POS_5 = 30;	// 五阵位（战车）
#endregion

#region 聚宝盆的容量
	public const int MAX_MATERIAL_CAPACITY = 200;	// 各种资源的上限
#endregion

#region 广播消息类型
	/// <summary>
	/// Broadcast message kinds from 0 to 3.
	/// </summary>
	public const int BROADCAST_MESSAGE = 0;
	public const int BROADCAST_LIST_MESSAGE = 1;
	public const int BROADCAST_ADD_MESSAGE = 2;
	public const int BRAOACAST_REMOVE_MeSSAGE = 3;
#endregion

#region 仇敌战场subtype
	/// <summary>
	/// Subtypes of COMBAT_TYPE_YZZ (8).
	/// </summary>
	public const int YZZ_COMBAT_SUBTYPE_REVENGE = 1;		// 仇敌战场-仇敌
	public const int YZZ_COMBAT_SUBTYPE_ENEMY = 2;			// 仇敌战场-敌将
#endregion
}
