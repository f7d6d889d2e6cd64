/*
 * Measures and places text for drawing through a GDI device context, draws text and
 * device-independent bitmaps onto the graphics target, and supplies small helpers for the mapping
 * mode, raw byte copies and rotation angles. CreateTextFormat turns the DC's text-alignment flags
 * into a StringFormat and shifts the caller's reference point to match. DrawText then uses that
 * format either to add the text to the DC's open path or to paint it. Both the current font and
 * the DC's font are consulted, and the DC's saved graphics state is restored after drawing with a
 * nonzero escapement.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfPlusRenderer : RenderContextBase
{
	/// <summary>
	/// Returns a new format and may move the ref point: TA_UPDATECP first replaces it with the DC's
	/// current position in world space, and the alignment flags then shift it; e.g. a text width of
	/// 40 world units moves X left by 20 for TA_CENTER or by 40 for TA_RIGHT.
	/// </summary>
	private StringFormat CreateTextFormat(string text, FontMetricsInfo metrics, ref PointF ptPosin2DWorkspace)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text", "Parameter 'text' can not be null.");
		}
		ResourceData result = default(ResourceData);
		// The extent is measured in device units with the DC's selected font and converted to a
		// world width only for the horizontal shift.
		GdiNative.GetTextExtentPoint32(GetDcState().GetHdc(), text, text.Length, out result);
		float num = ToWorldWidth(result.Width);
		TA_TEXT_ALIGN tA_TEXT_ALIGN = GetDcState().GetTextAlign();
		StringFormat obj = StringFormat.GenericTypographic.Clone() as StringFormat;
		if ((tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_UPDATECP) > (TA_TEXT_ALIGN)0)
		{
			ptPosin2DWorkspace = ToWorldPoint(GetDcState().GetCurrentPosition());
		}
		// The mask keeps the horizontal bits; a value matching none of the three cases leaves the
		// default alignment and X unchanged.
		TA_TEXT_ALIGN tA_TEXT_ALIGN3 = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_CENTER;
		if (tA_TEXT_ALIGN3 == TA_TEXT_ALIGN.TA_CENTER)
		{
			obj.Alignment = StringAlignment.Center;
			ptPosin2DWorkspace.X -= num / 2f;
		}
		else if (tA_TEXT_ALIGN3 == TA_TEXT_ALIGN.TA_RIGHT)
		{
			obj.Alignment = StringAlignment.Far;
			ptPosin2DWorkspace.X -= num;
		}
		else if (tA_TEXT_ALIGN3 == TA_TEXT_ALIGN.TA_LEFT)
		{
			obj.Alignment = StringAlignment.Near;
		}
		// Bottom moves Y up by height minus descent, baseline by the cell ascent in points plus
		// half a unit, and top leaves Y as is.
		TA_TEXT_ALIGN tA_TEXT_ALIGN2 = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_BASELINE;
		if (tA_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float num2 = metrics.TextMetric.Height - metrics.TextMetric.Descent;
			ptPosin2DWorkspace.Y -= num2;
			obj.LineAlignment = StringAlignment.Far;
		}
		else
		{
			if (tA_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_BASELINE)
			{
				Font font = CurrentFont;
				// Design-unit ascent scaled to points: size 12, em height 2048 and cell ascent
				// 1854 give about 10.86, so Y moves up about 11.36.
				float num3 = font.SizeInPoints / (float)font.FontFamily.GetEmHeight(font.Style) * (float)font.FontFamily.GetCellAscent(font.Style);
				ptPosin2DWorkspace.Y -= num3 + 0.5f;
				obj.LineAlignment = StringAlignment.Center;
			}
			else if (tA_TEXT_ALIGN2 == TA_TEXT_ALIGN.TA_TOP)
			{
				obj.LineAlignment = StringAlignment.Near;
			}
		}
		if ((tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_RTLREADING) > (TA_TEXT_ALIGN)0)
		{
			obj.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return obj;
	}

	/// <summary>
	/// Prefers CurrentFont over the DC's font; with an open path the outlines go into that path at
	/// rcF's top-left and nothing is painted, and with no font the call does nothing.
	/// </summary>
	private void DrawText(string text, StringFormat format, RectangleF rcF, FontMetricsInfo metrics, float[] advanceWidths)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text", "Parameter 'text' can not be null.");
		}
		if (format == null)
		{
			throw new ArgumentNullException(nameof(format));
		}
		Font font = null;
		if (CurrentFont != null)
		{
			font = CurrentFont;
		}
		else
		{
			font = GetDcState().GetFont();
		}
		if (GetDcState().IsPathOpen() && font != null)
		{
			GetDcState().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, rcF.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		SolidBrush solidBrush = null;
		try
		{
			solidBrush = new SolidBrush(GetDcState().GetTextColor());
			// With advance widths and right-to-left reading, any centered or far alignment becomes
			// Far; this changes the caller's format object.
			if (advanceWidths != null && format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
			{
				format.Alignment = StringAlignment.Far;
			}
			// FontAngle takes precedence; the escapement is applied only when FontAngle is zero.
			if (FontAngle == 0f)
			{
				if (GetDcState().GetEscapement() == 0f)
				{
					GetGraphics().DrawString(text, font, solidBrush, rcF, format);
				}
				else
				{
					GetGraphics().DrawString(text, font, solidBrush, rcF, format, GetDcState().GetEscapement());
				}
			}
			else
			{
				GetGraphics().DrawString(text, font, solidBrush, rcF, format, FontAngle);
			}
		}
		finally
		{
			// Disposed even when drawing throws.
			solidBrush?.Dispose();
		}
		// Runs whenever the escapement is nonzero, whichever angle was used for drawing.
		if (GetDcState().GetEscapement() != 0f)
		{
			GetGraphics().Restore(GetDcState().GetGraphicsState());
		}
	}

	private LanvoDex.Native.MAPPING_MODE GetMappingMode()
	{
		// The raw GDI value is cast straight to the enum, so unknown modes pass through unchecked.
		int mapMode = GdiNative.GetMapMode(GetDcState().GetHdc());
		return (LanvoDex.Native.MAPPING_MODE)mapMode;
	}

	/// <summary>
	/// A null pointer yields a zero-filled array of the requested length; a negative length throws
	/// when the array is created.
	/// </summary>
	private byte[] ReadBytes(nint dataPtr, int length)
	{
		byte[] array = new byte[length];
		if (dataPtr != IntPtr.Zero)
		{
			Marshal.Copy(dataPtr, array, 0, length);
		}
		return array;
	}

	private void DrawImage(int width, uint height, nint lpvBits, nint lpHeader, RectangleF rcDest, RectangleF rcSrc, LanvoDex.Native.RASTER_CODE dwRop, int colorUsage)
	{
		Bitmap bitmap = null;
		// The bitmap is built only when both source sizes and both destination sizes are positive.
		if (width > 0 && height > 0u && rcDest.Width > 0f && rcDest.Height > 0f)
		{
			bitmap = CreateBitmap(width, height, lpvBits, lpHeader, colorUsage);
		}
		if (rcDest.Height > 0f)
		{
			PointF location = rcDest.Location;
			// Only destinations with positive height and a nonzero top are recorded as vertical
			// spans.
			if (location.Y != 0f)
			{
				GetVerticalSpans().Add(new FloatRect(location.Y, rcDest.Height));
			}
		}
		// A fully transparent solid brush selects the plain pixel copy; any other brush uses the
		// overload that takes dwRop.
		if (GetDcState().GetBrush() is SolidBrush solidBrush && solidBrush.Color.A == 0)
		{
			GetGraphics().DrawImage(bitmap, rcDest, rcSrc, GraphicsUnit.Pixel);
		}
		else
		{
			GetGraphics().DrawImage(bitmap, GetDcState().GetBrush(), rcDest, rcSrc, (uint)dwRop);
		}
		bitmap?.Dispose();
	}

	private float GetAngleInDegrees(MetafileRecord record)
	{
		float sine = record.Type.Sine;
		double d = sine;
		// Arcsine keeps results within -90 to 90 degrees, e.g. sine 0.5 gives 30; a sine outside
		// -1 to 1 yields NaN.
		return (float)(Math.Asin(d) * 180.0 / Math.PI);
	}
}
