/*
 * Round-trips an int and an optional array of general records, each encoded by GeneralImpl, in the
 * shared count-plus-marker array form, and forwards both to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_MATERIAL_LIST : FunctionMessageSerialize
{
    public MSG_SEND_MATERIAL_LIST()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10254);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // Example, assuming a four-byte int: for a two-element array the length slot receives 4 +
        // 1 + the sizes of the two records.
        GeneralImpl[] generals = (GeneralImpl[])args[1]; if (generals == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(generals).Length); if (generals.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < generals.Length; n++) GeneralImpl.Serialize(packStream, generals[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int allMaterialNum = packStream.ReadInt32();
        // This produces a GeneralImpl[] behind a GeneralInf[] variable, so storing another
        // GeneralInf implementation in it throws ArrayTypeMismatchException.
        GeneralInf[] generals; int __generalsCount = (int)packStream.ReadUint8(); if (__generalsCount == 0 && packStream.ReadUint8() == 0) generals = null; else { generals = new GeneralImpl
        [__generalsCount]; for (int __i = 0; __i < generals.Length; __i++ ) { generals[__i] = new GeneralImpl();GeneralImpl.Deserialize(packStream, generals[__i]); } }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{allMaterialNum, generals});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
