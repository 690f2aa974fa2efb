// Stand-in for Unity's UnityEngine.Texture2D: pixels kept in memory, real PNG encoding.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		int m_Width;
		int m_Height;

		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// mipChain is ignored and no mip levels are kept, unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }
		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		/// <summary>Blank (transparent black) until written; made on first use.</summary>
		Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
				{
					m_Pixels = new Color32[m_Width * m_Height];
				}
				return m_Pixels;
			}
		}

		void Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			m_Pixels = null;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
			{
				Pixels[y * m_Width + x] = color;
			}
		}

		/// <summary>
		/// Does nothing here because the pixels live only in memory, while Unity uploads them to
		/// the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		/// <summary>Copies a block of the screen. Nothing is rendered, so the screen holds the main camera's clear colour (transparent black without one).</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Camera cam = Camera.main;
			Color32 screen = cam != null && (cam.clearFlags == CameraClearFlags.SolidColor || cam.clearFlags == CameraClearFlags.Skybox) ? (Color32)cam.backgroundColor : default(Color32);
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					if (sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height)
					{
						SetPixel(destX + x, destY + y, screen);
					}
				}
			}
		}

		/// <summary>A PNG of the pixels: RGBA, or RGB for formats without alpha.</summary>
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			byte[] raw = new byte[m_Height * (1 + m_Width * bpp)];
			Color32[] pixels = Pixels;
			int i = 0;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = pixels[y * m_Width + x];
					raw[i++] = c.r;
					raw[i++] = c.g;
					raw[i++] = c.b;
					if (alpha)
					{
						raw[i++] = c.a;
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteUInt(header, 0, (uint)m_Width);
			WriteUInt(header, 4, (uint)m_Height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", Zlib(raw));
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Takes the size of a PNG (the pixels are not decoded and read as blank); false for other data.</summary>
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			// Unity also decodes JPG data; this stub returns false for anything but PNG.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
			{
				return false;
			}
			format = TextureFormat.RGBA32;
			Resize((int)ReadUInt(data, 16), (int)ReadUInt(data, 20));
			return true;
		}

		static byte[] Zlib(byte[] data)
		{
			MemoryStream output = new MemoryStream();
			output.WriteByte(0x78);
			output.WriteByte(0x9C);
			using (DeflateStream deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
			{
				deflate.Write(data, 0, data.Length);
			}
			uint a = 1, b = 0;
			foreach (byte d in data)
			{
				a = (a + d) % 65521;
				b = (b + a) % 65521;
			}
			byte[] adler = new byte[4];
			WriteUInt(adler, 0, (b << 16) | a);
			output.Write(adler, 0, 4);
			return output.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] buffer = new byte[data.Length + 12];
			WriteUInt(buffer, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
			Buffer.BlockCopy(data, 0, buffer, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= buffer[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			WriteUInt(buffer, data.Length + 8, ~crc);
			s.Write(buffer, 0, buffer.Length);
		}

		static void WriteUInt(byte[] b, int offset, uint v)
		{
			b[offset] = (byte)(v >> 24);
			b[offset + 1] = (byte)(v >> 16);
			b[offset + 2] = (byte)(v >> 8);
			b[offset + 3] = (byte)v;
		}

		static uint ReadUInt(byte[] b, int offset)
		{
			return (uint)(b[offset] << 24 | b[offset + 1] << 16 | b[offset + 2] << 8 | b[offset + 3]);
		}
	}
}
