/*
 * Encodes and decodes message 10194, whose body is one friend-info record. Serialize frames it
 * with the tag bytes, the number and a back-patched size field. Deserialize reads the record into
 * a new FriendInfoImpl and passes the returned value to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

/// <summary>
/// 查找好友逻辑
/// </summary>
public class MSG_FIND_FRIEND : FunctionMessageSerialize
{
    public MSG_FIND_FRIEND() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10194);  //Msg  = 10194,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        FriendInfoImpl.Serialize(packStream, (FriendInfoImpl)args[0]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        // The size excludes the size field's own two bytes: a body that runs from seek + 2 to
        // seek2 gives seek2 - seek - 2.
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        FriendInfoInf arg0 = new FriendInfoImpl();
        arg0 = FriendInfoImpl.Deserialize(packStream, arg0);
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
