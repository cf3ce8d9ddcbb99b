/*
 * Round-trips a bool followed by a string, framed by header bytes and a back-filled two-byte
 * length, and forwards both to MessageDispatcher.ProcessCommand in the order they were written.
 */
using System;
using U2D.Communication;

public class MSG_REPLACE_NAME : FunctionMessageSerialize
{
    public MSG_REPLACE_NAME()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10324);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // Unboxing throws InvalidCastException if args[0] is not a boxed bool, and
        // NullReferenceException if it is null.
        packStream.WriteBool(((Boolean)(args[0])));
        packStream.WriteString((args[1] as string));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        bool success = packStream.ReadBool();
        string newName = packStream.ReadString();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{success, newName});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
