/// <summary>
/// Encodes and decodes one book record in a length-prefixed frame. Serialize writes three fixed
/// bytes, the code 10316, a two-byte length and then the book. Deserialize starts at the book
/// itself and passes the result to MessageDispatcher.ProcessCommand.
/// </summary>
public class MSG_ADD_BOOK : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_ADD_BOOK()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10316);
	
		int positionLen = packStream.GetSeek();
		// Placeholder for the payload length; it is overwritten once the payload has been written
		// and its size is known.
		packStream.WriteUint16(0);	
		
		BookImpl.Serialize(packStream, (BookInf)args[0], BookImpl.FIELD_BOOK_ARR);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		BookInf _Book = new BookImpl();
		
		_Book = BookImpl.Deserialize(packStream, _Book);
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{_Book});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
