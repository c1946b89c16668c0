// Stand-in for the Unity engine (UnityEngine): render textures, rectangles and the PNG encoding of textures.
// Nothing is drawn: a render texture holds a blank image of its size, and a PNG is the real file of a blank image.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>A render target of a camera; what is read back from it is a blank image of its size.</summary>
	public class RenderTexture : Texture
	{
		/// <summary>The render texture that Texture2D.ReadPixels reads.</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; private set; }
		public float y { get; private set; }
		public float width { get; private set; }
		public float height { get; private set; }
	}

	/// <summary>Writes PNG files (signature, IHDR, one zlib IDAT, IEND), each chunk with its CRC-32.</summary>
	internal static class PngEncoder
	{
		private static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		/// <summary>A PNG of a blank (all 0) 8-bit image: RGBA when alpha, else RGB.</summary>
		internal static byte[] EncodeBlank(int width, int height, bool alpha)
		{
			// Each row is its filter byte (0: none) and its pixels.
			byte[] rows = new byte[(width * (alpha ? 4 : 3) + 1) * height];

			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				zlib.Write(rows, 0, rows.Length);
			}

			MemoryStream png = new MemoryStream();
			png.Write(s_Signature, 0, s_Signature.Length);
			byte[] header = new byte[13];
			WriteUInt32(header, 0, (uint)width);
			WriteUInt32(header, 4, (uint)height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			data.CopyTo(typeAndData, 4);

			byte[] number = new byte[4];
			WriteUInt32(number, 0, (uint)data.Length);
			png.Write(number, 0, 4);
			png.Write(typeAndData, 0, typeAndData.Length);
			WriteUInt32(number, 0, Crc32(typeAndData));
			png.Write(number, 0, 4);
		}

		/// <summary>CRC-32 (polynomial 0xEDB88320) of the chunk type and data, as PNG asks.</summary>
		private static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}

		/// <summary>Big-endian, as every PNG number.</summary>
		private static void WriteUInt32(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}
}
