/*
 * Builds PNG bytes for an 8 by 8 image of a hatch brush's pattern and keeps them in a static
 * Hashtable keyed by GetKey's string. GetCachedImage looks the key up under SyncRoot. On a miss it
 * looks again inside a second lock before calling CreateImage, so threads that miss together store
 * only one image per key.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class ThumbnailCache
{
    internal const int PatternSize = 8;
    private static readonly byte[] HatchPatterns;
    private static readonly Hashtable Cache;
    private static readonly object SyncRoot;

    private ThumbnailCache()
    {
    }

    /// <summary>
    /// The same array instance goes to every caller for a key, so callers must not modify it.
    /// </summary>
    internal static byte[] GetCachedImage(HatchBrush2 hatchBrush)
    {
        byte[] numArray = null;
        string key = GetKey(hatchBrush);
        lock (SyncRoot)
        {
            numArray = (byte[])Cache[key];
        }
        if (numArray != null)
        {
            return numArray;
        }
        lock (SyncRoot)
        {
            numArray = (byte[])Cache[key];
            if (numArray == null)
            {
                numArray = CreateImage(hatchBrush);
                Cache[key] = numArray;
            }
        }
        return numArray;
    }

    private static byte[] CreateImage(HatchBrush2 hatchBrush)
    {
        byte[] result;
        byte[] array = new byte[8];
        // Each style owns 8 consecutive bytes, one per row, so style 2 uses bytes 16 to 23.
        Array.Copy(HatchPatterns, (int)hatchBrush.Style() * 8, array, 0, 8);
        BitmapImage bitmap = new BitmapImage(8, 8);
        try
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    ArgbColor color;
                    // Bit j is tested from the most significant bit, so bit 7 maps to column 0. A
                    // set bit takes the back color and a clear bit the fore color. Row i lands at
                    // y = 7 - i, which flips the pattern vertically.
                    if ((array[i] & 128 >> j) > 0)
                    {
                        color = hatchBrush.BackBrush();
                    }
                    else
                    {
                        color = hatchBrush.ForeBrush();
                    }
                    bitmap.SetPixelColor(j, 7 - i, color);
                }
            }
            MemoryStream memoryStream = new MemoryStream();
            bitmap.SaveToStream(memoryStream, FileFormat.Png);
            result = GeneralUtils.ReadStreamToBytes(memoryStream);
        }
        finally
        {
            // The bitmap is disposed even when saving throws.
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
        return result;
    }

    private static string GetKey(HatchBrush2 hatchBrush)
    {
        return string.Format("{0}_{1}_{2}_{3}", hatchBrush.Style(), hatchBrush.ForeBrush().abhm(), hatchBrush.BackBrush().abhm());
    }

    static ThumbnailCache()
    {
        Cache = new Hashtable();
        SyncRoot = new object();
    }
}
