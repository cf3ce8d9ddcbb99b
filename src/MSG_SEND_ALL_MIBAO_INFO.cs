/*
 * Round-trips an int and an optional MiBaoImpl array, with each element encoded by MiBaoImpl and
 * the array in the count-plus-marker form, then forwards both to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_ALL_MIBAO_INFO : FunctionMessageSerialize
{
    public MSG_SEND_ALL_MIBAO_INFO()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10232);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // Elements are written back to back with no separators, so each MiBaoImpl.Serialize must
        // produce exactly what MiBaoImpl.Deserialize reads.
        MiBaoImpl[] mibao = (MiBaoImpl[])args[1]; if (mibao == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(mibao).Length); if (mibao.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < mibao.Length; n++) MiBaoImpl.Serialize(packStream, mibao[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int allNum = packStream.ReadInt32();
        // Example: count 0 then marker 1 yields an empty MiBaoImpl[0], and count 3 reads three
        // records with no marker byte.
        MiBaoInf[] mibao; int __mibaoCount = (int)packStream.ReadUint8(); if (__mibaoCount == 0 && packStream.ReadUint8() == 0) mibao = null; else { mibao = new MiBaoImpl
        [__mibaoCount]; for (int __i = 0; __i < mibao.Length; __i++ ) { mibao[__i] = new MiBaoImpl();MiBaoImpl.Deserialize(packStream, mibao[__i]); } }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{allNum, mibao});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
