/*
 * Round-trips one farm record, encoded entirely by FarmImpl, inside the header and back-filled
 * length frame, and forwards the decoded record to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_FARM_INFO : FunctionMessageSerialize
{
    public MSG_SEND_FARM_INFO()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10278);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        FarmImpl.Serialize(packStream, ((FarmImpl)(args[0])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        // The sentry is created before FarmImpl.Deserialize runs, and the object that call returns
        // replaces the local before dispatch.
        FarmInf farm = new FarmImpl(); farm.sentry = new SentryImpl(); farm = FarmImpl.Deserialize(packStream, farm);

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{farm});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
