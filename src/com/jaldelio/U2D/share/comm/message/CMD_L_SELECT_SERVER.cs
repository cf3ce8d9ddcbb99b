/*
 * Encodes and decodes message 12: a string ticket followed by an Int32 server id, read in write
 * order and passed to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_L_SELECT_SERVER : FunctionMessageSerialize
	{
		public CMD_L_SELECT_SERVER ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(12);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			// Unboxing cast: args[1] must hold a boxed int.
			packStream.WriteInt32( (int)args[1] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			// Example: if the string and the Int32 advance the seek by n bytes, endSeek is
			// beginSeek + 2 + n, and n is what gets stored.
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string ticket = packStream.ReadString();
			int serverId = packStream.ReadInt32();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      ticket,
			      serverId );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
