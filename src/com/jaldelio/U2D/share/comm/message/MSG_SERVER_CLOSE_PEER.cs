/*
 * Encodes and decodes message code 25 (MSG_SERVER_CLOSE_PEER_CODE), whose body is a single cause
 * string. Serialize frames it with the shared header and back-patched body length. Deserialize
 * reads the string and passes it to MessageDispatcher with the channel and the received msgNo.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
    // 通知客户端服务器关闭。cause表示关闭的原因：为顶号或者不是本世界的玩家。
    public class MSG_SERVER_CLOSE_PEER : FunctionMessageSerialize
    {
        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {
            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(25);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            packStream.WriteString((string)args[0]);
            // write message body length
            int end = packStream.GetSeek();
            packStream.SetSeek(pos);
            // The length excludes the two length bytes: for a string that encodes to 7 bytes, end
            // - pos - 2 gives 7.
            packStream.WriteUint16((uint)(end - pos - 2));
            packStream.SetSeek(end);

        }

        /// <summary>
        /// Deserialize the message.
        /// </summary>		
        public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
        {

            string cause = packStream.ReadString();
            MessageDispatcher.ProcessCommand(channel, msgNo, cause);
        }


        public int GetPolicy()
        {
            return PolicyConst.Client;
        }
    }
}
