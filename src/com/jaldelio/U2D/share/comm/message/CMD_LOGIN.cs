/*
 * Message 2 carries five strings in a fixed order: Serialize takes them from args[0] to args[4],
 * and Deserialize reads them back in that same order before passing all five to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_LOGIN : FunctionMessageSerialize
	{
		public CMD_LOGIN ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(2);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			// Each args entry is cast to string, so a null entry passes the cast while a
			// non-string entry throws; fewer than five args throws IndexOutOfRangeException.
			packStream.WriteString( (string)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteString( (string)args[2] );
			packStream.WriteString( (string)args[3] );
			packStream.WriteString( (string)args[4] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string userId = packStream.ReadString();
			string guid = packStream.ReadString();
			string password = packStream.ReadString();
			string from = packStream.ReadString();
			string extra = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      userId,
			      guid,
			      password,
			      from,
			      extra );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_GIVE_CALLBACK ;
		}
	}
}
