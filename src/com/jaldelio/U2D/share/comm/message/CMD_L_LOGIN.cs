/*
 * Message 8 carries four strings, read back as userId, guid, ticket and from and dispatched
 * through MessageDispatcher.ProcessCommand with the callback policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_L_LOGIN : FunctionMessageSerialize
	{
		public CMD_L_LOGIN ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(8);   //msgNo
			// Recorded after the header bytes and before length1, so the later subtraction of 2
			// skips exactly the length1 field.
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			packStream.WriteString( (string)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteString( (string)args[2] );
			packStream.WriteString( (string)args[3] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		/// <summary>
		/// Deserialize receives the message number as a parameter and reads only the payload
		/// fields, starting with the first string.
		/// </summary>
		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			string userId = packStream.ReadString();
			string guid = packStream.ReadString();
			string ticket = packStream.ReadString();
			string from = packStream.ReadString();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      userId,
			      guid,
			      ticket,
			      from );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_GIVE_CALLBACK ;
		}
	}
}
