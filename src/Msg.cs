/// <summary>
/// Gathers the integer codes that identify game messages as public constants, covering player
/// setup, turn timing, skill and card use, rune moves and status changes, scoring, combat info and
/// end of game. The values are distinct odd numbers in ascending order from 1 to 101, with 23 not
/// used. A new code should take a value not yet listed, because two constants sharing a value could
/// not be told apart wherever codes are compared. Each value is a const, so it is copied into the
/// code that uses it at compile time, and changing one means rebuilding every user.
/// </summary>
public class Msg
  {
    //游戏消息
    public const int MSG_PLAYER_INIT_INFO = 1;           //玩家初始信息
    public const int MSG_PLAYER_POLAR_INFO = 3;          //玩家魔元信息
    public const int MSG_PLAYER_SKILL_INFO = 5;          //玩家技能信息
    public const int MSG_PLAYER_CARD_INFO = 7;           //玩家卡牌信息
    public const int MSG_PLAYER_ID_INFO = 9;             //玩家ID信息
    public const int MSG_START_NEW_ROUND = 11;           //开始新的一轮游戏
    public const int MSG_STOP_COUNT_TIME = 13;           //停止计时
    public const int MSG_USE_SKILL = 15;                 //玩家使用技能
    public const int MSG_USE_CARD = 17;                  //玩家使用手牌
    public const int MSG_TIME_OUT = 19;                  //时间到了
    public const int MSG_INVAILD_OPERATE = 21;           //无效操作
    public const int MSG_ADD_POLAR = 25;                 //增加魔元
    public const int MSG_RUNE_ATTACK = 27;            //攻击英文符文
    public const int MSG_DESTORY_RUNE = 29;              //消除英文符文
    public const int MSG_MOVE_RUNE = 31;                 //移动英文符文
    public const int MSG_CREATE_RUNE = 33;               //创建英文符文
    public const int MSG_INVAILD_SWITCH_RUNE = 35;       //无效SWAP英文符文
    public const int MSG_END_GAME = 37;                  //游戏结束
    public const int MSG_START_SEND_ANI = 39;            //开始发动动画
    public const int MSG_STOP_SEND_ANI = 41;             //停止发动动画
    public const int MSG_REFRESH_RUNE = 43;              //刷新英文符文
    public const int MSG_FOUR_RUNE = 45;                //四子连成
    public const int MSG_PROMPT_ITEM = 47;               //提示消息内容
    public const int MSG_ACCOUNT_FLAG = 49;              //计分方案
    public const int MSG_START_GAME = 51;                //游戏开始
    public const int MSG_SET_PLAYER_ID = 53;             //设置player的ID
    public const int MSG_START_COUNT_TIME = 55;          //开始计时
    public const int MSG_RECOVER_SKILL = 57;             //恢复技能
    public const int MSG_CHANGE_BOMB = 59;               //增加定时炸弹
    public const int MSG_CHANGE_LASER = 61;              //增加激光弹
    public const int MSG_ADD_STATUS_BY_INDEX = 63;       //增加符文的状态
    public const int MSG_ADD_STATUS_BY_RUNE = 65;        //增加符文的状态byRune
    public const int MSG_REFRESH_STATUS_BY_INDEX = 67;   //刷新符文的状态
    public const int MSG_CHECK_RUNE_STATUS = 69;         //检测符文状态
    public const int MSG_CHANGE_RUNE = 71;               //符文类型改变
    public const int MSG_ZBMM_PLAYER_INFO = 73;          //征伐魔界player信息
    public const int MSG_ADD_SCORE = 75;                 //增加积分
    public const int MSG_ADD_COUNT_TIME = 77;            //增加计时
    public const int MSG_SEND_TIP_MESSAGE = 79;          //发送提示消息
    public const int MSG_PLAYER_INFO = 81;               //战斗角色详细信息
    public const int MSG_MONSTER_INFO = 83;              //战斗怪物详细信息
    public const int MSG_INIT_QTDL = 85;                 //初始化骑兵
    public const int MSG_REFRESH_ARM = 87;               //刷新兵数量
    public const int MSG_REFRESH_ENERGY = 89;            //刷新符文能量
    public const int MSG_CCSH_PLAYER_INFO = 91;          //刺猬伤害详细信息
    public const int MSG_GPCM_PLAYER_INFO = 93;          //干瞥冲撞详细信息
    public const int MSG_SET_COMBAT_ROUND = 95;          //设置战斗回合数
    public const int MSG_CXBZ_PLAYER_INFO = 97;          //冲锋爆炸玩家信息
    public const int MSG_CXBZ_MONSTER_INFO = 99;         //冲锋爆炸单位信息
	public const int MSG_USER_INFO = 101;				 //玩家信息
}
