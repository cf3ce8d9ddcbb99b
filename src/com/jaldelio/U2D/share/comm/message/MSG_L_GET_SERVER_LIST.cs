/*
 * Encodes and decodes message 11, three arrays (Int32, string, Int32) read back as serverKey,
 * serverNameList and subIdList. Each array is written as a one-byte count followed by its
 * elements, with a second marker byte after a zero count to tell null from empty. Deserialize
 * reverses this for each array and passes all three to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
	public class MSG_L_GET_SERVER_LIST : FunctionMessageSerialize
	{
		public MSG_L_GET_SERVER_LIST ()
		{}

		public void Serialize( PackOutstream packStream, params object[] args )
		{
			packStream.WriteUint8(77);
			packStream.WriteUint8(90);
			packStream.WriteUint8(0);   //length0
			packStream.WriteUint16(11);   //msgNo
			int beginSeek = packStream.GetSeek();
			packStream.WriteUint16(0);   //length1

{
				int[] tmp = (int[]) args[0];
				// Null is encoded as count 0 followed by marker 0.
				if( tmp == null )
				{
					packStream.WriteUint8( 0 );
					packStream.WriteUint8( 0 );
				} else {

					// The count is a single Uint8 taken from tmp.Length.
					packStream.WriteUint8( (uint)tmp.Length );
					if( tmp.Length == 0 )
				{
						// An empty array is written as count 0 followed by marker 1, so the reader
						// can rebuild an empty array instead of null.
						packStream.WriteUint8( 1 );
				} else {
					for( int Count1=0; Count1 < tmp.Length; Count1++ )
					{
						// Non-empty arrays have no marker byte; for example {5, 7} writes count 2,
						// then 5 and 7 as Int32 values.
						packStream.WriteInt32( tmp[Count1] );
					}
					}
				}
			}
{
				// Uses the same null/empty/elements scheme as the first array, with strings as the
				// elements.
				string[] tmp = (string[]) args[1];
				if( tmp == null )
				{
					packStream.WriteUint8( 0 );
					packStream.WriteUint8( 0 );
				} else {

					packStream.WriteUint8( (uint)tmp.Length );
					if( tmp.Length == 0 )
				{
						packStream.WriteUint8( 1 );
				} else {
					for( int Count1=0; Count1 < tmp.Length; Count1++ )
					{
						packStream.WriteString( tmp[Count1] );
					}
					}
				}
			}
{
				int[] tmp = (int[]) args[2];
				if( tmp == null )
				{
					packStream.WriteUint8( 0 );
					packStream.WriteUint8( 0 );
				} else {

					packStream.WriteUint8( (uint)tmp.Length );
					if( tmp.Length == 0 )
				{
						packStream.WriteUint8( 1 );
				} else {
					for( int Count1=0; Count1 < tmp.Length; Count1++ )
					{
						packStream.WriteInt32( tmp[Count1] );
					}
					}
				}
			}
			int endSeek = packStream.GetSeek();

			packStream.SetSeek( beginSeek );
			packStream.WriteUint16( (uint)(endSeek -beginSeek -2) );
			packStream.SetSeek( endSeek );
		}

		public void Deserialize( Channel channel, int msgNo, PackInstream packStream )
		{
			int[] serverKey, subIdList;
			string[] serverNameList;

{

				int count = (int)packStream.ReadUint8();
				// Because && short-circuits, the marker byte is read only when count is 0, which
				// matches the writer, which emits it only then. Count 0 with marker 1 falls to the
				// else branch and yields new int[0]; count 2 skips the marker and reads two Int32
				// values.
				if( count == 0 && packStream.ReadUint8() == 0 )
				{
					serverKey = null;
				} else {
					serverKey = new int[count];
					for( int Count1=0; Count1 < serverKey.Length; Count1++ )
					{
						serverKey[Count1] = packStream.ReadInt32();
					}
				}
			}
{

				int count = (int)packStream.ReadUint8();
				if( count == 0 && packStream.ReadUint8() == 0 )
				{
					serverNameList = null;
				} else {
					serverNameList = new string[count];
					for( int Count1=0; Count1 < serverNameList.Length; Count1++ )
					{
						serverNameList[Count1] = packStream.ReadString();
					}
				}
			}
{

				int count = (int)packStream.ReadUint8();
				if( count == 0 && packStream.ReadUint8() == 0 )
				{
					subIdList = null;
				} else {
					subIdList = new int[count];
					for( int Count1=0; Count1 < subIdList.Length; Count1++ )
					{
						subIdList[Count1] = packStream.ReadInt32();
					}
				}
			}

			global::U2D.Communication.MessageDispatcher.ProcessCommand(
			      channel,
			      msgNo,
			      serverKey,
			      serverNameList,
			      subIdList );
		}

		public int GetPolicy()
		{
		    return (int)global::U2D.Communication.MessagePolicy.MSG_POLICY_AUTO_PROCESS;
		}
	}
}
