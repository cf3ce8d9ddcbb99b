/*
 * Encodes and decodes message 10118, whose body is a signed byte, a bonus record and a string, in
 * that order. Serialize writes the three tag bytes, the message number, a size placeholder and the
 * body, then seeks back to fill in the size. Deserialize reads the body fields in the same order
 * and hands them to MessageDispatcher.ProcessCommand.
 */
using System;
using U2D.Communication;

public class MSG_END_GAME : FunctionMessageSerialize
{
    public MSG_END_GAME() { }

    public void Serialize(PackOutstream packStream, params System.Object[] args)
    {
        packStream.WriteUint8(0x4d);    //SessionTag = 'M',
        packStream.WriteUint8(0x5a);    //SessionTag = 'Z',
        packStream.WriteUint8(0);       //SessionTag = 0,
        packStream.WriteUint16(10118);  //Msg  = 10118,
        // Remember where the size field starts so it can be back-patched once the body length is
        // known.
        int seek = packStream.GetSeek();
        packStream.WriteUint16(0);      //dwMsgSize = 0,
        packStream.WriteInt8((int)args[0]);  //需要进行类型转换
        BonusImpl.Serialize(packStream, (BonusImpl)args[1]);
        packStream.WriteString((string)args[2]);
        int seek2 = packStream.GetSeek();
        // The size counts only body bytes: seek2 minus seek, minus the two bytes of the size field
        // itself.
        packStream.SetSeek(seek);
        packStream.WriteUint16((uint)(seek2 - seek - 2));
        packStream.SetSeek(seek2); 
    }

    public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
    {
        System.Int32 arg0 = packStream.ReadInt8();
        BonusInf arg1 = new BonusImpl();
        // The record returned by BonusImpl.Deserialize replaces the fresh instance, and that
        // returned value is what gets dispatched.
        arg1 = BonusImpl.Deserialize(packStream, arg1);
        System.String arg2 = packStream.ReadString();
        MessageDispatcher.ProcessCommand(channel, msgNo, arg0,arg1,arg2);
    }

    public int GetPolicy()
    {
        return 4;
    }
}
