/*
 * Turns a hatch brush into an 8×8 PNG and memoizes the encoded bytes in a process-wide table keyed
 * by the brush's style and both colours. GetPageBytes looks the key up under a lock. On a miss it
 * takes the lock again, rechecks and builds the image, so concurrent callers create it once. Later
 * calls with the same key receive the same array instance. CreatePatternBytes takes the style's
 * 8-byte mask from the static table and paints each pixel in one of two colours.
 */
using System;
using System.Collections;

using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Base;

internal class PageImageCache
{
   internal const int BlockSize = 8;
   /// <summary>
   /// Eight bytes per style, one per row, found at offset style value × 8.
   /// </summary>
   static readonly byte[] hatchPatterns = Convert.FromBase64String("AAAAAAAA/gAAAAAAAAD+AAAAAAAA/gAAAAAAAAD+AAAAAAAA/gAAAAAAAAD+AAAAAAAA/gAAAAAAAAD+AAAAAAAA/gAAAAAAAAD+AAAAAAAA/gAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACBAgQAAAAAAAAICAAACAAAAAAAAAAAAAAAAACAAAQIAAAAAAAAAACBAQAAAAAAAAAICAAIAAAAAAAAAAAAAAAACAAACAAAAAAAAAAACBAQQAAAAAAAAICAgAAIAAAAAAAAAAAAAAAACAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACAAAAAAAAAAAAAAAECCAABAAA=");
   static readonly Hashtable cache = new Hashtable();
   static readonly object syncRoot = new object();

   private PageImageCache()
   {
   }

   internal static byte[] GetPageBytes(HatchBrush2 brush)
   {
       byte[] bytes = null;
       string key = GetKey(brush);
       lock (syncRoot)
       {
           bytes = (byte[])cache[key];
       }
       if (bytes != null)
       {
           return bytes;
       }
       // Another thread may have stored the image between the two locks, so the key is checked
       // again before building.
       lock (syncRoot)
       {
           bytes = (byte[])cache[key];
           if (bytes == null)
           {
               bytes = CreatePatternBytes(brush);
               cache[key] = bytes;
           }
       }
       return bytes;
   }

   private static byte[] CreatePatternBytes(HatchBrush2 brush)
   {
       byte[] result = null;
       byte[] pattern = new byte[8];
       Array.Copy(hatchPatterns, (int)brush.agyk() * 8, pattern, 0, 8);

       using (BitmapCanvas kernel = new BitmapCanvas(8, 8))
       {
           for (int i = 0; i < 8; i++)
           {
               for (int j = 0; j < 8; j++)
               {
                   // Bit 0x80 is column 0, and row i is drawn at y = 7 - i. Example: a first byte
                   // of 0x80 gives pixel (0, 7) agyl's colour and the rest of that row agym's.
                   if ((pattern[i] & (0x80 >> j)) > 0)
                   {
                       ArgbColor p = brush.agyl();
                       kernel.akmz(j, 7 - i, p);
                   }
                   else
                   {
                       ArgbColor p = brush.agym();
                       kernel.akmz(j, 7 - i, p);
                   }
               }
           }

           using (MemoryStream ms = new MemoryStream())
           {
               kernel.akmz(ms, FileFormat.Png);
               result = StreamUtil.aaws(ms);
           }
       }

       return result;
   }

   private static string GetKey(HatchBrush2 brush)
   {
       // Style and both colours as 8-digit hex, so brushes differing in any of them get separate
       // images.
       return string.Format("{0}#{1:X8}#{2:X8}", brush.agyk(), brush.agym().aaoz(), brush.agyl().aaoz());
   }
}
