/*
 * Encodes and decodes message 19: five strings taken from args[0] to args[4] and read back as uid,
 * guid, token, from and extra_key, which are passed to MessageDispatcher.ProcessCommand under the
 * callback policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_TOKEN_LOGIN : FunctionMessageSerialize
	{
		public CMD_TOKEN_LOGIN ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			// This number equals the key LoadMessageSerializer.Startup registers for this class,
			// 19, and the two must stay equal.
			packStream.WriteUint16(19);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteString( (string)args[2] );
			packStream.WriteString( (string)args[3] );
			packStream.WriteString( (string)args[4] );

			int endSeek = packStream.GetSeek();

			// The write at beginSeek overwrites the zero placeholder in place; the stream then
			// jumps back to endSeek.
			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string uid = packStream.ReadString();
			string guid = packStream.ReadString();
			string token = packStream.ReadString();
			string from = packStream.ReadString();
			string extra_key = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      uid,
			      guid,
			      token,
			      from,
			      extra_key );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_GIVE_CALLBACK ;
		}
	}
}
