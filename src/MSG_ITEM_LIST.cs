/*
 * Encodes and decodes message 10206, a 32-bit integer and an array of item records. Serialize
 * expects the array as ItemImpl[], while Deserialize builds an ItemImpl[] and exposes it as
 * ItemInf[]. Null and empty arrays are kept apart by a marker byte that follows a zero count.
 */
using System;
using U2D.Communication;

/// <summary>
/// 拉取物品列表
/// </summary>
public class MSG_ITEM_LIST : FunctionMessageSerialize
{
    public MSG_ITEM_LIST() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10206);  //Msg  = 10206,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteInt32((int)args[0]);
        // The cast needs args[1] to be an ItemImpl[] or null. An array created as ItemInf[] fails
        // it, even if every element is an ItemImpl.
        ItemImpl[] arg1 = (ItemImpl[]) args[1];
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
                    ItemImpl.Serialize(packStream, arg1[i0]);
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
        ItemInf[] arg1 = null;
        int len0 =(int)packStream.ReadUint8();
        // With count 0 the marker decides between null (0) and empty (nonzero). With a nonzero
        // count there is no marker and the records start at once.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg1 = null;
        else
        {
            arg1 = new ItemImpl[len0];
            for(int i0=0;i0<arg1.Length;i0++)
            {
                arg1[i0] = new ItemImpl();
                ItemImpl.Deserialize(packStream, arg1[i0]);
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
