/*
 * Converts recorded drawing data into GDI and GDI+ objects for the text renderer: point arrays,
 * matrices, arc end points, bitmaps built from DIB bytes, font metrics and text layout formats.
 * Most helpers read state through Canvas(), and its aazm() value is the handle passed to each GDI
 * call. CreateTextFormat uses the FontHandle from CreateFontHandle and may move the origin it
 * receives by reference; DrawStringWithFormat then either appends that text to a path or draws it
 * with a brush. Bitmaps come from a byte range copied out of a native buffer at an offset reduced
 * by twice GraphicsStateBase.oks.
 */
using LanvoDex.Actions;
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class EmfTextRenderer : GraphicsStateBase
{
	private void EnsureAdvancedGraphicsMode()
	{
		// GetGraphicsMode returns zero on failure, so nonpositive results leave the mode
		// unchanged; 2 is the Win32 value of GM_ADVANCED.
		int graphicsMode = GdiNative.GetGraphicsMode(this.Canvas().aazm());
		if (graphicsMode <= 0)
		{
			return;
		}
		GM_GraphicsMode gM_GraphicsMode = (GM_GraphicsMode)graphicsMode;
		if (gM_GraphicsMode != GM_GraphicsMode.GM_ADVANCED)
		{
			GdiNative.SetGraphicsMode(this.Canvas().aazm(), 2);
		}
	}

	private PointF[] ToPointFArray(SourcePoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 13));
		}
		PointF[] result = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			result[i] = this.__n4fc82b26aecb47d2868c4efb(SourcePoint.amjp(points[i]));
		}
		return result;
	}

	private PointF[] ToScaledPointFArray(DevicePoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 2));
		}
		PointF[] result = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			// The condition does not depend on i, so every point takes the same branch: they are
			// mapped through the transform only when aazr().Width exceeds 1 and there are more
			// than 1360 points, otherwise converted as they are.
			if (this.Canvas().aazr().Width > 1f && points.Length > 1360)
			{
				result[i] = this.__n4fc82b26aecb47d2868c4efb(DevicePoint.amjl(points[i]));
			}
			else
			{
				result[i] = DevicePoint.amjl(points[i]);
			}
		}
		return result;
	}

	private DevicePoint[] ToDevicePointArray(SourcePoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 10));
		}
		DevicePoint[] result = new DevicePoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			SourcePoint point = points[i];
			// The casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
			result[i] = new DevicePoint((int)point.amjm, (int)point.amjn);
		}
		return result;
	}

	private PointF[] PrependCurrentPoint(PointF[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 14));
		}
		this.Canvas().aazv();
		// The result is one element longer, with the mapped aazv() point at index 0 and the inputs
		// shifted to index 1 onward.
		PointF[] array = new PointF[points.Length + 1];
		array[0] = this.__n4fc82b26aecb47d2868c4efb(this.Canvas().aazv());
		Array.Copy(points, 0, array, 1, points.Length);
		return array;
	}

	private Matrix CreateMatrix(MatrixData data)
	{
		// Matrix takes m11, m12, m21, m22, dx, dy in this order, so the six fields must follow it.
		return new Matrix(data.amij, data.amik, data.amil, data.amim, data.amin, data.amio);
	}

	private float ComputeAngle(float x1, float y1, float x2, float y2)
	{
		// Returns degrees in [0, 360): from (0,0) to (0,-1) the distance is 1, acos(0) is 90, y2 <
		// y1 negates it to -90, and adding 360 gives 270. Coincident points return 0.
		double num = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
		float num2 = 0f;
		if (num == 0.0)
		{
			return num2;
		}
		double num4 = (double)(x2 - x1) / num;
		float num5 = (float)Math.Acos(num4);
		num2 = (float)(num5 / 3.141592653589793 * 180.0);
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

	private PointF ArcToAndGetEndPoint(Rectangle bounds, Point point)
	{
		// ArcTo changes the value aazv() reports, so the earlier value is saved and handed back to
		// aazo() after the later one is read. Both radials go through point, so the arc ends where
		// that radial meets the ellipse.
		PointF pointF = this.Canvas().aazv();
		GdiNative.ArcTo(this.Canvas().aazm(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
		PointF result = this.Canvas().aazv();
		this.Canvas().aazo(pointF);
		return result;
	}

	private Image CreateImageFromDib(int offset, uint size, IntPtr data, IntPtr header, BitmapInfo bitmapInfo, int usage)
	{
		offset -= 2 * GraphicsStateBase.oks;
		IntPtr intPtr = new IntPtr(data.ToInt64() + (long)offset);
		byte[] array = new byte[size];
		Marshal.Copy(intPtr, array, 0, array.Length);
		Bitmap bitmap = new Bitmap(bitmapInfo.amoc, bitmapInfo.amod, PixelFormat.Format32bppPArgb);
		BitmapData bitmapData = new BitmapData();
		Rectangle rect = new Rectangle(0, 0, bitmapInfo.amoc, bitmapInfo.amod);
		bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
		long pixelBufferLength = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
		// Copies no more than the locked buffer holds: for a 10 by 4 bitmap the stride is 40,
		// giving 160 bytes, so a 200-byte DIB copies 160.
		int copyLength = (int)Math.Min((long)array.Length, pixelBufferLength);
		Marshal.Copy(array, 0, bitmapData.Scan0, copyLength);
		bitmap.UnlockBits(bitmapData);
		// Rotate180FlipX equals a vertical flip, reversing the row order of the copied rows.
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		// The stream is left open because Image.FromStream needs its stream for the life of the
		// image.
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		bitmap.Dispose();
		Image result = Image.FromStream(memoryStream);
		return result;
	}

	private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr data, IntPtr header, int usage)
	{
		offset -= 2 * GraphicsStateBase.oks;
		IntPtr intPtr = new IntPtr(data.ToInt64() + (long)offset);
		byte[] array = new byte[size];
		Marshal.Copy(intPtr, array, 0, array.Length);
		// 4 is CBM_INIT, so the copied bytes initialise the bitmap; the header is passed as both
		// the info header and the bitmap info.
		IntPtr intPtr2 = GdiNative.CreateDIBitmap(this.Canvas().aazm(), header, 4u, array, header, (uint)usage);
		Bitmap result = null;
		if (intPtr2 != IntPtr.Zero)
		{
			result = Image.FromHbitmap(intPtr2);
			// Cloning gives a Bitmap independent of the GDI handle, which is deleted right after.
			// Null is returned when CreateDIBitmap fails.
			result = (result.Clone() as Bitmap);
		}
		GdiNative.DeleteObject(intPtr2);
		return result;
	}

	private IntPtr CreateDibBitmapHandle(int offset, uint size, IntPtr data, IntPtr header, int usage)
	{
		offset -= 2 * GraphicsStateBase.oks;
		IntPtr intPtr = new IntPtr(data.ToInt64() + (long)offset);
		byte[] lpBitmap = new byte[size];
		Marshal.Copy(intPtr, lpBitmap, 0, lpBitmap.Length);
		// The caller owns the returned handle and must release it with DeleteObject.
		return GdiNative.CreateDIBitmap(this.Canvas().aazm(), header, 4u, lpBitmap, header, (uint)usage);
	}

	private float GetScaledAbsolute(float value)
	{
		// The absolute value is taken both before and after olw, so -3 and 3 give the same
		// nonnegative result.
		value = Math.Abs(value);
		float num = this.olw(value);
		float result = Math.Abs(num);
		return result;
	}

	private FontHandle CreateFontHandle(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 17));
		}
		FontHandle result = default(FontHandle);
		IntPtr intPtr = font.ToHfont();
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr intPtr2 = graphics.GetHdc();
				IntPtr intPtr3 = GdiNative.SelectObject(intPtr2, intPtr);
				// gov is first called with zero size and no buffer; a nonzero result becomes the
				// allocation size for the second call, and if either call returns zero the default
				// FontHandle is returned.
				int num4 = GdiNative.gov(intPtr2, 0, IntPtr.Zero);
				if (num4 != 0)
				{
					IntPtr intPtr5 = Marshal.AllocHGlobal(num4);
					num4 = GdiNative.gov(intPtr2, num4, intPtr5);
					if (num4 != 0)
					{
						result = (FontHandle)this.__n4a44dc15364204a80fe80e90(intPtr5, typeof(FontHandle));
					}
					Marshal.FreeHGlobal(intPtr5);
				}
				// The previous object is selected back before the font handle is deleted, so the
				// font is no longer selected into the device context when it is freed.
				GdiNative.SelectObject(intPtr2, intPtr3);
				GdiNative.DeleteObject(intPtr);
				graphics.ReleaseHdc(intPtr2);
			}
		}
		return result;
	}

	private StringFormat CreateTextFormat(string text, FontHandle fontHandle, ref PointF origin)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 19));
		}
		TextExtent sr = default(TextExtent);
		GdiNative.GetTextExtentPoint32(this.Canvas().aazm(), text, text.Length, out sr);
		float num = this.olu((float)sr.amke);
		TA_TEXT_ALIGN tA_TEXT_ALIGN = this.Canvas().aazy();
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		// Flag 1 is TA_UPDATECP, so the origin is replaced by the mapped aazv() point.
		if (((int)tA_TEXT_ALIGN & 1) > 0)
		{
			origin = this.__n4fc82b26aecb47d2868c4efb(this.Canvas().aazv());
		}
		TA_TEXT_ALIGN tA_TEXT_ALIGN4 = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_CENTER;
		if (tA_TEXT_ALIGN4 == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
			// With a scaled text width of 80, centering moves the origin 40 units left and right
			// alignment moves it 80.
			origin.X -= num / 2f;
		}
		else if (tA_TEXT_ALIGN4 == TA_TEXT_ALIGN.TA_RIGHT)
		{
			stringFormat.Alignment = StringAlignment.Far;
			origin.X -= num;
		}
		else if ((int)tA_TEXT_ALIGN4 == 0)
		{
			stringFormat.Alignment = StringAlignment.Near;
		}
		TA_TEXT_ALIGN tA_TEXT_ALIGN3 = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_BASELINE;
		if (tA_TEXT_ALIGN3 == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font = this.resource;
			// Ascent in points is SizeInPoints divided by em height times cell ascent: 12 pt with
			// em 2048 and ascent 1854 gives about 10.86, and the origin rises by that plus 0.5.
			float num3 = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * (float)font.FontFamily.GetCellAscent(font.Style);
			origin.Y -= num3 + 0.5f;
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (tA_TEXT_ALIGN3 == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float num2 = fontHandle.amtl.amjx - fontHandle.amtl.amjz;
			origin.Y -= num2;
			stringFormat.LineAlignment = StringAlignment.Far;
		}
		else if ((int)tA_TEXT_ALIGN3 == 0)
		{
			stringFormat.LineAlignment = StringAlignment.Near;
		}
		// 256 is TA_RTLREADING, which turns on right-to-left layout.
		if (((int)tA_TEXT_ALIGN & 256) > 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}

	private void DrawStringWithFormat(string text, StringFormat format, RectangleF layoutRect, FontHandle fontHandle, float[] characterWidths)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 4));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("t|䕁䥃", 4));
		}
		Font font = (this.resource != null) ? this.resource : this.Canvas().aazp();
		// When aazw() is true the text becomes an AddString figure on aazs() and nothing is drawn
		// with a brush.
		if (this.Canvas().aazw() && font != null)
		{
			this.Canvas().aazs().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layoutRect.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		using (Brush brush = new SolidBrush(this.Canvas().aazz()))
		{
			RectangleF drawRect = layoutRect;
			// Centered right-to-left text with known widths is shifted by half the unused width
			// and switched to Far alignment; this changes the format object the caller passed in.
			if (characterWidths != null && format.Alignment == StringAlignment.Center && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
			{
				float totalWidth = 0f;
				for (int i = 0; i < characterWidths.Length; i++)
				{
					totalWidth += characterWidths[i];
				}
				drawRect.X += (drawRect.Width - totalWidth) / 2f;
				format.Alignment = StringAlignment.Far;
			}
			// worldTransform takes precedence over Canvas().abae() as the angle, and the plain
			// overload is used only when both are zero.
			if (this.worldTransform != 0f)
			{
				this.old().vbr(text, font, brush, drawRect, format, this.worldTransform);
			}
			else if (this.Canvas().abae() != 0f)
			{
				this.old().vbr(text, font, brush, drawRect, format, this.Canvas().abae());
			}
			else
			{
				this.old().vbr(text, font, brush, drawRect, format);
			}
		}
		// This runs after drawing whenever abae() is nonzero, even if worldTransform supplied the
		// angle.
		if (this.Canvas().abae() != 0f)
		{
			this.old().vbr(this.Canvas().aazn());
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		int mapMode = GdiNative.GetMapMode(this.Canvas().aazm());
		// GetMapMode returns zero on failure, and that zero is cast without any check.
		return (MAPPING_MODE)mapMode;
	}

	private byte[] ReadBytesFromHandle(IntPtr handle, int length)
	{
		// A zero handle yields a zero-filled array of the requested length; a negative length
		// throws when the array is created.
		byte[] array = new byte[length];
		if (handle != IntPtr.Zero)
		{
			Marshal.Copy(handle, array, 0, length);
		}
		return array;
	}
}
