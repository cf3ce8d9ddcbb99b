/*
 * Encodes and decodes message 10226, a 32-bit integer followed by a bonus record. Both directions
 * must keep this field order, because the reader has no field markers and simply consumes bytes in
 * sequence.
 */
using System;
using U2D.Communication;

/// <summary>
/// 强制结束PK
/// </summary>
public class MSG_FORCE_END_PK : FunctionMessageSerialize
{
    public MSG_FORCE_END_PK() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10226);  //Msg  = 10226,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        // args[0] must be a boxed int, because unboxing any other numeric type throws
        // InvalidCastException.
        packStream.WriteInt32((int)args[0]);  //需要进行类型转换
        BonusImpl.Serialize(packStream, (BonusImpl)args[1]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.Int32 arg0 = packStream.ReadInt32();
        BonusInf arg1 = new BonusImpl();
        // The value returned by BonusImpl.Deserialize, which may not be the fresh instance, is
        // what gets dispatched.
        arg1 = BonusImpl.Deserialize(packStream, arg1);
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
