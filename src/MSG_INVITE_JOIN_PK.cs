/*
 * Encodes and decodes message 10224, whose body is two strings. Serialize writes them after the
 * header and back-patches the size. Deserialize reads them in the same order and passes both to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

/// <summary>
/// 邀请玩家加入战斗
/// </summary>
public class MSG_INVITE_JOIN_PK : FunctionMessageSerialize
{
    public MSG_INVITE_JOIN_PK() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10224);  //Msg  = 10224,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        // args must hold strings at index 0 and 1. The cast yields null for a null entry and
        // throws for a value that is not a string.
        packStream.WriteString((string)args[0]);
        packStream.WriteString((string)args[1]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.String arg0 = packStream.ReadString();
        System.String arg1 = packStream.ReadString();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
