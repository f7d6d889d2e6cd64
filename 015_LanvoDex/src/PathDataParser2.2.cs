/*
 * Draws one XPS Glyphs element onto the PDF canvas held by this partial class. It saves the canvas
 * state and applies the element's transforms and clip. When glyph indices and a TrueType font
 * backed by FontGlyphData are present, it rebuilds the text from those indices through the font's
 * glyph tables and registers the result with that font. It then moves the origin using font
 * metrics and picks brush, pen and transparency from the fills, opacity and style simulations.
 * Finally it draws the text one of four ways (per-character widgets with explicit advances,
 * rotated sideways characters, reversed right-to-left text, or one DrawString call), then restores
 * the saved state.
 */
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Text;

internal partial class PathDataParser2 : IDisposable
{
	/// <summary>
	/// The element is changed in place: UnicodeString can be trimmed, rebuilt or reversed, and
	/// Indices can be reversed, so callers see the altered values afterwards.
	/// </summary>
	public void RenderGlyphs(Glyphs A_0)
	{
		// The variable holds the latest saved state. The Restore calls on the early-return path
		// and at the end of the method use it.
		PdfGraphicsState pdfGraphicsState = this.canvas.Save();
		if (A_0.RenderTransform != null)
		{
			pdfGraphicsState = this.canvas.Save();
			this.ApplyRenderTransform(A_0.RenderTransform);
		}
		if (A_0.GlyphsRenderTransform != null)
		{
			pdfGraphicsState = this.canvas.Save();
			this.ApplyRenderTransform(A_0.GlyphsRenderTransform.MatrixTransform.Matrix);
		}
		if (A_0.Clip != null)
		{
			PdfPath clip = this.ParsePathData(A_0.Clip);
			this.canvas.SetClip(clip);
		}
		string originalText = string.Empty;
		// The untouched text is kept only when it has non-ASCII characters, so that yux can later
		// receive it alongside the rebuilt text.
		bool hasNonAscii = A_0.UnicodeString != null && PdfString.HasNonAsciiChars(A_0.UnicodeString);
		if (hasNonAscii)
		{
			originalText = A_0.UnicodeString;
		}
		// The length check keeps Substring from throwing when the first two characters are
		// compared against the prefix and then dropped.
		if (!string.IsNullOrEmpty(A_0.UnicodeString) && A_0.UnicodeString.Length >= 2 && A_0.UnicodeString.Substring(0, 2).Equals(""))
		{
			A_0.UnicodeString = A_0.UnicodeString.Substring(2, A_0.UnicodeString.Length - 2);
		}
		PdfFontBase font = null;
		if (!string.IsNullOrEmpty(A_0.Indices))
		{
			font = this.GetFont(A_0);
			// Text is rebuilt from indices only for this font kind; any other font draws
			// UnicodeString as given.
			if (font is PdfTrueTypeFont && (font as PdfTrueTypeFont).InternalFont is FontGlyphData)
			{
				FontGlyphData glyphData = (font as PdfTrueTypeFont).InternalFont as FontGlyphData;
				string text = string.Empty;
				string[] groups = A_0.Indices.Split(';');
				int glyph = 0;
				if (!string.IsNullOrEmpty(A_0.UnicodeString) && A_0.UnicodeString.Length > 0)
				{
					int groupIndex = 0;
					int glyphPos = 0;
					// Groups are separated by ';', and the first comma field of a group is the
					// cluster part; the glyph indices themselves come from ParseIntegerGroups.
					int[] glyphIndices = this.ParseIntegerGroups(A_0.Indices);
					int charIndex = 0;
					while (charIndex < A_0.UnicodeString.Length)
					{
						// Once groups or parsed indices run out, the remaining characters are
						// copied unchanged.
						if (groupIndex >= groups.Length || glyphPos >= glyphIndices.Length)
						{
							text += A_0.UnicodeString[charIndex++];
							continue;
						}
						int charCount = 1;
						int glyphCount = 1;
						string group = groups[groupIndex];
						string cluster = group.Split(',')[0];
						// An empty group or cluster copies one character and moves both counters
						// by one.
						if (group.Length == 0 || cluster.Length == 0)
						{
							text += A_0.UnicodeString[charIndex++];
							glyphPos++;
							groupIndex++;
							continue;
						}
						int open = cluster.IndexOf('(');
						int close = cluster.IndexOf(')');
						// Example: cluster "(2:1)5" gives charCount 2 and glyphCount 1, so one
						// glyph is mapped and then charIndex advances by 2 and groupIndex by 1.
						// Without parentheses both counts stay 1.
						if (open >= 0 && close > open)
						{
							string[] counts = cluster.Substring(open + 1, close - 1).Split(':');
							int.TryParse(counts[0], out charCount);
							if (counts.Length == 2)
							{
								int.TryParse(counts[1], out glyphCount);
							}
						}
						for (int k = charIndex; k < charIndex + glyphCount; k++)
						{
							glyph = glyphData.rpc().yvk(glyphIndices[glyphPos++]);
							// When yvk returns 32, the character at the same position in
							// UnicodeString is used instead of the mapped value.
							if (glyph != 32)
							{
								text += (char)glyph;
							}
							else
							{
								text += A_0.UnicodeString[k];
							}
						}
						charIndex += charCount;
						groupIndex += glyphCount;
					}
				}
				else
				{
					// With no Unicode string, each group yields exactly one character, mapped from
					// its parsed glyph index.
					for (int k = 0; k < groups.Length; k++)
					{
						int glyphIndex = 0;
						int.TryParse(groups[k].Split(',')[0], out glyphIndex);
						glyph = glyphData.rpc().yvk(glyphIndex);
						// On a result of 32, an OrderedIndex entry is added to one of two
						// dictionary pairs chosen by acfi, and the glyph index itself becomes the
						// character. If the key already exists, the 32 is kept.
						if (glyph == 32)
						{
							if (!glyphData.rpe().acfi)
							{
								if (!glyphData.rpc().yvf().ContainsKey(glyphIndex))
								{
									OrderedIndex entry = default(OrderedIndex);
									entry.Primary = glyphIndex;
									entry.Limit = glyphIndex;
									// yvi is consulted only for indices below yvr(); anything else
									// gets acmi 0.
									entry.acmi = glyphIndex < glyphData.rpc().yvr() ? glyphData.rpc().yvi(glyphIndex) : 0;
									glyphData.rpc().yvd().Add(glyphIndex, entry);
									glyphData.rpc().yvf().Add(glyphIndex, entry);
									glyph = glyphIndex;
								}
							}
							else if (!glyphData.rpc().yve().ContainsKey(glyphIndex))
							{
								OrderedIndex entry = default(OrderedIndex);
								entry.Primary = glyphIndex;
								entry.Limit = glyphIndex;
								entry.acmi = glyphIndex < glyphData.rpc().yvr() ? glyphData.rpc().yvi(glyphIndex) : 0;
								glyphData.rpc().yvc().Add(glyphIndex, entry);
								glyphData.rpc().yve().Add(glyphIndex, entry);
								glyph = glyphIndex;
							}
						}
						text += (char)glyph;
					}
				}
				A_0.UnicodeString = text;
			}
		}
		// Without text or with a non-positive em size, nothing is drawn, and only the saved state
		// is restored.
		if (A_0.UnicodeString != null && A_0.FontRenderingEmSize > 0.0)
		{
			PointF point = new PointF(this.ToPoints(A_0.OriginX), this.ToPoints(A_0.OriginY));
			if (font == null)
			{
				font = this.GetFont(A_0);
			}
			if (A_0.Indices != null && A_0.Indices != "" && font is PdfTrueTypeFont && (font as PdfTrueTypeFont).InternalFont is FontGlyphData)
			{
				FontGlyphData val = (font as PdfTrueTypeFont).InternalFont as FontGlyphData;
				if (val != null && val.rpc() != null)
				{
					// yvj receives the final text with its indices, so the font records which
					// glyphs this text uses.
					val.rpc().yvj(A_0.UnicodeString, A_0.Indices);
					if (hasNonAscii)
					{
						val.rpc().yux(A_0.UnicodeString, originalText);
					}
				}
			}
			PdfStringFormat metricsFormat = new PdfStringFormat();
			float ascent = font.Metrics.vdp(metricsFormat);
			float height = font.Metrics.vds(metricsFormat);
			font.Metrics.vdq(metricsFormat);
			float descent = font.Metrics.vdr(metricsFormat);
			float fontSize = font.Size;
			// Upright text has its origin raised by either ascent plus descent or the height,
			// depending on the vde search.
			if (!A_0.IsSideways)
			{
				if (font.Metrics.vde.IndexOf("") < 0)
				{
					point.Y = point.Y - ascent - descent;
				}
				else
				{
					point.Y = point.Y - height;
				}
			}
			// An origin at y≈0 is raised further when the font size exceeds the height. Example:
			// size 12 and height 10 move Y up by 2.
			if (Math.Abs(point.Y - 0f) < 0.0001f && fontSize > height)
			{
				point.Y -= fontSize - height;
			}
			PdfGraphicsState state = null;
			// For italic simulation, the skew pivots on the text origin: the canvas is translated
			// there, and drawing then happens at (0,0). This extra state is restored after
			// drawing.
			if ((A_0.StyleSimulations == StyleSimulations.ItalicSimulation || A_0.StyleSimulations == StyleSimulations.BoldItalicSimulation) && !font.Metrics.vdg.Contains(""))
			{
				state = this.canvas.Save();
				this.canvas.TranslateTransform(point.X, point.Y);
				this.canvas.SkewTransform(0f, -10f);
				point = PointF.Empty;
			}
			if ((font.Metrics.vdd == 1 && font.Metrics.vde.IndexOf("") >= 0) || font.Metrics.vde.IndexOf("") >= 0)
			{
				// Raises the origin by a ninth of the font size. Example: size 18 moves it up by
				// 2.
				point.Y = point.Y - fontSize / 9f;
			}
			PdfBrush brush = this.GetBrush(A_0.Fill);
			PdfPen pen = null;
			bool outline = false;
			bool invisible = false;
			// Fill takes priority. GlyphsFill replaces the brush only for solid, linear or radial
			// brushes.
			if (A_0.Fill == null && A_0.GlyphsFill != null)
			{
				if (A_0.GlyphsFill.Item is SolidColorBrush)
				{
					brush = new PdfSolidBrush((PdfRGBColor)this.ParseColor((A_0.GlyphsFill.Item as SolidColorBrush).Color));
				}
				else if (A_0.GlyphsFill.Item is LinearGradientBrush)
				{
					brush = this.ConvertLinearGradient(A_0.GlyphsFill.Item as LinearGradientBrush);
				}
				else if (A_0.GlyphsFill.Item is RadialGradientBrush)
				{
					brush = this.ConvertRadialGradient(A_0.GlyphsFill.Item as RadialGradientBrush);
				}
			}
			// Bold simulation strokes the glyphs with a 0.3-wide pen made from the same brush in
			// addition to filling them.
			if ((A_0.StyleSimulations == StyleSimulations.BoldSimulation || A_0.StyleSimulations == StyleSimulations.BoldItalicSimulation) && !font.Metrics.vdg.Contains(""))
			{
				outline = true;
				pen = new PdfPen(brush);
				pen.Width = 0.3f;
			}
			// Alpha 0 marks the text invisible, and a partial alpha becomes canvas transparency.
			// Example: alpha 128 gives about 0.502.
			if (brush is PdfSolidBrush)
			{
				byte alpha = (brush as PdfSolidBrush).Color.Alpha;
				if (alpha == 0)
				{
					invisible = true;
				}
				if (alpha > 0 && alpha < 255)
				{
					this.canvas.SetTransparency((float)alpha / 255f);
				}
			}
			if (A_0.Opacity < 0.001)
			{
				invisible = true;
			}
			// Invisible text is still drawn, just with transparency 0.
			if (invisible)
			{
				this.canvas.SetTransparency(0f);
			}
			PdfStringFormat stringFormat = new PdfStringFormat();
			// Trailing spaces must count in measured widths for the advance and right-to-left
			// offsets.
			stringFormat.MeasureTrailingSpaces = true;
			bool useWidget = A_0.Indices != null && A_0.Indices.Contains("") && !A_0.Indices.Contains("") && !A_0.Indices.Contains("") && !A_0.Indices.Contains("") && !A_0.Indices.Contains("") && !A_0.Indices.Contains("");
			if (useWidget)
			{
				PdfTextWidget pdfTextWidget = new PdfTextWidget();
				if (A_0.BidiLevel == "")
				{
					StringBuilder builder = new StringBuilder();
					// For the matching BidiLevel, the group order is reversed so the advances line
					// up with characters drawn right to left.
					string[] parts = A_0.Indices.Split(';');
					Array.Reverse(parts);
					A_0.Indices = builder.Append(string.Join(";", parts)).ToString();
				}
				if (A_0.UnicodeString.Length > 0)
				{
					char[] chars = A_0.UnicodeString.ToCharArray();
					string[] advances = A_0.Indices.Split(';');
					PointF location = point;
					for (int i = 0; i < chars.Length; i++)
					{
						pdfTextWidget.Text = chars[i].ToString();
						pdfTextWidget.Font = font;
						pdfTextWidget.Brush = brush;
						if (outline)
						{
							pdfTextWidget.Pen = pen;
						}
						pdfTextWidget.StringFormat = stringFormat;
						// The character width is the default advance. A second comma field
						// overrides it in hundredths of the em size. Example: 50 with em size 20
						// gives 10 before ToPoints.
						float advance = font.GetCharWidth(A_0.UnicodeString[i], stringFormat);
						if (i < advances.Length && advances[i].Length > 0 && advances[i].Contains(""))
						{
							float value = 0f;
							if (float.TryParse(advances[i].Split(',')[1], out value))
							{
								value = (float)(value * A_0.FontRenderingEmSize / 100.0);
								value = this.ToPoints((double)value);
								advance = value;
							}
						}
						// Right-to-left steps left before each draw; otherwise each character is
						// drawn and then the position steps right.
						if (A_0.BidiLevel == "")
						{
							location.X -= advance;
							pdfTextWidget.Draw(this.page, location);
						}
						else
						{
							pdfTextWidget.Draw(this.page, location);
							location.X += advance;
						}
					}
					// This path returns early, so both saved states are restored here.
					if (state != null)
					{
						this.canvas.Restore(state);
						state = null;
					}
					if (pdfGraphicsState != null)
					{
						this.canvas.Restore(pdfGraphicsState);
					}
					return;
				}
			}
			if (A_0.IsSideways)
			{
				// In the rotated space, each character's X is the negated origin Y minus half its
				// width, and its Y is the origin X. The origin then advances by the character's
				// height, and the final +90 undoes the rotation.
				this.canvas.RotateTransform(-90f);
				char[] chars = A_0.UnicodeString.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char c = chars[i];
					PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayouter().Layout(c.ToString(), font, stringFormat, default(SizeF));
					PointF pointF = point;
					pointF.X = -point.Y - pdfStringLayoutResult.ActualSize.Width / 2f;
					pointF.Y = point.X;
					if (outline)
					{
						this.canvas.DrawString(c.ToString(), font, pen, brush, pointF, stringFormat);
					}
					else
					{
						this.canvas.DrawString(c.ToString(), font, brush, pointF, stringFormat);
					}
					point.X = point.X + this.ToPoints((double)pdfStringLayoutResult.ActualSize.Height);
				}
				this.canvas.RotateTransform(90f);
			}
			else if (A_0.BidiLevel == "")
			{
				// Right-to-left text starts its own width plus the first-line offset to the left
				// of the origin and is drawn with its characters reversed.
				SizeF size = new SizeF(point.X, point.Y);
				float width = font.GetLineWidth(A_0.UnicodeString, stringFormat) + this.GetFirstLineOffset(stringFormat, size, true);
				point.X = point.X - width;
				char[] reversed = A_0.UnicodeString.ToCharArray();
				Array.Reverse(reversed);
				A_0.UnicodeString = new StringBuilder().Append(reversed).ToString();
				if (outline)
				{
					this.canvas.DrawString(A_0.UnicodeString, font, pen, brush, point, stringFormat);
				}
				else
				{
					this.canvas.DrawString(A_0.UnicodeString, font, brush, point, stringFormat);
				}
			}
			else if (outline)
			{
				this.canvas.DrawString(A_0.UnicodeString, font, pen, brush, point, stringFormat);
			}
			else
			{
				this.canvas.DrawString(A_0.UnicodeString, font, brush, point, stringFormat);
			}
			if (state != null)
			{
				this.canvas.Restore(state);
				state = null;
			}
			// Only gradient brushes are disposed after drawing.
			if (brush != null && brush is PdfGradientBrush)
			{
				(brush as PdfGradientBrush).Dispose();
			}
		}
		if (pdfGraphicsState != null)
		{
			this.canvas.Restore(pdfGraphicsState);
			pdfGraphicsState = null;
		}
	}
}
