/*
 * Encodes and decodes message 10296, a boolean followed by an array of guide records. Serialize
 * writes the tag bytes, the number, a size placeholder and the body, then returns to patch the
 * size. Deserialize reads the boolean, rebuilds the array and dispatches both.
 */
using System;
using U2D.Communication;

public class MSG_GUIDE_INFO : FunctionMessageSerialize
{
    public MSG_GUIDE_INFO() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10296);  //Msg  = 10296,
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteBool((bool)args[0]);
        GuideInfoInf[] arg1 = (GuideInfoInf[]) args[1];
        // Array framing: null writes 0 then 0, an empty array writes 0 then 1, and otherwise the
        // count byte is followed directly by the records.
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
                    GuideInfoImpl.Serialize(packStream, arg1[i0], GuideInfoImpl.FIELD_GUIDEINFO_ARR);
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
        System.Boolean arg0 = packStream.ReadBool();
        GuideInfoInf[] arg1 = null;
        int len0 =(int)packStream.ReadUint8();
        // The extra byte is consumed only when the count is zero, which matches the marker
        // Serialize writes in exactly that case.
        if(len0 == 0 && packStream.ReadUint8() == 0)
            arg1 = null;
        else
        {
            arg1 = new GuideInfoImpl[len0];
            for(int i0=0;i0<arg1.Length;i0++)
            {
                // Each slot gets a new GuideInfoImpl that Deserialize fills in place; its return
                // value is not used here.
                arg1[i0] = new GuideInfoImpl();
                GuideInfoImpl.Deserialize(packStream, arg1[i0]);
            }
        }
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
