/*
 * Encodes and decodes message 9: an Int8 value read back as success, followed by errorMsg and
 * ticket strings, all read in write order and passed to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class MSG_L_LOGIN : FunctionMessageSerialize
	{
		public MSG_L_LOGIN ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(9);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			// args[0] is unboxed as int for the Int8 writer; args[1] and args[2] must be strings.
			packStream.WriteInt8( (int)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteString( (string)args[2] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			int success = packStream.ReadInt8();
			string errorMsg = packStream.ReadString();
			string ticket = packStream.ReadString();

			// All three fields are forwarded whatever the success value; nothing here branches on
			// it.
			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      success,
			      errorMsg,
			      ticket );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
