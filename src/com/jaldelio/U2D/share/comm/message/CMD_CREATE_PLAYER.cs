/*
 * Encodes and decodes a message that carries four strings and one 8-bit integer; both sides use
 * the same field order, and the decoded fields go to MessageDispatcher.
 */
using U2D.Communication;
using U2D.Mgrs.Log;
using U2D.DesignPattern;


namespace com.jaldelio.U2D.share.comm.message
{
    public class CMD_CREATE_PLAYER : FunctionMessageSerialize
    {
        public CMD_CREATE_PLAYER() { }

        public void Serialize(PackOutstream packStream, params object[] args)
        {
            packStream.WriteUint8(0x4d);
            packStream.WriteUint8(0x5a);
            packStream.WriteUint8(0);
            packStream.WriteUint16(16);
            // The length placeholder is patched after the payload with the number of bytes written
            // after it, which here depends on the encoded lengths of the strings.
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            packStream.WriteString((string)args[0]);
            packStream.WriteString((string)args[1]);
            // args[2] is unboxed as int, and args 0, 1, 3 and 4 must be strings.
            packStream.WriteInt8((int)args[2]);
            packStream.WriteString((string)args[3]);
            packStream.WriteString((string)args[4]);

            int newpos = packStream.GetSeek();
            packStream.SetSeek(pos);
            packStream.WriteUint16((uint)(newpos - pos - 2));
            packStream.SetSeek(newpos);
        }

        public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
        {
            string szNickName;
            string szSign;
            int nIndex;
            string nArgus1;
            string nArgus2;
            szNickName = packStream.ReadString();
            szSign = packStream.ReadString();
            // The read order mirrors Serialize: nickname, sign, index, and then the two extra
            // strings.
            nIndex = (int)packStream.ReadInt8();
            nArgus1 = packStream.ReadString();
            nArgus2 = packStream.ReadString();

            MessageDispatcher.ProcessCommand(channel, msgNo, szNickName, szSign, nIndex, nArgus1, nArgus2);
        }

        public int GetPolicy()
        {
            return 4;
        }
    }
}
