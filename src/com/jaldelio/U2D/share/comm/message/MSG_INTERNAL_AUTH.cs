/*
 * Message 40003 carries a ticket string, an Int32 session id and an Int8 auth result, read back in
 * that order and passed to MessageDispatcher.ProcessCommand under the response-pattern policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class MSG_INTERNAL_AUTH : FunctionMessageSerialize
	{
		public MSG_INTERNAL_AUTH ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(40003);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			packStream.WriteInt32( (int)args[1] );
			// The third field uses the Int8 writer but still unboxes args[2] as int.
			packStream.WriteInt8( (int)args[2] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string ticket = packStream.ReadString();
			int sessionId = packStream.ReadInt32();
			// Read last because it was written last; the result of ReadInt8 is stored in an int.
			int authResult = packStream.ReadInt8();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      ticket,
			      sessionId,
			      authResult );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_RESPONSE_PATTERN;
		}
	}
}
