/*
 * Turns a HatchBrush into an 8 by 8 pixel image saved as TIFF bytes, and keeps the bytes in a
 * process-wide table under the brush's GetKey string. GetCachedPattern reads the table under a
 * lock. On a miss it checks again inside a second lock before building, so callers asking for the
 * same key share one array.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections;

internal class HatchPatternCache
{
    internal const int PatternSize = 8;
    private static readonly byte[] hatchPatterns;
    private static readonly Hashtable cache = new Hashtable ();
    private static readonly Object syncRoot = new Object ();

    private HatchPatternCache()
    {
    }

    internal static byte[] GetCachedPattern (HatchBrush brush)
    {
        string key = GetKey (brush);

        byte[] pattern;

        lock (syncRoot)
        {
            pattern = (byte[])cache[key];
        }

        if (pattern == null)
        {
            lock (syncRoot)
            {
                pattern = (byte[])cache[key];

                if (pattern == null)
                {
                    pattern = CreatePattern (brush);

                    cache[key] = pattern;
                }
            }
        }

        return pattern;
    }

    private static byte[] CreatePattern (HatchBrush brush)
    {
        byte[] rows = new byte[8];

        // Each hatch style owns eight consecutive bytes, one per row, so style n reads bytes n*8
        // to n*8+7.
        Array.Copy (hatchPatterns, (int)brush.HatchStyle * 8, rows, 0, 8);

        using (PixelImage image = new PixelImage (8, 8))
        {
            // Because >> binds tighter than &, bit 7 maps to column 0. Set bits take the
            // foreground color, and rows are written bottom-up at 7 - row.
            for (int row = 0; row < 8; row++)
            {
                for (int column = 0; column < 8; column++)
                    image.alzv (column, 7 - row,
                        (rows[row] & 128 >> column) > 0
                        ? brush.ForegroundColor : brush.BackgroundColor);
            }

            MemoryStream stream = new MemoryStream ();
            image.alzv (stream, BitmapFormat.TIFF);

            return StreamUtil.ReadStreamBytes (stream, false);
        }
    }

    private static string GetKey (HatchBrush brush)
    {
        return string.Format ("0", brush.HatchStyle, NumberFormatter3.ardu (brush.BackgroundColor.ToArgb()), NumberFormatter3.ardu (brush.ForegroundColor.ToArgb()));
    }
}
