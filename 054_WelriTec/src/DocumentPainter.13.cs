/*
 * Draws cell text onto the shared Canvas, either as a whole string or glyph by glyph, turning the
 * canvas for vertical or rotated text directions and stretching horizontally by the layout's zoom
 * factor. PaintRotatedText picks the path and the transforms, and calls PaintWrappedText to fill
 * gaps with repeated filler text clipped to a rectangle. Every Canvas transform is wrapped in
 * Save/Restore pairs so each drawing step starts from the caller's transform.
 * CreateNonUnderlinedFont supplies the smaller font for lowercase glyphs under AutoFit, and
 * PaintParagraph hands paragraph borders on to DrawParagraphBorders.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Documents;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Both angles start at 0 and are filled by GetDirectionAngles; only the values 0, 90 and 270
	/// choose a special transform below, so any other angle draws unrotated.
	/// </summary>
	private void PaintRotatedText(string text, CellLayoutInfo2 layout, Font font, Color color, RectangleF bounds, StringFormat format)
	{
		float textAngle = 0f;
		float rotationAngle = 0f;
		GetDirectionAngles(layout, ref textAngle, ref rotationAngle);
		using (SolidBrush brush = new SolidBrush(color))
		{
			float x = bounds.X;
			float y = bounds.Y;
			// Spaces become no-break spaces (U+00A0) before measuring, so the width measured here
			// is the width of the exact string that is drawn.
			if (font.Underline && !string.IsNullOrEmpty(text))
			{
				text = text.Replace(' ', '\u00A0');
			}
			SizeF textSize = MeasureTextScaled(text, font, format, layout.ZoomFactor);
			// The glyph-by-glyph path runs only when there is measured width and the layout asks
			// for a text direction, extra spacing or AutoFit; otherwise the whole string is drawn
			// in one call in the else branch.
			if (textSize.Width > 0f && (layout.TextDirection != 0 || layout.Scale != 0f || layout.AutoFit))
			{
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char ch = chars[i];
					Font charFont = font;
					string charText = ch.ToString();
					SizeF charSize = MeasureTextScaled(charText, charFont, format, layout.ZoomFactor);
					// The pen position is recomputed for each glyph from the running x, which
					// grows after every glyph.
					PointF point = RotatePointQuarterTurn(new PointF(x, y), 0f, 0);
					// Under AutoFit a lowercase glyph is drawn as its uppercase form in a font at
					// three quarters of the size, rounded: size 12 gives 9, size 11 gives 8.25 and
					// so 8. The cell strip is first filled with filler text in the full font, and
					// the point moves down by the gap between the two fonts' metrics so the
					// smaller glyph lines up with the full-size font.
					if (layout.AutoFit && char.IsLower(ch))
					{
						charSize = MeasureStyledText(charText, charFont, format, layout.AutoFit);
						charText = charText.ToUpper();
						charFont = CreateNonUnderlinedFont(font);
						PaintWrappedText(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
						double fullHeight = CreateFontMetrics(font).rrt();
						point = RotatePointQuarterTurn(new PointF(x, y + (float)(fullHeight - CreateFontMetrics(charFont).rrt())), 0f, 0);
					}
					if (HasWideCharacter(charText))
					{
						// Two saved states are used: the outer one undoes the cell rotation and
						// the inner one undoes the glyph rotation, and they are restored in
						// reverse order.
						GraphicsState outerState = Canvas.Save();
						// For a 90 degree rotation the canvas turns about the layout bounds'
						// corner, or about the origin when the bounds are empty, and is then
						// shifted back by the width so the text stays in view; the aligned
						// position replaces the point only when bounds exist.
						if (rotationAngle == 90f)
						{
							if (layout.Bounds.IsEmpty)
							{
								Canvas.TranslateTransform(0f, 0f);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(0f, -blockSize.Width);
							}
							else
							{
								Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(0f, -layout.Bounds.Width);
								point = ComputeAlignedPosition(layout, x, y);
							}
						}
						else if (rotationAngle == 270f)
						{
							if (layout.Bounds.IsEmpty)
							{
								Canvas.TranslateTransform(0f, 0f);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(-blockSize.Height, 0f);
							}
							else
							{
								Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(-layout.Bounds.Height, 0f);
								point = ComputeAlignedPosition(layout, x, y);
							}
						}
						GraphicsState innerState = Canvas.Save();
						// With text at 270 and no cell rotation, the glyph is turned about its own
						// point and shifted left by its width, so it ends up drawn at the point.
						if (textAngle == 270f && rotationAngle == 0f)
						{
							Canvas.TranslateTransform(point.X, point.Y);
							Canvas.RotateTransform(textAngle);
							Canvas.TranslateTransform(-charSize.Width, 0f);
							// The zoom stretches only the x axis. A factor of 1 or of 0 and below
							// draws at natural size; 0.5 would draw glyphs at half width but the
							// same height.
							if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
							{
								GraphicsState zoomState = Canvas.Save();
								Canvas.ScaleTransform(layout.ZoomFactor, 1f);
								Canvas.DrawString(charText, charFont, brush, 0f, 0f, format);
								Canvas.Restore(zoomState);
							}
							else
							{
								Canvas.DrawString(charText, charFont, brush, 0f, 0f, format);
							}
						}
						else if (textAngle == 0f && rotationAngle == 90f)
						{
							Canvas.TranslateTransform(point.X, point.Y);
							Canvas.RotateTransform(-rotationAngle);
							Canvas.TranslateTransform(-charSize.Height, 0f);
							if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
							{
								GraphicsState zoomState = Canvas.Save();
								Canvas.ScaleTransform(layout.ZoomFactor, 1f);
								Canvas.DrawString(charText, charFont, brush, 0f, 0f, format);
								Canvas.Restore(zoomState);
							}
							else
							{
								Canvas.DrawString(charText, charFont, brush, 0f, 0f, format);
							}
						}
						else
						{
							if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
							{
								GraphicsState zoomState = Canvas.Save();
								Canvas.TranslateTransform(point.X, point.Y);
								Canvas.ScaleTransform(layout.ZoomFactor, 1f);
								Canvas.DrawString(charText, charFont, brush, 0f, 0f, format);
								Canvas.Restore(zoomState);
							}
							else
							{
								Canvas.DrawString(charText, charFont, brush, point.X, point.Y, format);
							}
						}
						Canvas.Restore(innerState);
						Canvas.Restore(outerState);
					}
					else
					{
						GraphicsState state = Canvas.Save();
						if (rotationAngle == 90f)
						{
							if (layout.Bounds.IsEmpty)
							{
								Canvas.TranslateTransform(0f, 0f);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(0f, -blockSize.Width);
							}
							else
							{
								Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(0f, -layout.Bounds.Width);
								point = ComputeAlignedPosition(layout, x, y);
							}
						}
						else if (rotationAngle == 270f)
						{
							if (layout.Bounds.IsEmpty)
							{
								Canvas.TranslateTransform(0f, 0f);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(-blockSize.Height, 0f);
							}
							else
							{
								Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
								Canvas.RotateTransform(rotationAngle);
								Canvas.TranslateTransform(-layout.Bounds.Height, 0f);
								point = ComputeAlignedPosition(layout, x, y);
							}
						}
						if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
						{
							GraphicsState zoomState = Canvas.Save();
							Canvas.TranslateTransform(point.X, point.Y);
							Canvas.ScaleTransform(layout.ZoomFactor, 1f);
							Canvas.DrawString(charText, charFont, brush, 0f, 0f, format);
							Canvas.Restore(zoomState);
						}
						else
						{
							Canvas.DrawString(charText, charFont, brush, point.X, point.Y, format);
						}
						Canvas.Restore(state);
					}
					// Only a font created for this glyph is disposed; the caller's font stays
					// owned by the caller.
					if (charFont != font)
					{
						charFont.Dispose();
					}
					// The pen moves by the glyph's own width, plus the layout's Scale as a filled
					// gap: a 7-wide glyph with Scale 2 puts the next glyph 9 units further on.
					x += charSize.Width;
					if (layout.Scale != 0f)
					{
						float spacing = layout.Scale;
						PaintWrappedText(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
						x += spacing;
					}
				}
			}
			else
			{
				// A negative measured width moves the start right by its size, but only while
				// IsDirty is set.
				if (textSize.Width < 0f && IsDirty)
				{
					x -= textSize.Width;
				}
				// This path always draws with the caller's font, so nothing here needs disposing.
				Font textFont = font;
				PointF point = RotatePointQuarterTurn(new PointF(x, y), 0f, 0);
				// These branches use the same transforms as the glyph path, but offsets use the
				// whole string's measured size instead of one glyph's size.
				if (HasWideCharacter(text))
				{
					GraphicsState outerState = Canvas.Save();
					if (rotationAngle == 90f)
					{
						if (layout.Bounds.IsEmpty)
						{
							Canvas.TranslateTransform(0f, 0f);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(0f, -blockSize.Width);
						}
						else
						{
							Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(0f, -layout.Bounds.Width);
							point = ComputeAlignedPosition(layout, x, y);
						}
					}
					else if (rotationAngle == 270f)
					{
						if (layout.Bounds.IsEmpty)
						{
							Canvas.TranslateTransform(0f, 0f);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(-blockSize.Height, 0f);
						}
						else
						{
							Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(-layout.Bounds.Height, 0f);
							point = ComputeAlignedPosition(layout, x, y);
						}
					}
					GraphicsState innerState = Canvas.Save();
					if (textAngle == 270f && rotationAngle == 0f)
					{
						Canvas.TranslateTransform(point.X, point.Y);
						Canvas.RotateTransform(textAngle);
						Canvas.TranslateTransform(-textSize.Width, 0f);
						if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
						{
							GraphicsState zoomState = Canvas.Save();
							Canvas.ScaleTransform(layout.ZoomFactor, 1f);
							Canvas.DrawString(text, textFont, brush, 0f, 0f, format);
							Canvas.Restore(zoomState);
						}
						else
						{
							Canvas.DrawString(text, textFont, brush, 0f, 0f, format);
						}
					}
					else if (textAngle == 0f && rotationAngle == 90f)
					{
						Canvas.TranslateTransform(point.X, point.Y);
						Canvas.RotateTransform(-rotationAngle);
						Canvas.TranslateTransform(-textSize.Height, 0f);
						if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
						{
							GraphicsState zoomState = Canvas.Save();
							Canvas.ScaleTransform(layout.ZoomFactor, 1f);
							Canvas.DrawString(text, textFont, brush, 0f, 0f, format);
							Canvas.Restore(zoomState);
						}
						else
						{
							Canvas.DrawString(text, textFont, brush, 0f, 0f, format);
						}
					}
					else
					{
						if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
						{
							GraphicsState zoomState = Canvas.Save();
							Canvas.TranslateTransform(point.X, point.Y);
							Canvas.ScaleTransform(layout.ZoomFactor, 1f);
							Canvas.DrawString(text, textFont, brush, 0f, 0f, format);
							Canvas.Restore(zoomState);
						}
						else
						{
							Canvas.DrawString(text, textFont, brush, point.X, point.Y, format);
						}
					}
					Canvas.Restore(innerState);
					Canvas.Restore(outerState);
				}
				else
				{
					GraphicsState state = Canvas.Save();
					if (rotationAngle == 90f)
					{
						if (layout.Bounds.IsEmpty)
						{
							Canvas.TranslateTransform(0f, 0f);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(0f, -blockSize.Width);
						}
						else
						{
							Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(0f, -layout.Bounds.Width);
							point = ComputeAlignedPosition(layout, x, y);
						}
					}
					else if (rotationAngle == 270f)
					{
						if (layout.Bounds.IsEmpty)
						{
							Canvas.TranslateTransform(0f, 0f);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(-blockSize.Height, 0f);
						}
						else
						{
							Canvas.TranslateTransform(layout.Bounds.X, layout.Bounds.Y);
							Canvas.RotateTransform(rotationAngle);
							Canvas.TranslateTransform(-layout.Bounds.Height, 0f);
							point = ComputeAlignedPosition(layout, x, y);
						}
					}
					if (layout.ZoomFactor != 1f && layout.ZoomFactor > 0f)
					{
						GraphicsState zoomState = Canvas.Save();
						Canvas.TranslateTransform(point.X, point.Y);
						Canvas.ScaleTransform(layout.ZoomFactor, 1f);
						Canvas.DrawString(text, textFont, brush, 0f, 0f, format);
						Canvas.Restore(zoomState);
					}
					else
					{
						Canvas.DrawString(text, textFont, brush, point.X, point.Y, format);
					}
					Canvas.Restore(state);
				}
			}
		}
	}

	/// <summary>
	/// Tiles the bounds with copies of a filler string, and the clip cuts off the copy that
	/// overruns the right edge. The count is the width divided by the string's width, rounded up: a
	/// width of 25 with a step of 10 gives 2, plus 1 for the remainder 5, so 3 copies.
	/// </summary>
	private void PaintWrappedText(Font font, Color color, RectangleF bounds, StringFormat format)
	{
		// Underlined fonts repeat noBreakSpaceText and others repeat leadingText.
		string text = font.Underline ? noBreakSpaceText : leadingText;
		SizeF textSize = MeasureText(text, font, format);
		float step = textSize.Width;
		float remainder = bounds.Width % step;
		int count = (int)(bounds.Width / step);
		if (remainder > 0f)
		{
			count = count + 1;
		}
		// The clip is set inside a saved state, so the Restore below also removes the clip for
		// later drawing.
		GraphicsState state = Canvas.Save();
		Canvas.SetClip(bounds);
		using (SolidBrush brush = new SolidBrush(color))
		{
			float left = bounds.X;
			for (int i = 0; i < count; )
			{
				Canvas.DrawString(text, font, brush, left, bounds.Y, format);
				left += step;
				i += 1;
			}
		}
		Canvas.Restore(state);
	}

	/// <summary>
	/// Reads the bytes as UTF-16 big-endian, two bytes per character: 0x00 0x41 decodes to "A".
	/// </summary>
	private string DecodeBigEndianText(byte[] data)
	{
		string text = "";
		text = Encoding.BigEndianUnicode.GetString(data);
		return text;
	}

	/// <summary>
	/// Keeps the family and style without underline at three quarters of the size, rounded to a
	/// whole number; the caller owns and disposes the new font.
	/// </summary>
	private Font CreateNonUnderlinedFont(Font font)
	{
		return new Font(font.FontFamily, (float)Math.Round((double)(font.Size * 0.75f)), font.Style & ~FontStyle.Underline);
	}

	/// <summary>
	/// Paints only the paragraph's borders from its Format; a null paragraph or block draws
	/// nothing.
	/// </summary>
	internal void PaintParagraph(Paragraph paragraph, LayoutBlock block)
	{
		if (paragraph == null || block == null)
		{
			return;
		}
		DrawParagraphBorders(paragraph, paragraph.Format, block);
	}
}
