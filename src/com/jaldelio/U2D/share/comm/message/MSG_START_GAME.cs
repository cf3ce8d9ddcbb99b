/*
 * Encodes and decodes message code 17 (MSG_START_GAME_CODE), carrying two strings that the reader
 * names server_name and game_ip. Serialize writes args[0] and args[1] in that order after the
 * shared header. Deserialize must read them back in the same order, since nothing in the body
 * labels them.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
    public class MSG_START_GAME : FunctionMessageSerialize
    {

        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {

            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(17);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            packStream.WriteString((string)args[0]);
            packStream.WriteString((string)args[1]);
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

            string server_name = packStream.ReadString();
            string game_ip = packStream.ReadString();
            MessageDispatcher.ProcessCommand(channel, msgNo, server_name, game_ip);
        }


        public int GetPolicy()
        {
            return PolicyConst.Client;
        }
    }
}
