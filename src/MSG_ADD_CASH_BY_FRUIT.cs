/// <summary>
/// Frames a 32-bit integer followed by a ground record under code 10276. Deserialize reads them
/// back in the same order and forwards both to MessageDispatcher.ProcessCommand, integer first, so
/// writer and reader must change together.
/// </summary>
public class MSG_ADD_CASH_BY_FRUIT : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_ADD_CASH_BY_FRUIT()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10276);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt32((int)args[0]);
		GroundImpl.Serialize(packStream, (GroundImpl)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// The length counts only the payload after the two-byte field: a 4-byte integer plus an
		// n-byte record gives 4 + n.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int money = packStream.ReadInt32();
		
		GroundInf _UserBaseInfo = new GroundImpl();
		
		_UserBaseInfo = GroundImpl.Deserialize(packStream, _UserBaseInfo);
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{money, _UserBaseInfo});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
