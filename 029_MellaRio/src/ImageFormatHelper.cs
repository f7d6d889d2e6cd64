/*
 * Maps a file extension to a GDI+ ImageFormat, with a caller-supplied fallback, and offers two
 * small PointF helpers. GetImageFormat lowercases the extension and tests it against a sequence of
 * decoded strings. When none of them matches, it narrows the fallback so that null, Icon,
 * MemoryBmp, Wmf and Exif all become Bmp.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;

internal class ImageFormatHelper
{
	public static ImageFormat GetImageFormat(string extension, ImageFormat defaultFormat)
	{
		// Lowercasing first makes the match case-insensitive; a null extension throws here before
		// any comparison is made.
		extension = extension.ToLower();
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Png;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Emf;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Gif;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Jpeg;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Jpeg;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Jpeg;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Jpeg;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Tiff;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Tiff;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Bmp;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Bmp;
		}
		if (extension == RecordTableEnumerator.b("", 15))
		{
			return ImageFormat.Bmp;
		}
		// No extension matched, so the fallback is returned unless it is null or one of the four
		// formats tested below, each of which is replaced by Bmp.
		if (defaultFormat == null)
		{
			return ImageFormat.Bmp;
		}
		if (object.ReferenceEquals(defaultFormat, ImageFormat.Icon))
		{
			return ImageFormat.Bmp;
		}
		if (object.ReferenceEquals(defaultFormat, ImageFormat.MemoryBmp))
		{
			return ImageFormat.Bmp;
		}
		if (object.ReferenceEquals(defaultFormat, ImageFormat.Wmf))
		{
			return ImageFormat.Bmp;
		}
		if (object.ReferenceEquals(defaultFormat, ImageFormat.Exif))
		{
			return ImageFormat.Bmp;
		}
		return defaultFormat;
	}

	/// <summary>
	/// Overwrites every element in place with the origin; a null array is ignored.
	/// </summary>
	public static void ResetPoints(PointF[] points)
	{
		if (points == null)
		{
			return;
		}
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = new PointF(0f, 0f);
		}
	}

	public static PointF ClonePoint(PointF point)
	{
		return new PointF(point.X, point.Y);
	}
}
