/*
 * Round-trips one byte block, written with WriteBuffer2 and read with ReadBuffer2, inside the
 * header and back-filled length frame. The bytes are forwarded unexamined to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_SEND_PLAYER_INFO : FunctionMessageSerialize
{
    public MSG_SEND_PLAYER_INFO()
    {
    }

    public void Serialize(PackOutstream packStream, params Object[] args)
    {
        packStream.WriteUint8(77);
        packStream.WriteUint8(90);
        packStream.WriteUint8(0);
        packStream.WriteUint16(10162);
        int pkgLenPos = packStream.GetSeek();
        packStream.WriteUint16(0);
        // The as operator turns a non-byte[] argument into null rather than throwing.
        packStream.WriteBuffer2((args[0] as byte[]));
        int pkgEndPos = packStream.GetSeek();
        packStream.SetSeek(pkgLenPos);
        // Because the length slot is two bytes, the whole payload, block included, has to fit what
        // WriteUint16 can store.
        packStream.WriteUint16((uint)(pkgEndPos - pkgLenPos - 2));
        packStream.SetSeek(pkgEndPos);
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        byte[] playerBytes = packStream.ReadBuffer2();

        MessageDispatcher.ProcessCommand(channel, msgNo, new Object[]{playerBytes});
    }

    public int GetPolicy()
    {
        return 4;
    }
};
