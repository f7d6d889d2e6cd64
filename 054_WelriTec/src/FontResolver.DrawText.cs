/*
 * Draws a run of text onto the graphics object returned by eml() and returns the width measured
 * for the whole run. The run's text is normalised and measured first. Then either every character
 * is drawn on its own, with per-character measuring, small-caps substitution and extra spacing, or
 * the whole string is drawn in a single call. Both paths wrap each draw in Save/Restore pairs, so
 * rotations, translations and horizontal scaling never leak into later drawing. The ResolvedFont
 * overload only forwards to DrawTextLine.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	#region Methods

	/// <summary>
	/// Returns the whole-run width from MeasureString3, which may be halved for punctuation, not
	/// the per-character advance summed in totalwidth. With esc = 2 and character widths 10 and 12,
	/// the pen moves X → X+12 → X+26, yet the value returned is still the single measurement of the
	/// whole string.
	/// </summary>
	private float DrawText(string str, RenderState paragraphInfo, Font font, Color color, RectangleF bounds, StringFormat stringFormat, bool letterCapital)
	{
		float textAngle = 0;
		float rotateAngle = 0;

		// Both angles start at 0 and are filled in by SetRotationAngles. Only 90 and 270 for
		// rotateAngle, and 270 with rotateAngle 0 for textAngle, change the transform below.
		SetRotationAngles(paragraphInfo, ref textAngle, ref rotateAngle);

		using (SolidBrush sb = new SolidBrush(color))
		{
			// Underlined runs outside the first line and the header get non-breaking spaces in
			// place of spaces. The next check turns them back into plain spaces when the run is on
			// the first line or in the header.
			if (!GetIsFirstLine() && !GetHasHeader() && font.Underline && !string.IsNullOrEmpty(str))
			{
				str = str.Replace(' ', '\u00A0');
			}

			if ((GetIsFirstLine() || GetHasHeader()) && !string.IsNullOrEmpty(str))
			{
				str = str.Replace('\u00A0', ' ');
			}

			// This measurement takes the horizontal scale factor ese as its last argument.
			SizeF textSize = MeasureString3(str, font, stringFormat, paragraphInfo.ese);

			// For a single-character run with letterCapital set, opening punctuation has its width
			// halved and its start moved left by that half, so it hangs into the margin. Closing
			// punctuation is only halved, so the text after it moves closer.
			if (str.Length == 1 && letterCapital)
			{
				if (PunctuationRules.IsOpeningPunctuation(str[0]))
				{
					textSize.Width = textSize.Width / 2f;
					bounds.X -= textSize.Width;
				}
				else if (PunctuationRules.IsClosingPunctuation(str[0]))
				{
					textSize.Width = textSize.Width / 2f;
				}
			}

			float totalwidth = bounds.X;
			float top = bounds.Y;
			// Horizontal scaling applies only for a positive factor other than 1; zero or negative
			// values draw unscaled.
			bool scaled = paragraphInfo.ese != 1f && paragraphInfo.ese > 0f;

			// The per-character path is taken only when the run has positive width and at least
			// one of erw, esc or esb is set. Otherwise the whole string goes to a single
			// DrawString call in the else branch.
			if (textSize.Width > 0f && (paragraphInfo.erw != 0 || paragraphInfo.esc != 0f || paragraphInfo.esb))
			{
				char[] charArray = str.ToCharArray();
				foreach (char c in charArray)
				{
					Font drawFont = font;
					String drawString = c.ToString();
					SizeF stringSize = MeasureString3(drawString, drawFont, stringFormat, paragraphInfo.ese);
					PointF stringPos = RotatePointQuarter(new PointF(totalwidth, top), 0f, 0);

					// When esb is set, lowercase letters and both kinds of space are measured with
					// MeasureString6, uppercased and drawn in the font returned by ScaleFont. The
					// glyph is shifted down by the difference in eqz() between the two fonts, so
					// it lines up with the original font.
					if (paragraphInfo.esb && (char.IsLower(c) || c == '\u00A0' || c == ' '))
					{
						stringSize = MeasureString6(drawString, drawFont, stringFormat, paragraphInfo.esb);
						drawString = drawString.ToUpper();
						drawFont = ScaleFont(font);
						DrawClippedText(font, color, new RectangleF(totalwidth, top, stringSize.Width, bounds.Height), stringFormat);
						double fontOffset = GetFontMetrics(font).eqz();
						stringPos = RotatePointQuarter(new PointF(totalwidth, top + (float)(fontOffset - GetFontMetrics(drawFont).eqz())), 0f, 0);
					}

					// Wide characters get an extra nested transform for the textAngle cases.
					// Non-wide characters only get the rotateAngle transform, so textAngle has no
					// effect on them.
					if (HasWideCharacter(drawString))
					{
						GraphicsState state = eml().Save();

						// For 90 degrees the page is turned and moved back by its width; for 270
						// it is moved back by its height. A non-empty erx replaces the page with
						// that rectangle and recomputes the position against it.
						if (rotateAngle == 90f)
						{
							if (paragraphInfo.erx.IsEmpty)
							{
								eml().TranslateTransform(0f, 0f);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(0f, -pageSize.Width);
							}
							else
							{
								eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(0f, -paragraphInfo.erx.Width);
								stringPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
							}
						}
						else if (rotateAngle == 270f)
						{
							if (paragraphInfo.erx.IsEmpty)
							{
								eml().TranslateTransform(0f, 0f);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(-pageSize.Height, 0f);
							}
							else
							{
								eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(-paragraphInfo.erx.Height, 0f);
								stringPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
							}
						}

						// A second saved state lets the textAngle transform be undone before the
						// outer rotateAngle state. Restores below run inner first, then outer,
						// matching GDI+ nesting.
						GraphicsState _state = eml().Save();
						bool atOrigin = true;

						// When the transform has already been moved to stringPos, atOrigin stays
						// true and drawing happens at (0,0). Otherwise the position is passed to
						// DrawString, or translated to before scaling.
						if (textAngle == 270f && rotateAngle == 0f)
						{
							eml().TranslateTransform(stringPos.X, stringPos.Y);
							eml().RotateTransform(textAngle);
							eml().TranslateTransform(-stringSize.Width, 0f);
						}
						else if (textAngle == 0f && rotateAngle == 90f)
						{
							eml().TranslateTransform(stringPos.X, stringPos.Y);
							eml().RotateTransform(-rotateAngle);
							eml().TranslateTransform(-stringSize.Height, 0f);
						}
						else
						{
							atOrigin = false;
						}

						// Translating before ScaleTransform makes the scale stretch the glyph from
						// its own start point instead of from the page origin.
						if (scaled)
						{
							GraphicsState scaleState = eml().Save();
							if (!atOrigin)
							{
								eml().TranslateTransform(stringPos.X, stringPos.Y);
							}
							eml().ScaleTransform(paragraphInfo.ese, 1f);
							eml().DrawString(drawString, drawFont, sb, 0f, 0f, stringFormat);
							eml().Restore(scaleState);
						}
						else if (atOrigin)
						{
							eml().DrawString(drawString, drawFont, sb, 0f, 0f, stringFormat);
						}
						else
						{
							eml().DrawString(drawString, drawFont, sb, stringPos.X, stringPos.Y, stringFormat);
						}

						eml().Restore(_state);
						eml().Restore(state);
					}
					else
					{
						GraphicsState state = eml().Save();

						if (rotateAngle == 90f)
						{
							if (paragraphInfo.erx.IsEmpty)
							{
								eml().TranslateTransform(0f, 0f);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(0f, -pageSize.Width);
							}
							else
							{
								eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(0f, -paragraphInfo.erx.Width);
								stringPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
							}
						}
						else if (rotateAngle == 270f)
						{
							if (paragraphInfo.erx.IsEmpty)
							{
								eml().TranslateTransform(0f, 0f);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(-pageSize.Height, 0f);
							}
							else
							{
								eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
								eml().RotateTransform(rotateAngle);
								eml().TranslateTransform(-paragraphInfo.erx.Height, 0f);
								stringPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
							}
						}

						if (scaled)
						{
							GraphicsState scaleState = eml().Save();
							eml().TranslateTransform(stringPos.X, stringPos.Y);
							eml().ScaleTransform(paragraphInfo.ese, 1f);
							eml().DrawString(drawString, drawFont, sb, 0f, 0f, stringFormat);
							eml().Restore(scaleState);
						}
						else
						{
							eml().DrawString(drawString, drawFont, sb, stringPos.X, stringPos.Y, stringFormat);
						}

						eml().Restore(state);
					}
					// ScaleFont's result belongs to this loop and is disposed here. The caller's
					// font is left alone.
					if (drawFont != font)
					{
						drawFont.Dispose();
					}

					// The pen advances by the per-character measurement, which can differ from the
					// whole-run width used for the return value.
					totalwidth += stringSize.Width;

					// A non-zero esc adds that much space after every character, including the
					// last. DrawClippedText is called over each gap.
					if (paragraphInfo.esc != 0f)
					{
						float spacing = paragraphInfo.esc;
						DrawClippedText(font, color, new RectangleF(totalwidth, top, spacing, bounds.Height), stringFormat);
						totalwidth += spacing;
					}
				}
			}
			else
			{
				// A negative measured width, when IsDrawingEnabled() holds, moves the start right by that
				// amount so the run is drawn to the left of where it ends.
				if (textSize.Width < 0f && IsDrawingEnabled())
				{
					totalwidth -= textSize.Width;
				}

				PointF textPos = RotatePointQuarter(new PointF(totalwidth, top), 0f, 0);

				// These branches mirror the per-character ones, but use the whole-string textSize
				// and draw str in the caller's font.
				if (HasWideCharacter(str))
				{
					GraphicsState state = eml().Save();

					if (rotateAngle == 90f)
					{
						if (paragraphInfo.erx.IsEmpty)
						{
							eml().TranslateTransform(0f, 0f);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(0f, -pageSize.Width);
						}
						else
						{
							eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(0f, -paragraphInfo.erx.Width);
							textPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
						}
					}
					else if (rotateAngle == 270f)
					{
						if (paragraphInfo.erx.IsEmpty)
						{
							eml().TranslateTransform(0f, 0f);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(-pageSize.Height, 0f);
						}
						else
						{
							eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(-paragraphInfo.erx.Height, 0f);
							textPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
						}
					}

					GraphicsState _state = eml().Save();
					bool atOrigin = true;

					if (textAngle == 270f && rotateAngle == 0f)
					{
						eml().TranslateTransform(textPos.X, textPos.Y);
						eml().RotateTransform(textAngle);
						eml().TranslateTransform(-textSize.Width, 0f);
					}
					else if (textAngle == 0f && rotateAngle == 90f)
					{
						eml().TranslateTransform(textPos.X, textPos.Y);
						eml().RotateTransform(-rotateAngle);
						eml().TranslateTransform(-textSize.Height, 0f);
					}
					else
					{
						atOrigin = false;
					}

					if (scaled)
					{
						GraphicsState scaleState = eml().Save();
						if (!atOrigin)
						{
							eml().TranslateTransform(textPos.X, textPos.Y);
						}
						eml().ScaleTransform(paragraphInfo.ese, 1f);
						eml().DrawString(str, font, sb, 0f, 0f, stringFormat);
						eml().Restore(scaleState);
					}
					else if (atOrigin)
					{
						eml().DrawString(str, font, sb, 0f, 0f, stringFormat);
					}
					else
					{
						eml().DrawString(str, font, sb, textPos.X, textPos.Y, stringFormat);
					}

					eml().Restore(_state);
					eml().Restore(state);
				}
				else
				{
					GraphicsState state = eml().Save();

					if (rotateAngle == 90f)
					{
						if (paragraphInfo.erx.IsEmpty)
						{
							eml().TranslateTransform(0f, 0f);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(0f, -pageSize.Width);
						}
						else
						{
							eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(0f, -paragraphInfo.erx.Width);
							textPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
						}
					}
					else if (rotateAngle == 270f)
					{
						if (paragraphInfo.erx.IsEmpty)
						{
							eml().TranslateTransform(0f, 0f);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(-pageSize.Height, 0f);
						}
						else
						{
							eml().TranslateTransform(paragraphInfo.erx.X, paragraphInfo.erx.Y);
							eml().RotateTransform(rotateAngle);
							eml().TranslateTransform(-paragraphInfo.erx.Height, 0f);
							textPos = ComputeAlignedPosition(paragraphInfo, totalwidth, top);
						}
					}

					if (scaled)
					{
						GraphicsState scaleState = eml().Save();
						eml().TranslateTransform(textPos.X, textPos.Y);
						eml().ScaleTransform(paragraphInfo.ese, 1f);
						eml().DrawString(str, font, sb, 0f, 0f, stringFormat);
						eml().Restore(scaleState);
					}
					else
					{
						eml().DrawString(str, font, sb, textPos.X, textPos.Y, stringFormat);
					}

					eml().Restore(state);
				}
			}

			return textSize.Width;
		}
	}

	/// <summary>
	/// Forwards to DrawTextLine with false as its last argument and returns whatever that method
	/// returns.
	/// </summary>
	private float DrawText(string str, RenderState paragraphInfo, ResolvedFont font, Color color, RectangleF bounds, StringFormat stringFormat)
	{
		return this.DrawTextLine(str,
			paragraphInfo,
			font,
			color,
			bounds,
			stringFormat,
			false);
	}

	#endregion
}
