/*
 * Draws text and raster images onto a canvas using state read from a GDI device context, plus
 * small helpers for the mapping mode, unmanaged byte copies and angles. If a path is open, text is
 * added to that path as an outline. Otherwise it is painted with a brush in the context's text
 * color. When pendingResource is set, it overrides the font selected in the device context.
 */
using System;
using System.Drawing;
using LanvoDex.Annotations;
using LanvoDex.Native;

internal partial class GdiPageRenderer : PainterBase
{
	private void DrawFormattedString(string text, StringFormat format, RectangleF bounds, FontMetrics metrics, float[] widths)
	{
		Font font;
		if (text == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.Decode("槹榻歲歯歶武殪歪歴棶", 9));
		}
		if (format == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.Decode("槹榻歲歯歶武殪歴歷", 9));
		}
		// A pending font takes precedence over the font selected in the device context.
		if (this.pendingResource != null)
		{
			font = this.pendingResource;
		}
		else
		{
			font = this.GetDeviceContext().GetFont();
		}
		// With a path open, the string becomes path geometry, and the brush, widths and rotation
		// play no part.
		if (this.GetDeviceContext().IsPathOpen() && font != null)
		{
			this.GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		Brush brush = new SolidBrush(this.GetDeviceContext().GetTextColor());
		try
		{
			RectangleF rect = bounds;
			if (widths != null)
			{
				// Only right-to-left formats that are not Near and have explicit widths are
				// repositioned by hand. The summed widths set the offset, and the alignment is
				// then reset on the caller's own StringFormat object, so later uses of it see the
				// change.
				if (format.Alignment != StringAlignment.Near && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != (StringFormatFlags)0)
				{
					float totalWidth = 0f;
					for (int i = 0; i < widths.Length; i++)
					{
						totalWidth += widths[i];
					}
					if (format.Alignment == StringAlignment.Center)
					{
						// For example, with a box width of 100 and summed widths of 60, X moves
						// right by 20.
						rect.X += (rect.Width - totalWidth) / 2f;
						format.Alignment = StringAlignment.Near;
					}
					else
					{
						bool alignedToEnd;
						if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != (StringFormatFlags)0)
						{
							alignedToEnd = (format.Alignment == StringAlignment.Near);
						}
						else
						{
							alignedToEnd = (format.Alignment == StringAlignment.Far);
						}
						if (alignedToEnd)
						{
							rect.X += rect.Width - totalWidth;
						}
					}
					int alignment;
					if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != (StringFormatFlags)0)
					{
						alignment = 2;
					}
					else
					{
						alignment = 0;
					}
					format.Alignment = (StringAlignment)alignment;
				}
			}
			// A nonzero worldTransform takes precedence over the context's text angle as the
			// rotation passed to the canvas.
			if (this.worldTransform != 0f)
			{
				this.GetCanvas().DrawString(text, font, brush, rect, format, this.worldTransform);
			}
			else if (this.GetDeviceContext().GetTextAngle() != 0f)
			{
				this.GetCanvas().DrawString(text, font, brush, rect, format, this.GetDeviceContext().GetTextAngle());
			}
			else
			{
				this.GetCanvas().DrawString(text, font, brush, rect, format);
			}
		}
		finally
		{
			if (brush != null)
			{
				brush.Dispose();
			}
		}
		// After any draw made while a text angle is set, the canvas transform is reset from the
		// device context.
		if (this.GetDeviceContext().GetTextAngle() != 0f)
		{
			this.GetCanvas().SetTransform(this.GetDeviceContext().GetTransform());
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		// Reads the current mapping mode of the context's HDC on every call.
		int mapMode = GdiNative.GetMapMode(this.GetDeviceContext().GetHdc());
		return (MAPPING_MODE)mapMode;
	}

	private byte[] ReadBytes(IntPtr source, int count)
	{
		byte[] array = new byte[count];
		// A zero pointer yields a zero-filled array of the requested length instead of a copy.
		if (source != IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.Copy(source, array, 0, count);
		}
		return array;
	}

	private void DrawBitmapBuffer(int bitmapWidth, uint bitmapHeight, IntPtr bits, IntPtr bitmapInfo, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage)
	{
		Bitmap bitmap = null;
		// The bitmap is built only when both the source and destination sizes are positive.
		if (bitmapWidth > 0 && bitmapHeight > 0U && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = this.CreateBitmap(bitmapWidth, bitmapHeight, bits, bitmapInfo, usage);
		}
		if (destination.Height > 0f)
		{
			PointF location = destination.Location;
			// A clip band is set only for a destination with positive height and a nonzero top.
			if (location.Y != 0f)
			{
				RowBand clipBand = new RowBand(location.Y, destination.Height);
				this.GetClipState().SetClipBand(clipBand);
			}
		}
		if (this.GetDeviceContext().GetBrush() is SolidBrush)
		{
			Color color = (this.GetDeviceContext().GetBrush() as SolidBrush).Color;
			// A fully transparent solid brush leads to a plain copy in pixel units; otherwise the
			// brush and raster code drive the draw.
			if (color.A != 0)
			{
				this.GetCanvas().DrawImage(bitmap, this.GetDeviceContext().GetBrush(), destination, source, (uint)rasterCode);
			}
			else
			{
				this.GetCanvas().DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
			}
		}
		else
		{
			this.GetCanvas().DrawImage(bitmap, this.GetDeviceContext().GetBrush(), destination, source, (uint)rasterCode);
		}
		// The bitmap is disposed here because this method created it.
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ArcSineDegrees(AngleInput input)
	{
		// The vector's Y is taken as the sine; 0.5 returns 30, and values outside -1..1 give NaN.
		float sine = input.Vector.Y;
		double a = (double)sine;
		double num = Math.Asin(a);
		return (float)(num * 180.0 / 3.1415926535897931);
	}
}
