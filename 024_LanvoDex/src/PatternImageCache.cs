/*
 * Builds 8×8 PNG images for hatch patterns and caches the encoded bytes in a static Hashtable. The
 * key combines the hatch index with both colors. Every lookup and insertion runs under SyncRoot.
 * Each pattern is 8 bytes in PatternData, one byte per row.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing;

internal class PatternImageCache {
    internal const int PatternSize = 8;

    private static readonly byte[] PatternData;

    private static readonly System.Collections.Hashtable ImageCache;

    private static readonly object SyncRoot;

    private PatternImageCache() { }

    /// <summary>
    /// The cache is read again under the second lock, so a thread that lost the race uses the image
    /// another thread built. Every caller with the same key receives the same array instance, so
    /// callers must not modify it.
    /// </summary>
    internal static byte[] GetPatternImage(HatchResource A_0) {
        byte[] b = null;
        string a = GetCacheKey(A_0);
        lock (SyncRoot) {
            b = (byte[])ImageCache[a];
        }
        if (b == null) {
            lock (SyncRoot) {
                b = (byte[])ImageCache[a];
                if (b == null) {
                    b = CreatePatternImage(A_0);
                    ImageCache[a] = b;
                }
            }
        }
        return b;
    }

    private static byte[] CreatePatternImage(HatchResource A_0) {
        byte[] a = new byte[8];
        // The pattern's rows start at the hatch index times 8.
        Array.Copy(
            PatternData, (int)A_0.ahre() * 8, a, 0, 8);

        BitWriter2 b = new BitWriter2(8, 8);
        try {
            for (int c = 0; c < 8; c++) {
                for (int d = 0;
                     d < 8;
                     d++) {
                    // Bit 128>>d is column d, with the high bit on the left. A set bit takes the
                    // ahrf color, a clear bit the ahrg color, so row byte 0x80 colors only column
                    // 0.
                    ColorValue e =
                        (a[c] & (128 >> d)) > 0
                            ? A_0.ahrf()
                            : A_0.ahrg();
                    // Rows are written vertically flipped: data row 0 lands at y 7.
                    b.alfz(d, 7 - c, e);
                }
            }
            MemoryStream f = new MemoryStream();
            b.alfz(f, LanvoDex.General.Paper.Base.FileFormat.Png);
            byte[] g = Guard.abpl(f);
            return g;
        }
        finally {
            if (b != null) {
                // The writer is disposed even if encoding throws.
                b.Dispose();
            }
        }
    }

    private static string GetCacheKey(HatchResource A_0) {
        return string.Format(
            "{0},{1},{2}",
            A_0.ahre(),
            A_0.ahrg().abhq(),
            A_0.ahrf().abhq());
    }

    static PatternImageCache() {
        ImageCache = new System.Collections.Hashtable();
        SyncRoot = new object();
    }
}
