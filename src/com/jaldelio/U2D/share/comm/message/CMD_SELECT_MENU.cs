/*
 * Message 4 carries an Int32 menu id followed by two strings, read back as menuId, cmd and args
 * and forwarded to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_SELECT_MENU : FunctionMessageSerialize
	{
		public CMD_SELECT_MENU ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(4);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			// The field order here (Int32, string, string) is the wire order Deserialize depends
			// on; reordering one side alone misreads every later field.
			packStream.WriteInt32( (int)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteString( (string)args[2] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			int menuId = packStream.ReadInt32();
			string cmd = packStream.ReadString();
			// The local named args is the second decoded string, unrelated to Serialize's params
			// array.
			string args = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      menuId,
			      cmd,
			      args );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
