/*
 * Replays System.Drawing-style text and fill calls onto a PDF canvas obtained from GetCanvas. Each
 * text method rejects null inputs and calls RestoreFontState. It then converts the GDI brush, font
 * and format into PDF equivalents and asks MeasureFontScale for a horizontal squeeze factor. It
 * draws either at one aligned point or inside the layout rectangle, and ends with
 * ResetPendingState. Fonts flagged for simulated bold get an extra pen from CreateBoldPen, so the
 * glyphs are stroked as well as filled. RestoreContainer restores the canvas state stored for a
 * GDI container and re-applies clipping.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
	/// <summary>
	/// Draws the text.  
	/// </summary>
	/// <param name="text">Text to draw.</param>
	/// <param name="font">Font that is used to draw text.</param>
	/// <param name="brush">Brush that is used to fill the text.</param>
	/// <param name="layoutRectangle">Bounds.</param>
	public void DrawText(string text, Font font, Brush brush, RectangleF layoutRectangle)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		// This call opens a bracket that ResetPendingState closes at the end of the method, and
		// every drawing path below runs between the two.
		RestoreFontState();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfFontBase fontBase = CreatePdfFont(text, font);
		SizeF sizeF;
		// A result of exactly 1 means no horizontal squeeze is needed, and any other value is
		// turned into a percentage scaling factor. sizeF receives the measured text size used for
		// alignment. No format is passed here, so measurement uses defaults.
		float scalingFactor = MeasureFontScale(text, fontBase, layoutRectangle, out sizeF, null);
		if (scalingFactor == 1f)
		{
			// A zero-size rectangle means a point-anchored draw. With both bounds zero,
			// GetAlignedOrigin adds nothing, so the text starts exactly at the rectangle's
			// location.
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
			{
				PointF location = GetAlignedOrigin(layoutRectangle.Location, layoutRectangle.Size, sizeF, new PdfStringFormat(), 0f);
				if (fontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, location);
				}
				else
				{
					GetCanvas().DrawString(text, fontBase, pdfBrush, location);
				}
			}
			else
			{
				// A box with width but no height gets the GDI font's line height, so the canvas
				// never receives a zero-tall layout box on this path.
				if (layoutRectangle.Height == 0f)
				{
					layoutRectangle.Height = font.Height;
				}
				if (fontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, layoutRectangle, null);
				}
				else
				{
					GetCanvas().DrawString(text, fontBase, pdfBrush, layoutRectangle);
				}
			}
		}
		else
		{
			PdfStringFormat pdfFormat = new PdfStringFormat();
			// The PDF factor is a percentage, so a scale of 0.8 becomes 80.
			pdfFormat.HorizontalScalingFactor = scalingFactor * 100f;
			// Widening the box by the inverse of the scale keeps the squeezed text within the
			// requested width. For example, a 100-wide box at 0.8 becomes 125 units, which
			// occupies 100 once drawn at 80%. A zero width stays zero, so the point-anchored check
			// below still works.
			layoutRectangle.Width /= scalingFactor;
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
			{
				PointF point = GetAlignedOrigin(layoutRectangle.Location, layoutRectangle.Size, sizeF, pdfFormat, 0f);
				if (fontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, point, pdfFormat);
				}
				else
				{
					GetCanvas().DrawString(text, fontBase, pdfBrush, point, pdfFormat);
				}
			}
			else
			{
				if (layoutRectangle.Height == 0f)
				{
					layoutRectangle.Height = font.Height;
				}
				if (fontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, layoutRectangle, pdfFormat);
				}
				else
				{
					GetCanvas().DrawString(text, fontBase, pdfBrush, layoutRectangle, pdfFormat);
				}
			}
		}
		ResetPendingState();
	}

	/// <summary>
	/// Draws the text.  
	/// </summary>
	/// <param name="text">Text to draw.</param>
	/// <param name="font">Font that is used to draw text.</param>
	/// <param name="brush">Brush that is used to fill the text.</param>
	/// <param name="layoutRectangle">Bounds.</param>
	/// <param name="format">format of the text.</param>
	public void DrawFormattedText(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
		}
		RestoreFontState();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfStringFormat pdfFormat = ToPdfStringFormat(format);
		PdfFontBase fontBase = CreatePdfFont(text, font);
		SizeF sizeF = layoutRectangle.Size;
		float num = 1f;
		// Unlike DrawText, the converted format is passed to measurement, so its settings affect
		// both the returned scale and sizeF.
		num = MeasureFontScale(text, fontBase, layoutRectangle, out sizeF, pdfFormat);
		if (num != 1f)
		{
			// When a scale must be stored, a missing converted format is replaced by a default one
			// to carry the factor.
			if (pdfFormat == null)
			{
				pdfFormat = new PdfStringFormat();
			}
			pdfFormat.HorizontalScalingFactor = num * 100f;
		}
		StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		// The text counts as a single unclipped line anchored at its top-left only if all three of
		// NoWrap, LineLimit and NoClip are set, trimming is off, and both alignments are Near.
		// Such text is drawn at a point instead of laid out in the rectangle.
		bool isNearAlignedLine = (format.FormatFlags & stringFormatFlags) == stringFormatFlags
			&& format.Trimming == StringTrimming.None
			&& format.Alignment == StringAlignment.Near
			&& format.LineAlignment == StringAlignment.Near;
		// Leftover width is spread evenly over the characters. A 120-wide box holding 10
		// characters that measure 100 gives 2 units of extra spacing per character.
		// Single-character strings get no spacing.
		if (layoutRectangle.Width > fontBase.MeasureString(text, pdfFormat).Width && text.Length > 1)
		{
			TextHelper.Split(text, TextHelper.WordSeparators);
			float spacing = 0f;
			SizeF measured = fontBase.MeasureString(text, pdfFormat);
			spacing = (layoutRectangle.Width - measured.Width) / text.Length;
			pdfFormat.CharacterSpacing = spacing;
		}
		// Point drawing handles a zero-size box or a near-aligned single line, and every other
		// case goes through the rectangle path.
		if ((layoutRectangle.Width == 0f && layoutRectangle.Height == 0f) || isNearAlignedLine)
		{
			PointF start = GetAlignedOrigin(layoutRectangle.Location, layoutRectangle.Size, sizeF, pdfFormat, 0f);
			if (fontBase.IsSimulateBold)
			{
				GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, start.X, start.Y, pdfFormat);
			}
			else
			{
				GetCanvas().DrawString(text, fontBase, pdfBrush, start, pdfFormat);
			}
		}
		else
		{
			// The box is widened to compensate for horizontal scaling. num is 1 when no scale
			// applies, so the width is then unchanged.
			layoutRectangle.Width /= num;
			// Only one missing dimension is patched from the measured text size, and width is
			// checked first.
			if (layoutRectangle.Width == 0f)
			{
				layoutRectangle.Width = sizeF.Width;
			}
			else if (layoutRectangle.Height == 0f)
			{
				layoutRectangle.Height = sizeF.Height;
			}
			// A zero or negative width after patching leads to no drawing call at all.
			if (layoutRectangle.Width > 0f)
			{
				if (fontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, layoutRectangle, pdfFormat);
				}
				else
				{
					GetCanvas().DrawString(text, fontBase, pdfBrush, layoutRectangle, pdfFormat);
				}
			}
		}
		ResetPendingState();
	}

	/// <summary>
	/// Draws the rotated text
	/// </summary>
	/// <param name="text">Text to draw.</param>
	/// <param name="font">Font that is used to draw text.</param>
	/// <param name="brush">Brush that is used to fill the text.</param>
	/// <param name="layoutRectangle">Bounds.</param>
	/// <param name="format">format of the text.</param>
	/// <param name="angle">rotated angle</param>
	public void DrawRotatedText(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format, float angle)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		RestoreFontState();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfStringFormat pdfFormat = ToPdfStringFormat(format);
		PdfFontBase fontBase = CreatePdfFont(text, font);
		SizeF sizeF = layoutRectangle.Size;
		float num = 1f;
		num = MeasureFontScale(text, fontBase, layoutRectangle, out sizeF, pdfFormat);
		if (num != 1f)
		{
			if (pdfFormat == null)
			{
				pdfFormat = new PdfStringFormat();
			}
			pdfFormat.HorizontalScalingFactor = num * 100f;
		}
		StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		bool isNearAlignedLine = (format.FormatFlags & stringFormatFlags) == stringFormatFlags
			&& format.Trimming == StringTrimming.None
			&& format.Alignment == StringAlignment.Near
			&& format.LineAlignment == StringAlignment.Near;
		// Here extra spacing requires more than one whitespace-separated word, whereas
		// DrawFormattedText only requires more than one character.
		if (layoutRectangle.Width > fontBase.MeasureString(text, pdfFormat).Width && text.Split().Length > 1)
		{
			TextHelper.Split(text, TextHelper.WordSeparators);
			float spacing = 0f;
			SizeF measured = fontBase.MeasureString(text, pdfFormat);
			spacing = (layoutRectangle.Width - measured.Width) / text.Length;
			pdfFormat.CharacterSpacing = spacing;
		}
		if ((layoutRectangle.Width == 0f && layoutRectangle.Height == 0f) || isNearAlignedLine)
		{
			PointF start = GetAlignedOrigin(layoutRectangle.Location, layoutRectangle.Size, sizeF, pdfFormat, 0f);
			if (ShouldResetRightToLeft())
			{
				pdfFormat.RightToLeft = false;
			}
			// Save and Restore confine the translation and rotation to this one string. The origin
			// moves to the aligned point, the text is drawn at the new origin (PointF.Empty), and
			// the canvas transform is then put back.
			GetCanvas().Save();
			GetCanvas().TranslateTransform(start.X, start.Y);
			GetCanvas().RotateTransform(angle);
			if (fontBase.IsSimulateBold)
			{
				GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, PointF.Empty);
			}
			else
			{
				GetCanvas().DrawString(text, fontBase, pdfBrush, PointF.Empty);
			}
			GetCanvas().Restore();
		}
		else
		{
			layoutRectangle.Width /= num;
			if (layoutRectangle.Width == 0f)
			{
				layoutRectangle.Width = sizeF.Width;
			}
			else if (layoutRectangle.Height == 0f)
			{
				layoutRectangle.Height = sizeF.Height;
			}
			// The rotation origin is aligned using the angle as passed in. At exactly -90 degrees,
			// Middle line alignment adds no vertical offset. This happens before the angle is
			// folded below.
			PointF rotatePoint = GetAlignedOrigin(layoutRectangle.Location, layoutRectangle.Size, sizeF, pdfFormat, angle);
			// Angles below -180 are folded by adding 180, so -270 becomes -90. Angles from -180 up
			// to 0, and every positive angle, pass unchanged.
			if (angle < 0f && -angle > 180f)
			{
				angle = 180f + angle;
			}
			if (layoutRectangle.Width > 0f)
			{
				GetCanvas().Save();
				GetCanvas().TranslateTransform(rotatePoint.X, rotatePoint.Y);
				GetCanvas().RotateTransform(angle);
				if (fontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(text, fontBase, CreateBoldPen(pdfBrush, fontBase.Size), pdfBrush, PointF.Empty);
				}
				else
				{
					GetCanvas().DrawString(text, fontBase, pdfBrush, PointF.Empty);
				}
				GetCanvas().Restore();
			}
		}
		ResetPendingState();
	}

	/// <summary>
	/// Shifts location inside bounds according to the format's alignments. Center adds half the box
	/// width. Right and Bottom move the text flush to the far edge only when the box is larger than
	/// the text. Middle adds half the box height unless angle is exactly -90. Any other alignment
	/// leaves the coordinate as it is. For example, a 200-wide box holding 50-wide right-aligned
	/// text moves X by 150.
	/// </summary>
	private PointF GetAlignedOrigin(PointF location, SizeF bounds, SizeF textSize, PdfStringFormat format, float angle)
	{
		PointF pointF = location;
		switch (format.Alignment)
		{
		case PdfTextAlignment.Center:
			pointF.X += bounds.Width / 2f;
			break;
		case PdfTextAlignment.Right:
			if (bounds.Width > textSize.Width)
			{
				pointF.X += bounds.Width - textSize.Width;
			}
			break;
		}
		switch (format.LineAlignment)
		{
		case PdfVerticalAlignment.Middle:
			if (angle != -90f)
			{
				pointF.Y += bounds.Height / 2f;
			}
			break;
		case PdfVerticalAlignment.Bottom:
			if (bounds.Height > textSize.Height)
			{
				pointF.Y += bounds.Height - textSize.Height;
			}
			break;
		}
		return pointF;
	}

	public void RestoreContainer(GraphicsContainer container)
	{
		if (container == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
		}
		GetCanvas().WriteComment(PdfNamedAction.DecodeString("", 5));
		// The as-cast yields null when the stored entry is not a PdfGraphicsState. The canvas
		// restore is then skipped, but the GDI container is still ended.
		PdfGraphicsState state = savedStates[container] as PdfGraphicsState;
		if (state != null)
		{
			GetCanvas().Restore(state);
		}
		GetReferenceGraphics().EndContainer(container);
		// All three flags are raised before IntersectClipRegion runs, so that call sees the clip
		// as changed and stale and re-applies the region taken from GetClipRegion.
		clipChanged = true;
		isClipStale = true;
		isRenderPending = true;
		IntersectClipRegion(GetClipRegion());
	}

	/// <summary>
	/// Fills the interior of a polygon defined by an array of points using the specified brush.
	/// </summary>
	/// <param name="brush">Brush that determines the characteristics of the fill.</param>
	/// <param name="points">An array of points that define the polygon to fill.</param>
	public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode, float angle)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
		}
		// Unlike the text and ellipse methods, this draw is not bracketed by RestoreFontState and
		// ResetPendingState.
		PdfBrush pdfBrush = ToPdfBrush(brush);
		GetCanvas().DrawPolygon(pdfBrush, points);
	}

	/// <summary>
	/// Fills the interior of an ellipse defined by a bounding rectangle specified by coordinates, width, and height.
	/// </summary>
	/// <param name="brush">Brush that determines the characteristics of the fill.</param>
	/// <param name="rectangle">The structure that represents the bounding rectangle that defines the location and size of the ellipse to fill.</param>
	public void FillEllipse(Brush brush, RectangleF rectangle)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
		}
		// This is bracketed by RestoreFontState and ResetPendingState like the text methods. Only
		// a brush is passed to the canvas, so the ellipse is filled with no outline pen.
		RestoreFontState();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		GetCanvas().DrawEllipse(pdfBrush, rectangle);
		ResetPendingState();
	}
}
