/*
 * Encodes and decodes message 10312: a 32-bit integer, an array of lottery records and a boolean,
 * in that order. The array is framed by a one-byte count and, only when the count is zero, a
 * marker byte that tells null from empty. Serialize back-patches the body size, and Deserialize
 * mirrors the field order and forwards all three values.
 */
using System;
using U2D.Communication;

/// <summary>
/// 拉取彩票列表
/// </summary>
public class MSG_GET_LOTTERY_LIST : FunctionMessageSerialize
{
    public MSG_GET_LOTTERY_LIST() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10312);  //Msg  = 10312,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteInt32((int)args[0]);
        LotteryInfoInf[] arg1 = (LotteryInfoInf[]) args[1];
        // A null array costs two bytes (0, 0) and an empty one two bytes (0, 1). Three records
        // cost one count byte plus the records themselves.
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
                    LotteryInfoImpl.Serialize(packStream, arg1[i0], LotteryInfoImpl.FIELD_LOTTERYINFO_ARR);
                }
            }
        }
        packStream.WriteBool((bool)args[2]);
        int seek2 = packStream.GetSeek();
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.Int32 arg0 = packStream.ReadInt32();
        LotteryInfoInf[] arg1 = null;
        int len0 =(int)packStream.ReadUint8();
        // Reading the marker only when len0 is 0 keeps the stream aligned, because for a non-empty
        // array the next byte is already record data.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg1 = null;
        else
        {
            arg1 = new LotteryInfoImpl[len0];
            for(int i0=0;i0<arg1.Length;i0++)
            {
                arg1[i0] = new LotteryInfoImpl();
                LotteryInfoImpl.Deserialize(packStream, arg1[i0]);
            }
        }
        // The boolean sits after the array, so it can only be read once every record has been
        // consumed.
        System.Boolean arg2 = packStream.ReadBool();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1,arg2);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
