/*
 * Helpers for a metafile player that turn raw record bytes, GDI state and point arrays into
 * System.Drawing objects, and that draw text and bitmaps on the drawing surface. Most methods go
 * through GetDrawingSurface(): abju supplies the handle for GdiNative calls, abkd the current
 * point, and LogicalToDevicePoint, LogicalToDeviceWidth and LogicalToDeviceHeight map logical
 * units to device units. Text drawing is a two-step path: PrepareTextFormat measures the text,
 * adjusts the origin and builds a StringFormat, and DrawTextLines then renders with that format or
 * adds the text to a path. The DIB helpers copy pixel bytes from a record pointer before building
 * images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafilePlayer : ByteSizes
{
	private int ReadNumber(byte[] data, ref int offset, bool isInt32)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		int result;
		// BitConverter reads at offset and throws if too few bytes remain. A 16-bit value is
		// sign-extended into the int result.
		if (isInt32)
		{
			result = BitConverter.ToInt32(data, offset);
		}
		else
		{
			result = BitConverter.ToInt16(data, offset);
		}
		// The offset moves past the value just read, so repeated calls walk through the buffer
		// field by field.
		offset += (isInt32 ? ByteSizes.oom : ByteSizes.oon);
		return result;
	}

	private void EnableAdvancedGraphics()
	{
		int mode = GdiNative.GetGraphicsMode(GetDrawingSurface().abju());
		// A zero or negative result is not treated as a mode, so the surface is left as it is.
		if (mode <= 0)
		{
			return;
		}
		GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
		if (graphicsMode != GM_GraphicsMode.GM_ADVANCED)
		{
			// Any mode other than GM_ADVANCED is replaced by passing 2 to SetGraphicsMode.
			GdiNative.SetGraphicsMode(GetDrawingSurface().abju(), 2);
		}
	}

	private PointF[] ConvertPathPoints(PathPoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		PointF[] result = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			// Each point goes through amsx and is then mapped from logical to device coordinates,
			// so the output stays index-aligned with the input.
			result[i] = LogicalToDevicePoint(PathPoint.amsx(points[i]));
		}
		return result;
	}

	private PointF[] ToPointFArray(IntPoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		PointF[] result = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			// Points are mapped to device coordinates only when abjz().Width is above 1 and the
			// array holds more than 1360 points. Otherwise the integer coordinates are copied
			// unchanged as floats.
			if (GetDrawingSurface().abjz().Width > 1f && points.Length > 1360)
			{
				result[i] = LogicalToDevicePoint(IntPoint.amst(points[i]));
			}
			else
			{
				result[i] = IntPoint.amst(points[i]);
			}
		}
		return result;
	}

	private IntPoint[] ToPathPointArray(PathPoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		IntPoint[] result = new IntPoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			PathPoint point = points[i];
			// The cast truncates toward zero, so 3.7 becomes 3 and -3.7 becomes -3.
			result[i] = new IntPoint((int)point.amsu, (int)point.amsv);
		}
		return result;
	}

	private PointF[] PrependCurrentPoint(PointF[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		GetDrawingSurface().abkd();
		PointF[] array = new PointF[points.Length + 1];
		array[0] = LogicalToDevicePoint(GetDrawingSurface().abkd());
		Array.Copy(points, 0, array, 1, points.Length);
		return array;
	}

	private Matrix ToMatrix(AffineTransformData data)
	{
		// The six fields are passed in Matrix constructor order: m11, m12, m21, m22, dx, dy.
		return new Matrix(data.amrr, data.amrs, data.amrt, data.amru, data.amrv, data.amrw);
	}

	private float GetLineAngle(float x1, float y1, float x2, float y2)
	{
		// The angle is measured from the positive X axis and returned in the range [0, 360). For
		// (0,0) to (0,-1), the length is 1, the cosine is 0 and acos gives 90; y2 < y1 negates it
		// to -90, and wrapping gives 270. Coincident points return 0.
		double length = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
		float angle = 0f;
		if (length != 0.0)
		{
			double cosine = (x2 - x1) / length;
			float radians = (float)Math.Acos(cosine);
			angle = (float)(radians / Math.PI * 180.0);
			if (y2 < y1)
			{
				angle = -angle;
			}
			if (angle < 0f)
			{
				angle = 360f + angle;
			}
		}
		return angle;
	}

	private PointF DrawArcTo(Rectangle rect, Point point)
	{
		PointF pointF = GetDrawingSurface().abkd();
		GdiNative.ArcTo(GetDrawingSurface().abju(), rect.Left, rect.Top, rect.Right, rect.Bottom, point.X, point.Y, point.X, point.Y);
		PointF result = GetDrawingSurface().abkd();
		// ArcTo moves the current point, so the point after the arc is read first and abjw is then
		// handed the point captured before the call.
		GetDrawingSurface().abjw(pointF);
		return result;
	}

	private Image CreateImageFromDib(int offset, uint size, IntPtr record, IntPtr header, BitmapInfo info, int usage)
	{
		offset -= 2 * oom;
		IntPtr ptr = new IntPtr(record.ToInt64() + offset);
		byte[] array = new byte[(long)size];
		Marshal.Copy(ptr, array, 0, array.Length);
		// The bitmap is sized from info.amxk by info.amxl in premultiplied 32-bit ARGB, and the
		// copied bytes are written straight into its rows.
		Bitmap bitmap = new Bitmap(info.amxk, info.amxl, PixelFormat.Format32bppPArgb);
		BitmapData bitmapData = new BitmapData();
		Rectangle rect = new Rectangle(0, 0, info.amxk, info.amxl);
		bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
		long bufferLength = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
		// The copy is capped at the locked buffer size. Extra source bytes are dropped, and if the
		// source is short, the remaining rows keep their initial contents.
		int copyLength = (int)Math.Min((long)array.Length, bufferLength);
		Marshal.Copy(array, 0, bitmapData.Scan0, copyLength);
		bitmap.UnlockBits(bitmapData);
		// Rotate180FlipX amounts to a vertical flip, which reverses the row order of the copied
		// data.
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		bitmap.Dispose();
		// The image is re-created from PNG bytes. The MemoryStream stays open because GDI+ needs
		// the stream for the lifetime of an image loaded from it.
		return Image.FromStream(memoryStream);
	}

	private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr record, IntPtr header, int usage)
	{
		offset -= 2 * oom;
		IntPtr ptr = new IntPtr(record.ToInt64() + offset);
		byte[] array = new byte[(long)size];
		Marshal.Copy(ptr, array, 0, array.Length);
		IntPtr bitmap = GdiNative.CreateDIBitmap(GetDrawingSurface().abju(), header, 4u, array, header, (uint)usage);
		Bitmap result = null;
		if (bitmap != IntPtr.Zero)
		{
			result = Image.FromHbitmap(bitmap);
			// The clone yields a Bitmap whose pixels stay usable after the GDI handle is deleted
			// below.
			result = result.Clone() as Bitmap;
		}
		GdiNative.DeleteObject(bitmap);
		return result;
	}

	private IntPtr CreateDibHandle(int offset, uint size, IntPtr record, IntPtr header, int usage)
	{
		offset -= 2 * oom;
		IntPtr ptr = new IntPtr(record.ToInt64() + offset);
		byte[] array = new byte[(long)size];
		Marshal.Copy(ptr, array, 0, array.Length);
		// The GDI bitmap handle is returned undeleted, so the caller owns it and must release it
		// with DeleteObject. CreateDIBitmap returns zero on failure.
		IntPtr result = GdiNative.CreateDIBitmap(GetDrawingSurface().abju(), header, 4u, array, header, (uint)usage);
		return result;
	}

	private float GetScaledLength(float length)
	{
		// The absolute value is taken both before and after mapping, because the logical-to-device
		// mapping can flip the sign. For example, -12 becomes 12, and a mapped -6 is returned as
		// 6.
		length = Math.Abs(length);
		float a = LogicalToDeviceHeight(length);
		float result = Math.Abs(a);
		return result;
	}

	private LogicalFont CreateLogicalFont(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		LogicalFont result = default(LogicalFont);
		// The font handle is selected into a throwaway 1x1 bitmap context just so gri can be
		// queried, then deselected, deleted and released in that order.
		IntPtr hFont = font.ToHfont();
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				IntPtr original = GdiNative.SelectObject(hdc, hFont);
				// gri is called twice: first with a zero size and null buffer to get the required
				// size, then with an allocated buffer of that size. If either call returns 0, the
				// default LogicalFont is returned.
				int size = GdiNative.gri(hdc, 0, IntPtr.Zero);
				if (size != 0)
				{
					IntPtr source = Marshal.AllocHGlobal(size);
					size = GdiNative.gri(hdc, size, source);
					if (size != 0)
					{
						result = (LogicalFont)ReadStructure(source, typeof(LogicalFont));
					}
					Marshal.FreeHGlobal(source);
				}
				GdiNative.SelectObject(hdc, original);
				GdiNative.DeleteObject(hFont);
				graphics.ReleaseHdc(hdc);
			}
		}
		return result;
	}

	private StringFormat PrepareTextFormat(string text, LogicalFont font, ref PointF origin)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		IntSize size = default(IntSize);
		// The text is measured in logical units on the surface, and only the width is converted to
		// device units for alignment.
		GdiNative.GetTextExtentPoint32(GetDrawingSurface().abju(), text, text.Length, out size);
		float textWidth = LogicalToDeviceWidth((float)size.amtm);
		TA_TEXT_ALIGN textAlign = GetDrawingSurface().abkg();
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
		{
			// When the surface's text alignment includes TA_UPDATECP, the caller's origin is
			// replaced with the surface's current point.
			origin = LogicalToDevicePoint(GetDrawingSurface().abkd());
		}
		TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontalAlign == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
			// GDI gives the anchor point while the drawing code places text from the left, so
			// centred text moves left by half its width; a width of 100 shifts X by 50.
			origin.X -= textWidth / 2f;
		}
		else if (horizontalAlign == TA_TEXT_ALIGN.TA_RIGHT)
		{
			stringFormat.Alignment = StringAlignment.Far;
			origin.X -= textWidth;
		}
		else if (horizontalAlign == TA_TEXT_ALIGN.TA_LEFT)
		{
			stringFormat.Alignment = StringAlignment.Near;
		}
		TA_TEXT_ALIGN verticalAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
		if (verticalAlign == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font baseFont = opk;
			// The ascent of opk in points is SizeInPoints × cell ascent ÷ em height. The origin is
			// raised by that amount plus half a unit so the baseline lands on the GDI anchor.
			float ascent = baseFont.SizeInPoints / baseFont.FontFamily.GetEmHeight(baseFont.Style) * baseFont.FontFamily.GetCellAscent(baseFont.Style);
			origin.Y -= ascent + 0.5f;
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			// For bottom alignment, the origin is raised by the difference of two metric fields of
			// font.anct.
			float offset = font.anct.amtf - font.anct.amth;
			origin.Y -= offset;
			stringFormat.LineAlignment = StringAlignment.Far;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_TOP)
		{
			stringFormat.LineAlignment = StringAlignment.Near;
		}
		if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}

	private void DrawTextLines(string text, StringFormat format, RectangleF bounds, LogicalFont logicalFont, float[] widths)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Font font;
		if (opk == null)
		{
			font = GetDrawingSurface().abjx();
		}
		else
		{
			font = opk;
		}
		if (GetDrawingSurface().abke() && font != null)
		{
			// When abke() reports true, the text is added to the path from abka() rather than
			// drawn, and no brush is used.
			GetDrawingSurface().abka().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		using (Brush brush = new SolidBrush(GetDrawingSurface().abkh()))
		{
			RectangleF rect = bounds;
			// This adjustment runs only when widths are given, the alignment is not Near and the
			// format is right-to-left. It changes the caller's StringFormat in place.
			if (widths != null && format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
			{
				float totalWidth = 0f;
				for (int i = 0; i < widths.Length; i++)
				{
					totalWidth += widths[i];
				}
				if (format.Alignment == StringAlignment.Center)
				{
					// Centring uses the spare width: a rect 200 wide with widths totalling 120
					// moves X right by 40.
					rect.X += (rect.Width - totalWidth) / 2f;
					format.Alignment = StringAlignment.Near;
				}
				else
				{
					bool alignToEnd;
					if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
					{
						alignToEnd = format.Alignment == StringAlignment.Near;
					}
					else
					{
						alignToEnd = format.Alignment == StringAlignment.Far;
					}
					if (alignToEnd)
					{
						rect.X += rect.Width - totalWidth;
					}
				}
				format.Alignment = ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0) ? StringAlignment.Far : StringAlignment.Near;
			}
			// opj takes precedence over abkm() as the extra value passed to vkg. When both are
			// zero, the shorter overload is used.
			if (opj != 0f)
			{
				oox().vkg(text, font, brush, rect, format, opj);
			}
			else if (GetDrawingSurface().abkm() != 0f)
			{
				oox().vkg(text, font, brush, rect, format, GetDrawingSurface().abkm());
			}
			else
			{
				oox().vkg(text, font, brush, rect, format);
			}
		}
		// When abkm() is nonzero, vkg is then called again with abjv(), after the brush has been
		// disposed.
		if (GetDrawingSurface().abkm() != 0f)
		{
			oox().vkg(GetDrawingSurface().abjv());
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		int mode = GdiNative.GetMapMode(GetDrawingSurface().abju());
		// The raw GetMapMode result is cast directly, without checking that it is a defined
		// MAPPING_MODE value.
		return (MAPPING_MODE)mode;
	}

	private byte[] ReadMemory(IntPtr source, int length)
	{
		byte[] array = new byte[length];
		// A zero pointer yields an array of the requested length filled with zeros instead of
		// failing.
		if (source != IntPtr.Zero)
		{
			Marshal.Copy(source, array, 0, length);
		}
		return array;
	}
}
