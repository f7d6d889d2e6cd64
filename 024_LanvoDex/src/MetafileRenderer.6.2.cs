/*
 * Turns GDI device-context state into GDI+ drawing for text runs and bitmaps. GetStringFormat
 * reads the context's text-alignment flags and the measured text extent. It moves the reference
 * point by reference and returns a StringFormat that DrawTextRun then uses. DrawTextRun either
 * appends the text to an open path or fills it in the context's text colour, rotated by
 * worldTransform or the context's text angle. DrawBitmap builds a bitmap from DIB header and bits,
 * records its vertical span in the region, and draws it with or without a raster operation.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRenderer : GdiDeviceBase
{
	private StringFormat GetStringFormat(string text, FontHandle2 fontHandle, ref PointF point)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 14));
		}
		SizeL size = default(SizeL);
		// Measures the run in logical units with the font selected into the context, then converts
		// to device width so the horizontal shifts below match the device-space point.
		GdiNative.GetTextExtentPoint32(this.GetDeviceContext().GetHdc(), text, text.Length, out size);
		float width = this.LogicalToDeviceWidth((float)size.cx);
		TA_TEXT_ALIGN textAlign = this.GetDeviceContext().GetTextAlign();
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		// With TA_UPDATECP, GDI draws at the context's current position instead of the given
		// point, so the point is replaced by that position.
		if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
		{
			point = this.LogicalToDevicePoint(this.GetDeviceContext().GetCurrentPosition());
		}
		// Masking with TA_BASELINE keeps only the vertical bits; in GDI TA_TOP is 0, so top
		// alignment is what remains when neither baseline nor bottom matches.
		TA_TEXT_ALIGN verticalAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
		if (verticalAlign == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font = this.ownedHandle;
			// Ascent in points is size times cell ascent over em height; a 12 pt font with em 2048
			// and ascent 1854 gives about 10.86, so Y moves up about 11.36 with the 0.5 nudge.
			float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
			point.Y -= ascent + 0.5f;
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			// Descent is tmHeight minus tmAscent from the passed handle's metrics.
			float descent = fontHandle.Metrics.tmHeight - fontHandle.Metrics.tmAscent;
			point.Y -= descent;
			stringFormat.LineAlignment = StringAlignment.Far;
		}
		else if (verticalAlign == TA_TEXT_ALIGN.TA_TOP)
		{
			stringFormat.LineAlignment = StringAlignment.Near;
		}
		TA_TEXT_ALIGN horizontalAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontalAlign == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
			// Centring on the reference point: a 100-unit-wide run moves left 50.
			point.X -= width / 2f;
		}
		else if (horizontalAlign == TA_TEXT_ALIGN.TA_RIGHT)
		{
			stringFormat.Alignment = StringAlignment.Far;
			point.X -= width;
		}
		else if (horizontalAlign == TA_TEXT_ALIGN.TA_LEFT)
		{
			stringFormat.Alignment = StringAlignment.Near;
		}
		if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}

	/// <summary>
	/// Draws one run inside bounds with a format usually built by GetStringFormat; spacing holds
	/// per-character advances and may be null.
	/// </summary>
	private void DrawTextRun(string text, StringFormat format, RectangleF bounds, FontHandle2 fontHandle, float[] spacing)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 9));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.GetString("", 9));
		}
		Font font;
		// A font in ownedHandle takes precedence over the one selected into the context.
		if (this.ownedHandle != null)
		{
			font = this.ownedHandle;
		}
		else
		{
			font = this.GetDeviceContext().GetFont();
		}
		// While a path is open, the text is added to the path as outlines and nothing is painted.
		if (this.GetDeviceContext().IsPathOpen() && font != null)
		{
			this.GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		using (Brush brush = new SolidBrush(this.GetDeviceContext().GetTextColor()))
		{
			if (spacing != null)
			{
				RectangleF rectangle = bounds;
				// With advances given, the run's width is their sum, and the rectangle is placed
				// by hand before the alignment is reset.
				if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					float totalWidth = 0f;
					for (int i = 0; i < spacing.Length; i++)
					{
						float advance = spacing[i];
						totalWidth += advance;
					}
					if (format.Alignment == StringAlignment.Center)
					{
						// Bounds 200 wide with advances summing to 120 move X right by 40, then
						// alignment becomes Near.
						rectangle.X += (rectangle.Width - totalWidth) / 2f;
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
							rectangle.X += rectangle.Width - totalWidth;
						}
					}
					if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
					{
						format.Alignment = StringAlignment.Far;
					}
					else
					{
						format.Alignment = StringAlignment.Near;
					}
				}
			}
			// A nonzero worldTransform is passed as the angle argument and takes precedence over
			// the context's text angle.
			if (this.worldTransform != 0f)
			{
				this.GetGraphics().DrawString(text, font, brush, bounds, format, this.worldTransform);
			}
			else if (this.GetDeviceContext().GetTextAngle() != 0f)
			{
				this.GetGraphics().DrawString(text, font, brush, bounds, format, this.GetDeviceContext().GetTextAngle());
			}
			else
			{
				this.GetGraphics().DrawString(text, font, brush, bounds, format);
			}
		}
		// After an angled draw, the graphics transform is reset from the context's transform.
		if (this.GetDeviceContext().GetTextAngle() != 0f)
		{
			this.GetGraphics().SetTransform(this.GetDeviceContext().GetTransform());
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		int mapMode = GdiNative.GetMapMode(this.GetDeviceContext().GetHdc());
		return (MAPPING_MODE)mapMode;
	}

	/// <summary>
	/// A zero pointer yields a zero-filled array of the requested length.
	/// </summary>
	private byte[] ReadUnmanagedBytes(IntPtr pointer, int length)
	{
		byte[] array = new byte[length];
		if (pointer != IntPtr.Zero)
		{
			Marshal.Copy(pointer, array, 0, length);
		}
		return array;
	}

	private void DrawBitmap(int infoSize, uint bitsSize, IntPtr infoPointer, IntPtr bitsPointer, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage)
	{
		Bitmap bitmap = null;
		// The bitmap is built only when both sizes are positive and the destination is non-empty;
		// otherwise it stays null.
		if (infoSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = this.CreateBitmapFromDib(infoSize, bitsSize, infoPointer, bitsPointer, usage);
		}
		// Records the destination's vertical span in the region only when height is positive and Y
		// is nonzero.
		if (destination.Height > 0f && destination.Location.Y != 0f)
		{
			LineSpan span = new LineSpan(destination.Location.Y, destination.Height);
			this.GetRegion().Add(span);
		}
		SolidBrush solidBrush = this.GetDeviceContext().GetBrush() as SolidBrush;
		// A fully transparent solid brush selects the plain draw; any other brush is combined with
		// the raster code.
		if (solidBrush != null && solidBrush.Color.A == 0)
		{
			this.GetGraphics().DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			this.GetGraphics().DrawImage(bitmap, this.GetDeviceContext().GetBrush(), destination, source, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	/// <summary>
	/// Asin of M12 returns degrees limited to -90..90; M12 of 0.5 gives 30.
	/// </summary>
	private float GetRotationAngle(RotationInfo rotation)
	{
		float sine = rotation.Transform.M12;
		double value = (double)sine;
		double radians = Math.Asin(value);
		return (float)(radians * 180.0 / Math.PI);
	}
}
