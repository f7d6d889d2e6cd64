/*
 * Builds and caches 8x8 hatch pattern images, keyed by a HatchSpec's pattern index and its two
 * colors. GetPattern reads the cache under a lock. On a miss it locks again, checks again and only
 * then calls CreatePattern, so callers asking for one key share one stored array. CreatePattern
 * takes the spec's eight row bytes from patternBits and paints set bits with one color and clear
 * bits with the other. It then writes the canvas to a stream in Png format and turns that stream
 * into the returned bytes.
 */
using LanvoDex.General.Paper.Base;
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

class PatternImageCache
{
    internal const int BlockSize = 8;
    private static readonly byte[] patternBits;
    private static readonly Hashtable cache;
    private static readonly object syncRoot;
    private PatternImageCache()
    {
    }

    internal static byte[] GetPattern(HatchSpec spec)
    {
        byte[] pattern;
        string key = GetKey(spec);

        lock (syncRoot)
        {
            pattern = (byte[])cache[key];
        }
        if (pattern != null)
        {
            return pattern;
        }

        lock (syncRoot)
        {
            // Another thread may store this key between the two locks, and without this check the
            // pattern would be built again.
            pattern = (byte[])cache[key];
            if (pattern == null)
            {
                pattern = CreatePattern(spec);
                cache[key] = pattern;
            }
        }
        return pattern;
    }

    private static byte[] CreatePattern(HatchSpec spec)
    {
        byte[] result;
        byte[] bits = new byte[8];
        // Each pattern takes eight consecutive bytes, one per row, so index n starts at n * 8;
        // index 2 covers bytes 16 to 23.
        Array.Copy(patternBits, (int)spec.agxr() * 8, bits, 0, 8);
        using (BitmapCanvas canvas = new BitmapCanvas(8, 8))
        {
            for (int row = 0; row < 8; row++)
            {
                for (int column = 0; column < 8; column++)
                {
                    ColorSample color;
                    // The shift binds tighter than the mask, so column 0 tests bit 7 and column 7
                    // tests bit 0; a row byte of 0x81 sets only columns 0 and 7.
                    if ((bits[row] & 0x80 >> column) > 0)
                    {
                        color = spec.agxs();
                    }
                    else
                    {
                        color = spec.agxt();
                    }
                    // Mask byte 0 is drawn at canvas row 7 and byte 7 at row 0, so the rows appear
                    // flipped.
                    canvas.akmb(column, 7 - row, color);
                }
            }
            MemoryStream stream = new MemoryStream();
            canvas.akmb(stream, FileFormat.Png);
            result = PointTransform.aavt(stream);
        }
        return result;
    }

    private static string GetKey(HatchSpec spec)
    {
        const int a = 1;
        // Specs that differ in index or in either color's aaog() value get separate entries.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", a), spec.agxr(), spec.agxt().aaog(), spec.agxs().aaog());
    }

    static PatternImageCache()
    {
        cache = new Hashtable();
        syncRoot = new object();
    }
}
