// Stands in for UnityEngine's Texture, Texture2D, TextureFormat, Sprite and RenderTexture:
// textures hold real RGBA pixels (row 0 at the bottom, as in Unity); images are read with
// StbImageSharp and written with StbImageWriteSharp. The screen is the device camera's frame.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public abstract class Texture : Object
    {
        internal byte[] pixels = new byte[0];   // RGBA, rows bottom to top
        internal int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }

        internal void Allocate(int width, int height)
        {
            w = Math.Max(width, 0); h = Math.Max(height, 0);
            pixels = new byte[w * h * 4];
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.format = format;
            Allocate(width, height);
            if (format == TextureFormat.RGB24) for (int i = 3; i < pixels.Length; i += 4) pixels[i] = 255;
        }

        protected override Object CloneAsset()
        {
            Texture2D t = (Texture2D)base.CloneAsset();
            t.pixels = (byte[])pixels.Clone();
            return t;
        }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0, 0, 0, 0);
            x = ((x % w) + w) % w; y = ((y % h) + h) % h;   // wrap mode Repeat
            int i = (y * w + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            int i = (y * w + x) * 4;
            pixels[i] = ToByte(c.r); pixels[i + 1] = ToByte(c.g); pixels[i + 2] = ToByte(c.b);
            pixels[i + 3] = format == TextureFormat.RGB24 ? (byte)255 : ToByte(c.a);
        }

        // u, v in 0..1 across the texture; pixel centres at (i + 0.5) / size, wrapping.
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * w - 0.5f, y = v * h - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Lerp(a, b, fy);
        }

        // Copies the source rectangle of RenderTexture.active (or of the screen) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            byte[] src; int sw, sh;
            RenderTexture rt = RenderTexture.active;
            if (rt != null) { src = rt.pixels; sw = rt.width; sh = rt.height; }
            else { sw = Screen.width; sh = Screen.height; src = DeviceCamera.Scaled(sw, sh); }
            int x0 = (int)source.x, y0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
                    Array.Copy(src, (sy * sw + sx) * 4, pixels, (dy * w + dx) * 4, 4);
                    if (format == TextureFormat.RGB24) pixels[(dy * w + dx) * 4 + 3] = 255;
                }
        }

        public void Apply() { }   // the pixels here are what is drawn: nothing to upload

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            bool jpg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
            format = jpg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            w = img.Width; h = img.Height;
            pixels = FlipRows(img.Data, w, h);
            return true;
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(FlipRows(pixels, w, h), w, h,
                StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(FlipRows(pixels, w, h), w, h,
                StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        internal static byte[] FlipRows(byte[] src, int w, int h)
        {
            var dst = new byte[w * h * 4];
            for (int y = 0; y < h; y++) Array.Copy(src, y * w * 4, dst, (h - 1 - y) * w * 4, w * 4);
            return dst;
        }

        // Bilinear resample of RGBA pixels to another size.
        internal static byte[] Resample(byte[] src, int sw, int sh, int dw, int dh)
        {
            var dst = new byte[dw * dh * 4];
            if (sw == 0 || sh == 0) return dst;
            for (int y = 0; y < dh; y++)
            {
                float fy = Math.Clamp((y + 0.5f) * sh / dh - 0.5f, 0, sh - 1);
                int y0 = (int)fy, y1 = Math.Min(y0 + 1, sh - 1); float ty = fy - y0;
                for (int x = 0; x < dw; x++)
                {
                    float fx = Math.Clamp((x + 0.5f) * sw / dw - 0.5f, 0, sw - 1);
                    int x0 = (int)fx, x1 = Math.Min(x0 + 1, sw - 1); float tx = fx - x0;
                    for (int c = 0; c < 4; c++)
                    {
                        float top = src[(y0 * sw + x0) * 4 + c] * (1 - tx) + src[(y0 * sw + x1) * 4 + c] * tx;
                        float bot = src[(y1 * sw + x0) * 4 + c] * (1 - tx) + src[(y1 * sw + x1) * 4 + c] * tx;
                        dst[(y * dw + x) * 4 + c] = (byte)Math.Round(top * (1 - ty) + bot * ty);
                    }
                }
            }
            return dst;
        }

        static byte ToByte(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }
        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        RenderTexture() : this(2, 2) { }
        RenderTexture(int width, int height) { Allocate(width, height); }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            Object.Destroy(temp);
        }
    }
}
