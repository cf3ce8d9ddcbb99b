/*
 * Encodes and decodes message 10190, whose body is one string that is forwarded to
 * MessageDispatcher.ProcessCommand after reading.
 */
using System;
using U2D.Communication;

/// <summary>
/// 移除好友
/// </summary>
public class MSG_REMOVE_FRIEND : FunctionMessageSerialize
{
    public MSG_REMOVE_FRIEND() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10190);  //Msg  = 10190,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteString((string)args[0]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        // Patch the size field with the body length, excluding its own two bytes, then return to
        // the end so that later writes follow this message.
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.String arg0 = packStream.ReadString();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
