/*
 * Message 3 has a single Int32 as its payload, read back as menuId and forwarded to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_OPEN_MENU : FunctionMessageSerialize
	{
		public CMD_OPEN_MENU ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			// length0 is written as a constant 0 and is not patched; only length1 receives the
			// payload size.
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(3);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteInt32( (int)args[0] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		/// <summary>
		/// Mirrors Serialize: one ReadInt32 for the one WriteInt32.
		/// </summary>
		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			int menuId = packStream.ReadInt32();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      menuId );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
