internal partial class PathDataParser : System.IDisposable
{
    /// <summary>
    /// Draws one XPS Glyphs element on the canvas. It saves graphics state and applies transforms
    /// and the clip, and may rebuild UnicodeString from the glyph indices through the font's
    /// CompositeFontConverter. It then places the baseline from font metrics, picks a brush and any
    /// bold or italic simulation, and draws glyph by glyph, sideways, reversed or as one string
    /// before restoring state. It changes glyphs.UnicodeString and glyphs.Indices in place.
    /// </summary>
    public void DrawGlyphs(LanvoDex.Exporting.XPS.Schema.Glyphs glyphs)
    {
        // Key passed to every PdfNamedAction.b call below; their results are compared against the
        // indices, text, font names and bidi level.
        int stringKey = 16;

        // Each later Save reassigns outerState, so every exit path restores the state saved last.
        LanvoDex.Graphics.PdfGraphicsState outerState = canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            outerState = canvas.Save();
            SetRenderTransform(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            outerState = canvas.Save();
            SetRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        if (glyphs.Clip != null)
        {
            // The clip path is set after the transforms, so it is interpreted in the transformed
            // space.
            LanvoDex.Graphics.PdfPath clipPath = ParsePath(glyphs.Clip);
            canvas.SetClip(clipPath);
        }

        string originalText = string.Empty;
        // Decided from the text before the prefix strip and remapping below; originalText keeps
        // that untouched text for the abgi call further down.
        bool needsMapping = glyphs.UnicodeString != null
            && PdfString.__ne7f6c011776e8db7cd330b54(glyphs.UnicodeString);
        if (needsMapping)
        {
            originalText = glyphs.UnicodeString;
        }
        // When the first two characters equal the string from b, they are dropped, so a
        // five-character text keeps its last three.
        if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2
            && glyphs.UnicodeString.Substring(0, 2).Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }

        LanvoDex.Graphics.PdfFontBase font = null;
        if (!string.IsNullOrEmpty(glyphs.Indices))
        {
            // The font is created early only when Indices is present, because the remapping below
            // needs its converter.
            font = CreateFont(glyphs);
            if (font is LanvoDex.Graphics.PdfTrueTypeFont
                && ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont is CompositeFontConverter)
            {
                CompositeFontConverter converter = ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont as CompositeFontConverter;
                string mapped = string.Empty;
                // Entries follow the XPS Indices syntax, split by ';': an optional
                // "(chars:glyphs)" cluster, a glyph index, then comma-separated advance and
                // offsets.
                string[] indexEntries = glyphs.Indices.Split(';');
                int charCode = 0;

                if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length > 0)
                {
                    int entryIndex = 0;
                    int glyphPos = 0;
                    int[] glyphIds = ParseIndexList(glyphs.Indices);
                    int textPos = 0;
                    // Walks the text and the glyph list together. Once entries or parsed ids run
                    // out, remaining text characters are copied unchanged.
                    while (textPos < glyphs.UnicodeString.Length)
                    {
                        if (entryIndex >= indexEntries.Length || glyphPos >= glyphIds.Length)
                        {
                            mapped += glyphs.UnicodeString[textPos++];
                            continue;
                        }

                        int charCount = 1;
                        int glyphCount = 1;
                        string entry = indexEntries[entryIndex];
                        string glyphPart = entry.Split(new char[] { ',' })[0];
                        // An empty entry or empty glyph part copies one character and moves both
                        // cursors one step.
                        if (entry.Length == 0 || glyphPart.Length == 0)
                        {
                            mapped += glyphs.UnicodeString[textPos++];
                            glyphPos++;
                            entryIndex++;
                            continue;
                        }

                        int open = glyphPart.IndexOf('(');
                        int close = glyphPart.IndexOf(')');
                        // Cluster counts default to 1:1. A failed int.TryParse leaves 0, so a
                        // charCount of 0 does not advance textPos, while entryIndex still moves
                        // on.
                        if (open >= 0 && close > open)
                        {
                            string cluster = glyphPart.Substring(open + 1, close - 1);
                            string[] counts = cluster.Split(':');
                            int.TryParse(counts[0], out charCount);
                            if (counts.Length == 2)
                            {
                                int.TryParse(counts[1], out glyphCount);
                            }
                        }

                        // Each glyph in the cluster is mapped to a char code by abgv. A result of
                        // 32 keeps the source character at that position instead.
                        for (int k = textPos; k < textPos + glyphCount; k++)
                        {
                            charCode = converter.stw().abgv(glyphIds[glyphPos++]);
                            if (charCode == 32)
                            {
                                mapped += glyphs.UnicodeString[k];
                            }
                            else
                            {
                                mapped += (char)charCode;
                            }
                        }
                        // For a "(2:1)" cluster, two text characters are consumed and one mapped
                        // character is emitted.
                        textPos += charCount;
                        entryIndex += glyphCount;
                    }
                }
                else
                {
                    // Without text, every entry's leading glyph id is mapped; a failed parse uses
                    // glyph 0.
                    foreach (string entry in indexEntries)
                    {
                        int glyphId = 0;
                        int.TryParse(entry.Split(',')[0], out glyphId);
                        charCode = converter.stw().abgv(glyphId);
                        // A code of 32 may register the glyph in one pair of dictionaries, chosen
                        // by converter.sty().aezy, and then the glyph id itself becomes the char
                        // code.
                        if (charCode == 32)
                        {
                            if (converter.sty().aezy)
                            {
                                if (!converter.stw().abgp().ContainsKey(glyphId))
                                {
                                    GlyphEntry glyphEntry = default(GlyphEntry);
                                    glyphEntry.afgx = glyphId;
                                    glyphEntry.afgz = glyphId;
                                    // afgy gets abgt(glyphId) only when the id is below abhc();
                                    // otherwise it is 0.
                                    glyphEntry.afgy = glyphId < converter.stw().abhc() ? converter.stw().abgt(glyphId) : 0;
                                    converter.stw().abgn().Add(glyphId, glyphEntry);
                                    converter.stw().abgp().Add(glyphId, glyphEntry);
                                    charCode = glyphId;
                                }
                            }
                            else if (!converter.stw().abgq().ContainsKey(glyphId))
                            {
                                GlyphEntry glyphEntry = default(GlyphEntry);
                                glyphEntry.afgx = glyphId;
                                glyphEntry.afgz = glyphId;
                                glyphEntry.afgy = glyphId < converter.stw().abhc() ? converter.stw().abgt(glyphId) : 0;
                                converter.stw().abgo().Add(glyphId, glyphEntry);
                                converter.stw().abgq().Add(glyphId, glyphEntry);
                                charCode = glyphId;
                            }
                        }
                        mapped += (char)charCode;
                    }
                }
                // The remapped text replaces UnicodeString, and all drawing below uses it.
                glyphs.UnicodeString = mapped;
            }
        }

