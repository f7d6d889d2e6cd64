/*
 * Renders an XPS Glyphs element as text on the PDF canvas. DrawGlyphs saves canvas state and
 * applies the element's transforms and clip. When indices are given, it rebuilds the Unicode
 * string from glyph indices through an embedded TrueType font, then shifts the origin using font
 * metrics. It picks a brush, plus a pen for simulated bold, skews for simulated italic, and draws
 * per character, rotated sideways, or as one string. Each return path restores the saved state.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class sprṬ : IDisposable
{
	/// <summary>
	/// Works in place on glyphs: UnicodeString, and for the matching bidi level Indices, are
	/// overwritten, so the caller's element is changed after drawing.
	/// </summary>
	public void DrawGlyphs(Glyphs glyphs)
	{
		int nc = 2;
		PdfFontBase font;
		PdfGraphicsState skewState;
		PdfBrush brush;
		PdfPen pen;
		bool stroke;
		bool transparent;
		PointF origin;

		// Saved before any transform or clip so that every return can restore it.
		PdfGraphicsState savedState = canvas.Save();
		if (glyphs.RenderTransform != null)
		{
			savedState = canvas.Save();
			SetRenderTransform(glyphs.RenderTransform);
		}
		if (glyphs.GlyphsRenderTransform != null)
		{
			savedState = canvas.Save();
			SetRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
		}
		if (glyphs.Clip != null)
		{
			PdfPath clipPath = ᜍ(glyphs.Clip);
			canvas.SetClip(clipPath);
		}

		// A leading two-character prefix equal to the PdfNamedAction.b string is dropped; the
		// length check keeps Substring(0, 2) in range.
		if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2
			&& glyphs.UnicodeString.Substring(0, 2).Equals(PdfNamedAction.b("", nc)))
		{
			glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
		}

		font = null;
		if (!string.IsNullOrEmpty(glyphs.Indices))
		{
			font = GetFont(glyphs);
			PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;
			// Glyph indices are turned back into characters only for TrueType fonts whose
			// InternalFont is sprᬃ; other fonts keep the given UnicodeString.
			if (trueTypeFont != null && trueTypeFont.InternalFont is sprᬃ)
			{
				sprᬃ fontData = trueTypeFont.InternalFont as sprᬃ;
				string text = string.Empty;
				string[] entries = glyphs.Indices.Split(';');
				if (!string.IsNullOrEmpty(glyphs.UnicodeString))
				{
					int entryIndex = 0;
					int glyphIndex = 0;
					int[] glyphIndices = ᜋ(glyphs.Indices);
					int charIndex = 0;
					// Walks UnicodeString and the ';'-separated entries together; once entries or
					// parsed indices run out, the remaining characters are copied unchanged.
					while (charIndex < glyphs.UnicodeString.Length)
					{
						if (entryIndex >= entries.Length || glyphIndex >= glyphIndices.Length)
						{
							text += glyphs.UnicodeString[charIndex++];
							continue;
						}

						int charCount = 1;
						int glyphCount = 1;
						string entry = entries[entryIndex];
						string cluster = entry.Split(',')[0];
						// An empty entry or empty first field uses up one character, one glyph and
						// one entry, and keeps the character as it is.
						if (entry.Length == 0 || cluster.Length == 0)
						{
							text += glyphs.UnicodeString[charIndex++];
							glyphIndex++;
							entryIndex++;
							continue;
						}

						int open = cluster.IndexOf('(');
						int close = cluster.IndexOf(')');
						// For a cluster "(2:1)", open is 0 and close is 4, so map is "2:1",
						// charCount is 2 and glyphCount is 1; a failed TryParse leaves the count
						// at 0.
						if (open >= 0 && close > open)
						{
							string map = cluster.Substring(open + 1, close - 1);
							string[] counts = map.Split(':');
							int.TryParse(counts[0], out charCount);
							if (counts.Length == 2)
							{
								int.TryParse(counts[1], out glyphCount);
							}
						}

						for (int position = charIndex; position < charIndex + glyphCount; position++)
						{
							// Each glyph index is looked up through the font's jhl() object. A
							// result of 32 takes the source character at that position; any other
							// result becomes the character.
							int glyphCode = fontData.jhl().ᜄ(glyphIndices[glyphIndex++]);
							if (glyphCode != 32)
							{
								text += (char)glyphCode;
							}
							else
							{
								text += glyphs.UnicodeString[position];
							}
						}
						charIndex += charCount;
						entryIndex += glyphCount;
					}
				}
				else
				{
					// Without a Unicode string, text comes only from the first comma field of each
					// entry, parsed as a glyph id, which is 0 if it cannot be parsed.
					for (int index = 0; index < entries.Length; index++)
					{
						int glyphId = 0;
						int.TryParse(entries[index].Split(',')[0], out glyphId);
						int glyphCode = fontData.jhl().ᜄ(glyphId);
						text += (char)glyphCode;
					}
				}
				glyphs.UnicodeString = text;
			}
		}

		// Nothing is drawn when no string remains or when the em size is not positive; !(x > 0)
		// also rejects NaN.
		if (glyphs.UnicodeString == null || !(glyphs.FontRenderingEmSize > 0d))
		{
			if (savedState != null)
			{
				canvas.Restore(savedState);
			}
			return;
		}

		origin = new PointF(ToPoints(glyphs.OriginX), ToPoints(glyphs.OriginY));
		if (font == null)
		{
			font = GetFont(glyphs);
		}

		if (glyphs.Indices != null && glyphs.Indices != "")
		{
			PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;
			if (trueTypeFont != null && trueTypeFont.InternalFont is sprᬃ)
			{
				sprᬃ internalFont = trueTypeFont.InternalFont as sprᬃ;
				if (internalFont != null && internalFont.jhl() != null)
				{
					// The rebuilt string and the indices go to the font's jhl() object before any
					// metrics are read.
					internalFont.jhl().ᜀ(glyphs.UnicodeString, glyphs.Indices);
				}
			}
		}

		PdfStringFormat measureFormat = new PdfStringFormat();
		float ascent = font.Metrics.ᜀ(measureFormat);
		float fontHeight = font.Metrics.ᜂ(measureFormat);
		font.Metrics.ᜄ(measureFormat);
		float descent = font.Metrics.ᜁ(measureFormat);
		float fontSize = font.Size;

		// For upright text, the origin moves up by ascent plus descent, or by the full height when
		// font.Metrics.ᜅ contains the PdfNamedAction.b string.
		if (!glyphs.IsSideways)
		{
			if (font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", nc)) < 0)
			{
				origin.Y = origin.Y - ascent - descent;
			}
			else
			{
				origin.Y = origin.Y - fontHeight;
			}
		}
		// At a zero Y, a font size above the height lifts the origin by the difference: size 12
		// with height 10 moves it up by 2.
		if (Math.Abs(origin.Y - 0f) < 0.0001f && fontSize > fontHeight)
		{
			origin.Y -= fontSize - fontHeight;
		}

		skewState = null;
		// Simulated italic translates to the origin and skews, then draws at (0,0) inside an extra
		// saved state that is restored after drawing.
		if ((glyphs.StyleSimulations == StyleSimulations.ItalicSimulation
			|| glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
			&& !font.Metrics.ᜇ.Contains(PdfNamedAction.b("", nc)))
		{
			skewState = canvas.Save();
			canvas.TranslateTransform(origin.X, origin.Y);
			canvas.SkewTransform(0f, -10f);
			origin = PointF.Empty;
		}

		if ((font.Metrics.ktp == 1 && font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", nc)) >= 0)
			|| font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", nc)) >= 0)
		{
			// Moves the origin up by a ninth of the font size, for example by 2 at size 18.
			origin.Y = origin.Y - fontSize / 9f;
		}

		// The Fill brush takes precedence. The nested GlyphsFill is used only when Fill is null,
		// and only for solid, linear and radial brushes.
		brush = GetBrush(glyphs.Fill);
		pen = null;
		stroke = false;
		transparent = false;
		if (glyphs.Fill == null && glyphs.GlyphsFill != null)
		{
			if (glyphs.GlyphsFill.Item is SolidColorBrush)
			{
				brush = new PdfSolidBrush((PdfRGBColor)ParseColor((glyphs.GlyphsFill.Item as SolidColorBrush).Color));
			}
			else if (glyphs.GlyphsFill.Item is LinearGradientBrush)
			{
				brush = CreateLinearGradientBrush(glyphs.GlyphsFill.Item as LinearGradientBrush);
			}
			else if (glyphs.GlyphsFill.Item is RadialGradientBrush)
			{
				brush = ConvertRadialGradientBrush(glyphs.GlyphsFill.Item as RadialGradientBrush);
			}
		}

		// Simulated bold outlines the text with a 0.3-wide pen built from the fill brush, unless
		// font.Metrics.ᜇ contains the PdfNamedAction.b string.
		if ((glyphs.StyleSimulations == StyleSimulations.BoldSimulation
			|| glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
			&& !font.Metrics.ᜇ.Contains(PdfNamedAction.b("", nc)))
		{
			stroke = true;
			pen = new PdfPen(brush);
			pen.Width = 0.3f;
		}

		if (brush is PdfSolidBrush)
		{
			PdfRGBColor color = (brush as PdfSolidBrush).Color;
			byte alpha = color.A;
			// A solid colour with alpha 0, or an opacity below 0.001, sets canvas transparency to
			// 0, so the text is still emitted but invisible.
			if (alpha == 0)
			{
				transparent = true;
			}
		}
		if (glyphs.Opacity < 0.001)
		{
			transparent = true;
		}
		if (transparent)
		{
			canvas.SetTransparency(0f);
		}

		PdfStringFormat format = new PdfStringFormat();
		format.MeasureTrailingSpaces = true;

		// Per-character placement is used only when Indices contains the first PdfNamedAction.b
		// string and none of the five excluded ones.
		if (glyphs.Indices != null
			&& glyphs.Indices.Contains(PdfNamedAction.b("", nc))
			&& !glyphs.Indices.Contains(PdfNamedAction.b("", nc))
			&& !glyphs.Indices.Contains(PdfNamedAction.b("", nc))
			&& !glyphs.Indices.Contains(PdfNamedAction.b("", nc))
			&& !glyphs.Indices.Contains(PdfNamedAction.b("", nc))
			&& !glyphs.Indices.Contains(PdfNamedAction.b("", nc)))
		{
			PdfTextWidget widget = new PdfTextWidget();
			if (glyphs.BidiLevel == PdfNamedAction.b("", nc))
			{
				StringBuilder indicesBuilder = new StringBuilder();
				string[] indexParts = glyphs.Indices.Split(';');
				Array.Reverse(indexParts);
				glyphs.Indices = indicesBuilder.Append((object)indexParts).ToString();
			}

			// Each character is drawn with its own widget call. The advance defaults to the font's
			// character width, but a matching entry's second comma field replaces it, scaled by em
			// size / 100 and then passed through ToPoints; for example, 50 at em size 20 gives 10
			// before conversion.
			if (glyphs.UnicodeString.Length > 0)
			{
				char[] chars = glyphs.UnicodeString.ToCharArray();
				string[] advances = glyphs.Indices.Split(';');
				PointF drawPoint = origin;
				for (int charPos = 0; charPos < chars.Length; charPos++)
				{
					widget.Text = chars[charPos].ToString();
					widget.Font = font;
					widget.Brush = brush;
					if (stroke)
					{
						widget.Pen = pen;
					}
					widget.StringFormat = format;
					float advance = font.GetCharWidth(glyphs.UnicodeString[charPos], format);

					if (charPos < advances.Length && advances[charPos].Length > 0
						&& advances[charPos].Contains(PdfNamedAction.b("", nc)))
					{
						float parsedAdvance = 0f;
						if (float.TryParse(advances[charPos].Split(',')[1], out parsedAdvance))
						{
							parsedAdvance = (float)(parsedAdvance * glyphs.FontRenderingEmSize / 100d);
							parsedAdvance = ToPoints((double)parsedAdvance);
							advance = parsedAdvance;
						}
					}

					// At the matching bidi level the point steps left before drawing; otherwise it
					// draws and then steps right.
					if (glyphs.BidiLevel == PdfNamedAction.b("", nc))
					{
						drawPoint.X -= advance;
						widget.Draw(page, drawPoint);
					}
					else
					{
						widget.Draw(page, drawPoint);
						drawPoint.X += advance;
					}
				}

				// Restores the skew state first and then the outer state, the reverse of the order
				// in which they were saved.
				if (skewState != null)
				{
					canvas.Restore(skewState);
					skewState = null;
				}
				if (savedState != null)
				{
					canvas.Restore(savedState);
				}
				return;
			}
		}

		// Sideways text rotates by -90 and swaps axes for each character. X becomes -origin.Y
		// minus half the laid-out width, and origin.X then advances by the laid-out height; the
		// rotation is undone after the loop.
		if (glyphs.IsSideways)
		{
			canvas.RotateTransform(-90f);
			char[] symbols = glyphs.UnicodeString.ToCharArray();
			for (int index = 0; index < symbols.Length; index++)
			{
				char symbol = symbols[index];
				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringLayoutResult layout = layouter.Layout(symbol.ToString(), font, format, default(SizeF));
				PointF symbolPoint = origin;
				symbolPoint.X = -origin.Y - layout.ActualSize.Width / 2f;
				symbolPoint.Y = origin.X;
				if (stroke)
				{
					canvas.DrawString(symbol.ToString(), font, pen, brush, symbolPoint, format);
				}
				else
				{
					canvas.DrawString(symbol.ToString(), font, brush, symbolPoint, format);
				}
				origin.X = origin.X + ToPoints((double)layout.ActualSize.Height);
			}
			canvas.RotateTransform(90f);
		}
		else
		{
			// At the matching bidi level, the origin shifts left by the line width plus the indent
			// from ComputeIndentWidth, and the characters are reversed before a single draw.
			if (glyphs.BidiLevel == PdfNamedAction.b("", nc))
			{
				SizeF size = new SizeF(origin.X, origin.Y);
				float lineWidth = font.GetLineWidth(glyphs.UnicodeString, format) + ComputeIndentWidth(format, size, true);
				origin.X = origin.X - lineWidth;
				char[] reversed = glyphs.UnicodeString.ToCharArray();
				Array.Reverse(reversed);
				glyphs.UnicodeString = new StringBuilder().Append(reversed).ToString();
			}

			if (stroke)
			{
				canvas.DrawString(glyphs.UnicodeString, font, pen, brush, origin, format);
			}
			else
			{
				canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
			}
		}

		if (skewState != null)
		{
			canvas.Restore(skewState);
			skewState = null;
		}
		// Gradient brushes are disposed after drawing; solid brushes are left alone.
		if (brush != null && brush is PdfGradientBrush)
		{
			(brush as PdfGradientBrush).Dispose();
		}
		if (savedState != null)
		{
			canvas.Restore(savedState);
		}
	}
}
