/*
 * Encodes and decodes message 10274, a string followed by an array of friend-farm records. The
 * array uses a one-byte count, plus a marker byte when the count is zero, so that null and empty
 * arrays stay distinct. Deserialize rebuilds the array element by element and dispatches the
 * string and the array.
 */
using System;
using U2D.Communication;

/// <summary>
/// 获取好友农场信息
/// </summary>
public class MSG_GET_FRIEND_FARM_INFO : FunctionMessageSerialize
{
    public MSG_GET_FRIEND_FARM_INFO() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10274);  //Msg  = 10274,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteString((string)args[0]);
        FriendFarmInfoInf[] arg1 = (FriendFarmInfoInf[]) args[1];
        // Null is written as count 0 and marker 0, an empty array as count 0 and marker 1, and a
        // non-empty array as its count with no marker.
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
                    FriendFarmInfoImpl.Serialize(packStream, arg1[i0], FriendFarmInfoImpl.FIELD_FRIENDFARMINFO_ARR);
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
        System.String arg0 = packStream.ReadString();
        FriendFarmInfoInf[] arg1 = null;
        int len0 =(int)packStream.ReadUint8();
        // The marker is read only when the count is zero, because && short-circuits. A marker of 0
        // yields null and any other value yields a zero-length array.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg1 = null;
        else
        {
            arg1 = new FriendFarmInfoImpl[len0];
            for(int i0=0;i0<arg1.Length;i0++)
            {
                arg1[i0] = new FriendFarmInfoImpl();
                FriendFarmInfoImpl.Deserialize(packStream, arg1[i0]);
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
