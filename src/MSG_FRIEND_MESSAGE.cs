/*
 * Encodes and decodes message 10202, whose body is three consecutive strings. Serialize writes
 * them after the tag bytes, the number and a size placeholder, then back-patches the size.
 * Deserialize reads the same three strings in order and forwards them to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

/// <summary>
/// 好友消息,系统邮件
/// </summary>
public class MSG_FRIEND_MESSAGE : FunctionMessageSerialize
{
    public MSG_FRIEND_MESSAGE() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10202);  //Msg  = 10202,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        // Argument order is wire order: args[0], args[1] and args[2] are read back as arg0, arg1
        // and arg2.
        packStream.WriteString((string)args[0]);
        packStream.WriteString((string)args[1]);
        packStream.WriteString((string)args[2]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.String arg0 = packStream.ReadString();
        System.String arg1 = packStream.ReadString();
        System.String arg2 = packStream.ReadString();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1,arg2);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
