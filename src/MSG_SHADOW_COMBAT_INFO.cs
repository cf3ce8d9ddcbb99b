/*
 * Round-trips one shadow-combat record, encoded entirely by ShadowCombatInfoImpl, inside the
 * header and back-filled length frame, and forwards it to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SHADOW_COMBAT_INFO : FunctionMessageSerialize
{
    public MSG_SHADOW_COMBAT_INFO()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10222);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // The cast needs a ShadowCombatInfoImpl or null; any other type throws
        // InvalidCastException.
        ShadowCombatInfoImpl.Serialize(packStream, ((ShadowCombatInfoImpl)(args[0])));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        // The object that Deserialize returns, which need not be the one passed in, is what gets
        // dispatched.
        ShadowCombatInfoInf combat = new ShadowCombatInfoImpl(); combat = ShadowCombatInfoImpl.Deserialize(packStream, combat);

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{combat});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
