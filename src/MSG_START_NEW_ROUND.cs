/*
 * Round-trips an int and a bool inside the header and back-filled length frame and forwards them
 * to MessageDispatcher.ProcessCommand in the order they were written.
 */
using System;
using U2D.Communication;

public class MSG_START_NEW_ROUND : FunctionMessageSerialize
{
    public MSG_START_NEW_ROUND()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10030);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        packStream.WriteBool(((Boolean)(args[1])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        // Example, with a four-byte int and a one-byte bool: the payload is 5 bytes, so the slot
        // holds 5.
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int roundIndex = packStream.ReadInt32();
        // This is read after the int, matching the order in Serialize.
        bool hurt = packStream.ReadBool();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{roundIndex, hurt});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
