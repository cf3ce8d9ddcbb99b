/*
 * Encodes and decodes message 10260, whose body is a single boolean. Serialize frames it with the
 * tag bytes, the number and a back-patched size. Deserialize reads the boolean and forwards it to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

/// <summary>
/// 开始预约结果
/// </summary>
public class MSG_QUAN_RESULT : FunctionMessageSerialize
{
    public MSG_QUAN_RESULT() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10260);  //Msg  = 10260,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        // args[0] must be a boxed bool, because any other type fails the unboxing cast.
        packStream.WriteBool((bool)args[0]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.Boolean arg0 = packStream.ReadBool();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
