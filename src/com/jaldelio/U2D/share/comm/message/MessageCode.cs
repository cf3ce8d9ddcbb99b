/*
 * Numeric codes for messages and commands, extending a base MessageCode class. The serializers in
 * this namespace hard-code their own numbers, for example MSG_START_GAME writes 17, so a value
 * changed here must also be changed there. Codes are written as unsigned 16-bit values, which
 * bounds them at 65535. The 40003 to 40012 group includes MSG_RPC_RESPONSE, whose policy is
 * Internal.
 */
namespace com.jaldelio.U2D.share.comm.message
{
	public class MessageCode : com.jaldelio.communicate.aio.MessageCode
	{
		public const int MSG_LOGIN_CODE = 1;
		public const int CMD_LOGIN_CODE = 2;
		public const int CMD_OPEN_MENU_CODE = 3;
		public const int CMD_SELECT_MENU_CODE = 4;
		public const int CMD_CLOSE_MENU_CODE = 5;
		public const int MSG_MENU_LIST_CODE = 6;
		public const int MSG_CLOSE_MENU_CODE = 7;
		public const int CMD_L_LOGIN_CODE = 8;
		public const int MSG_L_LOGIN_CODE = 9;
		public const int CMD_L_GET_SERVER_LIST_CODE = 10;
		public const int MSG_L_GET_SERVER_LIST_CODE = 11;
		public const int CMD_L_SELECT_SERVER_CODE = 12;
		public const int MSG_L_SELECT_SERVER_CODE = 13;
		public const int MSG_DIALOG_OK_CODE = 14;
		public const int MSG_PLAYER_LIST_CODE = 15;
		public const int CMD_CREATE_PLAYER_CODE = 16;
		public const int MSG_START_GAME_CODE = 17;
		public const int CMD_LOGOUT_CODE = 18;
		public const int CMD_TOKEN_LOGIN_CODE = 19;
		public const int MSG_TOKEN_LOGIN_RESULT_CODE = 20;
		public const int MSG_GM_LEVEL_CODE = 21;
		public const int CMD_GM_CMD_CODE = 22;
		public const int MSG_GM_REPLY_CODE = 23;
		public const int MSG_LOGIN_FAIL_CODE = 24;
		public const int MSG_SERVER_CLOSE_PEER_CODE = 25;
		public const int MSG_CREATE_PLAYER_CODE = 26;
		public const int MSG_INTERNAL_AUTH_CODE = 40003;
		public const int CMD_INTERNAL_AUTH_CODE = 40004;
		public const int MSG_L_ASSURE_SERVER_CODE = 40007;
		public const int CMD_L_ASSURE_SERVER_CODE = 40008;
		public const int MSG_RPC_RESPONSE_CODE = 40011;
		public const int CMD_RPC_CALL_CODE = 40012;
	}
}
