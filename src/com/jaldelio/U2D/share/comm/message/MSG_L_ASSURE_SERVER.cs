/*
 * Message 40007 carries an Int8 result, a userId string, an Int32 session id and a message string,
 * read back in that order and dispatched to MessageDispatcher.ProcessCommand under the
 * response-pattern policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class MSG_L_ASSURE_SERVER : FunctionMessageSerialize
	{
		public MSG_L_ASSURE_SERVER ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(40007);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			// Types alternate (Int8, string, Int32, string), so args[0] and args[2] must be boxed
			// ints and args[1] and args[3] strings.
			packStream.WriteInt8( (int)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteInt32( (int)args[2] );
			packStream.WriteString( (string)args[3] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			// The read order mirrors Serialize exactly; a mismatch would shift every later field.
			int result = packStream.ReadInt8();
			string userId = packStream.ReadString();
			int sessionId = packStream.ReadInt32();
			string message = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      result,
			      userId,
			      sessionId,
			      message );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_RESPONSE_PATTERN;
		}
	}
}
