/*
 * Encodes and decodes message 10340, a string followed by a signed byte. Serialize frames them
 * with the tag bytes, the number and a back-patched size. Deserialize reads the string, then the
 * byte widened to Int32, and dispatches both.
 */
using System;
using U2D.Communication;

/// <summary>
/// 正在直播提示
/// </summary>
public class MSG_LOGIN_NOTIFY_TIP : FunctionMessageSerialize
{
    public MSG_LOGIN_NOTIFY_TIP() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10340);  //Msg  = 10340,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteString((string)args[0]);
        packStream.WriteInt8((int)args[1]);  //需要进行类型转换
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        // The size covers the body only: the string's encoded bytes plus the one signed byte.
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.String arg0 = packStream.ReadString();
        System.Int32 arg1 = packStream.ReadInt8();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
