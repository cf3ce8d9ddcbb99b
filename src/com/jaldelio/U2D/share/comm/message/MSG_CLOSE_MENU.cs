/*
 * Encodes and decodes message 7, a single Int32 read back as menuId and handed to
 * MessageDispatcher.ProcessCommand; its layout matches message 3, and only the number differs.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class MSG_CLOSE_MENU : FunctionMessageSerialize
	{
		public MSG_CLOSE_MENU ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			// The message number follows the two constant bytes 77 and 90 and the length0 byte.
			packStream.WriteUint16(7);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteInt32( (int)args[0] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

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
