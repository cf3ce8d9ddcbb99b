/*
 * Round-trips a single small integer inside the header and back-filled length frame and forwards
 * it to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SHIELD_LOTTERY : FunctionMessageSerialize
{
    public MSG_SHIELD_LOTTERY()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10310);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // The value is written through WriteInt8 and read with ReadInt8, so keep it within the
        // one-byte range. A boxed value that is not an Int32 throws InvalidCastException.
        packStream.WriteInt8(((Int32)(args[0])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int flag = packStream.ReadInt8();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{flag});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
