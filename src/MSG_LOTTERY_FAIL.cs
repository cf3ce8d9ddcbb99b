/*
 * Encodes and decodes message 10338, which has no body. Serialize writes the header and a size
 * field that is patched to 0, because seek2 lands right after that field. Deserialize reads
 * nothing and dispatches only the channel and the message number.
 */
using System;
using U2D.Communication;

public class MSG_LOTTERY_FAIL : FunctionMessageSerialize
{
    public MSG_LOTTERY_FAIL() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10338);  //Msg  = 10338,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        MessageDispatcher.ProcessCommand(channel, msgNo);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
