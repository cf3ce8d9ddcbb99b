/*
 * Frames an empty payload. Serialize emits the header bytes and a zero length, and Deserialize
 * consumes nothing before dispatching an empty argument array to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_STARTCOMBAT_FAIL : FunctionMessageSerialize
{
    public MSG_STARTCOMBAT_FAIL()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10332);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {

        // Any arguments passed to Serialize are ignored, so the dispatched array is always empty.
        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
