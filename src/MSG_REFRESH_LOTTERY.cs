/*
 * Encodes and decodes message 10306, a 32-bit integer followed by an array of lottery records. Its
 * body matches MSG_GET_LOTTERY_LIST's body without the trailing boolean. Serialize writes the
 * header, a size placeholder and the body, then seeks back to patch the size. Deserialize reads
 * the same fields in order and dispatches them.
 */
using System;
using U2D.Communication;

/// <summary>
/// 自己开奖,其他玩家参与后
/// </summary>
public class MSG_REFRESH_LOTTERY : FunctionMessageSerialize
{
    public MSG_REFRESH_LOTTERY() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10306);  //Msg  = 10306,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteInt32((int)args[0]);
        LotteryInfoInf[] arg1 = (LotteryInfoInf[]) args[1];
        // Null and empty arrays both start with count 0, and the marker byte that follows, 0 for
        // null and 1 for empty, keeps them apart.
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
        // Only a zero count is followed by a marker, so the && reads it just in that case. A
        // nonzero len0 goes straight to the records.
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
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
