/*
 * Message 40008 carries two strings and then two Int32 values, written from args[0..3] and read
 * back in the same order as ticket, userId, areaId and serverId for
 * MessageDispatcher.ProcessCommand, under the response-pattern policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_L_ASSURE_SERVER : FunctionMessageSerialize
	{
		public CMD_L_ASSURE_SERVER ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(40008);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			packStream.WriteString( (string)args[1] );
			// args[2] and args[3] are unboxed as int, so callers must box ints, not longs or
			// shorts.
			packStream.WriteInt32( (int)args[2] );
			packStream.WriteInt32( (int)args[3] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			// The patched value counts only the payload after length1; the header bytes before
			// beginSeek are excluded.
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string ticket = packStream.ReadString();
			string userId = packStream.ReadString();
			int areaId = packStream.ReadInt32();
			int serverId = packStream.ReadInt32();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      ticket,
			      userId,
			      areaId,
			      serverId );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_RESPONSE_PATTERN;
		}
	}
}
