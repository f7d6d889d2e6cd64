/*
 * Turns a hatch brush into an 8x8 PNG image and caches the encoded bytes under a key built from
 * the brush's style and both colors. Callers share one static cache, which is guarded by a lock.
 */
using System;
using System.Collections;
using System.IO;

internal class BlockImageCache
{
    internal const int BlockByteCount = 8;
    private static readonly byte[] HatchPatterns;
    /// <summary>
    /// Maps key strings to PNG byte arrays. A missing key reads back as null, which is what
    /// triggers creation.
    /// </summary>
    private static readonly Hashtable Cache = new Hashtable();
    private static readonly object SyncRoot = new object();
    private BlockImageCache()
    {
    }
    internal static byte[] GetCachedBytes(HatchBrush2 brush)
    {
        byte[] bytes = null;
        string key = BlockImageCache.GetKey(brush);
        // Lookup, creation and insertion all happen under one lock, so concurrent callers never
        // store two entries for the same key.
        lock (BlockImageCache.SyncRoot)
        {
            bytes = (byte[])BlockImageCache.Cache[key];
            if (bytes == null)
            {
                bytes = BlockImageCache.CreateBytes(brush);
                BlockImageCache.Cache[key] = bytes;
            }
        }
        return bytes;
    }
    private static byte[] CreateBytes(HatchBrush2 brush)
    {
        byte[] result;
        byte[] pattern = new byte[8];
        // Each style owns 8 consecutive bytes in the pattern table, one per row. Style 2, for
        // example, reads bytes 16 to 23.
        Array.Copy(BlockImageCache.HatchPatterns, (int)brush.Style * 8, pattern, 0, 8);
        using (BitmapWrapper bitmap = new BitmapWrapper(8, 8))
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    ArgbColor color;
                    // Bit (128 >> i) of row byte j picks column i, so the most significant bit is
                    // the leftmost pixel. A byte of 0x80 lights only column 0 in the foreground
                    // color.
                    if ((pattern[j] & 128 >> i) > 0)
                    {
                        color = brush.ForegroundBrush;
                    }
                    else
                    {
                        color = brush.BackgroundBrush;
                    }
                    // Row j is drawn at y = 7 - j, so the table's first row ends up at the bottom
                    // of the image.
                    bitmap.SetPixelColor(i, 7 - j, color);
                }
            }
            MemoryStream memoryStream = new MemoryStream();
            bitmap.SaveToStream(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
            result = DataUtilities.ReadAllBytes(memoryStream);
        }
        return result;
    }
    private static string GetKey(HatchBrush2 brush)
    {
        // The key includes both ARGB values, so the same style with different colors gets separate
        // cache entries.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("ⴈ爬贲", 17), brush.Style, brush.BackgroundBrush.ToArgb(), brush.ForegroundBrush.ToArgb());
    }
}
