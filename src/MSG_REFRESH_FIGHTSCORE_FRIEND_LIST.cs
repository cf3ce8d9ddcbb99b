/*
 * Encodes and decodes message 10286, a 32-bit integer followed by an array of strings. The array
 * is framed by a one-byte count and, only when that count is zero, a marker byte that separates
 * null (0) from empty (1). Deserialize mirrors the order exactly and dispatches both values.
 */
using System;
using U2D.Communication;

public class MSG_REFRESH_FIGHTSCORE_FRIEND_LIST : FunctionMessageSerialize
{
    public MSG_REFRESH_FIGHTSCORE_FRIEND_LIST() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10286);  //Msg  = 10286,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteInt32((int)args[0]);
        string[] arg1 = (string[]) args[1];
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
                    // Strings are written back to back with no separator, so the reader depends on
                    // WriteString's own encoding to find each boundary.
                    packStream.WriteString(arg1[i0]);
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
        System.String[] arg1 = null;
        int len0 =(int)packStream.ReadUint8();
        // When len0 is 0, one more byte is consumed: 0 means null and any other value an empty
        // array. Otherwise len0 strings follow.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg1 = null;
        else
        {
            arg1 = new System.String[len0];
            for(int i0=0;i0<arg1.Length;i0++)
            {
                arg1[i0] = packStream.ReadString();
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
