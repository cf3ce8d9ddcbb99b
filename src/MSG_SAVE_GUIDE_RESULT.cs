/*
 * Round-trips a string followed by a small integer inside the back-filled length frame and
 * forwards them to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SAVE_GUIDE_RESULT : FunctionMessageSerialize
{
    public MSG_SAVE_GUIDE_RESULT()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10298);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteString((args[0] as string));
        // The int is passed to WriteInt8 and read back with ReadInt8, so only values that fit the
        // one-byte form come back unchanged.
        packStream.WriteInt8(((Int32)(args[1])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        string playerid = packStream.ReadString();
        // This is read after the string, as it was written; swapping the two reads would misparse
        // both fields.
        int errCode = packStream.ReadInt8();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{playerid, errCode});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
