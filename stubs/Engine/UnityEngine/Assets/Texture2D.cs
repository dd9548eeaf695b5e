// Stand-in for Unity's Texture2D: a blank image of a size; reads PNG sizes and writes real blank PNG files.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private readonly TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = width;
            _height = height;
            _format = textureFormat;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height, textureFormat, mipChain)
        {
        }

        public TextureFormat format => _format;

        /// <summary>Takes the size from a PNG header; other images keep the current size.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                _width = ReadBigEndian(data, 16);
                _height = ReadBigEndian(data, 20);
            }
            else if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xD8)
            {
                TryReadJpegSize(data);
            }
            return true;
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        private void TryReadJpegSize(byte[] data)
        {
            int i = 2;
            while (i + 9 < data.Length && data[i] == 0xFF)
            {
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    _height = (data[i + 5] << 8) | data[i + 6];
                    _width = (data[i + 7] << 8) | data[i + 8];
                    return;
                }
                i += 2 + length;
            }
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public byte[] EncodeToPNG() => BlankPng(Math.Max(1, _width), Math.Max(1, _height));

        public byte[] EncodeToJPG() => EncodeToPNG();

        public byte[] EncodeToJPG(int quality) => EncodeToPNG();

        /// <summary>A valid PNG of the size, every pixel white, 8-bit RGB.</summary>
        internal static byte[] BlankPng(int width, int height)
        {
            using MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            using (MemoryStream raw = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                {
                    byte[] row = new byte[1 + width * 3];
                    for (int i = 1; i < row.Length; i++)
                    {
                        row[i] = 0xFF;
                    }
                    for (int y = 0; y < height; y++)
                    {
                        z.Write(row);
                    }
                }
                WriteChunk(png, "IDAT", raw.ToArray());
            }
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            stream.Write(length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            stream.Write(typeBytes);
            stream.Write(data);
            uint crc = Crc(typeBytes, 0xFFFFFFFFu);
            crc = Crc(data, crc) ^ 0xFFFFFFFFu;
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, (int)crc);
            stream.Write(crcBytes);
        }

        private static uint Crc(byte[] data, uint crc)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }
    }
}
