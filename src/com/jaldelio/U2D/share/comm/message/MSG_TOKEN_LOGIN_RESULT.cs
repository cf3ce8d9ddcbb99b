/*
 * Encodes and decodes message code 20 (MSG_TOKEN_LOGIN_RESULT_CODE), whose body is one result
 * value written as an 8-bit signed integer. Serialize frames it with the shared header and
 * back-patched length, so the stored length covers only that field. Deserialize reads it and
 * dispatches it with the channel.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
    public class MSG_TOKEN_LOGIN_RESULT : FunctionMessageSerialize
    {

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {

            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(20);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            // args[0] must be a boxed int; it goes out through WriteInt8 as a single byte.
            packStream.WriteInt8((int)args[0]);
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

            int result = packStream.ReadInt8();
            MessageDispatcher.ProcessCommand(channel, msgNo,result);
        }


        public int GetPolicy()
        {
            return PolicyConst.Client;
        }
    }

}
