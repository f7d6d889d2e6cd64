/*
 * Maps System.Drawing-style text and shape calls onto a PDF canvas. Most methods validate their
 * arguments, call FlushPendingRedraw, turn the GDI brush, font and string format into PDF
 * equivalents, draw on GetCanvas(), then call ClearState. The three text methods ask GetFitScale
 * for a scale factor. When that factor is not 1, they apply it as horizontal scaling and divide
 * the layout width by it. Text drawn at a point rather than in a rectangle gets its position from
 * AlignTextPoint. EndGraphicsContainer undoes a container by restoring the canvas state stored for
 * it in savedStates and flagging clip and context for re-application.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
	/// <summary>
	/// Draws into the rectangle, or at its location when the rectangle has zero width and height.
	/// Bold simulation and fit scaling each choose a different DrawString overload.
	/// </summary>
	public void DrawText(string text, Font font, Brush brush, RectangleF layoutRectangle)
	{
		PdfBrush brush2 = null;
		PdfStringFormat format = null;
		PdfFontBase pdfFontBase = null;
		SizeF proxySize = SizeF.Empty;
		float num = 1f;
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		FlushPendingRedraw();
		brush2 = ConvertBrush(brush);
		pdfFontBase = CreatePdfFont(text, font);
		// GetFitScale returns the scale factor and fills proxySize, which AlignTextPoint later
		// uses as the text's extent.
		num = GetFitScale(text, pdfFontBase, layoutRectangle, out proxySize, (PdfStringFormat)null);
		if (num != 1f)
		{
			// Widening the box by the inverse scale keeps the scaled text inside it. For example,
			// scale 0.5 turns width 100 into 200 and sets HorizontalScalingFactor to 50.
			layoutRectangle.Width /= num;
			format = new PdfStringFormat();
			format.HorizontalScalingFactor = num * 100f;
		}
		if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
		{
			// AlignTextPoint reads alignment from the format, so it needs a non-null one; a
			// default PdfStringFormat is used when no scaling format exists.
			PointF location = AlignTextPoint(layoutRectangle.Location, layoutRectangle.Size, proxySize, (format != null) ? format : new PdfStringFormat());
			// Simulated bold draws with a pen sized from the font, as well as the fill brush, to
			// thicken the glyphs.
			if (pdfFontBase.IsSimulateBold)
			{
				if (format != null)
				{
					GetCanvas().DrawString(text, pdfFontBase, CreateScaledPen(brush2, pdfFontBase.Size), brush2, location, format);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFontBase, CreateScaledPen(brush2, pdfFontBase.Size), brush2, location);
				}
			}
			else if (format != null)
			{
				GetCanvas().DrawString(text, pdfFontBase, brush2, location, format);
			}
			else
			{
				GetCanvas().DrawString(text, pdfFontBase, brush2, location);
			}
		}
		else
		{
			if (layoutRectangle.Height == 0f)
			{
				// A box with width but no height gets one font line of height so the rectangle
				// overload has room to draw.
				layoutRectangle.Height = font.Height;
			}
			if (pdfFontBase.IsSimulateBold)
			{
				GetCanvas().DrawString(text, pdfFontBase, CreateScaledPen(brush2, pdfFontBase.Size), brush2, layoutRectangle, format);
			}
			else if (format != null)
			{
				GetCanvas().DrawString(text, pdfFontBase, brush2, layoutRectangle, format);
			}
			else
			{
				GetCanvas().DrawString(text, pdfFontBase, brush2, layoutRectangle);
			}
		}
		ClearState();
	}

	public void DrawTextWithFormat(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat stringFormat)
	{
		PdfBrush brush2 = null;
		PdfStringFormat pdfStringFormat = null;
		PdfFontBase font2 = null;
		SizeF proxySize = SizeF.Empty;
		float num = 1f;
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		if (stringFormat == null)
		{
			throw new ArgumentNullException("stringFormat");
		}
		// Flushing comes before any conversion so earlier queued drawing lands on the canvas ahead
		// of this text.
		FlushPendingRedraw();
		brush2 = ConvertBrush(brush);
		pdfStringFormat = ConvertStringFormat(stringFormat);
		font2 = CreatePdfFont(text, font);
		proxySize = layoutRectangle.Size;
		num = GetFitScale(text, font2, layoutRectangle, out proxySize, pdfStringFormat);
		if (num != 1f)
		{
			if (pdfStringFormat == null)
			{
				pdfStringFormat = new PdfStringFormat();
			}
			pdfStringFormat.HorizontalScalingFactor = num * 100f;
		}
		StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		// True only when NoWrap, LineLimit and NoClip are all set, trimming is None, and both
		// alignments are Near. Such text is drawn at a point instead of being laid out in the
		// rectangle.
		bool flag = (stringFormat.FormatFlags & stringFormatFlags) == stringFormatFlags && stringFormat.Trimming == StringTrimming.None && stringFormat.Alignment == StringAlignment.Near && stringFormat.LineAlignment == StringAlignment.Near;
		// When the box is wider than the measured text and the text splits on whitespace into more
		// than one part, the spare width is spread evenly across every character.
		if (layoutRectangle.Width > font2.MeasureString(text, pdfStringFormat).Width && text.Split().Length > 1)
		{
			char[] separators = TextSpacingHelper.WordSeparators;
			TextSpacingHelper.SplitWords(text, separators);
			float num2 = 0f;
			SizeF sizeF = font2.MeasureString(text, pdfStringFormat);
			float num3 = sizeF.Width;
			float num4 = layoutRectangle.Width - num3;
			// For example, width 120, measured width 100 and 10 characters give a CharacterSpacing
			// of 2.
			num2 = num4 / (float)text.Length;
			pdfStringFormat.CharacterSpacing = num2;
		}
		if (flag || (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f))
		{
			PointF location = AlignTextPoint(layoutRectangle.Location, layoutRectangle.Size, proxySize, pdfStringFormat);
			if (font2.IsSimulateBold)
			{
				GetCanvas().DrawString(text, font2, CreateScaledPen(brush2, font2.Size), brush2, location.X, location.Y, pdfStringFormat);
			}
			else
			{
				GetCanvas().DrawString(text, font2, brush2, location, pdfStringFormat);
			}
		}
		else
		{
			// Here, unlike in DrawText, the width is divided by the scale only on the rectangle
			// path. A scale of 0.8 turns width 80 into 100.
			layoutRectangle.Width /= num;
			// At most one zero dimension is filled from proxySize; width takes priority because of
			// the else-if.
			if (layoutRectangle.Width == 0f)
			{
				layoutRectangle.Width = proxySize.Width;
			}
			else if (layoutRectangle.Height == 0f)
			{
				layoutRectangle.Height = proxySize.Height;
			}
			// Nothing is drawn when the resulting width is not positive.
			if (layoutRectangle.Width > 0f)
			{
				if (font2.IsSimulateBold)
				{
					GetCanvas().DrawString(text, font2, CreateScaledPen(brush2, font2.Size), brush2, layoutRectangle, pdfStringFormat);
				}
				else
				{
					GetCanvas().DrawString(text, font2, brush2, layoutRectangle, pdfStringFormat);
				}
			}
		}
		ClearState();
	}

	/// <summary>
	/// Rotates text by translating the canvas origin to the aligned point, rotating by angle, and
	/// drawing at the new origin. Format conversion, scaling and spacing follow the same steps as
	/// DrawTextWithFormat.
	/// </summary>
	public void DrawRotatedText(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat stringFormat, float angle)
	{
		PdfBrush brush2 = null;
		PdfStringFormat pdfStringFormat = null;
		PdfFontBase font2 = null;
		SizeF proxySize = SizeF.Empty;
		float num = 1f;
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		if (stringFormat == null)
		{
			throw new ArgumentNullException("stringFormat");
		}
		FlushPendingRedraw();
		brush2 = ConvertBrush(brush);
		pdfStringFormat = ConvertStringFormat(stringFormat);
		font2 = CreatePdfFont(text, font);
		proxySize = layoutRectangle.Size;
		num = GetFitScale(text, font2, layoutRectangle, out proxySize, pdfStringFormat);
		if (num != 1f)
		{
			if (pdfStringFormat == null)
			{
				pdfStringFormat = new PdfStringFormat();
			}
			pdfStringFormat.HorizontalScalingFactor = num * 100f;
		}
		StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		bool flag = (stringFormat.FormatFlags & stringFormatFlags) == stringFormatFlags && stringFormat.Trimming == StringTrimming.None && stringFormat.Alignment == StringAlignment.Near && stringFormat.LineAlignment == StringAlignment.Near;
		if (layoutRectangle.Width > font2.MeasureString(text, pdfStringFormat).Width && text.Split().Length > 1)
		{
			char[] separators = TextSpacingHelper.WordSeparators;
			TextSpacingHelper.SplitWords(text, separators);
			float num2 = 0f;
			SizeF sizeF = font2.MeasureString(text, pdfStringFormat);
			float num3 = sizeF.Width;
			float num4 = layoutRectangle.Width - num3;
			num2 = num4 / (float)text.Length;
			pdfStringFormat.CharacterSpacing = num2;
		}
		if (flag || (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f))
		{
			PointF point = AlignTextPoint(layoutRectangle.Location, layoutRectangle.Size, proxySize, pdfStringFormat);
			// When ShouldIgnoreRightToLeft reports true, the right-to-left flag from the converted
			// format is cleared.
			if (ShouldIgnoreRightToLeft())
			{
				pdfStringFormat.RightToLeft = false;
			}
			// Save and Restore bracket the translate and rotate so they do not affect later
			// drawing.
			GetCanvas().Save();
			GetCanvas().TranslateTransform(point.X, point.Y);
			GetCanvas().RotateTransform(angle);
			if (font2.IsSimulateBold)
			{
				GetCanvas().DrawString(text, font2, CreateScaledPen(brush2, font2.Size), brush2, PointF.Empty);
			}
			else
			{
				GetCanvas().DrawString(text, font2, brush2, PointF.Empty);
			}
			GetCanvas().Restore();
		}
		else
		{
			layoutRectangle.Width /= num;
			if (layoutRectangle.Width == 0f)
			{
				layoutRectangle.Width = proxySize.Width;
			}
			else if (layoutRectangle.Height == 0f)
			{
				layoutRectangle.Height = proxySize.Height;
			}
			PointF location = AlignTextPoint(layoutRectangle.Location, layoutRectangle.Size, proxySize, pdfStringFormat);
			// Angles below -180 have 180 added, so -270 becomes -90.
			if (angle < 0f && -angle > 180f)
			{
				angle = 180f + angle;
			}
			if (layoutRectangle.Width > 0f)
			{
				GetCanvas().Save();
				GetCanvas().TranslateTransform(location.X, location.Y);
				GetCanvas().RotateTransform(angle);
				if (font2.IsSimulateBold)
				{
					GetCanvas().DrawString(text, font2, CreateScaledPen(brush2, font2.Size), brush2, PointF.Empty);
				}
				else
				{
					GetCanvas().DrawString(text, font2, brush2, PointF.Empty);
				}
				GetCanvas().Restore();
			}
		}
		ClearState();
	}

	/// <summary>
	/// Offsets the location from the format's alignment. Center adds half the box width, Right adds
	/// the box width minus proxySize.Width when the box is wider, and Left leaves X unchanged.
	/// Vertically, Middle adds half the box height and Bottom adds the height difference when the
	/// box is taller. For example, Right with box width 200 and text width 80 moves X by 120.
	/// </summary>
	private PointF AlignTextPoint(PointF location, SizeF size, SizeF proxySize, PdfStringFormat stringFormat)
	{
		PointF result = location;
		PdfTextAlignment alignment = stringFormat.Alignment;
		PdfVerticalAlignment lineAlignment = stringFormat.LineAlignment;
		switch (alignment)
		{
		case PdfTextAlignment.Left:
		// Any alignment not listed is handled like Left.
		default:
			switch (lineAlignment)
			{
			case PdfVerticalAlignment.Middle:
				result.Y += size.Height / 2f;
				break;
			case PdfVerticalAlignment.Bottom:
				if (size.Height > proxySize.Height)
				{
					result.Y += size.Height - proxySize.Height;
				}
				break;
			}
			break;
		case PdfTextAlignment.Center:
			result.X += size.Width / 2f;
			switch (lineAlignment)
			{
			case PdfVerticalAlignment.Middle:
				result.Y += size.Height / 2f;
				break;
			case PdfVerticalAlignment.Bottom:
				if (size.Height > proxySize.Height)
				{
					result.Y += size.Height - proxySize.Height;
				}
				break;
			}
			break;
		case PdfTextAlignment.Right:
			if (size.Width > proxySize.Width)
			{
				result.X += size.Width - proxySize.Width;
			}
			switch (lineAlignment)
			{
			case PdfVerticalAlignment.Middle:
				result.Y += size.Height / 2f;
				break;
			case PdfVerticalAlignment.Bottom:
				if (size.Height > proxySize.Height)
				{
					result.Y += size.Height - proxySize.Height;
				}
				break;
			}
			break;
		}
		return result;
	}

	public void EndGraphicsContainer(GraphicsContainer container)
	{
		if (container == null)
		{
			throw new ArgumentNullException("container");
		}
		// An empty marker is written to the canvas before the state is restored.
		GetCanvas().WriteMarker("");
		// The cast yields null for a missing or non-PdfGraphicsState entry, and the restore is
		// then skipped.
		PdfGraphicsState state = savedStates[container] as PdfGraphicsState;
		if (state != null)
		{
			GetCanvas().Restore(state);
		}
		GetGraphics().EndContainer(container);
		// These flags make later drawing re-apply clip and context rather than relying on state
		// from inside the container.
		clipDirty = true;
		graphicsReset = true;
		isContextDirty = true;
		// The canvas bounds are re-applied after the container ends so later drawing starts from
		// the current bounds.
		SetCanvasBounds(GetCanvasBounds());
	}

	public void DrawFilledPolygon(Brush brush, PointF[] points, FillMode fillMode, float lineWidth)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		PdfBrush brush2 = ConvertBrush(brush);
		// Unlike FillEllipse, this does not flush pending redraw or clear state around the draw.
		GetCanvas().DrawPolygon(brush2, points);
	}

	public void FillEllipse(Brush brush, RectangleF bounds)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		// Pending redraw is flushed so earlier queued drawing reaches the canvas before the
		// ellipse.
		FlushPendingRedraw();
		PdfBrush brush2 = ConvertBrush(brush);
		GetCanvas().DrawEllipse(brush2, bounds);
		ClearState();
	}
}
