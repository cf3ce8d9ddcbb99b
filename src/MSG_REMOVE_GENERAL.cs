/*
 * Encodes and decodes message 10180, whose body is just an array of 32-bit integers. The array is
 * written as a one-byte count and its values, with a marker byte after a zero count so the reader
 * can tell null from empty.
 */
using System;
using U2D.Communication;

/// <summary>
/// 删除武将
/// </summary>
public class MSG_REMOVE_GENERAL : FunctionMessageSerialize
{
    public MSG_REMOVE_GENERAL() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10180);  //Msg  = 10180,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        int[] arg0 = (int[]) args[0];
        // For [5, 7] the body is 1 + 8 = 9 bytes. A null array gives bytes 0, 0 and an empty one
        // 0, 1, both with a size of 2.
        if(arg0 == null)
        {
            packStream.WriteUint8(0);
            packStream.WriteUint8(0);
        }
        else
        {
            packStream.WriteUint8((uint)arg0.Length);
            if(arg0.Length == 0)
            {
                packStream.WriteUint8(1);
            }
            else
            {
                for(int i0=0;i0<arg0.Length;i0++)
                {
                    packStream.WriteInt32(arg0[i0]);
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
        System.Int32[] arg0 = null;
        int len0 =(int)packStream.ReadUint8();
        // Because && short-circuits, the marker byte is consumed only when len0 is 0, and any
        // nonzero marker yields an empty array.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg0 = null;
        else
        {
            arg0 = new System.Int32[len0];
            for(int i0=0;i0<arg0.Length;i0++)
            {
                arg0[i0] = packStream.ReadInt32();
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
