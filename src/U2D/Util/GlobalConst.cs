/*
 * Shared constant values: data-definition version strings, a client agent type, a player class id,
 * and codes for login results, server status, object types, GM levels and login modes.
 */
namespace U2D.Util
{
    public class GlobalConst
    {
        /// <summary>
        /// 服务器数据定义版本号
        /// </summary>
        public const string SERVER_VER = "0.0.0";
        
        /// <summary>
        /// 客户端通讯数据定义版本号
        /// </summary>
        public const string CLIENT_VER = "0.0.0";

        /// <summary>
        /// 战斗服版本号
        /// </summary>
        public const string COMBAT_VER = "0.0.0";

        /// <summary>
        /// 客户端代理类型
        /// </summary>
        public const string AGENT_TYPE_CLIENT = "client";
        
        /// <summary>
        /// 玩家类ID
        /// </summary>
        public const int CLASS_ID_PLAYER = 1001;

        #region login server

        /// <summary>
        /// 登录 结果
        /// </summary>
        public const int LOGIN_OK = 0;
        /// <summary>
        /// Results for login, server selection and server table all use 0 for success and -1 for
        /// failure.
        /// </summary>
        public const int LOGIN_FAILED = -1;

        /// <summary>
        /// 选择服务器 结果
        /// </summary>
        public const int SELECT_SERVER_OK = 0;
        public const int SELECT_SERVER_FAILED = -1;

        /// <summary>
        /// 服务器状态
        /// </summary>
        public const int SERVER_STATUS_BAD = 0;
        /// <summary>
        /// Server status codes run from 0 for bad through 1 for normal and 2 for busy to 3 for
        /// full.
        /// </summary>
        public const int SERVER_STATUS_NORMAL = 1;
        public const int SERVER_STATUS_BUSY = 2;
        public const int SERVER_STATUS_FULL = 3;

        /// <summary>
        /// 覆盖服务器表 结果
        /// </summary>
        public const int ASSURE_SERVER_OK = 0; //覆盖服务器表成功
        public const int ASSURE_SERVER_FAILED = -1; //覆盖服务器表失败

        /// <summary>
        /// 密码后缀
        /// </summary>
        public const string PASSWORD_SUFFIX = "<password-suffix>";

        /// <summary>
        /// 登录计算种子
        /// </summary>
        public const int LOGIN_CALC_SEED1 = 783;
        public const int LOGIN_CALC_SEED2 = 2143272415;

        #endregion

        #region object type

        /// <summary>
        /// Object type codes run from 1 to 4: user, item, monster and NPC.
        /// </summary>
        public const int OBJECT_TYPE_USER = 1;
        public const int OBJECT_TYPE_ITEM = 2;
        public const int OBJECT_TYPE_MONSTER = 3;
        public const int OBJECT_TYPE_NPC = 4;

        #endregion

        #region gm level

        /// <summary>
        /// GM levels A to D map to the values 1 to 4.
        /// </summary>
        public const int GM_LEVEL_A = 1;
        public const int GM_LEVEL_B = 2;
        public const int GM_LEVEL_C = 3;
        public const int GM_LEVEL_D = 4;

        #endregion

        #region login mode

        /// <summary>
        /// Login modes are 1 for normal, 2 for reconnect, 3 for replace and 4 for logout.
        /// </summary>
        public const int LOGIN_MODE_NORMAL = 1;
        public const int LOGIN_MODE_RECONNECT = 2;
        public const int LOGIN_MODE_REPLACE = 3;
        public const int LOGIN_MODE_LOGOUT = 4;

        #endregion

        public const int AS_ADULT = 1;
    }
}
