/*
 * Encodes and decodes message code 40011 (MSG_RPC_RESPONSE_CODE): a 64-bit request id, a 32-bit
 * result message number and a byte buffer. Unlike the other messages here, its policy is
 * PolicyConst.Internal. Serialize and Deserialize handle the three fields in the same order around
 * the shared header and back-patched length.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
    // rpc回调
    public class MSG_RPC_RESPONSE : FunctionMessageSerialize
    {

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {

            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(40011);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            // args[0] must be a boxed long; a boxed int here fails the cast.
            packStream.WriteInt64((long)args[0]);
            packStream.WriteInt32((int)args[1]);
            packStream.WriteBuffer4((byte[])args[2]);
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

            long requestId = packStream.ReadInt64();
			int resultMsgNo = packStream.ReadInt32();
			byte[] result = packStream.ReadBuffer4();
            MessageDispatcher.ProcessCommand(channel, msgNo, requestId,resultMsgNo,result);
        }


        public int GetPolicy()
        {           
            // Internal (1) rather than Client (4), per PolicyConst.
            return PolicyConst.Internal;
        }
    }
}
