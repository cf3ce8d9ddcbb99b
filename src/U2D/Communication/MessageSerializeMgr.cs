/*
 * Holds one codec per message number, and Register replaces any earlier codec for that number. The
 * read thread calls Get for every packet. A null result makes Channel dispatch the message without
 * fields.
 */
using System.Collections.Generic;

namespace U2D.Communication
{
	/// <summary>
	/// 消息号到编解码器的登记表。通道的读线程也会查它，所以加锁。
	/// </summary>
	public static class MessageSerializeMgr
	{
		private static readonly Dictionary<int, FunctionMessageSerialize> serializers = new Dictionary<int, FunctionMessageSerialize>();

		public static void Register(int msgNo, FunctionMessageSerialize serializer)
		{
			lock (serializers)
			{
				serializers[msgNo] = serializer;
			}
		}

		/// <summary>没有登记的消息号返回 null。</summary>
		public static FunctionMessageSerialize Get(int msgNo)
		{
			lock (serializers)
			{
				FunctionMessageSerialize serializer;
				serializers.TryGetValue(msgNo, out serializer);
				return serializer;
			}
		}
	}
}
