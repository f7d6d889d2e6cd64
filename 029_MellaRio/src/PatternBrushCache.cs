/*
 * Turns a HatchBrush into the PNG bytes of an 8x8 tile and caches them in a static Hashtable
 * guarded by one lock. GetPatternBytes builds a key from the brush's style and colours and looks
 * it up. On a miss it checks again under the lock before calling CreatePatternBytes, so threads
 * racing on one key end up storing one array. CreatePatternBytes reads the style's eight row
 * masks, paints set bits in the foreground colour and clear bits in the background colour, and
 * encodes the bitmap. Every caller gets the same cached array, so changing its contents would
 * change later results.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class PatternBrushCache
{
	internal const int PatternSize = 8;
	private static readonly byte[] PatternData;
	private static readonly Hashtable Cache;
	private static readonly object SyncRoot;
	private PatternBrushCache()
	{
	}

	internal static byte[] GetPatternBytes(HatchBrush brush)
	{
		string key = GetCacheKey(brush);
		byte[] b;
		lock (SyncRoot)
		{
			b = (byte[])Cache[key];
		}
		if (b != null)
		{
			return b;
		}
		lock (SyncRoot)
		{
			// Another thread may have filled the entry between the two locks, so the lookup is
			// repeated before building.
			b = (byte[])Cache[key];
			if (b == null)
			{
				b = CreatePatternBytes(brush);
				Cache[key] = b;
			}
		}
		return b;
	}

	private static byte[] CreatePatternBytes(HatchBrush brush)
	{
		byte[] array = new byte[8];
		// Each hatch style owns eight consecutive bytes, one per pixel row, starting at style
		// times 8.
		Array.Copy(PatternData, (int)brush.HatchStyle * 8, array, 0, 8);
		BitmapImage bitmap = null;
		try
		{
			bitmap = new BitmapImage(8, 8);
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					// Mask 128 >> j makes bit 7 the leftmost pixel. A row byte of 0x81 sets only
					// j=0 and j=7.
					int num = array[i] & (128 >> j);
					Color color = ((num <= 0) ? brush.BackgroundColor : brush.ForegroundColor);
					// Rows are written bottom-up: row 0 of the mask lands at y=7.
					bitmap.SetPixel(j, 7 - i, color);
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				bitmap.SaveAs(stream, ImageEncoding.Png);
				return StreamHelper2.ReadStreamBytes(stream, false);
			}
		}
		finally
		{
			// The bitmap is disposed even when encoding throws.
			if (bitmap != null)
			{
				((IDisposable)bitmap).Dispose();
			}
		}
	}

	private static string GetCacheKey(HatchBrush brush)
	{
		// The key is formatted from the hatch style and the ARGB values of the background and
		// foreground colours.
		return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), brush.HatchStyle, ValueConverter2.IntegerToTrimmedString(brush.BackgroundColor.ToArgb()), ValueConverter2.IntegerToTrimmedString(brush.ForegroundColor.ToArgb()));
	}

	static PatternBrushCache()
	{
		Cache = new Hashtable();
		SyncRoot = new object();
	}
}
