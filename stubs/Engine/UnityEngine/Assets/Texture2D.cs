// Stand-in for Unity's Texture2D: an image of a size that keeps the pixels loaded into it (StbImageSharp) and writes them as PNG or JPG (StbImageWriteSharp); a texture nothing was loaded into is blank white.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private readonly TextureFormat _format;
        private byte[] _pixels;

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

        /// <summary>Decodes a PNG or JPG into the texture, which takes the image's size; data that is no image leaves it as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            _width = image.Width;
            _height = image.Height;
            _pixels = image.Data;
            return true;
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

        public byte[] EncodeToPNG()
        {
            using MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(Pixels(), _width, _height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }

        public byte[] EncodeToJPG() => EncodeToJPG(75);

        public byte[] EncodeToJPG(int quality)
        {
            using MemoryStream jpg = new MemoryStream();
            new ImageWriter().WriteJpg(Pixels(), _width, _height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, jpg, quality);
            return jpg.ToArray();
        }

        /// <summary>The loaded pixels, RGBA from the top row down, or white ones of the texture's size.</summary>
        private byte[] Pixels()
        {
            if (_pixels != null)
            {
                return _pixels;
            }
            byte[] white = new byte[_width * _height * 4];
            Array.Fill(white, (byte)0xFF);
            return white;
        }
    }
}
