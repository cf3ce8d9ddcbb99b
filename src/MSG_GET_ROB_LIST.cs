/*
 * Encodes and decodes message 10240: a 16-bit integer, a 32-bit integer and an array of
 * friend-info records. The first value is unboxed from an int but written in two bytes, then read
 * back into an Int32. The array carries a one-byte count and, when that count is zero, a marker
 * byte that separates null from empty.
 */
using System;
using U2D.Communication;

public class MSG_GET_ROB_LIST : FunctionMessageSerialize
{
    public MSG_GET_ROB_LIST() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10240);  //Msg  = 10240,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        // args[0] is unboxed as int, so a boxed short throws, yet the value travels in a 16-bit
        // field.
        packStream.WriteInt16((int)args[0]);
        packStream.WriteInt32((int)args[1]);
        FriendInfoImpl[] arg2 = (FriendInfoImpl[]) args[2];
        if(arg2 == null)
        {
            packStream.WriteUint8(0);
            packStream.WriteUint8(0);
        }
        else
        {
            packStream.WriteUint8((uint)arg2.Length);
            if(arg2.Length == 0)
            {
                packStream.WriteUint8(1);
            }
            else
            {
                for(int i0=0;i0<arg2.Length;i0++)
                {
                    FriendInfoImpl.Serialize(packStream, arg2[i0]);
                }
            }
        }
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.Int32 arg0 = packStream.ReadInt16();
        System.Int32 arg1 = packStream.ReadInt32();
        FriendInfoInf[] arg2 = null;
        int len0 =(int)packStream.ReadUint8();
        // With count 0 the next byte decides the result: 0 gives null and anything else an empty
        // array. With count 3 no marker is read and three records follow.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg2 = null;
        else
        {
            arg2 = new FriendInfoImpl[len0];
            for(int i0=0;i0<arg2.Length;i0++)
            {
                arg2[i0] = new FriendInfoImpl();
                FriendInfoImpl.Deserialize(packStream, arg2[i0]);
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1,arg2);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
