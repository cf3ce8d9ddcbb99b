/*
 * Encodes and decodes message 10238, a MiBao record followed by a 32-bit integer. Serialize frames
 * the body with the tag bytes, the number and a back-patched size. Deserialize reads the record
 * and then the integer, and forwards both to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

/// <summary>
/// 拉取秘宝吧
/// </summary>
public class MSG_GET_MIBAO_BONUS : FunctionMessageSerialize
{
    public MSG_GET_MIBAO_BONUS() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10238);  //Msg  = 10238,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        MiBaoImpl.Serialize(packStream, (MiBaoImpl)args[0]);
        packStream.WriteInt32((int)args[1]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        MiBaoInf arg0 = new MiBaoImpl();
        // The record returned by MiBaoImpl.Deserialize replaces the freshly built one and is what
        // gets dispatched.
        arg0 = MiBaoImpl.Deserialize(packStream, arg0);
        System.Int32 arg1 = packStream.ReadInt32();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