        // Nothing is drawn when there is no text or the em size is not positive; NaN also fails
        // the > 0 test. The saved state is still restored.
        if (glyphs.UnicodeString == null || !(glyphs.FontRenderingEmSize > 0d))
        {
            if (outerState != null)
            {
                canvas.Restore(outerState);
            }
            return;
        }

        // The origin is converted from DIP units with DipToPoints.
        System.Drawing.PointF origin = new System.Drawing.PointF(DipToPoints(glyphs.OriginX), DipToPoints(glyphs.OriginY));
        if (font == null)
        {
            // This branch is reached when Indices was empty, so no font was created above.
            font = CreateFont(glyphs);
        }

        if (glyphs.Indices != null && glyphs.Indices != ""
            && font is LanvoDex.Graphics.PdfTrueTypeFont
            && ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont is CompositeFontConverter)
        {
            CompositeFontConverter fontConverter = ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont as CompositeFontConverter;
            if (fontConverter.stw() != null)
            {
                // abgu receives the final text together with Indices; abgi also gets the
                // pre-mapping text when needsMapping was set.
                fontConverter.stw().abgu(glyphs.UnicodeString, glyphs.Indices);
                if (needsMapping)
                {
                    fontConverter.stw().abgi(glyphs.UnicodeString, originalText);
                }
            }
        }

        // The result of wxo is not used.
        LanvoDex.Graphics.PdfStringFormat metricsFormat = new LanvoDex.Graphics.PdfStringFormat();
        float ascent = font.Metrics.wxn(metricsFormat);
        float height = font.Metrics.wxq(metricsFormat);
        font.Metrics.wxo(metricsFormat);
        float descent = font.Metrics.wxp(metricsFormat);
        float fontSize = font.Size;

