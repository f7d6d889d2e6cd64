/*
 * Translates recorded text and bitmap drawing into calls on the Renderer, using the GDI device
 * context from GetDeviceContext() for text alignment, escapement, colour and brush.
 * CreateStringFormat turns the context's text-align flags into a StringFormat and shifts the
 * anchor point to match, and DrawText then renders with that format, or adds the text to the
 * current path while a path is being recorded. DrawBitmap builds a Bitmap from DIB data and draws
 * it either plainly or with a raster operation. ComputeRotationAngle turns a transform's M12 term
 * into degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;

using LanvoDex.Native;

internal partial class EmfPlayer : RecordPlayerBase
{
	/// <summary>
	/// Builds a StringFormat from the context's text-align flags and moves location by the same
	/// amount. The text extent comes from GDI in logical units and is turned into a device width
	/// before it is used to shift X.
	/// </summary>
	private StringFormat CreateStringFormat(string text, FontMetricsRecord layout, ref PointF location)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}

		TA_TEXT_ALIGN align;
		TA_TEXT_ALIGN baseline;

		IntSize textSize;
		GdiNative.GetTextExtentPoint32(GetDeviceContext().Handle, text, text.Length, out textSize);

		float textWidth= LogicalToDeviceWidth(textSize.Width);


		align= GetDeviceContext().TextAlign;
		// Works on a clone so that changes to alignment never touch the shared GenericTypographic
		// instance.
		StringFormat stringFormat= StringFormat.GenericTypographic.Clone() as StringFormat;

		if ((align & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
		{
			// With update-current-position on, the caller's location is replaced by the context's
			// current position, converted to device space.
			location = LogicalToDevicePoint(GetDeviceContext().CurrentPosition);
		}

		TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
		// For centred text 40 wide at X = 100, X becomes 80. A masked value that matches none of
		// the three branches keeps the clone's default alignment.
		if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment=StringAlignment.Center;
			location.X -= textWidth/2;

		}
		else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
		{
			stringFormat.Alignment=StringAlignment.Far;
			location.X -= textWidth;
		}
		else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
		{
			stringFormat.Alignment=StringAlignment.Near;
		}

		baseline= align & TA_TEXT_ALIGN.TA_BASELINE;
		if (baseline == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font= auxiliaryContext;

			// Cell ascent in points, the distance from the top of the cell down to the baseline:
			// for 12 pt with em height 2048 and ascent 1854 this is 10.87, so the anchor moves
			// 11.37 with the extra 0.5.
			float baseLineDeparture= font.SizeInPoints/font.FontFamily.GetEmHeight(font.Style)*font.FontFamily.GetCellAscent(font.Style);

			// At an escapement of -90 the text runs vertically, so the ascent is taken off X
			// rather than Y.
			if (GetDeviceContext().FontEscapement == -90)
				location.X -= baseLineDeparture+0.5f;
			else
				location.Y -= baseLineDeparture+0.5f;

			stringFormat.LineAlignment= StringAlignment.Center;
		}
		else if(baseline == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			// Bottom alignment lifts the anchor by the full height of the layout's bounding box.
			float textHeight = layout.BoundingBox.Bottom - layout.BoundingBox.Top;

			location.Y -= textHeight;
			stringFormat.LineAlignment= StringAlignment.Far;
		}
		else if (baseline == TA_TEXT_ALIGN.TA_TOP)
		{
			stringFormat.LineAlignment= StringAlignment.Near;
		}

		if (( align & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}


	/// <summary>
	/// Chooses a font, then either adds the text to the recording path or fills it with the
	/// context's text colour through the Renderer.
	/// </summary>
	private void DrawText(string text, StringFormat format, RectangleF renderable,
		FontMetricsRecord layout, float[] charWidths)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		if (format == null)
		{
			throw new ArgumentNullException("");
		}

		Font font = null;

		if (auxiliaryContext == null)
		{
			font = GetDeviceContext().Font;
		}
		else if (auxiliaryContext.Bold && auxiliaryContext.Name == "")
		{
			font = new Font(auxiliaryContext.Name, auxiliaryContext.Size, FontStyle.Bold);
		}
		else
		{
			font = auxiliaryContext;
		}

		// Text inside a path bracket becomes part of the current path
		if (GetDeviceContext().IsRecordingPath && font != null)
		{
			// Returns before the brush is created, so text inside a path bracket is never drawn
			// directly.
			GetDeviceContext().Path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, renderable.Location, format);
			return;
		}

		if (font == null)
		{
			return;
		}

		Brush displayBrush = new SolidBrush(GetDeviceContext().TextColor);
		try
		{
			if (charWidths != null && format.Alignment != StringAlignment.Near &&
				(format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
			{
				// Sums the per-character widths to get the total advance of the string.
				float offset = 0;
				RectangleF charBox = renderable;
				for (int i = 0; i < charWidths.Length; i++)
				{
					float gapWidth = charWidths[i];
					offset += gapWidth;
				}

				// Handle horizontal alignment properly !
				if (format.Alignment == StringAlignment.Center)
				{
					// Moves the box start by half the spare width: box width 100 and total advance
					// 60 give X += 20.
					charBox.X += (charBox.Width - offset) / 2;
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
						charBox.X += charBox.Width - offset;
					}
				}

				// Alignment is reset here because the box has already been offset by hand.
				if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					format.Alignment = StringAlignment.Far;
				}
				else
				{
					format.Alignment = StringAlignment.Near;
				}
			}

			// A saved rotation takes priority over the font escapement when choosing the rotated
			// DrawText overload.
			if (savedTransform != 0)
			{
				Renderer.DrawText(text, font, displayBrush, renderable, format, savedTransform);
			}
			else if (GetDeviceContext().FontEscapement != 0)
			{
				Renderer.DrawText(text, font, displayBrush, renderable, format, GetDeviceContext().FontEscapement);
			}
			else
			{
				Renderer.DrawText(text, font, displayBrush, renderable, format);
			}
		}
		finally
		{
			if (displayBrush != null)
			{
				displayBrush.Dispose();
			}
		}

		if (GetDeviceContext().FontEscapement != 0)
		{
			// After drawing escaped text the renderer's transform is set back from the context's
			// transform.
			Renderer.SetTransform(GetDeviceContext().Transform);
		}
	}

	private MAPPING_MODE GetMappingMode()
	{
		// Asks GDI for the map mode of the context's handle and casts the raw int to MAPPING_MODE.
		int mode = GdiNative.GetMapMode(GetDeviceContext().Handle);
		return (MAPPING_MODE)mode;
	}

	private byte [] ReadBytes(IntPtr buf, int size)
	{
		byte[] dib = new byte[size];
		
		// With a zero pointer the caller still gets an array of size bytes, all zero.
		if (buf != IntPtr.Zero)
		{
			// Copy the dib byte buffer
			Marshal.Copy(buf, dib, 0, size);
		}
		
		return dib;
	}	

	private void DrawBitmap(int size, uint height, IntPtr colourTable, 
		IntPtr buffer, RectangleF destination, RectangleF source, 
		RASTER_CODE rasterOp, int rotationDegree)
	{
		Bitmap bitmap = null;

		// A bitmap is built only when every size is positive; otherwise bitmap stays null and is
		// still passed to DrawImage.
		if (size > 0 && height > 0 && destination.Width > 0 && destination.Height > 0)
		{
			bitmap = CreateBitmapFromDib(size, height, colourTable, buffer, rotationDegree);
		}

		if (destination.Height > 0 && destination.Location.Y != 0)
		{
			PointF location = destination.Location;
			VerticalSpan rectanglePositionToRotate = new VerticalSpan(location.Y, destination.Height);
			// Pushes the destination's vertical span onto the brush resource whenever the
			// destination has height and a non-zero Y.
			GetBrushResource().Push(rectanglePositionToRotate);
		}

		// A solid brush with zero alpha takes the plain draw path, and any other brush is combined
		// through the raster operation.
		if (GetDeviceContext().Brush is SolidBrush && (((SolidBrush)GetDeviceContext().Brush).Color.A == 0))
		{
			Renderer.DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			Renderer.DrawImage(bitmap, GetDeviceContext().Brush, destination, source, (uint)rasterOp);
		}

		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ComputeRotationAngle(TransformInfo transform)
	{
		float sine = transform.Matrix.M12;
		// Asin yields -90° to 90°: M12 = 0.5 gives 30°. An M12 outside -1 to 1 gives NaN.
		double angle = Math.Asin(sine);
		return (float)(angle * 180d / Math.PI);
	}
}
