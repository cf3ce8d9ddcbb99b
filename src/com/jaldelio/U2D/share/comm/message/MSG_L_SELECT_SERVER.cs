/*
 * Encodes and decodes the message with code 13 (MSG_L_SELECT_SERVER_CODE). Serialize writes three
 * fixed leading bytes, the code, and a two-byte body length placeholder, then six fields from
 * args, and finally patches the length. Deserialize reads the same six fields, in the same order,
 * from a stream positioned at the body and hands them to MessageDispatcher.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
    public class MSG_L_SELECT_SERVER : FunctionMessageSerialize
    {

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {
            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(13);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            // The casts require boxed int and string values in exactly this order; any other boxed
            // type throws InvalidCastException.
            packStream.WriteInt8((int)args[0]);
            packStream.WriteInt32((int)args[1]);
            packStream.WriteString((string)args[2]);
            packStream.WriteInt32((int)args[3]);
            packStream.WriteInt32((int)args[4]);
            packStream.WriteString((string)args[5]);
            // write message body length
            int end = packStream.GetSeek();
            packStream.SetSeek(pos);
            packStream.WriteUint16((uint)(end - pos - 2));
            packStream.SetSeek(end);

        }

        /// <summary>
        /// Deserialize the message.
        /// </summary>		
        public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
        {

            int worldId = packStream.ReadInt8();
			int serverId = packStream.ReadInt32();
			string serverName = packStream.ReadString();
			int remainCount = packStream.ReadInt32();
			int isRecomend = packStream.ReadInt32();
			string gateAddress = packStream.ReadString();
            MessageDispatcher.ProcessCommand(channel, msgNo, worldId,serverId,serverName,remainCount,isRecomend,gateAddress);
        }


        public int GetPolicy()
        {
            return PolicyConst.Client;
        }

    }

}
