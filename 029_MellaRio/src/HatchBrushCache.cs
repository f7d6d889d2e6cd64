/*
 * Turns a HatchBrush into the PNG bytes of one 8x8 tile and caches them per style and color pair
 * in a Hashtable shared under one lock.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class HatchBrushCache
{
	internal const int PatternSize = 8;

	private static readonly byte[] hatchPatterns;

	private static readonly Hashtable cache;

	private static readonly object syncRoot;

	private HatchBrushCache()
	{
	}

	internal static byte[] GetBrushImageBytes(HatchBrush brush)
	{
		byte[] array;
		string key = GetBrushKey(brush);
		lock (syncRoot)
		{
			array = (byte[])cache[key];
		}
		// On a miss the lock is taken again and the entry is checked again, because another thread
		// may have stored it in between. Building the image inside the lock means each key is
		// built only once.
		if (array == null)
		{
			lock (syncRoot)
			{
				array = (byte[])cache[key];
				if (array == null)
				{
					array = CreateBrushImage(brush);
					cache[key] = array;
				}
			}
		}
		return array;
	}

	private static byte[] CreateBrushImage(HatchBrush brush)
	{
		byte[] array = new byte[8];
		// Each hatch style owns 8 consecutive bytes, one per row, starting at style * 8.
		Array.Copy(hatchPatterns, (int)brush.HatchStyle * 8, array, 0, 8);
		using (PixelCanvas canvas = new PixelCanvas(8, 8))
		{
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					// Bit 0x80 >> j is column j, so the high bit is the leftmost pixel. Set bits
					// take the foreground color, and row i goes to y = 7 - i.
					Color color = ((array[i] & (0x80 >> j)) > 0) ? brush.ForegroundColor : brush.BackgroundColor;
					canvas.lfs(j, 7 - i, color);
				}
			}
			MemoryStream memoryStream = new MemoryStream();
			canvas.lfs(memoryStream, ImageCodec.Png);
			return BinaryHelper.atqq(memoryStream, false);
		}
	}

	private static string GetBrushKey(HatchBrush brush)
	{
		string format = CellsColor.b("", 7);
		object hatchStyle = brush.HatchStyle;
		Color backgroundColor = brush.BackgroundColor;
		// Brushes that match in style and in both ARGB colors get the same key and share one
		// cached image.
		string background = ColorHexFormatter.afkn(backgroundColor.ToArgb());
		Color foregroundColor = brush.ForegroundColor;
		return string.Format(format, hatchStyle, background, ColorHexFormatter.afkn(foregroundColor.ToArgb()));
	}

	static HatchBrushCache()
	{
		cache = new Hashtable();
		syncRoot = new object();
	}
}
