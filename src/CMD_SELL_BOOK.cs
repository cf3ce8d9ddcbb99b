/*
 * Encodes message 10253 with an int array, written as a one-byte count plus int32 values.
 * Deserialize rebuilds the array, keeping null and empty apart, and passes it to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10253
/// </summary>
public class CMD_SELL_BOOK : FunctionMessageSerialize
{
	public CMD_SELL_BOOK(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10253);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		int[] bookId = (int[])args[0];
		// Null is written as count 0 plus a 0 byte, and an empty array as count 0 plus a 1 byte.
		// The array [7, 9] is count 2 then two int32 values, with no extra byte.
		if(bookId == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(bookId.Length));
			if(bookId.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int bookIdIndex = 0; bookIdIndex < bookId.Length; bookIdIndex++){
					packStream.WriteInt32(bookId[bookIdIndex]);
				}
			}
		}
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int[] bookId;
		int bookIdListLength = (int)packStream.ReadUint8();
		// Because of &&, the extra byte is read only when the count is 0. A 0 then 0 yields null;
		// a 0 then any other byte yields an empty array.
		if(bookIdListLength == 0 && packStream.ReadUint8() == 0){
			bookId = null;
		}else{
			bookId = new int[bookIdListLength];
			for(int bookIdIndex = 0; bookIdIndex < bookId.Length; bookIdIndex++){
				bookId[bookIdIndex] = packStream.ReadInt32();
			}
		}
		MessageDispatcher.ProcessCommand(channel,msgNo,bookId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
