/*
 * Draws one XPS Glyphs element onto the PDF canvas. It saves the canvas state and applies the
 * element's transforms and clip. For composite TrueType fonts it rebuilds UnicodeString from the
 * glyph indices through the font's lda() tables. It then moves the origin using font metrics,
 * simulates italic with a skew and bold with a thin pen, picks a brush and transparency, and draws
 * the text in one of three ways: character by character with explicit advances, rotated per
 * character when sideways, or as one string. Each exit path restores the saved canvas state.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
    public void DrawGlyphs(Glyphs glyphs)
    {
        // A save is taken even when there is no transform, so that both the early return and the
        // final cleanup have a state to restore.
        PdfGraphicsState state = Canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            // Each transform takes a further save, and state is overwritten, so it holds only the
            // most recent save; that is the one the exits restore.
            state = Canvas.Save();
            ApplyMatrix(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            state = Canvas.Save();
            ApplyMatrix(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        if (glyphs.Clip != null)
        {
            PdfPath clipPath = ParseSvgPath(glyphs.Clip);
            Canvas.SetClip(clipPath);
        }

        string originalText = string.Empty;
        // The untouched text is kept only when PdfString.ᜄ accepts it, because UnicodeString may
        // be rewritten below and the original is passed to the font later.
        bool isSpecialText = glyphs.UnicodeString != null && PdfString.ᜄ(glyphs.UnicodeString);
        if (isSpecialText)
        {
            originalText = glyphs.UnicodeString;
        }

        // The Length check keeps Substring(0, 2) in range; when the first two characters equal the
        // string from PdfNamedAction.b they are removed before any glyph mapping.
        if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2
            && glyphs.UnicodeString.Substring(0, 2).Equals(PdfNamedAction.b("", 14)))
        {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }

        // The font is built here only when Indices is present; otherwise it is created after the
        // early-exit check.
        PdfFontBase font = null;
        if (!string.IsNullOrEmpty(glyphs.Indices))
        {
            font = CreateFont(glyphs);
            if (font is PdfTrueTypeFont && ((PdfTrueTypeFont)font).InternalFont is CompositeFont)
            {
                CompositeFont compositeFont = ((PdfTrueTypeFont)font).InternalFont as CompositeFont;
                string text = string.Empty;
                // Indices entries are separated by ';', and each entry's first comma field holds
                // an optional "(codeUnits:glyphs)" cluster prefix followed by the glyph index, as
                // in the XPS Glyphs syntax.
                string[] indices = glyphs.Indices.Split(';');
                if (!string.IsNullOrEmpty(glyphs.UnicodeString))
                {
                    int indexPos = 0;
                    int glyphPos = 0;
                    int[] glyphIndices = ParseSegmentCounts(glyphs.Indices);
                    int charPos = 0;
                    // Walks the text and the index entries in step: charPos moves by code units
                    // and indexPos by glyphs, so clusters where the two counts differ stay
                    // aligned.
                    while (charPos < glyphs.UnicodeString.Length)
                    {
                        // Once either index source runs out, the remaining characters are copied
                        // unchanged.
                        if (indexPos >= indices.Length || glyphPos >= glyphIndices.Length)
                        {
                            text += glyphs.UnicodeString[charPos++];
                            continue;
                        }
                        int codeUnitCount = 1;
                        int glyphCount = 1;
                        string entry = indices[indexPos];
                        string glyphPart = entry.Split(',')[0];
                        // An empty entry or empty first field maps one character to itself and
                        // advances all three cursors by one.
                        if (entry.Length == 0 || glyphPart.Length == 0)
                        {
                            text += glyphs.UnicodeString[charPos++];
                            glyphPos++;
                            indexPos++;
                            continue;
                        }
                        int open = glyphPart.IndexOf('(');
                        int close = glyphPart.IndexOf(')');
                        // For "(2:1)57" the counts become 2 code units and 1 glyph, so one mapped
                        // character is produced and charPos skips two characters; a failed
                        // TryParse leaves the count at 0.
                        if (open >= 0 && close > open)
                        {
                            string[] cluster = glyphPart.Substring(open + 1, close - 1).Split(':');
                            int.TryParse(cluster[0], out codeUnitCount);
                            if (cluster.Length == 2)
                            {
                                int.TryParse(cluster[1], out glyphCount);
                            }
                        }
                        for (int k = charPos; k < charPos + glyphCount; k++)
                        {
                            // Each glyph in the cluster consumes the next value from glyphIndices,
                            // which the font's lda().ᜂ turns into a character code.
                            int charCode = compositeFont.lda().ᜂ(glyphIndices[glyphPos++]);
                            // When the mapped code is 32, the source character is kept instead of
                            // a space, and a code of 173 is replaced by the source character only
                            // when that character is '-'; any other code is used directly as the
                            // character.
                            if (charCode == 32)
                            {
                                text += glyphs.UnicodeString[k];
                            }
                            else if (charCode == 173 && glyphs.UnicodeString[k] == '-')
                            {
                                text += glyphs.UnicodeString[k];
                            }
                            else
                            {
                                text += (char)charCode;
                            }
                        }
                        charPos += codeUnitCount;
                        indexPos += glyphCount;
                    }
                }
                else
                {
                    // Without UnicodeString the text comes from the glyph indices alone; an entry
                    // whose first field does not parse uses glyph index 0.
                    foreach (string entry in indices)
                    {
                        int glyphIndex = 0;
                        int.TryParse(entry.Split(',')[0], out glyphIndex);
                        int charCode = compositeFont.lda().ᜂ(glyphIndex);
                        // A glyph that maps to 32 and is not yet registered gets a new GlyphEntry
                        // keyed by its index, and the index itself becomes the character code.
                        // Which dictionaries receive it depends on compositeFont.ldc().ᜂ: ouj and
                        // oul when it is false, oui and ouk when it is true.
                        if (charCode == 32)
                        {
                            if (!compositeFont.ldc().ᜂ
                                && !compositeFont.lda().ouj().ContainsKey(glyphIndex)
                                && !compositeFont.lda().oul().ContainsKey(glyphIndex))
                            {
                                GlyphEntry glyphEntry = default(GlyphEntry);
                                glyphEntry.qnv = glyphIndex;
                                glyphEntry.ᜂ = glyphIndex;
                                // The ᜁ field is read from lda().ᜃ only when the index is below
                                // lda().oup(); otherwise it is 0.
                                glyphEntry.ᜁ = glyphIndex < compositeFont.lda().oup() ? compositeFont.lda().ᜃ(glyphIndex) : 0;
                                compositeFont.lda().ouj().Add(glyphIndex, glyphEntry);
                                compositeFont.lda().oul().Add(glyphIndex, glyphEntry);
                                charCode = glyphIndex;
                            }
                            else if (compositeFont.ldc().ᜂ
                                && !compositeFont.lda().ouj().ContainsKey(glyphIndex)
                                && !compositeFont.lda().ouk().ContainsKey(glyphIndex))
                            {
                                GlyphEntry glyphEntry = default(GlyphEntry);
                                glyphEntry.qnv = glyphIndex;
                                glyphEntry.ᜂ = glyphIndex;
                                glyphEntry.ᜁ = glyphIndex < compositeFont.lda().oup() ? compositeFont.lda().ᜃ(glyphIndex) : 0;
                                compositeFont.lda().oui().Add(glyphIndex, glyphEntry);
                                compositeFont.lda().ouk().Add(glyphIndex, glyphEntry);
                                charCode = glyphIndex;
                            }
                        }
                        text += (char)charCode;
                    }
                }
                // The rebuilt string replaces UnicodeString, so every drawing path below uses it.
                glyphs.UnicodeString = text;
            }
        }

        // !(x > 0d) also treats NaN as invalid, so a zero, negative or NaN size draws nothing.
        if (glyphs.UnicodeString == null || !(glyphs.FontRenderingEmSize > 0d))
        {
            if (state != null)
            {
                Canvas.Restore(state);
            }
            return;
        }

        PointF origin = new PointF(ToPoints(glyphs.OriginX), ToPoints(glyphs.OriginY));
        if (font == null)
        {
            font = CreateFont(glyphs);
        }
        if (glyphs.Indices != null && glyphs.Indices != "" && font is PdfTrueTypeFont)
        {
            CompositeFont compositeFont = ((PdfTrueTypeFont)font).InternalFont as CompositeFont;
            if (compositeFont != null && compositeFont.lda() != null)
            {
                // The font receives the final text and the indices, and for text accepted at the
                // start it also receives the original string.
                compositeFont.lda().ᜁ(glyphs.UnicodeString, glyphs.Indices);
                if (isSpecialText)
                {
                    compositeFont.lda().ᜀ(glyphs.UnicodeString, originalText);
                }
            }
        }

        // The metrics are read with a fresh default format; the value returned by ᜄ is not used.
        PdfStringFormat metricsFormat = new PdfStringFormat();
        float height = font.Metrics.ᜀ(metricsFormat);
        float ascent = font.Metrics.ᜂ(metricsFormat);
        font.Metrics.ᜄ(metricsFormat);
        float descent = font.Metrics.ᜁ(metricsFormat);
        float fontSize = font.Size;

        // When not sideways, the origin is moved up from the baseline. Fonts whose ᜅ contains the
        // PdfNamedAction string subtract only the ascent; others subtract height plus descent, so
        // Y 100 with height 12 and descent 3 becomes 85.
        if (!glyphs.IsSideways)
        {
            if (font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", 14)) >= 0
                || font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", 14)) >= 0)
            {
                origin.Y = origin.Y - ascent;
            }
            else
            {
                origin.Y = origin.Y - height - descent;
            }
        }
        // An origin left at zero is shifted by the gap between size and ascent; with size 12 and
        // ascent 10, Y becomes -2.
        if (Math.Abs(origin.Y - 0f) < 0.0001f && fontSize > ascent)
        {
            origin.Y -= fontSize - ascent;
        }

        PdfGraphicsState skewState = null;
        // Italic simulation translates to the origin and skews by -10, so the origin is reset to
        // zero in the skewed space. It is skipped when ᜇ contains the PdfNamedAction string, and
        // skewState is restored after drawing.
        if ((glyphs.StyleSimulations == StyleSimulations.ItalicSimulation
                || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
            && !font.Metrics.ᜇ.Contains(PdfNamedAction.b("", 14)))
        {
            skewState = Canvas.Save();
            Canvas.TranslateTransform(origin.X, origin.Y);
            Canvas.SkewTransform(0f, -10f);
            origin = PointF.Empty;
        }
        // A further upward shift of one ninth of the size applies here, so an 18-point font moves
        // up by 2.
        if ((font.Metrics.myu == 1 && font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", 14)) >= 0)
            || font.Metrics.ᜅ.IndexOf(PdfNamedAction.b("", 14)) >= 0)
        {
            origin.Y = origin.Y - fontSize / 9f;
        }

        PdfBrush brush = CreateBrush(glyphs.Fill);
        PdfPen pen = null;
        bool boldPen = false;
        bool invisible = false;
        // When Fill is null, a GlyphsFill child supplies the brush; a child of any other brush
        // type keeps the brush returned by CreateBrush(null).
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
                brush = CreateRadialGradientBrush(glyphs.GlyphsFill.Item as RadialGradientBrush);
            }
        }
        // Bold simulation strokes outlines with a 0.3-wide pen built from the fill brush, under
        // the same ᜇ exclusion as italic.
        if ((glyphs.StyleSimulations == StyleSimulations.BoldSimulation
                || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
            && !font.Metrics.ᜇ.Contains(PdfNamedAction.b("", 14)))
        {
            boldPen = true;
            pen = new PdfPen(brush);
            pen.Width = 0.3f;
        }
        // A solid brush with alpha 128 sets transparency to about 0.502. Alpha 0, or opacity below
        // 0.001, sets transparency to 0 instead, but the text is still drawn.
        if (brush is PdfSolidBrush)
        {
            PdfRGBColor color = (brush as PdfSolidBrush).Color;
            byte alpha = color.A;
            if (alpha == 0)
            {
                invisible = true;
            }
            if (alpha > 0 && alpha < 255)
            {
                Canvas.SetTransparency(alpha / 255f);
            }
        }
        if (glyphs.Opacity < 0.001)
        {
            invisible = true;
        }
        if (invisible)
        {
            Canvas.SetTransparency(0f);
        }

        PdfStringFormat format = new PdfStringFormat();
        // Trailing spaces are included in measured widths so that per-character advances and line
        // widths count them.
        format.MeasureTrailingSpaces = true;
        // The per-character path runs only when Indices contains the first PdfNamedAction string
        // and none of the others tested.
        if (glyphs.Indices != null
            && glyphs.Indices.Contains(PdfNamedAction.b("", 14))
            && !glyphs.Indices.Contains(PdfNamedAction.b("", 14))
            && !glyphs.Indices.Contains(PdfNamedAction.b("", 14))
            && !glyphs.Indices.Contains(PdfNamedAction.b("", 14))
            && !glyphs.Indices.Contains(PdfNamedAction.b("", 14))
            && !glyphs.Indices.Contains(PdfNamedAction.b("", 14)))
        {
            PdfTextWidget widget = new PdfTextWidget();
            // For the matching BidiLevel the index entries are reversed, so each character is
            // paired with the opposite entry before drawing leftwards.
            if (glyphs.BidiLevel == PdfNamedAction.b("", 14))
            {
                StringBuilder builder = new StringBuilder();
                string[] parts = glyphs.Indices.Split(';');
                Array.Reverse(parts);
                glyphs.Indices = builder.Append(string.Join(";", parts)).ToString();
            }
            if (glyphs.UnicodeString.Length > 0)
            {
                char[] chars = glyphs.UnicodeString.ToCharArray();
                string[] advances = glyphs.Indices.Split(';');
                PointF position = origin;
                for (int index = 0; index < chars.Length; index++)
                {
                    widget.Text = chars[index].ToString();
                    widget.Font = font;
                    widget.Brush = brush;
                    if (boldPen)
                    {
                        widget.Pen = pen;
                    }
                    widget.StringFormat = format;
                    // The font's own width is the default advance. An entry containing the marker
                    // string overrides it with its second comma field, read in hundredths of the
                    // em size: 50 at em size 20 gives 10 before ToPoints.
                    float advance = font.GetCharWidth(glyphs.UnicodeString[index], format);
                    if (index < advances.Length && advances[index].Length > 0
                        && advances[index].Contains(PdfNamedAction.b("", 14)))
                    {
                        float width = 0f;
                        if (float.TryParse(advances[index].Split(',')[1], out width))
                        {
                            width = (float)(width * glyphs.FontRenderingEmSize / 100d);
                            width = ToPoints(width);
                            advance = width;
                        }
                    }
                    // Right-to-left steps back before drawing so each character ends where the
                    // previous one began; left-to-right draws first and then advances.
                    if (glyphs.BidiLevel == PdfNamedAction.b("", 14))
                    {
                        position.X -= advance;
                        widget.Draw(Page, position);
                    }
                    else
                    {
                        widget.Draw(Page, position);
                        position.X += advance;
                    }
                }
                // This path returns early, so it restores the skew state and then the outer state
                // itself.
                if (skewState != null)
                {
                    Canvas.Restore(skewState);
                    skewState = null;
                }
                if (state != null)
                {
                    Canvas.Restore(state);
                }
                return;
            }
        }

        if (glyphs.IsSideways)
        {
            // Sideways text is drawn in a frame rotated by -90, where the point (x, y) maps to
            // (-y, x). Each character is centred on that line by half its laid-out width, and
            // origin.X then moves by the character's height in points.
            Canvas.RotateTransform(-90f);
            foreach (char character in glyphs.UnicodeString.ToCharArray())
            {
                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringLayoutResult layout = layouter.Layout(character.ToString(), font, format, default(SizeF));
                PointF charPosition = origin;
                charPosition.X = -origin.Y - layout.ActualSize.Width / 2f;
                charPosition.Y = origin.X;
                if (boldPen)
                {
                    Canvas.DrawString(character.ToString(), font, pen, brush, charPosition, format);
                }
                else
                {
                    Canvas.DrawString(character.ToString(), font, brush, charPosition, format);
                }
                origin.X = origin.X + ToPoints(layout.ActualSize.Height);
            }
            // Rotating back by 90 returns the transform to its state before the sideways loop.
            Canvas.RotateTransform(90f);
        }
        else
        {
            if (glyphs.BidiLevel == PdfNamedAction.b("", 14))
            {
                // For the matching BidiLevel the origin moves left by the line width plus the
                // first-line indent. The characters are then reversed so that drawing left to
                // right shows them in right-to-left order.
                SizeF size = new SizeF(origin.X, origin.Y);
                float lineWidth = font.GetLineWidth(glyphs.UnicodeString, format) + ComputeFirstLineIndent(format, size, true);
                origin.X = origin.X - lineWidth;
                char[] reversed = glyphs.UnicodeString.ToCharArray();
                Array.Reverse(reversed);
                StringBuilder builder = new StringBuilder();
                glyphs.UnicodeString = builder.Append(reversed).ToString();
            }
            if (boldPen)
            {
                Canvas.DrawString(glyphs.UnicodeString, font, pen, brush, origin, format);
            }
            else
            {
                Canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
            }
        }

        // The skew save is restored before the outer one. Gradient brushes are disposed after
        // drawing, while solid brushes are not.
        if (skewState != null)
        {
            Canvas.Restore(skewState);
            skewState = null;
        }
        if (brush is PdfGradientBrush)
        {
            (brush as PdfGradientBrush).Dispose();
        }
        if (state != null)
        {
            Canvas.Restore(state);
        }
    }
}
