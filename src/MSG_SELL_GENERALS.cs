/*
 * Round-trips a single bool inside the shared frame of header bytes and a two-byte length that is
 * back-filled after the payload. Deserialize forwards the bool to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SELL_GENERALS : FunctionMessageSerialize
{
    public MSG_SELL_GENERALS()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10164);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteBool(((Boolean)(args[0])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        // If the bool takes one byte, the slot holds 1, because the two bytes of the length slot
        // are subtracted.
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        bool success = packStream.ReadBool();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{success});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
