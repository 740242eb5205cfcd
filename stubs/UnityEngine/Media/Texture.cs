// Stand-in for the Unity engine: Texture and Texture2D (CPU pixels; PNG/JPEG through StbImageSharp and StbImageWriteSharp).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        // Rows run bottom to top, as in Unity; encoded images run top to bottom.
        Color32[] m_Pixels;
        int m_Width, m_Height;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored here, so no mip levels or color space are kept, whereas
        /// Unity builds a texture with those settings.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }
        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        void Allocate(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color32[w * h];
        }

        static int BytesPerPixel(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.Alpha8: return 1;
                case TextureFormat.ARGB4444: return 2;
                case TextureFormat.RGB24: return 3;
                default: return 4;
            }
        }

        /// <summary>
        /// Both overloads do nothing here: Unity uploads the pixels to the GPU, while this stub's
        /// pixel array is already the state that GetPixels and the encoders read.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public Color[] GetPixels()
        {
            Color[] result = new Color[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
            for (int i = 0; i < colors.Length; i++) m_Pixels[i] = colors[i];
        }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel(format);
            if (data == null || data.Length != m_Pixels.Length * bpp)
                throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0, o = 0; i < m_Pixels.Length; i++, o += bpp)
            {
                switch (format)
                {
                    case TextureFormat.Alpha8: m_Pixels[i] = new Color32(255, 255, 255, data[o]); break;
                    case TextureFormat.ARGB4444:
                        m_Pixels[i] = new Color32((byte)((data[o] & 0xF) * 17), (byte)((data[o + 1] >> 4) * 17), (byte)((data[o + 1] & 0xF) * 17), (byte)((data[o] >> 4) * 17));
                        break;
                    case TextureFormat.RGB24: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.ARGB32: m_Pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    default: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
        }

        /// <summary>Decodes a PNG or JPEG and resizes the texture to it (PNG gives RGBA32, JPEG RGB24). False if the bytes are no image.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// markNonReadable is ignored here, so GetPixels still works after loading, whereas Unity
        /// leaves such a texture unreadable from script.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            bool jpeg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
            format = jpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            Allocate(img.Width, img.Height);
            for (int y = 0; y < m_Height; y++)
            {
                int src = (m_Height - 1 - y) * m_Width * 4;
                for (int x = 0; x < m_Width; x++, src += 4)
                    m_Pixels[y * m_Width + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            return true;
        }

        public byte[] EncodeToPNG() { return Encode(false, 0); }
        public byte[] EncodeToJPG() { return Encode(true, 75); }
        public byte[] EncodeToJPG(int quality) { return Encode(true, Mathf.Clamp(quality, 1, 100)); }

        byte[] Encode(bool jpeg, int quality)
        {
            bool alpha = !jpeg && format != TextureFormat.RGB24;
            int comps = alpha ? 4 : 3;
            byte[] top = new byte[m_Pixels.Length * comps];
            for (int y = 0, o = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[(m_Height - 1 - y) * m_Width + x];
                    top[o++] = c.r; top[o++] = c.g; top[o++] = c.b;
                    if (alpha) top[o++] = c.a;
                }
            StbImageWriteSharp.ColorComponents cc = alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
            using (MemoryStream ms = new MemoryStream())
            {
                ImageWriter writer = new ImageWriter();
                if (jpeg) writer.WriteJpg(top, m_Width, m_Height, cc, ms, quality);
                else writer.WritePng(top, m_Width, m_Height, cc, ms);
                return ms.ToArray();
            }
        }
    }
}
