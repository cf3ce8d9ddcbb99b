/*
 * Round-trips a string and a small integer inside the header and back-filled length frame and
 * forwards them to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_PROMT : FunctionMessageSerialize
{
    public MSG_SEND_PROMT()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10182);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteString((args[0] as string));
        // Unboxing needs a boxed Int32. The value then goes through WriteInt8, so only what
        // ReadInt8 can return comes back unchanged.
        packStream.WriteInt8(((Int32)(args[1])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        string promtText = packStream.ReadString();
        // This is read after the string, as it was written.
        int index = packStream.ReadInt8();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{promtText, index});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
