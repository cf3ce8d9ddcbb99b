/*
 * Encodes and decodes message 10, whose only payload is one string, read back as the ticket and
 * forwarded to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_L_GET_SERVER_LIST : FunctionMessageSerialize
	{
		public CMD_L_GET_SERVER_LIST ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(10);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			// The seek is restored to endSeek after patching, so the next write appends after this
			// message rather than over its payload.
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string ticket = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      ticket );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
