/*
 * Builds 8x8 PNG images for hatch brushes and keeps them in a static Hashtable. The key combines
 * the value of CreateDefault with both colors. GetCachedBytes looks the key up under a lock. On a
 * miss it re-checks inside a second lock before rendering, so one key is rendered once and later
 * callers get the stored array. CreateBitmap takes eight bytes from PatternBits, one byte per row,
 * and paints set bits in the foreground color and clear bits in the background color.
 */
using System;
using System.IO;
using System.Collections;
using LanvoDex.General.Paper.Base;


internal class GlyphBitmapCache
{
    internal const int BlockSize = 0x8;
    private static readonly byte[] PatternBits;
    private static readonly Hashtable Cache;
    private static readonly object SyncRoot;
    
    private GlyphBitmapCache()
    {
    }

    internal static byte[] GetCachedBytes(HatchBrushInfo A_0)
    {
        byte[] bitmap = null;
        string str = GetKey(A_0);
        lock (SyncRoot)
        {
            bitmap = (byte[]) Cache[str];
        }
        if (bitmap != null)
        {
            return bitmap;
        }
        // The second lookup catches an entry that another thread stored between the two locks.
        lock (SyncRoot)
        {
            bitmap = (byte[])Cache[str];
            if (bitmap == null)
            {
                bitmap = CreateBitmap(A_0);
                Cache[str] = bitmap;
            }
        }
        return bitmap;
    }

    private static byte[] CreateBitmap(HatchBrushInfo A_0)
    {
        byte[] buffer = null;
        byte[] buffer2 = new byte[8];
        // CreateDefault's value selects an 8-byte slice; for example, value 3 copies bytes 24 to
        // 31.
        Array.Copy(PatternBits, (int)A_0.CreateDefault() * 8, buffer2, 0, 8);
        using (RasterImage image = new RasterImage(8, 8))
        {
            for (int i = 0; i < 8; i++)
            {
                int num2 = 0;
                while (num2 < 8)
                {
                    ArgbColor color;
                    // The mask moves from 0x80 to 0x01, so the high bit of each byte is the
                    // leftmost pixel.
                    if ((buffer2[i] & (((int) 128) >> num2)) <= 0)
                    {
                        color = A_0.GetBackgroundBrush();
                    }
                    else
                    {
                        color = A_0.GetForegroundBrush();
                    }
                    // Row i is drawn at y = 7 - i, which puts the first pattern byte on the bottom
                    // row.
                    image.SetPixelColor(num2, 7 - i, color);
                    num2++;
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                image.SaveToStream(stream, FileFormat.Png);
                buffer = Utils.ReadAllStreamBytes(stream);
            }
        }
        return buffer;
    }

    private static string GetKey(HatchBrushInfo A_0)
    {
        // Cached images must differ whenever the pattern or either color differs, so the key holds
        // all three, joined by underscores.
        return $"{A_0.CreateDefault()}_{A_0.GetBackgroundBrush().ToArgb()}_{A_0.GetForegroundBrush().ToArgb()}";
    }

    static GlyphBitmapCache()
    {
        Cache = new Hashtable();
        SyncRoot = new object();
    }
}
