/// <summary>
/// Frames a 16-bit integer and a bonus record under code 10256. Deserialize reads them in that
/// order and dispatches both, integer first.
/// </summary>
public class MSG_AUTO_FIGHT_BONUS : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_AUTO_FIGHT_BONUS()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10256);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		// The argument is unboxed as int and written with WriteInt16. ReadInt16 returns it as an
		// int again on the reading side.
		packStream.WriteInt16((int)args[0]);
		BonusImpl.Serialize(packStream, (BonusImpl)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int levelLimited = packStream.ReadInt16();
		
		BonusInf _Bonus = new BonusImpl();
		
		_Bonus = BonusImpl.Deserialize(packStream, _Bonus);
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{levelLimited, _Bonus});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
