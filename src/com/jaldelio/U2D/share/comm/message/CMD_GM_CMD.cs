/*
 * Encodes and decodes message 22, a payload of two strings: Serialize writes a fixed header, then
 * the strings, then back-patches the length1 field, and Deserialize reads the strings in the same
 * order and passes them to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_GM_CMD : FunctionMessageSerialize
	{
		public CMD_GM_CMD ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(22);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			packStream.WriteString( (string)args[1] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			// Payload size is endSeek minus beginSeek, less the two bytes of length1 itself.
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string cmd = packStream.ReadString();
			string args = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      cmd,
			      args );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
