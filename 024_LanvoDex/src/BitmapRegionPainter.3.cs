/*
 * Translates recorded GDI drawing data into GDI+ objects and draw calls for the painter's device
 * context. The helpers read integers from byte buffers, map native points, matrices and sizes into
 * device space, and rebuild bitmaps from raw DIB bytes held in unmanaged buffers. Text output is
 * prepared in two steps: BuildStringFormat turns the context's text-alignment flags into a
 * StringFormat and shifts the anchor point, then DrawStringLayout either adds the text to the
 * context's path or draws it with a brush in the context's text colour. Many helpers read or
 * restore state kept on GetDeviceContextHandle(), such as the current position.
 */
using LanvoDex.Actions;
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class BitmapRegionPainter : GdiDeviceBase
{
	/// <summary>
	/// Reads a little- or big-width signed value at offset and advances offset past it by jnc or
	/// jnd bytes. BitConverter throws if offset leaves too few bytes, and offset is then left
	/// unchanged.
	/// </summary>
	private int ReadIntegerAt(byte[] data, ref int offset, bool isInt32)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 15));
		}
		int num;
		if (isInt32)
		{
			num = BitConverter.ToInt32(data, offset);
		}
		else
		{
			num = BitConverter.ToInt16(data, offset);
		}
		offset = offset + (isInt32 ? GdiDeviceBase.jnc : GdiDeviceBase.jnd);
		return num;
	}

	/// <summary>
	/// GetGraphicsMode returns 0 on failure, so a non-positive result skips the change. Otherwise
	/// the mode is set to 2, the Win32 GM_ADVANCED value, unless it is already advanced.
	/// </summary>
	private void ApplyAdvancedGraphicsMode()
	{
		int graphicsMode = GdiNative.GetGraphicsMode(GetDeviceContextHandle().sxv());
		if (graphicsMode <= 0)
		{
			return;
		}
		GM_GraphicsMode graphicsMode2 = (GM_GraphicsMode)graphicsMode;
		if (graphicsMode2 == GM_GraphicsMode.GM_ADVANCED)
		{
			return;
		}
		GdiNative.SetGraphicsMode(GetDeviceContextHandle().sxv(), 2);
	}

	private PointF[] ToPointFArray(NativeCoordinate[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 1));
		}
		PointF[] array = new PointF[points.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = ToDevicePoint(NativeCoordinate.acjs(points[i]));
		}
		return array;
	}

	/// <summary>
	/// Points are mapped through ToDevicePoint only when the context's sya() width exceeds 1 and
	/// there are more than 1360 points. In every other case the native values are cast directly.
	/// </summary>
	private PointF[] ConvertNativePoints(NativePoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 3));
		}
		PointF[] array = new PointF[points.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (GetDeviceContextHandle().sya().Width > 1f && points.Length > 1360)
			{
				array[i] = ToDevicePoint(NativePoint.acjo(points[i]));
			}
			else
			{
				array[i] = NativePoint.acjo(points[i]);
			}
		}
		return array;
	}

	private NativePoint[] ToNativePointArray(NativeCoordinate[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 8));
		}
		NativePoint[] array = new NativePoint[points.Length];
		for (int i = 0; i < array.Length; i++)
		{
			NativeCoordinate coordinate = points[i];
			// The float-to-int casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
			array[i] = new NativePoint((int)coordinate.acjp, (int)coordinate.acjq);
		}
		return array;
	}

	private PointF[] PrependCurrentPoint(PointF[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 18));
		}
		GetDeviceContextHandle().sye();
		// The result has one extra slot. Slot 0 holds the current position in device space, and
		// the given points follow unchanged from index 1.
		PointF[] array = new PointF[points.Length + 1];
		array[0] = ToDevicePoint(GetDeviceContextHandle().sye());
		Array.Copy(points, 0, array, 1, points.Length);
		return array;
	}

	private Matrix CreateMatrix(NativeMatrix matrix)
	{
		// The six fields are passed in the Matrix constructor order: m11, m12, m21, m22, dx, dy.
		return new Matrix(matrix.acim, matrix.acin, matrix.acio, matrix.acip, matrix.aciq, matrix.acir);
	}

	private float ComputeArcAngle(float x1, float y1, float x2, float y2)
	{
		// Works in a y-down space. For example, (0,0) to (0,-1) gives distance 1, cosine 0 and 90
		// degrees. Because y2 < y1 it is negated to -90 and wrapped to 270. Coincident points
		// return 0.
		double num = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
		float num2 = 0f;
		if (num == 0.0)
		{
			return num2;
		}
		double num3 = (x2 - x1) / num;
		float num4 = (float)Math.Acos(num3);
		num2 = (float)(num4 / Math.PI * 180.0);
		if (y2 < y1)
		{
			num2 = -num2;
		}
		if (num2 < 0f)
		{
			num2 = 360f + num2;
		}
		return num2;
	}

	/// <summary>
	/// Both radial points of ArcTo are the same point. Reads the position ArcTo leaves behind, then
	/// restores the saved position, so the context's current position is unchanged on return.
	/// </summary>
	private PointF ArcToPoint(Rectangle bounds, Point point)
	{
		PointF result = GetDeviceContextHandle().sye();
		GdiNative.ArcTo(GetDeviceContextHandle().sxv(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
		PointF result2 = GetDeviceContextHandle().sye();
		GetDeviceContextHandle().sxx(result);
		return result2;
	}

	private Image BuildImageFromBuffer(int offset, uint size, IntPtr buffer, IntPtr header, BitmapInfo info, int usage)
	{
		// The offset is moved back by two jnc units before pixel bytes are read from buffer.
		offset -= 2 * GdiDeviceBase.jnc;
		IntPtr source = new IntPtr(buffer.ToInt64() + offset);
		byte[] array = new byte[size];
		Marshal.Copy(source, array, 0, array.Length);
		Bitmap bitmap = new Bitmap(info.acof, info.acog, PixelFormat.Format32bppPArgb);
		BitmapData bitmapdata = new BitmapData();
		Rectangle rect = new Rectangle(0, 0, info.acof, info.acog);
		bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapdata);
		// Copies at most stride times height bytes, so a size larger than the bitmap cannot
		// overrun the locked pixel memory.
		Marshal.Copy(array, 0, bitmapdata.Scan0, Math.Min(array.Length, Math.Abs(bitmapdata.Stride) * bitmapdata.Height));
		bitmap.UnlockBits(bitmapdata);
		// Rotate180FlipX is the same as a vertical flip, so the row order of the copied bytes is
		// reversed.
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		// The stream is not disposed, because GDI+ needs the stream kept open for the whole life
		// of an image loaded with Image.FromStream.
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		bitmap.Dispose();
		return Image.FromStream(memoryStream);
	}

	private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr buffer, IntPtr header, int usage)
	{
		offset -= 2 * GdiDeviceBase.jnc;
		IntPtr intPtr = new IntPtr(buffer.ToInt64() + offset);
		byte[] array = new byte[size];
		Marshal.Copy(intPtr, array, 0, array.Length);
		// The value 4 is CBM_INIT, which tells CreateDIBitmap to fill the new bitmap from array
		// using header.
		IntPtr intPtr2 = GdiNative.CreateDIBitmap(GetDeviceContextHandle().sxv(), header, 4u, array, header, (uint)usage);
		Bitmap result = null;
		if (intPtr2 != IntPtr.Zero)
		{
			// Clone detaches the managed bitmap from the HBITMAP, so the handle can be deleted
			// right after. If creation fails, null is returned.
			result = (Image.FromHbitmap(intPtr2).Clone() as Bitmap);
		}
		GdiNative.DeleteObject(intPtr2);
		return result;
	}

	private IntPtr CreateDibHandle(int offset, uint size, IntPtr buffer, IntPtr header, int usage)
	{
		offset -= 2 * GdiDeviceBase.jnc;
		IntPtr source = new IntPtr(buffer.ToInt64() + offset);
		byte[] array = new byte[size];
		Marshal.Copy(source, array, 0, array.Length);
		// The returned HBITMAP belongs to the caller, who must release it with DeleteObject.
		return GdiNative.CreateDIBitmap(GetDeviceContextHandle().sxv(), header, 4u, array, header, (uint)usage);
	}

	/// <summary>
	/// Taking the absolute value both before and after mapping keeps the result positive, even for
	/// negative input or a flipped axis.
	/// </summary>
	private float AbsoluteScale(float value)
	{
		value = Math.Abs(value);
		float num = ToDeviceHeight(value);
		return Math.Abs(num);
	}

	private GlyphFontInfo LoadFontData(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 10));
		}
		GlyphFontInfo result = default(GlyphFontInfo);
		IntPtr hfont = font.ToHfont();
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				IntPtr intPtr = GdiNative.SelectObject(hdc, hfont);
				// The first eer call passes size 0 and no buffer to get the needed size. The
				// second call fills the allocated buffer. If either call returns 0, the default
				// struct is returned.
				int num = GdiNative.eer(hdc, 0, IntPtr.Zero);
				if (num != 0)
				{
					IntPtr intPtr2 = Marshal.AllocHGlobal(num);
					num = GdiNative.eer(hdc, num, intPtr2);
					if (num != 0)
					{
						result = (GlyphFontInfo)ReadStruct(intPtr2, typeof(GlyphFontInfo));
					}
					Marshal.FreeHGlobal(intPtr2);
				}
				// The previous object is selected back before the HFONT is deleted, because the
				// font must not still be selected in the DC when it is deleted.
				GdiNative.SelectObject(hdc, intPtr);
				GdiNative.DeleteObject(hfont);
				graphics.ReleaseHdc(hdc);
			}
		}
		return result;
	}

	private StringFormat BuildStringFormat(string text, GlyphFontInfo fontInfo, ref PointF location)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 19));
		}
		NativeSize size = default(NativeSize);
		GdiNative.GetTextExtentPoint32(GetDeviceContextHandle().sxv(), text, text.Length, out size);
		float num = ToDeviceWidth((float)size.ackh);
		TA_TEXT_ALIGN textAlign = GetDeviceContextHandle().syh();
		// Works on a clone so that changing it leaves the shared GenericTypographic instance
		// untouched.
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
		{
			location = ToDevicePoint(GetDeviceContextHandle().sye());
		}
		// The TA_CENTER mask covers the right bit too, so left (0), right (2) and center (6) can
		// be told apart. A center-aligned text 40 units wide moves X left by 20.
		TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontalAlign == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
			location.X -= num / 2f;
		}
		else if (horizontalAlign == TA_TEXT_ALIGN.TA_RIGHT)
		{
			stringFormat.Alignment = StringAlignment.Far;
			location.X -= num;
		}
		else if (horizontalAlign == TA_TEXT_ALIGN.TA_LEFT)
		{
			stringFormat.Alignment = StringAlignment.Near;
		}
		TA_TEXT_ALIGN verticalAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
		if (verticalAlign == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font = job;
			// Cell ascent is scaled from design units to points. For example, 12pt with em 2048
			// and ascent 1854 gives about 10.86, and Y moves up by about 11.36.
			float num3 = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
			location.Y -= num3 + 0.5f;
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float num2 = fontInfo.acto.acka - fontInfo.acto.ackc;
			location.Y -= num2;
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

	private void DrawStringLayout(string text, StringFormat format, RectangleF layout, GlyphFontInfo fontInfo, float[] advances)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 15));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("URypW", 15));
		}
		Font font;
		if (job != null)
		{
			font = job;
		}
		else
		{
			font = GetDeviceContextHandle().sxy();
		}
		if (GetDeviceContextHandle().syf() && font != null)
		{
			// When syf() is true, the text is added to the syb() outline at the layout origin and
			// nothing is painted.
			GetDeviceContextHandle().syb().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layout.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		Brush brush = new SolidBrush(GetDeviceContextHandle().syi());
		try
		{
			if (advances != null)
			{
				RectangleF rectangleF = layout;
				if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					float num = 0f;
					for (int i = 0; i < advances.Length; i++)
					{
						num += advances[i];
					}
					if (format.Alignment == StringAlignment.Center)
					{
						// When advances are given, the text is placed from its summed advances.
						// For example, width 100 with advances summing to 60 shifts X by 20, and
						// alignment is then reset so the placed text is not aligned a second time.
						rectangleF.X += (rectangleF.Width - num) / 2f;
						format.Alignment = StringAlignment.Near;
					}
					else
					{
						bool alignedToEnd;
						if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
						{
							alignedToEnd = format.Alignment == StringAlignment.Near;
						}
						else
						{
							alignedToEnd = format.Alignment == StringAlignment.Far;
						}
						if (alignedToEnd)
						{
							rectangleF.X += rectangleF.Width - num;
						}
					}
					format.Alignment = ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0) ? StringAlignment.Far : StringAlignment.Near;
				}
			}
			// The extra odx argument comes from joa when it is set, otherwise from the context's
			// syn(). With neither, the plain overload is used.
			if (joa != 0f)
			{
				jnn().odx(text, font, brush, layout, format, joa);
			}
			else if (GetDeviceContextHandle().syn() != 0f)
			{
				jnn().odx(text, font, brush, layout, format, GetDeviceContextHandle().syn());
			}
			else
			{
				jnn().odx(text, font, brush, layout, format);
			}
		}
		finally
		{
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		// After a draw that used a non-zero syn(), odx is called again with the context's sxw()
		// value.
		if (GetDeviceContextHandle().syn() != 0f)
		{
			jnn().odx(GetDeviceContextHandle().sxw());
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		int mapMode = GdiNative.GetMapMode(GetDeviceContextHandle().sxv());
		return (MAPPING_MODE)mapMode;
	}

	private byte[] ReadBytesFromPointer(IntPtr source, int length)
	{
		// A zero source pointer yields a zero-filled array of the requested length. A negative
		// length throws when the array is created.
		byte[] array = new byte[length];
		if (source != IntPtr.Zero)
		{
			Marshal.Copy(source, array, 0, length);
		}
		return array;
	}
}
