/*
 * Round-trips an int and an optional array of friend records. Each record is written and read by
 * FriendInfoImpl. The array uses the shared count-plus-marker form, which keeps null apart from
 * empty. The decoded values go to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SELECT_FRIEND_GENERAL : FunctionMessageSerialize
{
    public MSG_SELECT_FRIEND_GENERAL()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10210);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // The cast needs a FriendInfoImpl[] at run time; any other array type throws
        // InvalidCastException.
        FriendInfoImpl[] players = (FriendInfoImpl[])args[1]; if (players == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(players).Length); if (players.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < players.Length; n++) FriendInfoImpl.Serialize(packStream, players[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int selectType = packStream.ReadInt32();
        // The array is built as FriendInfoImpl[] behind a FriendInfoInf[] variable, so storing
        // another implementation in it throws ArrayTypeMismatchException. Each element is filled
        // in place.
        FriendInfoInf[] players; int __playersCount = (int)packStream.ReadUint8(); if (__playersCount == 0 && packStream.ReadUint8() == 0) players = null; else { players = new FriendInfoImpl
        [__playersCount]; for (int __i = 0; __i < players.Length; __i++ ) { players[__i] = new FriendInfoImpl();FriendInfoImpl.Deserialize(packStream, players[__i]); } }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{selectType, players});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
