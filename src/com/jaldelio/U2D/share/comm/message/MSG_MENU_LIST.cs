/*
 * Encodes and decodes message code 6 (MSG_MENU_LIST_CODE): two strings followed by two 32-bit
 * ints. Serialize frames the body like the other messages, reserving a two-byte length and
 * patching it once the body is written, so a body must stay within 65535 bytes. Deserialize reads
 * the four fields in write order and passes them to MessageDispatcher under the received msgNo.
 */
using U2D.Communication;
namespace com.jaldelio.U2D.share.comm.message
{
    // 菜单列表
    public class MSG_MENU_LIST : FunctionMessageSerialize
    {
        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {
            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(6);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            // args[0] through args[3] become the menu name, title, select key and time on the
            // reading side.
            packStream.WriteString((string)args[0]);
            packStream.WriteString((string)args[1]);
            packStream.WriteInt32((int)args[2]);
            packStream.WriteInt32((int)args[3]);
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

            string menu_name = packStream.ReadString();
			string menu_title = packStream.ReadString();
			int selectKey = packStream.ReadInt32();
			int time = packStream.ReadInt32();
            MessageDispatcher.ProcessCommand(channel, msgNo, menu_name,menu_title,selectKey,time);
        }

        public int GetPolicy()
        {
            return PolicyConst.Client;
        }

    }

}
