/*
 * Plays text and bitmap drawing onto phd(), reading alignment, colour, font and angle from
 * DeviceContext(). CreateTextFormat turns the context's text-alignment flags into a StringFormat
 * and moves the origin by reference. DrawText then draws with that format, straight or at an
 * angle. DrawImage picks a drawing overload from the current brush, and the other helpers read the
 * mapping mode, copy native bytes and turn a sine into degrees.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafilePlayer : ByteSizes
{
	#region Private Methods
	/// <summary>
	/// Measures the text with GetTextExtentPoint32 and converts the width to device units, so the
	/// origin shifts below line up with the returned alignment.
	/// </summary>
	private StringFormat CreateTextFormat(string text, LineMetrics lineMetrics, ref PointF origin)
	{
		int stringId = 4;
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		SizeRecord sStringExtent;
		GdiNative.GetTextExtentPoint32(DeviceContext().adon(), text, text.Length, out sStringExtent);
		float textWidth = LogicalToDeviceWidth((float)sStringExtent.aqra);
		TA_TEXT_ALIGN textAlign = DeviceContext().adoz();
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		// With the update-current-position flag, the caller's origin is replaced by the context's
		// stored position.
		if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
		{
			origin = LogicalToDevicePoint(DeviceContext().adow());
		}
		// Masking with TA_CENTER keeps only the horizontal bits. For a width of 100, centered text
		// moves origin.X back by 50 and right-aligned text moves it back by 100.
		TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontalAlign == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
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
			Font font = phq;
			// Ascent is size scaled by cell ascent over em height. For a 12-point font with em
			// height 2048 and ascent 1854 this gives about 10.86, so the origin moves by about
			// 11.36.
			float ascent = font.SizeInPoints / (float)font.FontFamily.GetEmHeight(font.Style) * (float)font.FontFamily.GetCellAscent(font.Style);
			// At an adpf() angle of -90 the shift goes to X instead of Y.
			if (DeviceContext().adpf() == -90f)
			{
				origin.X -= ascent + 0.5f;
			}
			else
			{
				origin.Y -= ascent + 0.5f;
			}
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float height = lineMetrics.arah.aqqt - lineMetrics.arah.aqqv;
			origin.Y -= height;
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

	/// <summary>
	/// When adox() is true, the text is handed to adot().AddString and nothing is painted. With
	/// widths given, format is changed in place, so the caller's Alignment can change.
	/// </summary>
	private void DrawText(string text, StringFormat format, RectangleF bounds, LineMetrics lineMetrics, float[] widths)
	{
		int stringId = 19;
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		if (format == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
		}
		Font font = null;
		if (phq != null)
		{
			if (phq.Bold && phq.Name == LanvoDex.Actions.PdfNamedAction.b("", stringId))
			{
				font = new Font(LanvoDex.Actions.PdfNamedAction.b("", stringId), phq.Size, FontStyle.Bold);
			}
			else
			{
				font = phq;
			}
		}
		else
		{
			font = DeviceContext().adoq();
		}
		if (DeviceContext().adox() && font != null)
		{
			DeviceContext().adot().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		SolidBrush solidBrush = null;
		try
		{
			solidBrush = new SolidBrush(DeviceContext().adpa());
			if (widths == null)
			{
				// A non-zero php is used as the angle first, then a non-zero adpf(). A zero angle
				// uses the overload without one.
				if (php != 0f)
				{
					phd().wwj(text, font, solidBrush, bounds, format, php);
				}
				else if (DeviceContext().adpf() == 0f)
				{
					phd().wwj(text, font, solidBrush, bounds, format);
				}
				else
				{
					phd().wwj(text, font, solidBrush, bounds, format, DeviceContext().adpf());
				}
			}
			else
			{
				RectangleF layoutRectangle = bounds;
				// Only right-to-left text without Near alignment is placed by hand from the summed
				// widths. For example, a width of 200 with widths summing to 120, centered, gives
				// X += 40.
				if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					float totalWidth = 0f;
					for (int i = 0; i < widths.Length; i++)
					{
						totalWidth += widths[i];
					}
					if (format.Alignment == StringAlignment.Center)
					{
						layoutRectangle.X += (layoutRectangle.Width - totalWidth) / 2f;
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
							layoutRectangle.X += layoutRectangle.Width - totalWidth;
						}
					}
					// The final alignment follows the reading direction: Far for right-to-left,
					// Near otherwise.
					if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
					{
						format.Alignment = StringAlignment.Far;
					}
					else
					{
						format.Alignment = StringAlignment.Near;
					}
				}
				if (php == 0f)
				{
					if (DeviceContext().adpf() == 0f)
					{
						phd().wwj(text, font, solidBrush, layoutRectangle, format);
					}
					else
					{
						phd().wwj(text, font, solidBrush, layoutRectangle, format, DeviceContext().adpf());
					}
				}
				else
				{
					phd().wwj(text, font, solidBrush, layoutRectangle, format, php);
				}
			}
		}
		finally
		{
			if (solidBrush != null)
			{
				((IDisposable)solidBrush).Dispose();
			}
		}
		// After drawing, whichever branch drew, a non-zero adpf() angle leads to one more wwj call
		// with adoo().
		if (DeviceContext().adpf() != 0f)
		{
			phd().wwj(DeviceContext().adoo());
		}
	}

	private LanvoDex.Native.MAPPING_MODE GetMappingMode()
	{
		int mode = GdiNative.GetMapMode(DeviceContext().adon());
		return (LanvoDex.Native.MAPPING_MODE)mode;
	}
	#endregion
	#region Helper Methods
	/// <summary>
	/// When source is IntPtr.Zero, a zero-filled array of the given length is returned.
	/// </summary>
	private byte[] ReadNativeBytes(IntPtr source, int length)
	{
		byte[] array = new byte[length];
		if (source != IntPtr.Zero)
		{
			Marshal.Copy(source, array, 0, length);
		}
		return array;
	}

	private void DrawImage(int width, uint height, IntPtr bits, IntPtr bitmapInfo, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage)
	{
		Bitmap bitmap = null;
		// A bitmap is built only for a positive size and destination area. Otherwise null reaches
		// wwj.
		if (width > 0 && height > 0 && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(width, height, bits, bitmapInfo, usage);
		}
		if (destination.Height > 0f)
		{
			PointF location = destination.Location;
			if (location.Y != 0f)
			{
				DirtyRect dirtyRect = new DirtyRect(location.Y, destination.Height);
				PenObject().suc(dirtyRect);
			}
		}
		// A solid brush with zero alpha draws the image plainly in pixel units. Every other brush
		// uses the raster-code overload.
		if (!(DeviceContext().ador() is SolidBrush))
		{
			phd().wwj((Image)bitmap, DeviceContext().ador(), destination, source, (uint)rasterCode);
		}
		else
		{
			Color color = (DeviceContext().ador() as SolidBrush).Color;
			if (color.A != 0)
			{
				phd().wwj((Image)bitmap, DeviceContext().ador(), destination, source, (uint)rasterCode);
			}
			else
			{
				phd().wwj((Image)bitmap, destination, source, GraphicsUnit.Pixel);
			}
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ComputeAngleDegrees(RotationInfo rotation)
	{
		// Math.Asin limits the result to -90..90. A sine of 0.5 gives 30, and inputs outside [-1,
		// 1] give NaN.
		float sine = rotation.aqpd.aqpg;
		double d = sine;
		double radians = Math.Asin(d);
		float degrees = (float)(radians * 180.0 / 3.1415926535897931);
		return degrees;
	}
	#endregion
}
