/*
 * Round-trips a string, a friend record and a second string. The record's bytes come from
 * FriendInfoImpl's own Serialize and Deserialize and sit between the two strings inside the
 * back-filled length frame.
 */
using System;
using U2D.Communication;

public class MSG_REPLY_ADD_FRIEND : FunctionMessageSerialize
{
    public MSG_REPLY_ADD_FRIEND()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10188);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteString((args[0] as string));
        // The cast throws InvalidCastException unless args[1] is a FriendInfoImpl or null.
        FriendInfoImpl.Serialize(packStream, ((FriendInfoImpl)(args[1])));
        packStream.WriteString((args[2] as string));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        string inviteeName = packStream.ReadString();
        FriendInfoInf friendInfo = new FriendInfoImpl();
        // A fresh FriendInfoImpl is passed in and the returned object replaces it, so the
        // dispatched value is whatever Deserialize returns.
        friendInfo = FriendInfoImpl.Deserialize(packStream, friendInfo);
        string errorMsg = packStream.ReadString();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{inviteeName, friendInfo, errorMsg});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
