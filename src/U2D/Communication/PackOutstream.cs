/*
 * Writes fields big-endian into a growable buffer through a cursor. length tracks the furthest
 * byte ever written, so moving back with SetSeek and rewriting a field does not shorten what
 * ToArray returns. A caller can write a placeholder body length, write the body, then SetSeek back
 * and overwrite the placeholder.
 */
using System;
using System.Text;

namespace U2D.Communication
{
	/// <summary>
	/// 写包：大端字节序；字符串为 UTF-8，WriteString/WriteString2 前置 uint16 字节长度，WriteString4 前置 uint32；
	/// WriteBuffer2/WriteBuffer4 前置 uint16/uint32 长度。可 SetSeek 回到前面改写（消息体长度）。
	/// </summary>
	public class PackOutstream
	{
		/// <summary>
		/// Starts at 256 bytes; Reserve enlarges it when a write would pass the end.
		/// </summary>
		private byte[] buffer = new byte[256];
		private int seek;
		private int length;

		/// <summary>每次返回一个新的空包。</summary>
		public static PackOutstream GetInstance()
		{
			return new PackOutstream();
		}

		public int GetSeek()
		{
			return seek;
		}

		public void SetSeek(int seek)
		{
			this.seek = seek;
		}

		/// <summary>已写出的全部字节。</summary>
		public byte[] ToArray()
		{
			byte[] bytes = new byte[length];
			Array.Copy(buffer, bytes, length);
			return bytes;
		}

		public void WriteUint8(uint value)
		{
			Put(value, 1);
		}

		public void WriteInt8(int value)
		{
			// Negative values become two's-complement low bytes: WriteInt16(-2) writes FF FE.
			Put((ulong)value, 1);
		}

		public void WriteUint16(uint value)
		{
			Put(value, 2);
		}

		public void WriteInt16(int value)
		{
			Put((ulong)value, 2);
		}

		public void WriteInt32(int value)
		{
			Put((ulong)value, 4);
		}

		public void WriteInt64(long value)
		{
			Put((ulong)value, 8);
		}

		public void WriteBool(bool value)
		{
			Put(value ? 1u : 0u, 1);
		}

		public void WriteString(string value)
		{
			WriteBuffer2(Encode(value));
		}

		public void WriteString2(string value)
		{
			WriteBuffer2(Encode(value));
		}

		public void WriteString4(string value)
		{
			WriteBuffer4(Encode(value));
		}

		public void WriteBuffer2(byte[] value)
		{
			// Only the low 16 bits of the length are written, so a 70000-byte buffer gets the
			// prefix 4464 (70000 - 65536).
			Put((ulong)value.Length, 2);
			PutBytes(value);
		}

		public void WriteBuffer4(byte[] value)
		{
			Put((ulong)value.Length, 4);
			PutBytes(value);
		}

		/// <summary>null 与空字符串写法相同。</summary>
		private static byte[] Encode(string value)
		{
			return value == null ? new byte[0] : Encoding.UTF8.GetBytes(value);
		}

		/// <summary>写低 size 个字节，高位在前。</summary>
		private void Put(ulong value, int size)
		{
			Reserve(size);
			for (int i = size - 1; i >= 0; i--)
			{
				// Shifts take bytes from the most significant down: 0x1234 with size 2 writes 12,
				// then 34.
				buffer[seek++] = (byte)(value >> (8 * i));
			}
			length = Math.Max(length, seek);
		}

		private void PutBytes(byte[] bytes)
		{
			Reserve(bytes.Length);
			Array.Copy(bytes, 0, buffer, seek, bytes.Length);
			seek += bytes.Length;
			length = Math.Max(length, seek);
		}

		private void Reserve(int size)
		{
			if (seek + size > buffer.Length)
			{
				// Grows to double, or to exactly the needed size if that is larger. At seek 250, a
				// 20-byte write into 256 bytes gives 512.
				Array.Resize(ref buffer, Math.Max(buffer.Length * 2, seek + size));
			}
		}
	}
}
