/*
 * Round-trips one combat record, encoded entirely by CombatImpl, inside the header and back-filled
 * length frame, and forwards it to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_START_COMBAT : FunctionMessageSerialize
{
    public MSG_START_COMBAT()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10178);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // The cast throws InvalidCastException unless args[0] is a CombatImpl or null.
        CombatImpl.Serialize(packStream, ((CombatImpl)(args[0])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        // Player and monster objects are attached before CombatImpl.Deserialize runs, and the
        // object that call returns replaces the local before dispatch.
        CombatInf result = new CombatImpl(); result.player = new CombatPlayerImpl();result.monster = new CombatMonsterImpl(); result = CombatImpl.Deserialize(packStream, result);

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{result});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
