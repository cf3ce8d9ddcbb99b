// Stand-in for the engine's image encoding (Texture2D.EncodeToPNG): the stand-in textures hold no
// pixels, so the PNG is a blank (transparent) picture of the texture's size.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = System.Math.Max(1, tex.width);
			int h = System.Math.Max(1, tex.height);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w);
			PutInt(ihdr, 4, h);
			ihdr[8] = 8;	// 8 bits a channel
			ihdr[9] = 6;	// RGBA
			WriteChunk(png, "IHDR", ihdr);
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				// each row: filter byte 0, then w transparent pixels
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; ++y)
				{
					z.Write(row, 0, row.Length);
				}
			}
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; ++i)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; ++k)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}
}
