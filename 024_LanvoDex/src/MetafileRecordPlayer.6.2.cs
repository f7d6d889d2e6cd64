/*
 * Converts GDI text-alignment flags into a GDI+ StringFormat and a shifted origin, then draws text
 * into a path or through the drawing target returned by qal(). It also reads the mapping mode,
 * copies unmanaged bytes, draws raster images and turns a transform into an angle.
 * BuildStringFormat runs before DrawTextLines, and both take their state from GetDeviceContext().
 */
using LanvoDex.Actions;
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

internal partial class MetafileRecordPlayer : DataSizes
{
	private StringFormat BuildStringFormat(string text, DeviceContextState state, ref PointF origin)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		SizeValue2 size;
		// Text is measured with GetTextExtentPoint32 on the native context, and qbd converts that
		// width before it is used to shift the origin.
		GdiNative.GetTextExtentPoint32(this.GetDeviceContext().aehe(), text, text.Length, out size);
		float num = this.qbd((float)size.arkc);
		TA_TEXT_ALIGN tA_TEXT_ALIGN = this.GetDeviceContext().aehq();
		StringFormat result = StringFormat.GenericTypographic.Clone() as StringFormat;
		// TA_LEFT is the zero flag in GDI, so comparing against it tests whether any masked bit is
		// set. With TA_UPDATECP set, the current position mapped to device space replaces the
		// given origin.
		if ((tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_UPDATECP) != TA_TEXT_ALIGN.TA_LEFT)
		{
			origin = this.TransformPointToDevice(this.GetDeviceContext().aehn());
		}
		// In GDI, TA_CENTER (6) covers the TA_RIGHT (2) bit, so this mask yields exactly one of
		// left, right or center. For example, center with a width of 100 moves origin.X left by
		// 50.
		TA_TEXT_ALIGN horizontal = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
		{
			result.Alignment = StringAlignment.Center;
			origin.X -= num / 2f;
		}
		else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
		{
			result.Alignment = StringAlignment.Far;
			origin.X -= num;
		}
		else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
		{
			result.Alignment = StringAlignment.Near;
		}
		// TA_BASELINE (24) covers TA_BOTTOM (8), so this mask yields one of top, bottom or
		// baseline.
		TA_TEXT_ALIGN vertical = tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_BASELINE;
		if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font = this.qaz;
			// Ascent in points is size times cell ascent over em height. For example, 12pt with an
			// em of 2048 and an ascent of 1854 gives about 10.86.
			float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
			// When aehw() reports -90, the ascent shift is applied to X instead of Y.
			if (this.GetDeviceContext().aehw() != -90f)
			{
				origin.Y -= ascent + 0.5f;
			}
			else
			{
				origin.X -= ascent + 0.5f;
			}
			result.LineAlignment = StringAlignment.Center;
		}
		else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float num5 = state.Brush.arjv - state.Brush.arjx;
			origin.Y -= num5;
			result.LineAlignment = StringAlignment.Far;
		}
		else if (vertical == TA_TEXT_ALIGN.TA_TOP)
		{
			result.LineAlignment = StringAlignment.Near;
		}
		if ((tA_TEXT_ALIGN & TA_TEXT_ALIGN.TA_RTLREADING) != TA_TEXT_ALIGN.TA_LEFT)
		{
			result.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return result;
	}

	/// <summary>
	/// The font comes from qaz when it is set, otherwise from the device context. When aeho() is
	/// true, the text is added to a path as outline and nothing is painted.
	/// </summary>
	private void DrawTextLines(string text, StringFormat format, RectangleF bounds, DeviceContextState state, float[] widths)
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
		if (this.qaz == null)
		{
			font = this.GetDeviceContext().aehh();
		}
		else if (this.qaz.Bold && this.qaz.Name == PdfNamedAction.b("", 5))
		{
			font = new Font(PdfNamedAction.b("", 5), this.qaz.Size, FontStyle.Bold);
		}
		else
		{
			font = this.qaz;
		}
		if (this.GetDeviceContext().aeho())
		{
			if (font != null)
			{
				this.GetDeviceContext().aehk().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
			}
			return;
		}
		if (font == null)
		{
			return;
		}
		using (Brush brush = new SolidBrush(this.GetDeviceContext().aehr()))
		{
			if (widths != null)
			{
				RectangleF rect = bounds;
				// This changes the caller's StringFormat in place. For right-to-left text that is
				// not Near-aligned, every branch leaves Alignment as Far.
				if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					float total = 0f;
					foreach (float width in widths)
					{
						total += width;
					}
					if (format.Alignment == StringAlignment.Center)
					{
						rect.X += (rect.Width - total) / 2f;
						format.Alignment = StringAlignment.Near;
					}
					else
					{
						bool alignedToEnd = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
							? format.Alignment == StringAlignment.Near
							: format.Alignment == StringAlignment.Far;
						if (alignedToEnd)
						{
							rect.X += rect.Width - total;
						}
					}
					format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0 ? StringAlignment.Far : StringAlignment.Near;
				}
			}
			// A nonzero qay takes precedence over aehw() as the extra float passed to xpk. When
			// both are zero, the overload without that argument is used.
			if (this.qay != 0f)
			{
				this.qal().xpk(text, font, brush, bounds, format, this.qay);
			}
			else if (this.GetDeviceContext().aehw() != 0f)
			{
				this.qal().xpk(text, font, brush, bounds, format, this.GetDeviceContext().aehw());
			}
			else
			{
				this.qal().xpk(text, font, brush, bounds, format);
			}
		}
		// This follow-up call runs whenever aehw() is nonzero, even if qay supplied the value
		// above.
		if (this.GetDeviceContext().aehw() != 0f)
		{
			this.qal().xpk(this.GetDeviceContext().aehf());
		}
	}

	/// <summary>
	/// Reads the mapping mode of the native context and casts the integer to the enum.
	/// </summary>
	private MAPPING_MODE GetMappingMode()
	{
		return (MAPPING_MODE)GdiNative.GetMapMode(this.GetDeviceContext().aehe());
	}

	/// <summary>
	/// A zero pointer yields a zero-filled array of the requested length. A negative length throws
	/// when the array is allocated.
	/// </summary>
	private byte[] ReadBytes(IntPtr source, int length)
	{
		byte[] array = new byte[length];
		if (source != IntPtr.Zero)
		{
			Marshal.Copy(source, array, 0, length);
		}
		return array;
	}

	private void DrawRasterImage(int width, uint height, IntPtr bitmapInfo, IntPtr bits, RectangleF destination, RectangleF source, RASTER_CODE rasterOperation, int usage)
	{
		Bitmap bitmap = null;
		// A bitmap is built only when both source and destination sizes are positive; otherwise it
		// stays null.
		if (width > 0 && height > 0u && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = this.__n4fc82b26aecb47d2868c4efb(width, height, bitmapInfo, bits, usage);
		}
		// For a positive height at a nonzero Y, the pair (Y, Height) is handed to tnb.
		if (destination.Height > 0f && destination.Location.Y != 0f)
		{
			PointF location = destination.Location;
			PointSizeF value = new PointSizeF(location.Y, destination.Height);
			this.GetBrushStore().tnb(value);
		}
		object brush = this.GetDeviceContext().aehi();
		// A fully transparent solid brush gets a plain image draw. Any other brush is passed along
		// with the raster operation cast to uint.
		if (brush is SolidBrush && ((SolidBrush)brush).Color.A == 0)
		{
			this.qal().xpk(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			this.qal().xpk(bitmap, this.GetDeviceContext().aehi(), destination, source, (uint)rasterOperation);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float GetAngleDegrees(TransformInfo transform)
	{
		// Arcsine of arii converted from radians to degrees. For example, 0.5 gives 30, results
		// lie between -90 and 90, and inputs outside [-1, 1] give NaN.
		return (float)(Math.Asin((double)transform.arif.arii) * 180.0 / 3.141592653589793);
	}
}