        // The baseline shift depends on the font: it moves up by height when wxc contains the b
        // string, otherwise by ascent plus descent, for example 100 - 8 - 2 = 90.
        if (!glyphs.IsSideways)
        {
            if (font.Metrics.wxc.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) >= 0
                || font.Metrics.wxc.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) >= 0)
            {
                origin.Y = origin.Y - height;
            }
            else
            {
                origin.Y = origin.Y - ascent - descent;
            }
        }
        // When the origin sits at zero and the size exceeds the line height, it moves up by the
        // difference: size 12 with height 10 gives -2.
        if (System.Math.Abs(origin.Y - 0f) < 0.0001f && fontSize > height)
        {
            origin.Y -= fontSize - height;
        }

        LanvoDex.Graphics.PdfGraphicsState skewState = null;
        // Italic simulation skews by -10 around the origin. The translation carries the origin, so
        // it is reset to empty, and skewState is restored after drawing.
        if (glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.ItalicSimulation
            || glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation)
        {
            if (!font.Metrics.wxe.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
            {
                skewState = canvas.Save();
                canvas.TranslateTransform(origin.X, origin.Y);
                canvas.SkewTransform(0f, -10f);
                origin = System.Drawing.PointF.Empty;
            }
        }

        if ((font.Metrics.wxb == 1 && font.Metrics.wxc.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) >= 0)
            || font.Metrics.wxc.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) >= 0)
        {
            // The shift is a ninth of the font size, so 18 moves the origin up by 2.
            origin.Y = origin.Y - fontSize / 9f;
        }

        // Fill is used first. GlyphsFill replaces it only when Fill is null and its item is a
        // solid, linear or radial brush.
        LanvoDex.Graphics.PdfBrush brush = CreateBrush(glyphs.Fill);
        LanvoDex.Graphics.PdfPen outlinePen = null;
        bool simulateBold = false;
        bool invisible = false;
        if (glyphs.Fill == null && glyphs.GlyphsFill != null)
        {
            if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.SolidColorBrush)
            {
                brush = new LanvoDex.Graphics.PdfSolidBrush((LanvoDex.Graphics.PdfRGBColor)ParseColor((glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.SolidColorBrush).Color));
            }
            else if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)
            {
                brush = CreateLinearGradientBrush(glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush);
            }
            else if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)
            {
                brush = ConvertRadialGradient(glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush);
            }
        }

        // Bold simulation strokes the outline with a 0.3-wide pen of the same brush, in addition
        // to the fill.
        if (glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldSimulation
            || glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation)
        {
            if (!font.Metrics.wxe.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
            {
                simulateBold = true;
                outlinePen = new LanvoDex.Graphics.PdfPen(brush);
                outlinePen.Width = 0.3f;
            }
        }

        // For solid brushes, alpha 0 marks the text invisible. A partial alpha sets transparency
        // alpha/255, so 128 gives about 0.502.
        if (brush is LanvoDex.Graphics.PdfSolidBrush)
        {
            LanvoDex.Graphics.PdfRGBColor color = (brush as LanvoDex.Graphics.PdfSolidBrush).Color;
            byte alpha = color.A;
            if (alpha == 0)
            {
                invisible = true;
            }
            if (alpha > 0 && alpha < 255)
            {
                canvas.SetTransparency(alpha / 255f);
            }
        }
        if (glyphs.Opacity < 0.001)
        {
            invisible = true;
        }
        // Invisible text is still drawn, but with transparency 0 rather than skipped.
        if (invisible)
        {
            canvas.SetTransparency(0f);
        }

        LanvoDex.Graphics.PdfStringFormat format = new LanvoDex.Graphics.PdfStringFormat();
        // Trailing spaces count in widths measured with this format.
        format.MeasureTrailingSpaces = true;

        // Chooses per-character drawing from which b strings the Indices contain and which they
        // lack.
        bool perGlyph = glyphs.Indices != null
            && glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        if (perGlyph)
        {
            LanvoDex.Graphics.PdfTextWidget widget = new LanvoDex.Graphics.PdfTextWidget();
            // When the bidi level matches, Indices entries are reversed so that advances line up
            // with the right-to-left walk below.
            if (glyphs.BidiLevel == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
            {
                System.Text.StringBuilder indicesBuilder = new System.Text.StringBuilder();
                string[] reversedEntries = glyphs.Indices.Split(';');
                System.Array.Reverse(reversedEntries);
                glyphs.Indices = indicesBuilder.Append(string.Join(";", reversedEntries)).ToString();
            }

            if (glyphs.UnicodeString.Length > 0)
            {
                char[] chars = glyphs.UnicodeString.ToCharArray();
                string[] advanceEntries = glyphs.Indices.Split(';');
                System.Drawing.PointF position = origin;
                // Draws each character separately. The advance defaults to the font's char width
                // and is replaced by the entry's second comma field when the entry contains the b
                // string.
                for (int index = 0; index < chars.Length; index++)
                {
                    widget.Text = chars[index].ToString();
                    widget.Font = font;
                    widget.Brush = brush;
                    if (simulateBold)
                    {
                        widget.Pen = outlinePen;
                    }
                    widget.StringFormat = format;
                    float advance = font.GetCharWidth(glyphs.UnicodeString[index], format);

                    if (index < advanceEntries.Length && advanceEntries[index].Length > 0
                        && advanceEntries[index].Contains(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
                    {
                        float parsedAdvance = 0f;
                        if (float.TryParse(advanceEntries[index].Split(',')[1], out parsedAdvance))
                        {
                            // XPS advances are hundredths of the em size: 50 at em size 20 gives
                            // 10 DIPs, which are then converted to points.
                            parsedAdvance = (float)(parsedAdvance * glyphs.FontRenderingEmSize / 100d);
                            parsedAdvance = DipToPoints((double)parsedAdvance);
                            advance = parsedAdvance;
                        }
                    }

                    // Right-to-left steps left before drawing; left-to-right draws first, then
                    // steps right.
                    if (glyphs.BidiLevel == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
                    {
                        position.X -= advance;
                        widget.Draw(page, position);
                    }
                    else
                    {
                        widget.Draw(page, position);
                        position.X += advance;
                    }
                }

                // This early return unwinds the skew state before the outer state, which is the
                // reverse order of saving.
                if (skewState != null)
                {
                    canvas.Restore(skewState);
                    skewState = null;
                }
                if (outerState != null)
                {
                    canvas.Restore(outerState);
                }
                return;
            }
        }

        if (glyphs.IsSideways)
        {
            // Sideways text is drawn in a frame rotated by -90 and rotated back by 90 afterwards.
            canvas.RotateTransform(-90f);
            char[] sidewaysChars = glyphs.UnicodeString.ToCharArray();
            for (int index = 0; index < sidewaysChars.Length; index++)
            {
                char current = sidewaysChars[index];
                LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                LanvoDex.Graphics.PdfStringLayoutResult layout = layouter.Layout(current.ToString(), font, format, default(System.Drawing.SizeF));
                System.Drawing.PointF charPosition = origin;
                // In the rotated frame the axes swap: x becomes -origin.Y minus half the character
                // width, and y becomes origin.X.
                charPosition.X = -origin.Y - layout.ActualSize.Width / 2f;
                charPosition.Y = origin.X;
                if (simulateBold)
                {
                    canvas.DrawString(current.ToString(), font, outlinePen, brush, charPosition, format);
                }
                else
                {
                    canvas.DrawString(current.ToString(), font, brush, charPosition, format);
                }
                // Each character advances the origin by its laid-out height, passed through
                // DipToPoints.
                origin.X = origin.X + DipToPoints((double)layout.ActualSize.Height);
            }
            canvas.RotateTransform(90f);
        }
        else if (glyphs.BidiLevel == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            System.Drawing.SizeF indentSize = new System.Drawing.SizeF(origin.X, origin.Y);
            // The line width plus the indent from ComputeLineIndent moves the origin left, so the
            // reversed string ends at the original origin.
            float lineWidth = font.GetLineWidth(glyphs.UnicodeString, format) + ComputeLineIndent(format, indentSize, true);
            origin.X = origin.X - lineWidth;
            // The text is reversed by UTF-16 unit and drawn as a single string.
            char[] reversed = glyphs.UnicodeString.ToCharArray();
            System.Array.Reverse(reversed);
            System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
            glyphs.UnicodeString = textBuilder.Append(reversed).ToString();
            if (simulateBold)
            {
                canvas.DrawString(glyphs.UnicodeString, font, outlinePen, brush, origin, format);
            }
            else
            {
                canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
            }
        }
        else
        {
            // Plain left-to-right text is drawn in one call, stroked as well when bold is
            // simulated.
            if (simulateBold)
            {
                canvas.DrawString(glyphs.UnicodeString, font, outlinePen, brush, origin, format);
            }
            else
            {
                canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
            }
        }

        // The skew state is restored before the outer state, then any gradient brush created for
        // this element is disposed.
        if (skewState != null)
        {
            canvas.Restore(skewState);
            skewState = null;
        }
        if (brush is LanvoDex.Graphics.PdfGradientBrush)
        {
            (brush as LanvoDex.Graphics.PdfGradientBrush).Dispose();
        }
        if (outerState != null)
        {
            canvas.Restore(outerState);
        }
    }
}
