/// <summary>
/// Frames one benefit record under code 10320 and decodes it back for
/// MessageDispatcher.ProcessCommand as a one-element array.
/// </summary>
public class MSG_BENEFIF : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_BENEFIF()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10320);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		// args[0] must be a BenefitImpl. Any other type fails at the cast, after the header and
		// length placeholder are already written.
		BenefitImpl.Serialize(packStream, (BenefitImpl)args[0]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		BenefitInf _benefit = new BenefitImpl();
		
		// The returned value replaces the fresh instance created above, so the object dispatched
		// is whatever BenefitImpl.Deserialize returns.
		_benefit = BenefitImpl.Deserialize(packStream, _benefit);
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{_benefit});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
