/*
 * Encodes and decodes message 10330, which carries no body. Serialize still writes the size field,
 * and because nothing follows it, seek2 equals seek + 2 and the patched size is 0. Deserialize
 * reads nothing and dispatches only the channel and the message number.
 */
using System;
using U2D.Communication;

public class MSG_GENERALSTRENGTH_FAIL : FunctionMessageSerialize
{
    public MSG_GENERALSTRENGTH_FAIL() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10330);  //Msg  = 10330,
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
