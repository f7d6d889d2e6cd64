/*
 * Renders a hatch brush as an 8×8 PNG and keeps each result in one process-wide table, keyed by
 * the brush's pattern index and its two colors. GetOrRenderPng builds the key and looks it up
 * under a shared lock. On a miss it renders through RenderPng and stores the bytes while it still
 * holds the lock, so later calls with an equal brush get the same byte array.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using LanvoDex.General.Paper.Base;

internal class GlyphBitmapCache
{
    internal const int GlyphSize = 8;

    /// <summary>
    /// Pattern rows at eight bytes per pattern; RenderPng copies the block that starts at the
    /// brush's pattern index times eight.
    /// </summary>
    private static readonly byte[] HatchPatterns;

    private static readonly System.Collections.Hashtable Cache;

    private static readonly object SyncRoot;

    private GlyphBitmapCache()
    {
    }

    internal static byte[] GetOrRenderPng(HatchBrush2 brush)
    {
        byte[] array = null;
        object obj = null;
        object obj2 = null;
        string key = GetCacheKey(brush);
        bool flag = false;
        try
        {
            // The first lookup only reads. On a miss the lock is taken again and the key is
            // checked a second time, so two threads that miss together render the brush only once.
            Monitor.Enter(obj2 = SyncRoot, ref flag);
            array = (byte[])Cache[key];
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(obj2);
            }
        }
        if (array == null)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(obj = SyncRoot, ref lockTaken);
                array = (byte[])Cache[key];
                if (array == null)
                {
                    // Rendering runs inside the lock, so all misses are handled one at a time. The
                    // stored array is handed to callers as is, and changing it changes the cached
                    // image.
                    array = RenderPng(brush);
                    Cache[key] = array;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj);
                }
            }
        }
        return array;
    }

    private static byte[] RenderPng(HatchBrush2 brush)
    {
        byte[] array = new byte[8];
        Array.Copy(HatchPatterns, brush.CreateDefault() * 8, array, 0, 8);
        using (Bitmap2 bitmap = new Bitmap2(8, 8))
        {
            int num;
            for (num = 0; num < 8; num++)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Bit 7 of a row byte is x = 0, and row num lands at y = 7 - num, so the first
                    // byte is the bottom row; for example, row byte 0x81 paints x = 0 and x = 7 in
                    // the foreground color.
                    bitmap.SetPixel(i, 7 - num, ((array[num] & (128 >> i)) > 0) ? brush.ForegroundBrush() : brush.BackgroundColor());
                }
            }
            MemoryStream memoryStream = new MemoryStream();
            bitmap.Save(memoryStream, FileFormat.Png);
            return StreamHelper.ToByteArray(memoryStream);
        }
    }

    private static string GetCacheKey(HatchBrush2 brush)
    {
        // Example: pattern index 3, background ARGB -1 and foreground ARGB -16777216 give
        // "0,1,3,-1|-16777216", and brushes equal in all three values share one entry.
        return string.Format("0,1,{0},{1}|{2}", brush.CreateDefault(), brush.BackgroundColor().ToArgb(), brush.ForegroundBrush().ToArgb());
    }

    static GlyphBitmapCache()
    {
        Cache = new Hashtable();
        SyncRoot = new object();
    }
}
