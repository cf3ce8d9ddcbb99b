/*
 * Round-trips an int and a string inside the shared frame of header bytes and a back-filled
 * two-byte length, and forwards them to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_REWARD_INFO : FunctionMessageSerialize
{
    public MSG_REWARD_INFO()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10328);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // Unboxing requires a boxed Int32 exactly; a boxed short or long throws
        // InvalidCastException even though its value would fit.
        packStream.WriteInt32(((Int32)(args[0])));
        packStream.WriteString((args[1] as string));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int type = packStream.ReadInt32();
        string label = packStream.ReadString();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{type, label});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
