/*
 * Round-trips an optional int array as the whole payload, framed by header bytes and a back-filled
 * two-byte length, and forwards the decoded array to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_REMVOE_BOOK : FunctionMessageSerialize
{
    public MSG_REMVOE_BOOK()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10318);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // The count is written as one byte and read back as one, so only arrays of up to 255
        // elements rebuild intact.
        int[] bookids = (int[])args[0]; if (bookids == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(bookids).Length); if (bookids.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < bookids.Length; n++) packStream.WriteInt32(bookids[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        // The marker byte is read only when the count is 0, which matches the writer. Marker 0
        // yields null, and any other value yields an empty array.
        int[] bookids; int __bookidsCount = (int)packStream.ReadUint8(); if (__bookidsCount == 0 && packStream.ReadUint8() == 0) bookids = null; else { bookids = new int
        [__bookidsCount]; for (int __i = 0; __i < bookids.Length; __i++ ) bookids[__i] = packStream.ReadInt32(); }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{bookids});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
