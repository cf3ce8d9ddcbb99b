/*
 * Reads fields in order through a single cursor. Every read goes through Take or TakeBytes, which
 * call Need before moving it. Signed reads cast the unsigned value: bytes FF FE give 65534 from
 * ReadUint16 and -2 from ReadInt16.
 */
using System;
using System.IO;
using System.Text;

namespace U2D.Communication
{
	/// <summary>
	/// 读包：与 PackOutstream 的写法一一对应（大端字节序，UTF-8 字符串带长度前缀）。读过末尾抛出 EndOfStreamException。
	/// </summary>
	public class PackInstream
	{
		private readonly byte[] buffer;
		private int seek;

		public PackInstream(byte[] buffer)
		{
			this.buffer = buffer;
		}

		public uint ReadUint8()
		{
			return (uint)Take(1);
		}

		public int ReadInt8()
		{
			return (sbyte)Take(1);
		}

		public uint ReadUint16()
		{
			return (uint)Take(2);
		}

		public int ReadInt16()
		{
			return (short)Take(2);
		}

		public int ReadInt32()
		{
			return (int)Take(4);
		}

		public long ReadInt64()
		{
			// Eight bytes fill the whole ulong, so the cast keeps the top bit as the sign.
			return (long)Take(8);
		}

		public bool ReadBool()
		{
			return Take(1) != 0;
		}

		public string ReadString()
		{
			return Encoding.UTF8.GetString(ReadBuffer2());
		}

		public string ReadString2()
		{
			return Encoding.UTF8.GetString(ReadBuffer2());
		}

		public string ReadString4()
		{
			return Encoding.UTF8.GetString(ReadBuffer4());
		}

		public byte[] ReadBuffer2()
		{
			// A 2-byte length prefix: 00 03 followed by three bytes yields those three bytes.
			return TakeBytes((int)Take(2));
		}

		public byte[] ReadBuffer4()
		{
			// A 4-byte length above int.MaxValue turns negative in the cast, and Need rejects it.
			return TakeBytes((int)Take(4));
		}

		/// <summary>读 size 个字节，高位在前。</summary>
		private ulong Take(int size)
		{
			Need(size);
			ulong value = 0;
			for (int i = 0; i < size; i++)
			{
				value = (value << 8) | buffer[seek++];
			}
			return value;
		}

		private byte[] TakeBytes(int size)
		{
			Need(size);
			byte[] bytes = new byte[size];
			Array.Copy(buffer, seek, bytes, 0, size);
			seek += size;
			return bytes;
		}

		private void Need(int size)
		{
			// Need runs before any byte is consumed, so a failed read leaves seek unchanged.
			if (size < 0 || seek + size > buffer.Length)
			{
				throw new EndOfStreamException("包长度不足");
			}
		}
	}
}
