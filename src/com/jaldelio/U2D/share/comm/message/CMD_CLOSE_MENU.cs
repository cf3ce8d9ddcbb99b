/*
 * Encodes and decodes a message that carries one 32-bit integer, and hands the decoded value to
 * MessageDispatcher.
 */
using U2D.Communication;
using U2D.Mgrs.Log;
using U2D.DesignPattern;


namespace com.jaldelio.U2D.share.comm.message
{
    public class CMD_CLOSE_MENU : FunctionMessageSerialize
    {
        public CMD_CLOSE_MENU() { }

        public void Serialize(PackOutstream packStream, params object[] args)
        {
            packStream.WriteUint8(0x4d);
            packStream.WriteUint8(0x5a);
            packStream.WriteUint8(0);
            packStream.WriteUint16(5);
            // pos marks a two-byte length placeholder; after the payload is written, the code
            // seeks back, writes the payload size (4 for this single Int32), and then returns to
            // the end.
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            // args[0] must be a boxed int, because it is unboxed directly.
            packStream.WriteInt32((int)args[0]);

            int newpos = packStream.GetSeek();
            packStream.SetSeek(pos);
            packStream.WriteUint16((uint)(newpos - pos - 2));
            packStream.SetSeek(newpos);
        }

        public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
        {
            int no;
            no = packStream.ReadInt32();

            MessageDispatcher.ProcessCommand(channel, msgNo, no);
        }

        public int GetPolicy()
        {
            return 4;
        }
    }
}
