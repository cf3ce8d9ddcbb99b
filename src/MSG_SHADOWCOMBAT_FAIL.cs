/*
 * Sends and receives a message with no payload. Serialize writes the header bytes and a length of
 * zero, and Deserialize reads nothing before dispatching an empty argument array.
 */
using System;
using U2D.Communication;

public class MSG_SHADOWCOMBAT_FAIL : FunctionMessageSerialize
{
    public MSG_SHADOWCOMBAT_FAIL()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10336);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        // Nothing is written between the slot and the end, so this stores 0.
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
