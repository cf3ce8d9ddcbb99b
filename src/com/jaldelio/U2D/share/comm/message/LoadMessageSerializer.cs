/*
 * Builds the table of message serializers: Startup creates one instance of each serializer class
 * and registers it with MessageSerializeMgr under a numeric key.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class LoadMessageSerializer
	{
		public LoadMessageSerializer ()
		{}
		
		/// <summary>
		/// Startup is static, so no instance of LoadMessageSerializer is needed to call it.
		/// </summary>
		public static void Startup()
		{
			// Each key here equals the msgNo that the registered class writes in Serialize, for
			// example 40012 for CMD_RPC_CALL and 22 for CMD_GM_CMD, so adding a message means
			// registering it here under that same number.
			MessageSerializeMgr.Register( 40003, new MSG_INTERNAL_AUTH() );
			MessageSerializeMgr.Register( 40008, new CMD_L_ASSURE_SERVER() );
			MessageSerializeMgr.Register( 40007, new MSG_L_ASSURE_SERVER() );
			MessageSerializeMgr.Register( 40012, new CMD_RPC_CALL() );
			MessageSerializeMgr.Register( 40011, new MSG_RPC_RESPONSE() );
			MessageSerializeMgr.Register( 9, new MSG_L_LOGIN() );
			MessageSerializeMgr.Register( 3, new CMD_OPEN_MENU() );
			MessageSerializeMgr.Register( 4, new CMD_SELECT_MENU() );
			MessageSerializeMgr.Register( 5, new CMD_CLOSE_MENU() );
			MessageSerializeMgr.Register( 6, new MSG_MENU_LIST() );
			MessageSerializeMgr.Register( 7, new MSG_CLOSE_MENU() );
			MessageSerializeMgr.Register( 10, new CMD_L_GET_SERVER_LIST() );
			MessageSerializeMgr.Register( 11, new MSG_L_GET_SERVER_LIST() );
			MessageSerializeMgr.Register( 12, new CMD_L_SELECT_SERVER() );
			MessageSerializeMgr.Register( 13, new MSG_L_SELECT_SERVER() );
			MessageSerializeMgr.Register( 14, new MSG_DIALOG_OK() );
			MessageSerializeMgr.Register( 15, new MSG_PLAYER_LIST() );
			MessageSerializeMgr.Register( 16, new CMD_CREATE_PLAYER() );
			MessageSerializeMgr.Register( 17, new MSG_START_GAME() );
			MessageSerializeMgr.Register( 18, new CMD_LOGOUT() );
			MessageSerializeMgr.Register( 20, new MSG_TOKEN_LOGIN_RESULT() );
			MessageSerializeMgr.Register( 21, new MSG_GM_LEVEL() );
			MessageSerializeMgr.Register( 22, new CMD_GM_CMD() );
			MessageSerializeMgr.Register( 23, new MSG_GM_REPLY() );
			MessageSerializeMgr.Register( 24, new MSG_LOGIN_FAIL() );
			MessageSerializeMgr.Register( 25, new MSG_SERVER_CLOSE_PEER() );
			MessageSerializeMgr.Register( 26, new MSG_CREATE_PLAYER() );
			// Registration order does not follow the numbers, and 40004, 8, 2 and 19 come last; no
			// key is registered twice in this list.
			MessageSerializeMgr.Register( 40004, new CMD_INTERNAL_AUTH() );
			MessageSerializeMgr.Register( 8, new CMD_L_LOGIN() );
			MessageSerializeMgr.Register( 2, new CMD_LOGIN() );
			MessageSerializeMgr.Register( 19, new CMD_TOKEN_LOGIN() );
		
		}
		
		
	}
}
