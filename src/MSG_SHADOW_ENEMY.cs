/*
 * Round-trips an int and an optional array of shadow records, each encoded by ShadowInfoImpl. The
 * array uses the count-plus-marker form that keeps null and empty apart, and both values go to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SHADOW_ENEMY : FunctionMessageSerialize
{
    public MSG_SHADOW_ENEMY()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10214);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        packStream.WriteInt32(((Int32)(args[0])));
        // Example: a null array writes bytes 0,0, an empty one writes 0,1, and a three-element one
        // writes 3 followed by three records.
        ShadowInfoImpl[] shadows = (ShadowInfoImpl[])args[1]; if (shadows == null) { packStream.WriteUint8(0); packStream.WriteUint8(0); } else { packStream.WriteUint8((uint)(shadows).Length); if (shadows.Length == 0) packStream.WriteUint8(1); else for (int n = 0; n < shadows.Length; n++) ShadowInfoImpl.Serialize(packStream, shadows[n]); };
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        int index = packStream.ReadInt32();
        // Each element is created and then filled in place. The array's runtime type is
        // ShadowInfoImpl[], so storing another ShadowInfoInf type in it throws
        // ArrayTypeMismatchException.
        ShadowInfoInf[] shadows; int __shadowsCount = (int)packStream.ReadUint8(); if (__shadowsCount == 0 && packStream.ReadUint8() == 0) shadows = null; else { shadows = new ShadowInfoImpl
        [__shadowsCount]; for (int __i = 0; __i < shadows.Length; __i++ ) { shadows[__i] = new ShadowInfoImpl();ShadowInfoImpl.Deserialize(packStream, shadows[__i]); } }; 

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{index, shadows});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
