/*
 * Converts GDI+ style drawing calls for text, ellipses, polygons, paths and graphics containers
 * into calls on the PDF canvas returned by GetCanvas. Each text method checks its arguments, calls
 * FlushPending, converts the brush and builds a fallback font, then asks ComputeTextScale for a
 * horizontal scale and the measured text size. The text is then drawn either at a single point
 * from GetAlignedOrigin or inside the layout rectangle. When the font simulates bold, a pen from
 * CreatePen is added so the glyphs are also stroked. Most drawing methods finish with
 * ClearPendingState, pairing it with the earlier FlushPending.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class GdiToZalviTraer : IDisposable
{
	public void DrawText(string text, Font font, Brush brush, RectangleF layoutRect)
	{
		if (text == null)
		{
			throw new ArgumentNullException("string");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		FlushPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfFontBase pdfFont = CreateFallbackFont(text, font);
		SizeF textSize;
		// ComputeTextScale also fills textSize, which GetAlignedOrigin needs below; a result of
		// exactly 1 means no horizontal scaling is applied.
		float scale = ComputeTextScale(text, pdfFont, layoutRect, out textSize, null);
		if (scale == 1f)
		{
			// A rectangle with zero width and zero height means the caller gave only a position,
			// so the text is drawn at an aligned point and is not laid out in a box.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f)
			{
				PointF origin = GetAlignedOrigin(layoutRect.Location, layoutRect.Size, textSize, new PdfStringFormat());
				if (pdfFont.IsSimulateBold)
				{
					GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, origin);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFont, pdfBrush, origin);
				}
			}
			else
			{
				if (layoutRect.Height == 0f)
				{
					// A box with width but no height would leave no room for a line, so the GDI
					// font's line height is used to give it one line.
					layoutRect.Height = font.Height;
				}
				if (pdfFont.IsSimulateBold)
				{
					GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, layoutRect, null);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFont, pdfBrush, layoutRect);
				}
			}
		}
		else
		{
			PdfStringFormat scaledFormat = new PdfStringFormat();
			// HorizontalScalingFactor is a percentage, so a scale of 0.8 becomes 80.
			scaledFormat.HorizontalScalingFactor = scale * 100f;
			// The box is widened in proportion to the scale, so that the scaled text still fills
			// the original width; for example, scale 0.8 turns a width of 100 into 125.
			layoutRect.Width = layoutRect.Width / scale;
			if (layoutRect.Width == 0f && layoutRect.Height == 0f)
			{
				PointF origin = GetAlignedOrigin(layoutRect.Location, layoutRect.Size, textSize, scaledFormat);
				if (pdfFont.IsSimulateBold)
				{
					GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, origin, scaledFormat);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFont, pdfBrush, origin, scaledFormat);
				}
			}
			else
			{
				if (layoutRect.Height == 0f)
				{
					layoutRect.Height = font.Height;
				}
				if (pdfFont.IsSimulateBold)
				{
					GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, layoutRect, scaledFormat);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFont, pdfBrush, layoutRect, scaledFormat);
				}
			}
		}
		ClearPendingState();
	}
	public void DrawFormattedText(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format)
	{
		if (text == null)
		{
			throw new ArgumentNullException("string");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		if (format == null)
		{
			throw new ArgumentNullException("format");
		}
		FlushPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfStringFormat pdfFormat = ToPdfStringFormat(format);
		PdfFontBase pdfFont = CreateFallbackFont(text, font);
		// The layout size is only a starting value; ComputeTextScale overwrites textSize through
		// its out parameter.
		SizeF textSize = layoutRect.Size;
		float scale = 1f;
		scale = ComputeTextScale(text, pdfFont, layoutRect, out textSize, pdfFormat);
		if (scale != 1f)
		{
			// The conversion may give no PDF format, so one is created here before the scaling
			// factor is set on it.
			if (pdfFormat == null)
			{
				pdfFormat = new PdfStringFormat();
			}
			pdfFormat.HorizontalScalingFactor = scale * 100f;
		}
		StringFormatFlags singleLineFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		// This is true only for a single-line, unclipped, untrimmed format with near alignment on
		// both axes; such text is placed at an aligned point and is not drawn into the rectangle.
		bool alignAtOrigin = (format.FormatFlags & singleLineFlags) == singleLineFlags
			&& format.Trimming == StringTrimming.None
			&& format.Alignment == StringAlignment.Near
			&& format.LineAlignment == StringAlignment.Near;
		// Text narrower than the box, and made of more than one whitespace-separated word, gets
		// the spare width spread evenly over every character, spaces included.
		if (layoutRect.Width > pdfFont.MeasureString(text, pdfFormat).Width)
		{
			if (text.Split().Length > 1)
			{
				char[] chars = TextScanner.WhitespaceChars;
				TextScanner.IndexOfAnyChar(text, chars);
				float spacing = 0f;
				SizeF measured = pdfFont.MeasureString(text, pdfFormat);
				float measuredWidth = measured.Width;
				float extraWidth = layoutRect.Width - measuredWidth;
				// For example, a box 120 wide with text measuring 100 and 10 characters gives a
				// spacing of 2.
				spacing = extraWidth / text.Length;
				pdfFormat.CharacterSpacing = spacing;
			}
		}
		if ((layoutRect.Width == 0f && layoutRect.Height == 0f) || alignAtOrigin)
		{
			PointF origin = GetAlignedOrigin(layoutRect.Location, layoutRect.Size, textSize, pdfFormat);
			if (pdfFont.IsSimulateBold)
			{
				GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, origin.X, origin.Y, pdfFormat);
			}
			else
			{
				GetCanvas().DrawString(text, pdfFont, pdfBrush, origin, pdfFormat);
			}
		}
		else
		{
			// The same width adjustment as the scaled branch of DrawText; when the scale is 1 the
			// width is unchanged.
			layoutRect.Width = layoutRect.Width / scale;
			// Only one missing dimension is filled: a zero width takes the measured width,
			// otherwise a zero height takes the measured height.
			if (layoutRect.Width == 0f)
			{
				layoutRect.Width = textSize.Width;
			}
			else if (layoutRect.Height == 0f)
			{
				layoutRect.Height = textSize.Height;
			}
			// A box whose width is still not positive draws nothing.
			if (layoutRect.Width > 0f)
			{
				if (pdfFont.IsSimulateBold)
				{
					GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, layoutRect, pdfFormat);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFont, pdfBrush, layoutRect, pdfFormat);
				}
			}
		}
		ClearPendingState();
	}
	public void DrawRotatedText(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format, float angle)
	{
		if (text == null)
		{
			throw new ArgumentNullException("string");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		if (format == null)
		{
			throw new ArgumentNullException("format");
		}
		FlushPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfStringFormat pdfFormat = ToPdfStringFormat(format);
		PdfFontBase pdfFont = CreateFallbackFont(text, font);
		SizeF textSize = layoutRect.Size;
		float scale = 1f;
		scale = ComputeTextScale(text, pdfFont, layoutRect, out textSize, pdfFormat);
		if (scale != 1f)
		{
			if (pdfFormat == null)
			{
				pdfFormat = new PdfStringFormat();
			}
			pdfFormat.HorizontalScalingFactor = scale * 100f;
		}
		StringFormatFlags singleLineFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		bool alignAtOrigin = (format.FormatFlags & singleLineFlags) == singleLineFlags
			&& format.Trimming == StringTrimming.None
			&& format.Alignment == StringAlignment.Near
			&& format.LineAlignment == StringAlignment.Near;
		if (layoutRect.Width > pdfFont.MeasureString(text, pdfFormat).Width)
		{
			if (text.Split().Length > 1)
			{
				char[] chars = TextScanner.WhitespaceChars;
				TextScanner.IndexOfAnyChar(text, chars);
				float spacing = 0f;
				SizeF measured = pdfFont.MeasureString(text, pdfFormat);
				float measuredWidth = measured.Width;
				float extraWidth = layoutRect.Width - measuredWidth;
				spacing = extraWidth / text.Length;
				pdfFormat.CharacterSpacing = spacing;
			}
		}
		if ((layoutRect.Width == 0f && layoutRect.Height == 0f) || alignAtOrigin)
		{
			PointF origin = GetAlignedOrigin(layoutRect.Location, layoutRect.Size, textSize, pdfFormat);
			// When the cache is in use, right-to-left ordering is turned off for this format
			// before drawing.
			if (GetUseCache())
			{
				pdfFormat.RightToLeft = false;
			}
			// The canvas state is saved, then moved to the aligned origin and rotated, so the text
			// drawn at the new (0,0) turns about that origin; Restore removes both transforms
			// afterwards.
			GetCanvas().Save();
			GetCanvas().TranslateTransform(origin.X, origin.Y);
			GetCanvas().RotateTransform(angle);
			if (pdfFont.IsSimulateBold)
			{
				GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, PointF.Empty);
			}
			else
			{
				GetCanvas().DrawString(text, pdfFont, pdfBrush, PointF.Empty);
			}
			GetCanvas().Restore();
		}
		else
		{
			layoutRect.Width = layoutRect.Width / scale;
			if (layoutRect.Width == 0f)
			{
				layoutRect.Width = textSize.Width;
			}
			else if (layoutRect.Height == 0f)
			{
				layoutRect.Height = textSize.Height;
			}
			PointF rotatedOrigin = GetAlignedOrigin(layoutRect.Location, layoutRect.Size, textSize, pdfFormat);
			// Angles below -180 are moved up by 180, so -270 becomes -90; other angles are used as
			// given.
			if (angle < 0f)
			{
				if (-angle > 180f)
				{
					angle = 180f + angle;
				}
			}
			if (layoutRect.Width > 0f)
			{
				GetCanvas().Save();
				GetCanvas().TranslateTransform(rotatedOrigin.X, rotatedOrigin.Y);
				GetCanvas().RotateTransform(angle);
				if (pdfFont.IsSimulateBold)
				{
					GetCanvas().DrawString(text, pdfFont, CreatePen(pdfBrush, pdfFont.Size), pdfBrush, PointF.Empty);
				}
				else
				{
					GetCanvas().DrawString(text, pdfFont, pdfBrush, PointF.Empty);
				}
				GetCanvas().Restore();
			}
		}
		ClearPendingState();
	}
	/// <summary>
	/// Returns the top-left point for text of size textSize within an area at location. Left and
	/// Justify keep the X of location, and Center moves X to the middle of the area. Right moves X
	/// so the text ends at the right edge, but only when the area is wider than the text; for
	/// example, an area 200 wide with text 50 wide gives X plus 150. Vertical alignment follows the
	/// same rules with heights.
	/// </summary>
	private PointF GetAlignedOrigin(PointF location, SizeF areaSize, SizeF textSize, PdfStringFormat format)
	{
		PointF origin = location;
		PdfTextAlignment alignment = format.Alignment;
		switch (alignment)
		{
		case PdfTextAlignment.Left:
		case PdfTextAlignment.Justify:
			break;
		case PdfTextAlignment.Center:
			origin.X += areaSize.Width / 2f;
			break;
		case PdfTextAlignment.Right:
			if (areaSize.Width > textSize.Width)
			{
				origin.X += areaSize.Width - textSize.Width;
			}
			break;
		}
		PdfVerticalAlignment lineAlignment = format.LineAlignment;
		switch (lineAlignment)
		{
		case PdfVerticalAlignment.Top:
			break;
		case PdfVerticalAlignment.Middle:
			origin.Y += areaSize.Height / 2f;
			break;
		case PdfVerticalAlignment.Bottom:
			if (areaSize.Height > textSize.Height)
			{
				origin.Y += areaSize.Height - textSize.Height;
			}
			break;
		}
		return origin;
	}
	public void RestoreContainer(System.Drawing.Drawing2D.GraphicsContainer container)
	{
		if (container == null)
		{
			throw new ArgumentNullException("container");
		}
		GetCanvas().bud(PdfNamedAction.b("", 4));
		// The canvas state saved for this container is looked up by the container itself. If none
		// is found, the canvas is not restored, but the GDI container is still ended.
		PdfGraphicsState state = savedStates[container] as PdfGraphicsState;
		if (state != null)
		{
			GetCanvas().Restore(state);
		}
		GetGraphics().EndContainer(container);
		clipChanged = true;
		enableTracking = true;
		isContainerOpen = true;
		// Setting the current transform again makes the canvas follow the transform that GDI
		// restored when the container ended.
		SetTransform(GetTransform());
	}
	public void DrawPolygonWithBrush(Brush brush, PointF[] points, FillMode fillMode, float tension)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		PdfBrush pdfBrush = ToPdfBrush(brush);
		GetCanvas().DrawPolygon(pdfBrush, points);
	}
	public void DrawEllipseWithBrush(Brush brush, RectangleF rect)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		FlushPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		GetCanvas().DrawEllipse(pdfBrush, rect);
		ClearPendingState();
	}
	public void DrawPathWithBrush(Brush brush, System.Drawing.Drawing2D.GraphicsPath path)
	{
		if (brush == null)
		{
			throw new ArgumentNullException("brush");
		}
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		FlushPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		// The PDF path is built from the GDI path's points and point types, so it keeps the same
		// segments and figure breaks.
		PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
		// A texture brush that became a tiling pattern needs its pattern matrix to follow the
		// brush's own transform, or the tiles would not line up with the GDI result.
		if (pdfBrush is PdfTilingBrush && brush is TextureBrush)
		{
			TextureBrush textureBrush = brush as TextureBrush;
			pdfPath.GetBounds();
			Matrix patternMatrix = GetCanvas().Matrix.ysp().Clone();
			// The image height is multiplied by the transform's vertical scale element, so the Y
			// translation below uses the height of the tile as it is drawn.
			float scaledHeight = textureBrush.Image.Height * textureBrush.Transform.Elements[3];
			switch (textureBrush.WrapMode)
			{
			case WrapMode.Tile:
			case WrapMode.TileFlipX:
			case WrapMode.Clamp:
				// For example, an image 50 high with vertical scale 2 and OffsetY 10 gives a Y
				// translation of -110. The Y-flipped modes below subtract the height twice, giving
				// -210.
				patternMatrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - scaledHeight);
				break;
			case WrapMode.TileFlipY:
			case WrapMode.TileFlipXY:
				patternMatrix.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - 2f * scaledHeight);
				break;
			}
			// After the translation, the brush's horizontal and vertical scale elements are
			// applied to the pattern matrix.
			patternMatrix.Scale(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[3]);
			(pdfBrush as PdfTilingBrush).cdz(patternMatrix);
		}
		GetCanvas().DrawPath(pdfBrush, pdfPath);
		ClearPendingState();
	}
}
