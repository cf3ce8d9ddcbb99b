/*
 * Encodes and decodes message 10220, a 32-bit integer followed by an array of 32-bit integers. The
 * array is written as a one-byte count and then the values, with a marker byte after a zero count
 * to tell null from empty. Deserialize mirrors this layout and dispatches both values.
 */
using System;
using U2D.Communication;

public class MSG_RECRUIT_GENERAL : FunctionMessageSerialize
{
    public MSG_RECRUIT_GENERAL() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10220);  //Msg  = 10220,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteInt32((int)args[0]);
        int[] arg1 = (int[]) args[1];
        // For [5, 7] the body is 4 bytes for args[0], 1 count byte and 8 value bytes, so the
        // patched size is 13. A null array gives 4 + 2 = 6.
        if(arg1 == null)
        {
            packStream.WriteUint8(0);
            packStream.WriteUint8(0);
        }
        else
        {
            packStream.WriteUint8((uint)arg1.Length);
            if(arg1.Length == 0)
            {
                packStream.WriteUint8(1);
            }
            else
            {
                for(int i0=0;i0<arg1.Length;i0++)
                {
                    packStream.WriteInt32(arg1[i0]);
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
        System.Int32 arg0 = packStream.ReadInt32();
        System.Int32[] arg1 = null;
        int len0 =(int)packStream.ReadUint8();
        // The marker is read only for a zero count, which matches where Serialize wrote it.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg1 = null;
        else
        {
            arg1 = new System.Int32[len0];
            for(int i0=0;i0<arg1.Length;i0++)
            {
                arg1[i0] = packStream.ReadInt32();
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
