internal partial class ParagraphLayouter : RendererBase, System.IDisposable
{
	/// <summary>
	/// Draws one run of text with the given font, colour, bounds and format, and returns the width
	/// it measured for the run. It measures the run first and halves that width for a single
	/// compressed punctuation mark. If the width is positive and the run has a text effect,
	/// character spacing or small caps, it draws one character at a time. Otherwise it draws the
	/// whole string in one call. Each drawing step wraps its transforms in saved graphics states
	/// and restores them afterwards, so nothing leaks to the caller.
	/// </summary>
	private float DrawText(string text, RunLayoutInfo info, System.Drawing.Font font, System.Drawing.Color color, System.Drawing.RectangleF bounds, System.Drawing.StringFormat format, bool compressPunctuation)
	{
		float textAngle = 0f;
		float frameAngle = 0f;
		// Only these exact values are handled below: a frame angle of exactly 90 or 270, and a
		// text angle of exactly 270. Any other frame angle draws without a frame rotation.
		GetRotationAngles(info, ref textAngle, ref frameAngle);
		System.Drawing.SizeF textSize;
		// Every draw call below uses this brush, and the using block disposes it once the run has
		// been drawn.
		using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
		{
			// The two replacements cannot both apply, because one needs neither first line nor
			// header and the other needs one of them. On body lines, underlined text gets
			// non-breaking spaces; on the first line or a header, non-breaking spaces become plain
			// spaces again.
			if (!GetIsFirstLine() && !GetHasHeader() && font.Underline && !string.IsNullOrEmpty(text))
			{
				text = text.Replace(' ', '\u00A0');
			}
			if ((GetIsFirstLine() || GetHasHeader()) && !string.IsNullOrEmpty(text))
			{
				text = text.Replace('\u00A0', ' ');
			}
			// This measurement, possibly halved below, is what the method returns. It is taken
			// after the space replacement, so it matches the characters actually drawn.
			textSize = MeasureTextWithPadding(text, font, format, info.HorizontalScale);
			// Compression applies only to a single-character run. An opening mark measured 10 wide
			// becomes 5 wide and bounds.X moves left by 5, so the mark draws half a cell earlier.
			// A closing mark becomes 5 wide but keeps its position.
			if (text.Length == 1 && compressPunctuation)
			{
				if (PunctuationRules.IsOpeningPunctuation(text[0]))
				{
					textSize.Width = textSize.Width / 2f;
					bounds.X -= textSize.Width;
				}
				else if (PunctuationRules.IsClosingPunctuation(text[0]))
				{
					textSize.Width = textSize.Width / 2f;
				}
			}
			float x = bounds.X;
			float y = bounds.Y;
			// A scale of exactly 1, zero or a negative value counts as unscaled, and DrawString is
			// then called without a ScaleTransform.
			bool scaled = info.HorizontalScale != 1f && info.HorizontalScale > 0f;
			System.Drawing.Graphics graphics = GetGraphics();
			// The per-character path starts at bounds.X and advances x by each character's own
			// measured width. That lets character spacing and small caps change the spacing or
			// font of single characters.
			if (textSize.Width > 0f && (info.TextEffect != 0 || info.CharacterSpacing != 0f || info.SmallCaps))
			{
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char ch = chars[i];
					System.Drawing.Font charFont = font;
					string charText = ch.ToString();
					System.Drawing.SizeF charSize = MeasureTextWithPadding(charText, charFont, format, info.HorizontalScale);
					System.Drawing.PointF origin = RotatePointByRightAngle(new System.Drawing.PointF(x, y), 0f, 0);
					// Small caps turns lowercase letters and both kinds of space into uppercase in
					// the font from DeriveSubscriptFont. The width comes from
					// MeasureFormattedText, and the underline is drawn with the full font across
					// that width. The origin moves down by the difference in ascents, so the
					// baselines line up: an ascent of 12 against 8 moves it down by 4.
					if (info.SmallCaps && (char.IsLower(ch) || ch == '\u00A0' || ch == ' '))
					{
						charSize = MeasureFormattedText(charText, charFont, format, info.SmallCaps);
						charText = charText.ToUpper();
						charFont = DeriveSubscriptFont(font);
						DrawUnderlinedText(font, color, new System.Drawing.RectangleF(x, y, charSize.Width, bounds.Height), format);
						FontMetrics fontMetrics = GetFontMetrics(font);
						double fontAscent = fontMetrics.GetAscent();
						FontMetrics charMetrics = GetFontMetrics(charFont);
						origin = RotatePointByRightAngle(new System.Drawing.PointF(x, y + (float)(fontAscent - charMetrics.GetAscent())), 0f, 0);
					}
					// Both branches apply the same frame rotation. Only the wide-character branch
					// adds the 270-degree text rotation and the upright counter-rotation inside a
					// 90-degree frame.
					if (ContainsWideChars(charText))
					{
						// Saved before the frame transforms and restored after drawing, so the
						// next character starts from the caller's transform.
						System.Drawing.Drawing2D.GraphicsState frameState = graphics.Save();
						// With empty bounds, the rotation turns about the page origin and then
						// offsets by the page width. With bounds, it turns about the corner of
						// info.Bounds, offsets by the bounds width, and the origin is replaced by
						// GetAlignedTextOrigin.
						if (frameAngle == 90f)
						{
							if (info.Bounds.IsEmpty)
							{
								graphics.TranslateTransform(0f, 0f);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(0f, -PageSize.Width);
							}
							else
							{
								graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(0f, -info.Bounds.Width);
								origin = GetAlignedTextOrigin(info, x, y);
							}
						}
						else if (frameAngle == 270f)
						{
							if (info.Bounds.IsEmpty)
							{
								graphics.TranslateTransform(0f, 0f);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(-PageSize.Height, 0f);
							}
							else
							{
								graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(-info.Bounds.Height, 0f);
								origin = GetAlignedTextOrigin(info, x, y);
							}
						}
						System.Drawing.Drawing2D.GraphicsState charState = graphics.Save();
						// After the 270-degree rotation, the local x axis points up the page.
						// Shifting by minus the character width puts the start below the origin,
						// so the glyph runs bottom to top from origin.Y plus the width up to
						// origin.Y.
						if (textAngle == 270f && frameAngle == 0f)
						{
							graphics.TranslateTransform(origin.X, origin.Y);
							graphics.RotateTransform(textAngle);
							graphics.TranslateTransform(-charSize.Width, 0f);
							if (!scaled)
							{
								graphics.DrawString(charText, charFont, brush, 0f, 0f, format);
							}
							else
							{
								System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
								graphics.TranslateTransform(origin.X, origin.Y);
								graphics.ScaleTransform(info.HorizontalScale, 1f);
								graphics.DrawString(charText, charFont, brush, 0f, 0f, format);
								graphics.Restore(scaleState);
							}
						}
						else if (textAngle == 0f && frameAngle == 90f)
						{
							graphics.TranslateTransform(origin.X, origin.Y);
							graphics.RotateTransform(-frameAngle);
							graphics.TranslateTransform(-charSize.Height, 0f);
							if (!scaled)
							{
								graphics.DrawString(charText, charFont, brush, 0f, 0f, format);
							}
							else
							{
								System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
								graphics.TranslateTransform(origin.X, origin.Y);
								graphics.ScaleTransform(info.HorizontalScale, 1f);
								graphics.DrawString(charText, charFont, brush, 0f, 0f, format);
								graphics.Restore(scaleState);
							}
						}
						else if (!scaled)
						{
							graphics.DrawString(charText, charFont, brush, origin.X, origin.Y, format);
						}
						else
						{
							System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
							graphics.TranslateTransform(origin.X, origin.Y);
							graphics.ScaleTransform(info.HorizontalScale, 1f);
							graphics.DrawString(charText, charFont, brush, 0f, 0f, format);
							graphics.Restore(scaleState);
						}
						// The states are restored in the reverse order of the saves: first the
						// text rotation, then the frame rotation.
						graphics.Restore(charState);
						graphics.Restore(frameState);
					}
					else
					{
						System.Drawing.Drawing2D.GraphicsState frameState = graphics.Save();
						if (frameAngle == 90f)
						{
							if (info.Bounds.IsEmpty)
							{
								graphics.TranslateTransform(0f, 0f);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(0f, -PageSize.Width);
							}
							else
							{
								graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(0f, -info.Bounds.Width);
								origin = GetAlignedTextOrigin(info, x, y);
							}
						}
						else if (frameAngle == 270f)
						{
							if (info.Bounds.IsEmpty)
							{
								graphics.TranslateTransform(0f, 0f);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(-PageSize.Height, 0f);
							}
							else
							{
								graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
								graphics.RotateTransform(frameAngle);
								graphics.TranslateTransform(-info.Bounds.Height, 0f);
								origin = GetAlignedTextOrigin(info, x, y);
							}
						}
						if (!scaled)
						{
							graphics.DrawString(charText, charFont, brush, origin.X, origin.Y, format);
						}
						else
						{
							System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
							graphics.TranslateTransform(origin.X, origin.Y);
							graphics.ScaleTransform(info.HorizontalScale, 1f);
							graphics.DrawString(charText, charFont, brush, 0f, 0f, format);
							graphics.Restore(scaleState);
						}
						graphics.Restore(frameState);
					}
					// If a character is 7 wide and the spacing is 2, the next character starts 9
					// further on. The underline is drawn across the 2-unit gap, so underlining
					// stays continuous. Neither advance is added to the returned width.
					x += charSize.Width;
					if (info.CharacterSpacing != 0f)
					{
						float spacing = info.CharacterSpacing;
						DrawUnderlinedText(font, color, new System.Drawing.RectangleF(x, y, spacing, bounds.Height), format);
						x += spacing;
					}
				}
			}
			else
			{
				// A negative measured width moves the start right by its size when drawing is
				// enabled. For example, a width of -4 draws the run 4 units further right.
				if (textSize.Width < 0f && IsDrawingEnabled())
				{
					x -= textSize.Width;
				}
				System.Drawing.PointF origin = RotatePointByRightAngle(new System.Drawing.PointF(x, y), 0f, 0);
				// The whole-string path branches the same way as the per-character path. It uses
				// the full text, the passed font and the run's measured size in place of
				// per-character values.
				if (ContainsWideChars(text))
				{
					System.Drawing.Drawing2D.GraphicsState frameState = graphics.Save();
					if (frameAngle == 90f)
					{
						if (info.Bounds.IsEmpty)
						{
							graphics.TranslateTransform(0f, 0f);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(0f, -PageSize.Width);
						}
						else
						{
							graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(0f, -info.Bounds.Width);
							origin = GetAlignedTextOrigin(info, x, y);
						}
					}
					else if (frameAngle == 270f)
					{
						if (info.Bounds.IsEmpty)
						{
							graphics.TranslateTransform(0f, 0f);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(-PageSize.Height, 0f);
						}
						else
						{
							graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(-info.Bounds.Height, 0f);
							origin = GetAlignedTextOrigin(info, x, y);
						}
					}
					System.Drawing.Drawing2D.GraphicsState textState = graphics.Save();
					if (textAngle == 270f && frameAngle == 0f)
					{
						graphics.TranslateTransform(origin.X, origin.Y);
						graphics.RotateTransform(textAngle);
						graphics.TranslateTransform(-textSize.Width, 0f);
						if (!scaled)
						{
							graphics.DrawString(text, font, brush, 0f, 0f, format);
						}
						else
						{
							System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
							graphics.TranslateTransform(origin.X, origin.Y);
							graphics.ScaleTransform(info.HorizontalScale, 1f);
							graphics.DrawString(text, font, brush, 0f, 0f, format);
							graphics.Restore(scaleState);
						}
					}
					else if (textAngle == 0f && frameAngle == 90f)
					{
						graphics.TranslateTransform(origin.X, origin.Y);
						graphics.RotateTransform(-frameAngle);
						graphics.TranslateTransform(-textSize.Height, 0f);
						if (!scaled)
						{
							graphics.DrawString(text, font, brush, 0f, 0f, format);
						}
						else
						{
							System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
							graphics.TranslateTransform(origin.X, origin.Y);
							graphics.ScaleTransform(info.HorizontalScale, 1f);
							graphics.DrawString(text, font, brush, 0f, 0f, format);
							graphics.Restore(scaleState);
						}
					}
					else if (!scaled)
					{
						graphics.DrawString(text, font, brush, origin.X, origin.Y, format);
					}
					else
					{
						System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
						graphics.TranslateTransform(origin.X, origin.Y);
						graphics.ScaleTransform(info.HorizontalScale, 1f);
						graphics.DrawString(text, font, brush, 0f, 0f, format);
						graphics.Restore(scaleState);
					}
					graphics.Restore(textState);
					graphics.Restore(frameState);
				}
				else
				{
					System.Drawing.Drawing2D.GraphicsState frameState = graphics.Save();
					if (frameAngle == 90f)
					{
						if (info.Bounds.IsEmpty)
						{
							graphics.TranslateTransform(0f, 0f);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(0f, -PageSize.Width);
						}
						else
						{
							graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(0f, -info.Bounds.Width);
							origin = GetAlignedTextOrigin(info, x, y);
						}
					}
					else if (frameAngle == 270f)
					{
						if (info.Bounds.IsEmpty)
						{
							graphics.TranslateTransform(0f, 0f);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(-PageSize.Height, 0f);
						}
						else
						{
							graphics.TranslateTransform(info.Bounds.X, info.Bounds.Y);
							graphics.RotateTransform(frameAngle);
							graphics.TranslateTransform(-info.Bounds.Height, 0f);
							origin = GetAlignedTextOrigin(info, x, y);
						}
					}
					if (!scaled)
					{
						graphics.DrawString(text, font, brush, origin.X, origin.Y, format);
					}
					else
					{
						System.Drawing.Drawing2D.GraphicsState scaleState = graphics.Save();
						graphics.TranslateTransform(origin.X, origin.Y);
						graphics.ScaleTransform(info.HorizontalScale, 1f);
						graphics.DrawString(text, font, brush, 0f, 0f, format);
						graphics.Restore(scaleState);
					}
					graphics.Restore(frameState);
				}
			}
		}
		// This returns the measured run width, halved for compressed punctuation. It leaves out
		// per-character advances, spacing gaps and any shift made to x.
		return textSize.Width;
	}

	/// <summary>
	/// This overload takes a RunFont. It forwards everything to DrawLineAndMeasure with false as
	/// the last argument and returns that call's result.
	/// </summary>
	private float DrawText(string text, RunLayoutInfo info, RunFont font, System.Drawing.Color color, System.Drawing.RectangleF bounds, System.Drawing.StringFormat format)
	{
		return DrawLineAndMeasure(text, info, font, color, bounds, format, false);
	}
}
