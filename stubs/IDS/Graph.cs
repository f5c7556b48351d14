// Stand-in for the maker's IDS library, written from this program's calls: images.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace IDS.Graph
{
    public static class Im
    {
        /// <summary>
        /// Tints the image with the colour: each pixel takes the colour, as bright as the pixel was,
        /// and keeps its alpha.
        /// </summary>
        public static Bitmap Colorize(Bitmap b, Color c)
        {
            Rectangle r = new Rectangle(Point.Empty, b.Size);
            BitmapData d = b.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                Byte[] p = new Byte[d.Stride * d.Height];
                Marshal.Copy(d.Scan0, p, 0, p.Length);
                for (Int32 i = 0; i + 3 < p.Length; i += 4)
                {
                    Single light = (p[i] * 0.114f + p[i + 1] * 0.587f + p[i + 2] * 0.299f) / 255f;
                    p[i] = (Byte)(c.B * light);
                    p[i + 1] = (Byte)(c.G * light);
                    p[i + 2] = (Byte)(c.R * light);
                }
                Marshal.Copy(p, 0, d.Scan0, p.Length);
            }
            finally
            {
                b.UnlockBits(d);
            }
            return b;
        }
    }
}
