/*
 * Encodes and decodes message 18, which has no payload: Serialize writes only the header, and
 * Deserialize reads nothing before calling MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_LOGOUT : FunctionMessageSerialize
	{
		public CMD_LOGOUT ()
		{}

		/// <summary>
		/// args is not used.
		/// </summary>
		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(18);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			// With no payload, endSeek is beginSeek + 2, so length1 is patched to 0.
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
