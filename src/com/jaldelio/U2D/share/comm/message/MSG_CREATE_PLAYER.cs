/*
 * Message 26 carries one string, read back as name and passed to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class MSG_CREATE_PLAYER : FunctionMessageSerialize
	{
		public MSG_CREATE_PLAYER ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(26);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			// args[0] must be a string or null; any other type makes the cast throw.
			packStream.WriteString( (string)args[0] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			// Example: a payload that advances the seek by 6 bytes gives endSeek = beginSeek + 8,
			// so 6 is written.
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string name = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      name );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
