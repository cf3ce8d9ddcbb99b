/*
 * Encodes and decodes message 10342, whose body is one 64-bit integer that is passed straight to
 * MessageDispatcher.ProcessCommand when received.
 */
using System;
using U2D.Communication;

/// <summary>
/// 获取玩家的 MAC地址
/// </summary>
public class MSG_GET_PLAYER_MAC : FunctionMessageSerialize
{
    public MSG_GET_PLAYER_MAC() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10342);  //Msg  = 10342,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        // args[0] must be a boxed long, because a boxed int fails the unboxing cast. With this
        // 8-byte body, seek2 is seek + 10 and the patched size is 8.
        packStream.WriteInt64((long)args[0]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.Int64 arg0 = packStream.ReadInt64();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
