/*
 * Encodes and decodes message 10272, a request with an empty body. Serialize writes the tag bytes,
 * the number and a two-byte size that the back-patch step sets to 0. Deserialize consumes no bytes
 * and calls MessageDispatcher.ProcessCommand with only the channel and the message number.
 */
using System;
using U2D.Communication;

/// <summary>
/// 拉取农场界面信息,设置每种类型的图片显示
/// </summary>
public class MSG_OPEN_FARM_DLG : FunctionMessageSerialize
{
    public MSG_OPEN_FARM_DLG() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10272);  //Msg  = 10272,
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
