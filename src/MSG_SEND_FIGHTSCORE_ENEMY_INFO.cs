/*
 * Round-trips an int and an optional array of fight-score enemy records, each encoded by
 * FightScoreEnemyInfoImpl, with the array in the count-plus-marker form. Deserialize reads them in
 * the written order and forwards both to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_FIGHTSCORE_ENEMY_INFO : FunctionMessageSerialize
{
    public MSG_SEND_FIGHTSCORE_ENEMY_INFO()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10282);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // The count byte comes before the elements. For an empty or null array a second byte
        // follows in place of elements, so a null array and an empty array each take two bytes.
        FightScoreEnemyInfoImpl[] infos = (FightScoreEnemyInfoImpl[])args[1]; if (infos == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(infos).Length); if (infos.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < infos.Length; n++) FightScoreEnemyInfoImpl.Serialize(packStream, infos[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int index = packStream.ReadInt32();
        // The short-circuit && ties the marker read to a zero count, mirroring the writer.
        FightScoreEnemyInfoInf[] infos; int __infosCount = (int)packStream.ReadUint8(); if (__infosCount == 0 && packStream.ReadUint8() == 0) infos = null; else { infos = new FightScoreEnemyInfoImpl
        [__infosCount]; for (int __i = 0; __i < infos.Length; __i++ ) { infos[__i] = new FightScoreEnemyInfoImpl();FightScoreEnemyInfoImpl.Deserialize(packStream, infos[__i]); } }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{index, infos});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
