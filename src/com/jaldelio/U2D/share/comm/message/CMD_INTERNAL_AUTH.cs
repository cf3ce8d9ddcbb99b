/*
 * Writes and reads message 40004, carrying a string followed by an Int32, and routes the decoded
 * pair to MessageDispatcher.ProcessCommand under the callback policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_INTERNAL_AUTH : FunctionMessageSerialize
	{
		public CMD_INTERNAL_AUTH ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(40004);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			// args[1] must be a boxed int; any other boxed numeric type makes this unboxing cast
			// throw InvalidCastException.
			packStream.WriteInt32( (int)args[1] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string account = packStream.ReadString();
			// Read order must mirror the write order in Serialize, string first and Int32 second,
			// or the fields misalign.
			int sessionId = packStream.ReadInt32();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      account,
			      sessionId );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_GIVE_CALLBACK ;
		}
	}
}
