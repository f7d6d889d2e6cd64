/*
 * Replays GDI text and bitmap records as GDI+ drawing on the current device context.
 * GetStringFormat turns the context's text-alignment flags into a StringFormat and shifts the
 * drawing point, and DrawTextLines then adds the text to a path or draws it, rotated when an angle
 * is set. DrawBitmap draws DIB data with or without a raster operation, and GetRotationAngle turns
 * a sine into degrees.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;


internal partial class MetafileRecordPlayer : MetafileRendererBase
{
	private StringFormat GetStringFormat(string text, NativeTextMetrics metrics, ref PointF location)
	{
		if (text == null)
		{
			throw new ArgumentNullException();
		}
		SizeData textSize = default(SizeData);
		// The width comes back in logical units and is converted to device units, so the alignment
		// shifts below happen in device coordinates.
		GdiNative.GetTextExtentPoint32(GetDeviceContext().adnu(), text, text.Length, out textSize);
		float num = ToDeviceWidth((float)textSize.aqqg);
		TA_TEXT_ALIGN textAlign = GetDeviceContext().adog();
		// The shared GenericTypographic instance is cloned so that setting alignment and flags
		// leaves the static one unchanged.
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) == TA_TEXT_ALIGN.TA_UPDATECP)
		{
			location = ToDevicePoint(GetDeviceContext().adod());
		}
		TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontalAlign == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
			// Example: a measured width of 100 moves X left by 50 here; with right alignment below
			// it moves left by 100.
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
			Font font = pha;
			// This is the ascent in points. A 12-point font with em height 2048 and cell ascent
			// 1854 gives 12/2048*1854, about 10.86, so the point moves by about 11.36 including
			// the extra half point.
			float num2 = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
			// Only when adom() is exactly -90 is the offset applied to X instead of Y.
			if (GetDeviceContext().adom() != -90f)
			{
				location.Y -= num2 + 0.5f;
			}
			else
			{
				location.X -= num2 + 0.5f;
			}
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float num3 = metrics.aqzn.aqpz - metrics.aqzn.aqqb;
			location.Y -= num3;
			stringFormat.LineAlignment = StringAlignment.Far;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_TOP)
		{
			stringFormat.LineAlignment = StringAlignment.Near;
		}
		if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) == TA_TEXT_ALIGN.TA_RTLREADING)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}

	private void DrawTextLines(string text, StringFormat format, RectangleF bounds, NativeTextMetrics metrics, float[] widths)
	{
		if (text == null)
		{
			throw new ArgumentNullException();
		}
		if (format == null)
		{
			throw new ArgumentNullException();
		}
		Font font;
		if (pha == null)
		{
			font = GetDeviceContext().adnx();
		}
		else if (pha.Bold && pha.Name == "WINGDINGS")
		{
			font = new Font("Wingdings", pha.Size, FontStyle.Bold);
		}
		else
		{
			font = pha;
		}
		// In this mode the text is only added to the path from adoa(); nothing is drawn with a
		// brush and no rotation is applied.
		if (GetDeviceContext().adoe() && font != null)
		{
			GetDeviceContext().adoa().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		Brush brush = new SolidBrush(GetDeviceContext().adoh());
		try
		{
			if (widths != null && format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
			{
				format.Alignment = StringAlignment.Far;
			}
			// A nonzero pgz angle takes precedence over the context's adom() angle.
			if (pgz != 0f)
			{
				pgn().wvt(text, font, brush, bounds, format, pgz);
			}
			else if (GetDeviceContext().adom() != 0f)
			{
				pgn().wvt(text, font, brush, bounds, format, GetDeviceContext().adom());
			}
			else
			{
				pgn().wvt(text, font, brush, bounds, format);
			}
		}
		finally
		{
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		if (GetDeviceContext().adom() != 0f)
		{
			pgn().wvt(GetDeviceContext().adnv());
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		return (MAPPING_MODE)GdiNative.GetMapMode(GetDeviceContext().adnu());
	}

	private byte[] ReadBytes(IntPtr source, int length)
	{
		byte[] array = new byte[length];
		// A zero pointer yields a zero-filled array of the requested length, and a negative length
		// throws OverflowException.
		if (source != IntPtr.Zero)
		{
			Marshal.Copy(source, array, 0, length);
		}
		return array;
	}

	private void DrawBitmap(int bitmapInfoSize, uint bitsSize, IntPtr bitmapInfo, IntPtr bits, RectangleF destination, RectangleF source, RASTER_CODE rasterOperation, int usage)
	{
		Bitmap bitmap = null;
		// The bitmap stays null unless both DIB sizes and both destination dimensions are
		// positive.
		if (bitmapInfoSize > 0 && bitsSize > 0 && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(bitmapInfoSize, bitsSize, bitmapInfo, bits, usage);
		}
		if (destination.Height > 0f)
		{
			PointF location = destination.Location;
			if (location.Y != 0f)
			{
				VerticalSpan span = new VerticalSpan(location.Y, destination.Height);
				GetBrush().stl(span);
			}
		}
		// A fully transparent solid fill brush selects the overload that takes no brush and no
		// raster operation.
		if (GetDeviceContext().adny() is SolidBrush && (GetDeviceContext().adny() as SolidBrush).Color.A == 0)
		{
			pgn().wvt(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			pgn().wvt(bitmap, GetDeviceContext().adny(), destination, source, (uint)rasterOperation);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float GetRotationAngle(SkewInfo skew)
	{
		float num = skew.aqoj.aqom;
		double num2 = num;
		// Math.Asin returns radians, so a sine of 0.5 gives about 0.5236 and 30 degrees; values
		// outside -1 to 1 give NaN.
		double num3 = Math.Asin(num2);
		return (float)(num3 * 180.0 / Math.PI);
	}
}
