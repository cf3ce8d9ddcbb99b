/*
 * Round-trips a single string through the shared packet layout: header bytes, a back-filled
 * two-byte length, then the string, which Deserialize reads and forwards alone to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_REMOVE_REVENGE : FunctionMessageSerialize
{
    public MSG_REMOVE_REVENGE()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10290);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteString((args[0] as string));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        // The stored size leaves out the length slot itself: end position minus slot position
        // minus the slot's two bytes.
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        string name = packStream.ReadString();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{name});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
