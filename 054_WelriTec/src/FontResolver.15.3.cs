/*
 * Draws one run of text with GDI+ onto the graphics returned by GetGraphics, and returns the run's
 * measured width. The run's spaces are adjusted first. It is then measured, and a lone opening or
 * closing punctuation mark can have its width halved. If an emphasis mark, character spacing or
 * small caps is set, it draws one character at a time; otherwise it draws the whole run in a
 * single call. Each drawing path saves the graphics state, applies the 90° or 270° rotation (about
 * the page origin or about context.TextBounds), adds a second rotation by angle for wide
 * characters, and stretches glyphs by HorizontalScale. Each save is restored before the next
 * character, so no transform carries over. The FontHandle overload hands its work to LayoutRun.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FontResolver : PageLayouter, IDisposable
{
	#region Private Methods

	/// <summary>
	/// Returns size.Width, the whole run's measured width, which may be halved. In the
	/// per-character path this is not the sum of the advances, because character spacing and
	/// small-caps measurement move x without changing the returned value.
	/// </summary>
	private float DrawText(string text, DrawContext context, Font font, Color color, RectangleF box, StringFormat format, bool compressPunctuation)
	{
		float angle = 0f;
		float rotation = 0f;
		// GetTextAngles fills both values by reference. Both start at 0, so any value it leaves
		// alone means no rotation.
		GetTextAngles(context, ref angle, ref rotation);

		// The brush is disposed in the finally block, so it is released even when measuring or
		// drawing throws.
		SolidBrush brush = new SolidBrush(color);
		try
		{
			// Underlined spaces are kept visible by turning them into non-breaking spaces.
			if (!IsKeepWithNext() && !IsWrapped() && font.Underline && !string.IsNullOrEmpty(text))
			{
				text = text.Replace(' ', '\u00A0');
			}
			// This is the reverse of the step above: keep-with-next or wrapped runs get ordinary
			// spaces back. The first condition rules this one out, so at most one of the two
			// replacements runs.
			if (IsKeepWithNext() || IsWrapped())
			{
				if (!string.IsNullOrEmpty(text))
				{
					text = text.Replace('\u00A0', ' ');
				}
			}

			SizeF size = MeasureTextWithSpacing(text, font, format, context.HorizontalScale);
			// A lone punctuation mark is compressed to half its width. Example: a width of 12
			// becomes 6. An opening mark also moves box.X from 100 to 94, so it is drawn starting
			// half its width to the left.
			if (text.Length == 1 && compressPunctuation)
			{
				if (CharClassifier.IsOpeningPunctuation(text[0]))
				{
					size.Width = size.Width / 2f;
					box.X -= size.Width;
				}
				else if (CharClassifier.IsClosingPunctuation(text[0]))
				{
					size.Width = size.Width / 2f;
				}
			}

			float x = box.X;
			float y = box.Y;
			Graphics g = GetGraphics();

			// Zero-width or negative-width runs always take the whole-run path, even when
			// per-character effects are set.
			if (size.Width > 0f && (context.EmphasisMark != 0 || context.CharacterSpacing != 0f || context.IsSmallCaps))
			{
				// Draw character by character.
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char ch = chars[i];
					Font charFont = font;
					string charText = ch.ToString();
					// Each character is measured on its own, and charSize.Width is how far x moves
					// after drawing it.
					SizeF charSize = MeasureTextWithSpacing(charText, charFont, format, context.HorizontalScale);
					PointF origin = RotatePointByQuarterTurn(new PointF(x, y), 0f, 0);

					// In small caps, lowercase letters and both kinds of space are drawn uppercase
					// in the smaller font from CreateSubscriptFont. Their width is measured before
					// uppercasing. The glyph is lowered by the difference between the two fonts'
					// ascents so the baselines line up. Example: a base ascent of 10 and a small
					// ascent of 7 give y + 3.
					if (context.IsSmallCaps && (char.IsLower(ch) || ch == '\u00A0' || ch == ' '))
					{
						charSize = MeasureTextWrapped(charText, charFont, format, context.IsSmallCaps);
						charText = charText.ToUpper();
						charFont = CreateSubscriptFont(font);
						DrawTextWithClip(font, color, new RectangleF(x, y, charSize.Width, box.Height), format);
						FontMetrics baseMetrics = GetFontMetrics(font);
						double baseAscent = baseMetrics.GetAscent();
						FontMetrics smallMetrics = GetFontMetrics(charFont);
						origin = RotatePointByQuarterTurn(new PointF(x, y + (float)(baseAscent - smallMetrics.GetAscent())), 0f, 0);
					}

					// Non-wide characters get only the page rotation. Wide characters also get the
					// inner rotation chosen by angle and rotation below.
					if (!ContainsWideChar(charText))
					{
						GraphicsState state = g.Save();
						// For 90°, an empty TextBounds means rotating about the page origin.
						// Otherwise the rotation is about the TextBounds corner, and
						// ComputeTextOrigin recomputes the origin in the rotated space.
						if (rotation == 90f)
						{
							if (context.TextBounds.IsEmpty)
							{
								g.TranslateTransform(0f, 0f);
								g.RotateTransform(rotation);
								g.TranslateTransform(0f, -boxSize.Width);
							}
							else
							{
								g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
								g.RotateTransform(rotation);
								g.TranslateTransform(0f, -context.TextBounds.Width);
								origin = ComputeTextOrigin(context, x, y);
							}
						}
						else if (rotation == 270f)
						{
							if (context.TextBounds.IsEmpty)
							{
								g.TranslateTransform(0f, 0f);
								g.RotateTransform(rotation);
								g.TranslateTransform(-boxSize.Height, 0f);
							}
							else
							{
								g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
								g.RotateTransform(rotation);
								g.TranslateTransform(-context.TextBounds.Height, 0f);
								origin = ComputeTextOrigin(context, x, y);
							}
						}

						// A scale of 1, zero, a negative value or NaN (the !(> 0) test) draws
						// unscaled. Any other scale translates to the origin first, so the stretch
						// pivots at the glyph. With a scale of 0.5 and no translate, x = 200 would
						// land at 100.
						if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
						{
							g.DrawString(charText, charFont, brush, origin.X, origin.Y, format);
						}
						else
						{
							GraphicsState scaleState = g.Save();
							g.TranslateTransform(origin.X, origin.Y);
							g.ScaleTransform(context.HorizontalScale, 1f);
							g.DrawString(charText, charFont, brush, 0f, 0f, format);
							g.Restore(scaleState);
						}
						// Restoring here drops the rotation before the next character sets up its
						// own.
						g.Restore(state);
					}
					else
					{
						GraphicsState outerState = g.Save();
						if (rotation == 90f)
						{
							if (context.TextBounds.IsEmpty)
							{
								g.TranslateTransform(0f, 0f);
								g.RotateTransform(rotation);
								g.TranslateTransform(0f, -boxSize.Width);
							}
							else
							{
								g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
								g.RotateTransform(rotation);
								g.TranslateTransform(0f, -context.TextBounds.Width);
								origin = ComputeTextOrigin(context, x, y);
							}
						}
						else if (rotation == 270f)
						{
							if (context.TextBounds.IsEmpty)
							{
								g.TranslateTransform(0f, 0f);
								g.RotateTransform(rotation);
								g.TranslateTransform(0f, boxSize.Height);
							}
							else
							{
								g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
								g.RotateTransform(rotation);
								g.TranslateTransform(-context.TextBounds.Height, 0f);
								origin = ComputeTextOrigin(context, x, y);
							}
						}

						GraphicsState innerState = g.Save();
						// With only angle set to 270°, the glyph is turned about its origin, then
						// shifted back by its width to stay inside its cell.
						if (angle == 270f && rotation == 0f)
						{
							g.TranslateTransform(origin.X, origin.Y);
							g.RotateTransform(angle);
							g.TranslateTransform(-charSize.Width, 0f);
							if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
							{
								g.DrawString(charText, charFont, brush, 0f, 0f, format);
							}
							else
							{
								GraphicsState scaleState = g.Save();
								g.ScaleTransform(context.HorizontalScale, 1f);
								g.DrawString(charText, charFont, brush, 0f, 0f, format);
								g.Restore(scaleState);
							}
						}
						else if (angle == 0f && rotation == 90f)
						{
							g.TranslateTransform(origin.X, origin.Y);
							g.RotateTransform(-rotation);
							g.TranslateTransform(-charSize.Height, 0f);
							if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
							{
								g.DrawString(charText, charFont, brush, 0f, 0f, format);
							}
							else
							{
								GraphicsState scaleState = g.Save();
								g.ScaleTransform(context.HorizontalScale, 1f);
								g.DrawString(charText, charFont, brush, 0f, 0f, format);
								g.Restore(scaleState);
							}
						}
						else
						{
							if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
							{
								g.DrawString(charText, charFont, brush, origin.X, origin.Y, format);
							}
							else
							{
								GraphicsState scaleState = g.Save();
								g.TranslateTransform(origin.X, origin.Y);
								g.ScaleTransform(context.HorizontalScale, 1f);
								g.DrawString(charText, charFont, brush, 0f, 0f, format);
								g.Restore(scaleState);
							}
						}
						// States are restored in the reverse order of their Save calls: inner
						// first, then outer.
						g.Restore(innerState);
						g.Restore(outerState);
					}

					// x moves by the character's own width, which for small caps is the width
					// measured before uppercasing.
					x += charSize.Width;
					if (context.CharacterSpacing != 0f)
					{
						// The spacing gap is drawn with the base font and then added to x. A
						// negative spacing moves the next character back, so characters overlap.
						float spacing = context.CharacterSpacing;
						DrawTextWithClip(font, color, new RectangleF(x, y, spacing, box.Height), format);
						x += spacing;
					}
				}
			}
			else
			{
				// Draw the whole run at once.
				if (size.Width < 0f && IsRightToLeft())
				{
					// A right-to-left run can measure with a negative width. Subtracting it moves
					// x right by that amount; for example, -40 gives x + 40.
					x -= size.Width;
				}
				PointF origin = RotatePointByQuarterTurn(new PointF(x, y), 0f, 0);

				if (!ContainsWideChar(text))
				{
					GraphicsState state = g.Save();
					if (rotation == 90f)
					{
						if (context.TextBounds.IsEmpty)
						{
							g.TranslateTransform(0f, 0f);
							g.RotateTransform(rotation);
							g.TranslateTransform(0f, -boxSize.Width);
						}
						else
						{
							g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
							g.RotateTransform(rotation);
							g.TranslateTransform(0f, -context.TextBounds.Width);
							origin = ComputeTextOrigin(context, x, y);
						}
					}
					else if (rotation == 270f)
					{
						if (context.TextBounds.IsEmpty)
						{
							g.TranslateTransform(0f, 0f);
							g.RotateTransform(rotation);
							g.TranslateTransform(-boxSize.Height, 0f);
						}
						else
						{
							g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
							g.RotateTransform(rotation);
							g.TranslateTransform(-context.TextBounds.Height, 0f);
							origin = ComputeTextOrigin(context, x, y);
						}
					}

					if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
					{
						g.DrawString(text, font, brush, origin.X, origin.Y, format);
					}
					else
					{
						GraphicsState scaleState = g.Save();
						g.TranslateTransform(origin.X, origin.Y);
						g.ScaleTransform(context.HorizontalScale, 1f);
						g.DrawString(text, font, brush, 0f, 0f, format);
						g.Restore(scaleState);
					}
					g.Restore(state);
				}
				else
				{
					// This matches the wide-character handling in the per-character loop, but uses
					// the whole run's size for the inner shifts.
					GraphicsState outerState = g.Save();
					if (rotation == 90f)
					{
						if (context.TextBounds.IsEmpty)
						{
							g.TranslateTransform(0f, 0f);
							g.RotateTransform(rotation);
							g.TranslateTransform(0f, -boxSize.Width);
						}
						else
						{
							g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
							g.RotateTransform(rotation);
							g.TranslateTransform(0f, -context.TextBounds.Width);
							origin = ComputeTextOrigin(context, x, y);
						}
					}
					else if (rotation == 270f)
					{
						if (context.TextBounds.IsEmpty)
						{
							g.TranslateTransform(0f, 0f);
							g.RotateTransform(rotation);
							g.TranslateTransform(0f, boxSize.Height);
						}
						else
						{
							g.TranslateTransform(context.TextBounds.X, context.TextBounds.Y);
							g.RotateTransform(rotation);
							g.TranslateTransform(-context.TextBounds.Height, 0f);
							origin = ComputeTextOrigin(context, x, y);
						}
					}

					GraphicsState innerState = g.Save();
					if (angle == 270f && rotation == 0f)
					{
						g.TranslateTransform(origin.X, origin.Y);
						g.RotateTransform(angle);
						g.TranslateTransform(-size.Width, 0f);
						if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
						{
							g.DrawString(text, font, brush, 0f, 0f, format);
						}
						else
						{
							GraphicsState scaleState = g.Save();
							g.ScaleTransform(context.HorizontalScale, 1f);
							g.DrawString(text, font, brush, 0f, 0f, format);
							g.Restore(scaleState);
						}
					}
					else if (angle == 0f && rotation == 90f)
					{
						g.TranslateTransform(origin.X, origin.Y);
						g.RotateTransform(-rotation);
						g.TranslateTransform(-size.Height, 0f);
						if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
						{
							g.DrawString(text, font, brush, 0f, 0f, format);
						}
						else
						{
							GraphicsState scaleState = g.Save();
							g.ScaleTransform(context.HorizontalScale, 1f);
							g.DrawString(text, font, brush, 0f, 0f, format);
							g.Restore(scaleState);
						}
					}
					else
					{
						if (context.HorizontalScale == 1f || !(context.HorizontalScale > 0f))
						{
							g.DrawString(text, font, brush, origin.X, origin.Y, format);
						}
						else
						{
							GraphicsState scaleState = g.Save();
							g.TranslateTransform(origin.X, origin.Y);
							g.ScaleTransform(context.HorizontalScale, 1f);
							g.DrawString(text, font, brush, 0f, 0f, format);
							g.Restore(scaleState);
						}
					}
					g.Restore(innerState);
					g.Restore(outerState);
				}
			}

			// The width is returned from inside try, and the brush is still disposed afterwards.
			return size.Width;
		}
		finally
		{
			if (brush != null)
			{
				brush.Dispose();
			}
		}
	}

	/// <summary>
	/// This overload takes a FontHandle and returns whatever LayoutRun returns; it passes false as
	/// LayoutRun's last argument.
	/// </summary>
	private float DrawText(string text, DrawContext context, FontHandle font, Color color, RectangleF box, StringFormat format)
	{
		return LayoutRun(text, context, font, color, box, format, false);
	}

	#endregion Private Methods
}
