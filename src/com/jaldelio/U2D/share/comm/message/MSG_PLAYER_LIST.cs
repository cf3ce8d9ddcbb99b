/*
 * Encodes and decodes message code 15 (MSG_PLAYER_LIST_CODE): an 8-bit id and a string array. The
 * array uses a count byte plus, when the count is 0, a marker byte that distinguishes a null array
 * from an empty one. Serialize writes this layout and Deserialize reverses it before dispatching.
 */
using U2D.Communication;

namespace com.jaldelio.U2D.share.comm.message
{
    // 返回本游戏的角色列表
    public class MSG_PLAYER_LIST : FunctionMessageSerialize
    {
        /// <summary>
        /// Serialize the message.
        /// </summary>
        public void Serialize(PackOutstream packStream, params object[] args)
        {
            packStream.WriteUint8(77);
            packStream.WriteUint8(90);
            packStream.WriteUint8(0);
            packStream.WriteUint16(15);
            // reserve the position of message body length
            int pos = packStream.GetSeek();
            packStream.WriteUint16(0);
            packStream.WriteInt8((int)args[0]);
            string[] _res = (string[])args[1];
            // Null is written as count 0 then marker 0; an empty array as count 0 then marker 1; a
            // non-empty array as its count and its strings, with no marker. The count is written
            // as a single unsigned byte.
            if (_res == null)
            {
                packStream.WriteUint8(0);
                packStream.WriteUint8(0);
            }
            else
            {
                packStream.WriteUint8((uint)_res.Length);
                if (_res.Length == 0)
                {
                    packStream.WriteUint8(1);
                }
                else
                {
                    for (int i = 0; i < _res.Length; i++)
                    {
                        packStream.WriteString(_res[i]);
                    }
                }
            }
            // write message body length
            int end = packStream.GetSeek();
            packStream.SetSeek(pos);
            packStream.WriteUint16((uint)(end - pos - 2));
            packStream.SetSeek(end);

        }

        /// <summary>
        /// Deserialize the message.
        /// </summary>		
        public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
        {

            int game_id = packStream.ReadInt8();
            string[] _arr_r1;
            int _blen1 = (int)packStream.ReadUint8();
            // Short-circuiting means the marker is read only when the count is 0; count 0 with
            // marker 1 falls to the else branch and yields a zero-length array.
            if (_blen1 == 0 && packStream.ReadUint8() == 0)
            {
                _arr_r1 = null;
            }
            else
            {
                _arr_r1 = new string[_blen1];
                for (int i = 0; i < _arr_r1.Length; i++)
                {
                    _arr_r1[i] = packStream.ReadString();
                }

            }
			string[] players = _arr_r1;
            MessageDispatcher.ProcessCommand(channel, msgNo, game_id,players);
        }


        public int GetPolicy()
        {
            return PolicyConst.Client;
        }

    }

}
