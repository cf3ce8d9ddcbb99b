/*
 * Builds and parses the request that strengthens a main general: a main general id followed by
 * three lists, holding vice general ids, items and book ids. Serialize writes a fixed header, the
 * message code, a two-byte length placeholder and then the body, and patches the length once the
 * body is complete. Deserialize reads the body fields in the same order and widths. It then hands
 * them, with the channel and message number, to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10109
/// Strengthens the main general with the vice generals, the items (id and amount) and the books.
/// </summary>
public class CMD_STRENGTH_GENERAL : FunctionMessageSerialize
{
	public CMD_STRENGTH_GENERAL(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10109);
		// oldSeek marks the placeholder so it can be overwritten after the body is written.
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// Each cast on args throws InvalidCastException for a boxed value of another type, so args
		// must be int, int[], ItemImpl[] and int[] in that order.
		packStream.WriteInt32((int)args[0]);
		int[] viceIds = (int[])args[1];
		// Each list uses a count byte plus a marker byte that is written only when the count is 0:
		// null is 0,0, empty is 0,1, and {5, 7} is 2 followed by the two ids.
		if(viceIds == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(viceIds.Length));
			if(viceIds.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int viceIdsIndex = 0; viceIdsIndex < viceIds.Length; viceIdsIndex++){
					packStream.WriteInt32(viceIds[viceIdsIndex]);
				}
			}
		}
		ItemImpl[] items = (ItemImpl[])args[2];
		if(items == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(items.Length));
			if(items.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int itemsIndex = 0; itemsIndex < items.Length; itemsIndex++){
					ItemImpl.Serialize(packStream,items[itemsIndex]);
				}
			}
		}
		int[] bookIds = (int[])args[3];
		if(bookIds == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(bookIds.Length));
			if(bookIds.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int bookIdsIndex = 0; bookIdsIndex < bookIds.Length; bookIdsIndex++){
					packStream.WriteInt32(bookIds[bookIdsIndex]);
				}
			}
		}
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// The length counts the body only: if the body ends 20 bytes after the placeholder,
		// newSeek - oldSeek is 22 and 20 is written.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int mainId = packStream.ReadInt32();
		int[] viceIds;
		int viceIdsLength = (int)packStream.ReadUint8();
		// The marker is read only when the count is 0, because && short-circuits; a nonzero marker
		// yields an empty array rather than null.
		if(viceIdsLength == 0 && packStream.ReadUint8() == 0){
			viceIds = null;
		}else{
			viceIds = new int[viceIdsLength];
			for(int viceIdsIndex = 0; viceIdsIndex < viceIds.Length; viceIdsIndex++){
				viceIds[viceIdsIndex] = packStream.ReadInt32();
			}
		}
		ItemInf[] items;
		int itemsLength = (int)packStream.ReadUint8();
		if(itemsLength == 0 && packStream.ReadUint8() == 0){
			items = null;
		}else{
			items = new ItemImpl[itemsLength];
			for(int itemsIndex = 0; itemsIndex < items.Length; itemsIndex++){
				items[itemsIndex] = new ItemImpl();
				ItemImpl.Deserialize(packStream, items[itemsIndex]);
			}
		}
		int[] bookIds;
		int bookIdsLength = (int)packStream.ReadUint8();
		if(bookIdsLength == 0 && packStream.ReadUint8() == 0){
			bookIds = null;
		}else{
			bookIds = new int[bookIdsLength];
			for(int bookIdsIndex = 0; bookIdsIndex < bookIds.Length; bookIdsIndex++){
				bookIds[bookIdsIndex] = packStream.ReadInt32();
			}
		}
		MessageDispatcher.ProcessCommand(channel,msgNo,mainId,viceIds,items,bookIds);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
