/*
 * Encodes and decodes message 40012: an Int64 session id, service and method name strings, a byte
 * buffer and a bool, read back in the same order and passed to MessageDispatcher.ProcessCommand
 * under the response-pattern policy.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class CMD_RPC_CALL : FunctionMessageSerialize
	{
		public CMD_RPC_CALL ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(40012);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

			// args[0] is unboxed as long, so passing a boxed int here throws InvalidCastException;
			// the caller must supply a long.
			packStream.WriteInt64( (long)args[0] );
			packStream.WriteString( (string)args[1] );
			packStream.WriteString( (string)args[2] );
			// The buffer goes through WriteBuffer4 and is read with ReadBuffer4; the two calls
			// must match.
			packStream.WriteBuffer4( (byte[])args[3] );
			packStream.WriteBool( (bool)args[4] );

			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			long sessionId = packStream.ReadInt64();
			string serviceName = packStream.ReadString();
			string methodName = packStream.ReadString();
			byte[] param = packStream.ReadBuffer4();
			bool broadcast = packStream.ReadBool();

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      sessionId,
			      serviceName,
			      methodName,
			      param,
			      broadcast );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_RESPONSE_PATTERN;
		}
	}
}
