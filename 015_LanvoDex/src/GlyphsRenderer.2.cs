/*
 * Converts one XPS Glyphs element into text drawn on the PDF canvas. It first saves canvas state
 * and applies the element's transforms and clip. When the font exposes a FontGlyphSource, it
 * rebuilds UnicodeString from the glyph Indices. It then moves the origin from the baseline using
 * font metrics and picks the brush, plus a pen for simulated bold. Drawing goes one of four ways:
 * per character with explicit advances, rotated for sideways text, reversed for a matching
 * BidiLevel, or as one string. The canvas state is restored on both exit paths, and the method
 * rewrites glyphs.UnicodeString and possibly glyphs.Indices.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// @brief Converts <c>Schema.Glyphs</c> to <c>PdfGraphics</c>.
    /// </summary>
    /// <param name="glyphs">An instance of the <c>Schema.Glyphs</c>.</param>
    public void RenderGlyphs(Glyphs glyphs)
    {
        // stringKey stays 0 and is passed with an empty string to every PdfNamedAction.b call
        // below, so every such test compares against whatever that call returns for these
        // arguments.
        int stringKey = 0;
        // a holds the most recently saved state; each later Save replaces it, and the final
        // Restore uses whichever save was taken last.
        PdfGraphicsState a = canvas.Save();

        // Saving before applying the transform lets the closing Restore undo it after the text is
        // drawn.
        if (glyphs.RenderTransform != null)
        {
            a = canvas.Save();
            wng(glyphs.RenderTransform);
        }

        if (glyphs.GlyphsRenderTransform != null)
        {
            a = canvas.Save();
            wng(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }

        // The clip is set after both transforms, so its geometry is interpreted in the transformed
        // coordinate space.
        if (glyphs.Clip != null)
        {
            PdfPath clipPath = BuildPath(glyphs.Clip);
            canvas.SetClip(clipPath);
        }

        // The Length >= 2 test keeps Substring(0, 2) from throwing on one-character strings; a
        // matching two-character prefix is dropped before any mapping.
        if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2
            && glyphs.UnicodeString.Substring(0, 2).Equals(PdfNamedAction.b("", stringKey)))
        {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }

        PdfFontBase font = null;
        // Text is rebuilt from glyphs only when Indices is present and the font is a
        // PdfTrueTypeFont backed by a FontGlyphSource; the font created here is reused below
        // instead of being created again.
        if (!string.IsNullOrEmpty(glyphs.Indices))
        {
            font = this.CreateFont(glyphs);
            if (font is PdfTrueTypeFont && (font as PdfTrueTypeFont).InternalFont is FontGlyphSource)
            {
                FontGlyphSource glyphSource = (font as PdfTrueTypeFont).InternalFont as FontGlyphSource;
                string text = string.Empty;
                // Indices holds one ';'-separated entry per glyph, and only the part before the
                // first comma of an entry is read here.
                string[] singleIndices = glyphs.Indices.Split(';');
                int glyph = 0;

                if (!string.IsNullOrEmpty(glyphs.UnicodeString))
                {
                    int indexPos = 0;
                    int glyphPos = 0;
                    // glyphCounts is indexed by glyphPos and each value is passed to ypz, while
                    // singleIndices is indexed separately by indexPos.
                    int[] glyphCounts = ParseSegmentCounts(glyphs.Indices);
                    int charPos = 0;

                    while (charPos < glyphs.UnicodeString.Length)
                    {
                        // Once either array runs out, the remaining characters are copied
                        // unchanged, so no source character is lost.
                        if (indexPos >= singleIndices.Length || glyphPos >= glyphCounts.Length)
                        {
                            text += glyphs.UnicodeString[charPos++];
                            continue;
                        }

                        int charCount = 1;
                        int glyphCount = 1;
                        string entry = singleIndices[indexPos];
                        string cluster = entry.Split(',')[0];

                        // An empty entry or empty cluster consumes exactly one character, one
                        // count and one entry, and copies the character as is.
                        if (entry.Length == 0 || cluster.Length == 0)
                        {
                            text += glyphs.UnicodeString[charPos++];
                            glyphPos++;
                            indexPos++;
                            continue;
                        }

                        // A parenthesised cluster sets charCount and glyphCount, which otherwise
                        // stay at 1. For example, cluster "(2:1)5" gives open 0 and close 4,
                        // Substring(1, 3) yields "2:1", so charCount is 2 and glyphCount is 1.
                        int open = cluster.IndexOf('(');
                        int close = cluster.IndexOf(')');
                        if (open >= 0 && close > open)
                        {
                            string[] counts = cluster.Substring(open + 1, close - 1).Split(':');
                            int.TryParse(counts[0], out charCount);
                            if (counts.Length == 2)
                                int.TryParse(counts[1], out glyphCount);
                        }

                        // The loop runs glyphCount times and consumes one glyphCounts value per
                        // pass. A lookup result of 32 is replaced by the source character at k;
                        // any other result is appended as a char.
                        for (int k = charPos; k < charPos + glyphCount; k++)
                        {
                            glyph = glyphSource.rkj().ypz(glyphCounts[glyphPos++]);
                            if (glyph != 32)
                                text += (char)glyph;
                            else
                                text += glyphs.UnicodeString[k];
                        }

                        // With "(2:1)", two source characters are consumed while one glyph was
                        // emitted, and the entry index advances by the glyph count.
                        charPos += charCount;
                        indexPos += glyphCount;
                    }
                }
                else
                {
                    // Without a UnicodeString, each entry's leading number is the glyph index; an
                    // unparsable entry gives index 0.
                    foreach (string entry in singleIndices)
                    {
                        int glyphIndex = 0;
                        int.TryParse(entry.Split(',')[0], out glyphIndex);
                        glyph = glyphSource.rkj().ypz(glyphIndex);

                        // When the lookup yields 32, the glyph index is added to one pair of
                        // tables, chosen by rkl().abzj, unless it is already in that pair. The
                        // index itself then becomes the emitted character code.
                        if (glyph == 32)
                        {
                            if (!glyphSource.rkl().abzj)
                            {
                                if (!glyphSource.rkj().ypv().ContainsKey(glyphIndex))
                                {
                                    GlyphInfo glyphInfo = default(GlyphInfo);
                                    glyphInfo.acgi = glyphIndex;
                                    glyphInfo.acgk = glyphIndex;
                                    // acgj takes ypy(glyphIndex) only when the index is below
                                    // yqh(); otherwise it is 0.
                                    glyphInfo.acgj = glyphIndex < glyphSource.rkj().yqh() ? glyphSource.rkj().ypy(glyphIndex) : 0;
                                    glyphSource.rkj().ypt().Add(glyphIndex, glyphInfo);
                                    glyphSource.rkj().ypv().Add(glyphIndex, glyphInfo);
                                    glyph = glyphIndex;
                                }
                            }
                            else if (!glyphSource.rkj().ypu().ContainsKey(glyphIndex))
                            {
                                GlyphInfo glyphInfo = default(GlyphInfo);
                                glyphInfo.acgi = glyphIndex;
                                glyphInfo.acgk = glyphIndex;
                                glyphInfo.acgj = glyphIndex < glyphSource.rkj().yqh() ? glyphSource.rkj().ypy(glyphIndex) : 0;
                                glyphSource.rkj().yps().Add(glyphIndex, glyphInfo);
                                glyphSource.rkj().ypu().Add(glyphIndex, glyphInfo);
                                glyph = glyphIndex;
                            }
                        }

                        text += (char)glyph;
                    }
                }

                // The rebuilt string replaces UnicodeString, so every drawing path below uses it.
                glyphs.UnicodeString = text;
            }
        }

        // Nothing is drawn when the string is null or the em size is not positive, but the saved
        // state is still restored at the end.
        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0d)
        {
            PointF point = new PointF(this.ToPoints(glyphs.OriginX), this.ToPoints(glyphs.OriginY));

            if (font == null)
                font = this.CreateFont(glyphs);

            // The final string and the raw Indices are handed to ypn of the glyph source before
            // measuring.
            if (!string.IsNullOrEmpty(glyphs.Indices) && font is PdfTrueTypeFont)
            {
                FontGlyphSource fontSource = (font as PdfTrueTypeFont).InternalFont as FontGlyphSource;
                if (fontSource != null && fontSource.rkj() != null)
                    fontSource.rkj().ypn(glyphs.UnicodeString, glyphs.Indices);
            }

            var pdff = new PdfStringFormat();
            // The uyh result is discarded; only height, ascent, internal leading and size feed the
            // offsets below.
            float pdfFontHeight = font.Metrics.uyg(pdff);
            float pdfAscent = font.Metrics.uyj(pdff);
            font.Metrics.uyh(pdff);
            float pdfInternalLeading = font.Metrics.uyi(pdff);
            float pdfSize = font.Size;

            // Upright text is moved up from the baseline origin: by the ascent when uxv contains
            // the marker value, otherwise by the height plus internal leading. For example, Y 100
            // with height 12 and leading 2 becomes 86.
            if (!glyphs.IsSideways)
            {
                if (font.Metrics.uxv.IndexOf(PdfNamedAction.b("", stringKey)) < 0)
                    point.Y = point.Y - pdfFontHeight - pdfInternalLeading;
                else
                    point.Y = point.Y - pdfAscent;
            }

            // A Y of effectively zero is raised further by size minus ascent. For example, size 12
            // and ascent 10 give Y -2.
            if (Math.Abs(point.Y - 0f) < 0.0001f && pdfSize > pdfAscent)
                point.Y -= pdfSize - pdfAscent;

            // Simulated italic translates the canvas to the text origin and skews it there, so
            // point is reset to zero; its own saved state is restored after drawing.
            PdfGraphicsState italicState = null;
            if ((glyphs.StyleSimulations == StyleSimulations.ItalicSimulation
                || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !font.Metrics.uxx.Contains(PdfNamedAction.b("", stringKey)))
            {
                italicState = canvas.Save();
                canvas.TranslateTransform(point.X, point.Y);
                canvas.SkewTransform(0f, -10f);
                point = PointF.Empty;
            }

            // This raises the text by one ninth of the font size; size 18 moves it up 2.
            if ((font.Metrics.uxu == 1 && font.Metrics.uxv.IndexOf(PdfNamedAction.b("", stringKey)) >= 0)
                || font.Metrics.uxv.IndexOf(PdfNamedAction.b("", stringKey)) >= 0)
            {
                point.Y = point.Y - pdfSize / 9f;
            }

            // Fill takes precedence, and GlyphsFill is consulted only when Fill is null; a
            // GlyphsFill item of any other type leaves the CreateBrush result.
            PdfBrush brush = CreateBrush(glyphs.Fill);
            PdfPen pen = null;
            bool stroke = false;
            bool isTransparent = false;

            if (glyphs.Fill == null && glyphs.GlyphsFill != null)
            {
                if (glyphs.GlyphsFill.Item is SolidColorBrush)
                    brush = new PdfSolidBrush((PdfRGBColor)this.ParseColor((glyphs.GlyphsFill.Item as SolidColorBrush).Color));
                else if (glyphs.GlyphsFill.Item is LinearGradientBrush)
                    brush = this.CreateLinearGradient(glyphs.GlyphsFill.Item as LinearGradientBrush);
                else if (glyphs.GlyphsFill.Item is RadialGradientBrush)
                    brush = this.CreateRadialGradient(glyphs.GlyphsFill.Item as RadialGradientBrush);
            }

            // Simulated bold outlines the glyphs with a 0.3-wide pen built from the fill brush,
            // unless uxx contains the marker value.
            if ((glyphs.StyleSimulations == StyleSimulations.BoldSimulation
                || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !font.Metrics.uxx.Contains(PdfNamedAction.b("", stringKey)))
            {
                stroke = true;
                pen = new PdfPen(brush);
                pen.Width = 0.3f;
            }

            // A zero-alpha solid colour or an opacity below 0.001 sets full transparency; only the
            // final Restore reverts it.
            if (brush is PdfSolidBrush && (brush as PdfSolidBrush).Color.A == 0)
                isTransparent = true;

            if (glyphs.Opacity < 0.001)
                isTransparent = true;

            if (isTransparent)
                canvas.SetTransparency(0f);

            // With trailing spaces measured, widths of strings ending in spaces include those
            // spaces.
            PdfStringFormat fntstrF = new PdfStringFormat();
            fntstrF.MeasureTrailingSpaces = true;

            // When the Indices checks pass, characters are drawn one at a time so each can use its
            // own advance.
            if (glyphs.Indices != null
                && glyphs.Indices.Contains(PdfNamedAction.b("", stringKey))
                && !glyphs.Indices.Contains(PdfNamedAction.b("", stringKey))
                && !glyphs.Indices.Contains(PdfNamedAction.b("", stringKey))
                && !glyphs.Indices.Contains(PdfNamedAction.b("", stringKey))
                && !glyphs.Indices.Contains(PdfNamedAction.b("", stringKey))
                && !glyphs.Indices.Contains(PdfNamedAction.b("", stringKey)))
            {
                PdfTextWidget textWidget = new PdfTextWidget();

                // For the matching BidiLevel, entries are reversed so their order lines up with
                // the right-to-left drawing order.
                if (glyphs.BidiLevel == PdfNamedAction.b("", stringKey))
                {
                    StringBuilder reversedIndices = new StringBuilder();
                    string[] indexParts = glyphs.Indices.Split(';');
                    Array.Reverse(indexParts);
                    glyphs.Indices = reversedIndices.Append(string.Join(";", indexParts)).ToString();
                }

                if (glyphs.UnicodeString.Length > 0)
                {
                    char[] characters = glyphs.UnicodeString.ToCharArray();
                    string[] advances = glyphs.Indices.Split(';');
                    PointF position = point;

                    for (int charIndex = 0; charIndex < characters.Length; charIndex++)
                    {
                        textWidget.Text = characters[charIndex].ToString();
                        textWidget.Font = font;
                        textWidget.Brush = brush;
                        if (stroke)
                            textWidget.Pen = pen;
                        textWidget.StringFormat = fntstrF;

                        // The font's character width is the default advance. It is overridden by
                        // the second comma field of the entry, read in hundredths of an em: for
                        // example, 50 at em size 20 gives 10, which ToPoints then converts.
                        float advance = font.GetCharWidth(glyphs.UnicodeString[charIndex], fntstrF);

                        if (charIndex < advances.Length && advances[charIndex].Length > 0
                            && advances[charIndex].Contains(PdfNamedAction.b("", stringKey)))
                        {
                            float parsedAdvance = 0f;
                            if (float.TryParse(advances[charIndex].Split(',')[1], out parsedAdvance))
                            {
                                parsedAdvance = (float)(parsedAdvance * glyphs.FontRenderingEmSize / 100d);
                                parsedAdvance = this.ToPoints((double)parsedAdvance);
                                advance = parsedAdvance;
                            }
                        }

                        // For the matching BidiLevel the position moves left before each draw, so
                        // text extends leftward from the origin; otherwise it is drawn first and
                        // then moved right.
                        if (glyphs.BidiLevel == PdfNamedAction.b("", stringKey))
                        {
                            position.X -= advance;
                            textWidget.Draw(page, position);
                        }
                        else
                        {
                            textWidget.Draw(page, position);
                            position.X += advance;
                        }
                    }

                    // This early return skips the method's closing code, so the italic and outer
                    // states are restored here.
                    if (italicState != null)
                    {
                        canvas.Restore(italicState);
                        italicState = null;
                    }

                    if (a != null)
                        canvas.Restore(a);
                    return;
                }
            }

            // Sideways text is drawn in a canvas rotated by -90. Each character is centred on the
            // negated Y by half its measured width, and X advances by its measured height
            // converted with ToPoints. Rotating by 90 afterwards undoes the turn.
            if (glyphs.IsSideways)
            {
                canvas.RotateTransform(-90f);

                foreach (char character in glyphs.UnicodeString.ToCharArray())
                {
                    PdfStringLayoutResult layoutResult = new PdfStringLayouter().Layout(character.ToString(), font, fntstrF, default(SizeF));
                    PointF charPoint = point;
                    charPoint.X = -point.Y - layoutResult.ActualSize.Width / 2f;
                    charPoint.Y = point.X;

                    if (stroke)
                        canvas.DrawString(character.ToString(), font, pen, brush, charPoint, fntstrF);
                    else
                        canvas.DrawString(character.ToString(), font, brush, charPoint, fntstrF);

                    point.X = point.X + this.ToPoints((double)layoutResult.ActualSize.Height);
                }

                canvas.RotateTransform(90f);
            }
            else if (glyphs.BidiLevel == PdfNamedAction.b("", stringKey))
            {
                SizeF layoutSize = new SizeF(point.X, point.Y);
                float lineWidth = font.GetLineWidth(glyphs.UnicodeString, fntstrF) + this.GetLineIndent(fntstrF, layoutSize, true);
                point.X = point.X - lineWidth;

                char[] reversed = glyphs.UnicodeString.ToCharArray();
                Array.Reverse(reversed);
                glyphs.UnicodeString = new StringBuilder().Append(reversed).ToString();

                if (stroke)
                    canvas.DrawString(glyphs.UnicodeString, font, pen, brush, point, fntstrF);
                else
                    canvas.DrawString(glyphs.UnicodeString, font, brush, point, fntstrF);
            }
            else
            {
                // Otherwise the string is drawn once at the computed point, stroked as well when
                // bold is simulated.
                if (stroke)
                    canvas.DrawString(glyphs.UnicodeString, font, pen, brush, point, fntstrF);
                else
                    canvas.DrawString(glyphs.UnicodeString, font, brush, point, fntstrF);
            }

            if (italicState != null)
            {
                canvas.Restore(italicState);
                italicState = null;
            }

            // Gradient brushes are disposed after drawing; solid brushes are not.
            if (brush is PdfGradientBrush)
                (brush as PdfGradientBrush).Dispose();
        }

        // This restores whichever state a last held, undoing the transforms, clip and transparency
        // for the non-early-return paths.
        if (a != null)
            canvas.Restore(a);
    }
}
