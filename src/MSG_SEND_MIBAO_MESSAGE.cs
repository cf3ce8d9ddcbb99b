/*
 * Round-trips two strings inside the header and back-filled length frame and forwards them to
 * MessageDispatcher.ProcessCommand in the order they were written.
 */
using System;
using U2D.Communication;

public class MSG_SEND_MIBAO_MESSAGE : FunctionMessageSerialize
{
    public MSG_SEND_MIBAO_MESSAGE()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10252);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteString((args[0] as string));
        // args[1] must be a string or null, because the as operator yields null for any other type
        // instead of throwing.
        packStream.WriteString((args[1] as string));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        string name = packStream.ReadString();
        // Reads follow the write order, so the first string read is the one taken from args[0].
        string text = packStream.ReadString();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{name, text});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
