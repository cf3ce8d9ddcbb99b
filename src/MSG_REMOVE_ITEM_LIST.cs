/*
 * Round-trips one int and an optional int array. Serialize writes fixed header bytes, reserves a
 * two-byte length slot, writes the fields, then seeks back to fill in the payload size.
 * Deserialize reads the same fields in the same order and passes them to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_REMOVE_ITEM_LIST : FunctionMessageSerialize
{
    public MSG_REMOVE_ITEM_LIST()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10208);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // Null goes out as count 0 then marker 0, and an empty array as count 0 then marker 1, so
        // the reader can tell them apart.
        int[] newItems = (int[])args[1]; if (newItems == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(newItems).Length); if (newItems.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < newItems.Length; n++) packStream.WriteInt32(newItems[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int catalog = packStream.ReadInt32();
        int[] newItems; int __newItemsCount = (int)packStream.ReadUint8(); if (__newItemsCount == 0 && packStream.ReadUint8() == 0) newItems = null; else { newItems = new int
        [__newItemsCount]; for (int __i = 0; __i < newItems.Length; __i++ ) newItems[__i] = packStream.ReadInt32(); }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{catalog, newItems});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
