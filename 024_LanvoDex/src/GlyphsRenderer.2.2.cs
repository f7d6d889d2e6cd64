internal partial class GlyphsRenderer : System.IDisposable {
    /// <summary>
    /// Draws one Glyphs element onto the PDF canvas. It applies transforms and clip, may rebuild
    /// UnicodeString from Indices through a composite font, and moves the origin using font
    /// metrics. It then picks a fill brush and, for simulated bold, a thin pen. Text is drawn per
    /// character, rotated for sideways text, reversed for the matched BidiLevel, or as one string.
    /// glyphs.UnicodeString and possibly glyphs.Indices are overwritten, so callers see the
    /// rewritten values. Nothing is drawn unless UnicodeString is non-null and FontRenderingEmSize
    /// is positive.
    /// </summary>
    public void DrawGlyphs(LanvoDex.Exporting.XPS.Schema.Glyphs glyphs) {
        // The state held in this variable is restored at the end and before the per-character
        // early return, so transforms and the clip set below do not leak past this element.
        LanvoDex.Graphics.PdfGraphicsState state = canvas.Save();
        if (glyphs.RenderTransform != null) {
            state = canvas.Save();
            ApplyRenderTransform(glyphs.RenderTransform);
        }

        // The property-element transform is applied after RenderTransform, so the two matrices
        // compose rather than replace each other.
        if (glyphs.GlyphsRenderTransform != null) {
            state = canvas.Save();
            ApplyRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }

        // The clip is set after both transforms and before any drawing, so it limits everything
        // this element draws.
        if (glyphs.Clip != null) {
            LanvoDex.Graphics.PdfPath clipPath = ParsePath(glyphs.Clip);
            canvas.SetClip(clipPath);
        }

        // When the string starts with the two characters compared here, they are stripped before
        // any rebuilding, measuring or drawing.
        if (!string.IsNullOrEmpty(glyphs.UnicodeString)
            && glyphs.UnicodeString.Length >= 2
            && glyphs.UnicodeString.Substring(0, 2).Equals(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }

        LanvoDex.Graphics.PdfFontBase font = null;
        // Text is rebuilt only when Indices is present and the font is a PdfTrueTypeFont wrapping
        // a CompositeFont. The font fetched here is reused below, so GetFont is not called twice.
        if (!string.IsNullOrEmpty(glyphs.Indices)) {
            font = GetFont(glyphs);
            if (font is LanvoDex.Graphics.PdfTrueTypeFont
                && ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont is CompositeFont) {
                CompositeFont compositeFont = ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont as CompositeFont;
                string text = string.Empty;
                // Indices is a semicolon-separated list; the part of each entry before the first
                // comma is the cluster or glyph field.
                string[] indexEntries = glyphs.Indices.Split(';');
                if (!string.IsNullOrEmpty(glyphs.UnicodeString)) {
                    // Three cursors advance independently: entryIndex over the Indices entries,
                    // valueIndex over the values from ParseGroupValues, and unitIndex over UTF-16
                    // code units of UnicodeString.
                    int entryIndex = 0;
                    int valueIndex = 0;
                    int[] glyphValues = ParseGroupValues(glyphs.Indices);
                    int unitIndex = 0;
                    while (unitIndex < glyphs.UnicodeString.Length) {
                        // Once entries or glyph values run out, the remaining code units are
                        // copied unchanged.
                        if (entryIndex >= indexEntries.Length || valueIndex >= glyphValues.Length) {
                            text += glyphs.UnicodeString[unitIndex++];
                            continue;
                        }

                        int codeUnitCount = 1;
                        int glyphCount = 1;
                        string entry = indexEntries[entryIndex];
                        string cluster = entry.Split(',')[0];
                        // An empty entry or cluster field is treated as one code unit to one
                        // glyph: the character is copied and all three cursors step by one.
                        if (entry.Length == 0 || cluster.Length == 0) {
                            text += glyphs.UnicodeString[unitIndex++];
                            valueIndex++;
                            entryIndex++;
                            continue;
                        }

                        // A cluster "(a:b)" maps a code units to b glyphs, e.g. "(2:1)" gives
                        // codeUnitCount 2 and glyphCount 1. A failed TryParse yields 0, and the
                        // clamps below raise it to 1, so every pass advances and the loop ends.
                        int open = cluster.IndexOf('(');
                        int close = cluster.IndexOf(')');
                        if (open >= 0 && close > open) {
                            string[] counts = cluster.Substring(open + 1, close - open - 1).Split(':');
                            int.TryParse(counts[0], out codeUnitCount);
                            if (counts.Length == 2) {
                                int.TryParse(counts[1], out glyphCount);
                            }
                        }

                        if (codeUnitCount < 1) {
                            codeUnitCount = 1;
                        }

                        if (glyphCount < 1) {
                            glyphCount = 1;
                        }

                        // Each glyph value of the cluster is mapped through the composite font. A
                        // result other than 32 is appended as a character, while 32 falls back to
                        // the original code unit at that position if it exists. For example,
                        // "(1:2)" at unitIndex 5 consumes two values and moves unitIndex to 6.
                        for (int position = unitIndex; position < unitIndex + glyphCount && valueIndex < glyphValues.Length; position++) {
                            int glyphCode = compositeFont.rnw().yul(glyphValues[valueIndex++]);
                            if (glyphCode != 32) {
                                text += (char)glyphCode;
                            }
                            else if (position < glyphs.UnicodeString.Length) {
                                text += glyphs.UnicodeString[position];
                            }
                        }

                        unitIndex += codeUnitCount;
                        // The entry cursor moves by glyphCount while the string cursor moves by
                        // codeUnitCount.
                        entryIndex += glyphCount;
                    }
                }
                else {
                    // Without a UnicodeString, each entry's leading number is the glyph index; an
                    // unparsable entry gives index 0.
                    foreach (string entry in indexEntries) {
                        int glyphIndex = 0;
                        int.TryParse(entry.Split(',')[0], out glyphIndex);
                        int glyphCode = compositeFont.rnw().yul(glyphIndex);
                        // When the mapping gives 32, the glyph index is added to one of two pairs
                        // of dictionaries, chosen by rny().acbb, unless already present in the
                        // checked dictionary. The index itself is then used as the character code.
                        // If the index is already present, 32 is kept.
                        if (glyphCode == 32) {
                            if (!compositeFont.rny().acbb) {
                                if (!compositeFont.rnw().yuh().ContainsKey(glyphIndex)) {
                                    GlyphCacheEntry cacheEntry = default(GlyphCacheEntry);
                                    cacheEntry.acia = glyphIndex;
                                    cacheEntry.acic = glyphIndex;
                                    // acib is read from yuk only for indices below yut(); larger
                                    // indices store 0.
                                    cacheEntry.acib = glyphIndex < compositeFont.rnw().yut() ? compositeFont.rnw().yuk(glyphIndex) : 0;
                                    compositeFont.rnw().yuf().Add(glyphIndex, cacheEntry);
                                    compositeFont.rnw().yuh().Add(glyphIndex, cacheEntry);
                                    glyphCode = glyphIndex;
                                }
                            }
                            else if (!compositeFont.rnw().yug().ContainsKey(glyphIndex)) {
                                GlyphCacheEntry cacheEntry = default(GlyphCacheEntry);
                                cacheEntry.acia = glyphIndex;
                                cacheEntry.acic = glyphIndex;
                                cacheEntry.acib = glyphIndex < compositeFont.rnw().yut() ? compositeFont.rnw().yuk(glyphIndex) : 0;
                                compositeFont.rnw().yue().Add(glyphIndex, cacheEntry);
                                compositeFont.rnw().yug().Add(glyphIndex, cacheEntry);
                                glyphCode = glyphIndex;
                            }
                        }

                        text += (char)glyphCode;
                    }
                }

                // The rebuilt text replaces UnicodeString on the element, so it is what gets
                // measured and drawn below.
                glyphs.UnicodeString = text;
            }
        }

        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0d) {
            // OriginX and OriginY are converted from pixels to points before any metric
            // adjustment.
            System.Drawing.PointF origin = new System.Drawing.PointF(PixelsToPoints(glyphs.OriginX), PixelsToPoints(glyphs.OriginY));
            if (font == null) {
                font = GetFont(glyphs);
            }

            // The final string and Indices are handed to the composite font's ytz before measuring
            // and drawing.
            if (glyphs.Indices != null && glyphs.Indices != ""
                && font is LanvoDex.Graphics.PdfTrueTypeFont
                && ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont is CompositeFont) {
                CompositeFont usedFont = ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont as CompositeFont;
                if (usedFont != null && usedFont.rnw() != null) {
                    usedFont.rnw().ytz(glyphs.UnicodeString, glyphs.Indices);
                }
            }

            // The metrics are read with a default format; the vcv result is not used.
            LanvoDex.Graphics.PdfStringFormat metricsFormat = new LanvoDex.Graphics.PdfStringFormat();
            float top = font.Metrics.vcu(metricsFormat);
            float height = font.Metrics.vcx(metricsFormat);
            font.Metrics.vcv(metricsFormat);
            float bottom = font.Metrics.vcw(metricsFormat);
            float fontSize = font.Size;
            // Non-sideways text has its origin moved up, by top plus bottom, or by height when vcj
            // contains the compared string.
            if (!glyphs.IsSideways) {
                if (font.Metrics.vcj.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 12)) < 0) {
                    origin.Y = origin.Y - top - bottom;
                }
                else {
                    origin.Y = origin.Y - height;
                }
            }

            // If the adjusted Y is effectively 0 and the font size exceeds height, Y moves up by
            // the difference; size 12 and height 10 move Y from 0 to -2.
            if (System.Math.Abs(origin.Y - 0f) < 0.0001f && fontSize > height) {
                origin.Y -= fontSize - height;
            }

            LanvoDex.Graphics.PdfGraphicsState skewState = null;
            // Simulated italic translates to the origin, skews by -10 degrees and draws at (0,0).
            // The extra state is restored after drawing on both drawing paths. It is skipped when
            // vcl contains the compared string.
            if (glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.ItalicSimulation
                || glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation) {
                if (!font.Metrics.vcl.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
                    skewState = canvas.Save();
                    canvas.TranslateTransform(origin.X, origin.Y);
                    canvas.SkewTransform(0f, -10f);
                    origin = System.Drawing.PointF.Empty;
                }
            }

            // When vcj contains the compared string, the origin moves up by a ninth of the font
            // size, e.g. 1.5 points at size 13.5.
            if ((font.Metrics.vci == 1 && font.Metrics.vcj.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 12)) >= 0)
                || font.Metrics.vcj.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 12)) >= 0) {
                origin.Y = origin.Y - fontSize / 9f;
            }

            LanvoDex.Graphics.PdfBrush brush = GetBrush(glyphs.Fill);
            LanvoDex.Graphics.PdfPen pen = null;
            bool useStroke = false;
            bool transparent = false;
            // GlyphsFill is used only when Fill is absent; other brush item types keep the brush
            // returned by GetBrush.
            if (glyphs.Fill == null && glyphs.GlyphsFill != null) {
                if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.SolidColorBrush) {
                    brush = new LanvoDex.Graphics.PdfSolidBrush((LanvoDex.Graphics.PdfRGBColor)ParseColor((glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.SolidColorBrush).Color));
                }
                else if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush) {
                    brush = CreateLinearGradientBrush(glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush);
                }
                else if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush) {
                    brush = CreateRadialGradientBrush(glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush);
                }
            }

            // Simulated bold adds a 0.3-wide pen made from the fill brush, so glyphs are both
            // filled and outlined. It uses the same vcl check as italic.
            if (glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldSimulation
                || glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation) {
                if (!font.Metrics.vcl.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
                    useStroke = true;
                    pen = new LanvoDex.Graphics.PdfPen(brush);
                    pen.Width = 0.3f;
                }
            }

            // A solid colour with alpha 0 or an opacity below 0.001 sets canvas transparency to 0
            // before drawing.
            if (brush is LanvoDex.Graphics.PdfSolidBrush) {
                LanvoDex.Graphics.PdfRGBColor color = (brush as LanvoDex.Graphics.PdfSolidBrush).Color;
                if (color.A == 0) {
                    transparent = true;
                }
            }

            if (glyphs.Opacity < 0.001) {
                transparent = true;
            }

            if (transparent) {
                canvas.SetTransparency(0f);
            }

            LanvoDex.Graphics.PdfStringFormat format = new LanvoDex.Graphics.PdfStringFormat();
            // Trailing spaces count in every width measured with this format, including the
            // right-to-left offset.
            format.MeasureTrailingSpaces = true;
            if (glyphs.Indices != null
                && glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))
                && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))
                && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))
                && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))
                && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))
                && !glyphs.Indices.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
                // In this path each character is drawn by a PdfTextWidget at its own position, so
                // advance widths in Indices can replace the font's character widths.
                LanvoDex.Graphics.PdfTextWidget widget = new LanvoDex.Graphics.PdfTextWidget();
                // For the matched BidiLevel, the entries are reversed and written back to
                // glyphs.Indices before being paired with characters by position.
                if (glyphs.BidiLevel == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                    System.Text.StringBuilder reversed = new System.Text.StringBuilder();
                    string[] reversedEntries = glyphs.Indices.Split(';');
                    System.Array.Reverse(reversedEntries);
                    glyphs.Indices = reversed.Append(string.Join(";", reversedEntries)).ToString();
                }

                if (glyphs.UnicodeString.Length > 0) {
                    char[] chars = glyphs.UnicodeString.ToCharArray();
                    string[] entries = glyphs.Indices.Split(';');
                    System.Drawing.PointF position = origin;
                    for (int charIndex = 0; charIndex < chars.Length; charIndex++) {
                        widget.Text = chars[charIndex].ToString();
                        widget.Font = font;
                        widget.Brush = brush;
                        if (useStroke) {
                            widget.Pen = pen;
                        }

                        widget.StringFormat = format;
                        float advance = font.GetCharWidth(glyphs.UnicodeString[charIndex], format);
                        // An entry containing the compared string gives its advance in its second
                        // comma field, in hundredths of the em size. For example, 50 at em size 20
                        // gives 10 pixels, then converted to points. If parsing fails, the font's
                        // width stays.
                        if (charIndex < entries.Length
                            && entries[charIndex].Length > 0
                            && entries[charIndex].Contains(LanvoDex.Actions.PdfNamedAction.b("", 12))) {
                            float value = 0f;
                            if (float.TryParse(entries[charIndex].Split(',')[1], out value)) {
                                value = (float)(value * glyphs.FontRenderingEmSize / 100d);
                                value = PixelsToPoints((double)value);
                                advance = value;
                            }
                        }

                        // Right-to-left steps left before drawing each character; left-to-right
                        // draws first, then steps right.
                        if (glyphs.BidiLevel == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                            position.X -= advance;
                            widget.Draw(page, position);
                        }
                        else {
                            widget.Draw(page, position);
                            position.X += advance;
                        }
                    }

                    // Both saved states are restored here, because the early return skips the
                    // common restores at the end.
                    if (skewState != null) {
                        canvas.Restore(skewState);
                        skewState = null;
                    }

                    if (state != null) {
                        canvas.Restore(state);
                    }

                    return;
                }
            }

            // Sideways text rotates -90 degrees and places each character at (-Y, X). Each
            // character is centred by half its laid-out width, and X advances by its layout height
            // converted with PixelsToPoints. The rotation is undone after the loop.
            if (glyphs.IsSideways) {
                canvas.RotateTransform(-90f);
                char[] chars = glyphs.UnicodeString.ToCharArray();
                for (int charIndex = 0; charIndex < chars.Length; charIndex++) {
                    char character = chars[charIndex];
                    LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                    LanvoDex.Graphics.PdfStringLayoutResult layout = layouter.Layout(character.ToString(), font, format, default(System.Drawing.SizeF));
                    System.Drawing.PointF position = origin;
                    float rotatedX = -origin.Y;
                    position.X = rotatedX - layout.ActualSize.Width / 2f;
                    position.Y = origin.X;
                    if (useStroke) {
                        canvas.DrawString(character.ToString(), font, pen, brush, position, format);
                    }
                    else {
                        canvas.DrawString(character.ToString(), font, brush, position, format);
                    }

                    origin.X = origin.X + PixelsToPoints((double)layout.ActualSize.Height);
                }

                canvas.RotateTransform(90f);
            }
            else if (glyphs.BidiLevel == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                System.Drawing.SizeF area = new System.Drawing.SizeF(origin.X, origin.Y);
                float width = font.GetLineWidth(glyphs.UnicodeString, format) + GetFirstLineIndent(format, area, true);
                origin.X = origin.X - width;
                char[] chars = glyphs.UnicodeString.ToCharArray();
                System.Array.Reverse(chars);
                System.Text.StringBuilder reversedText = new System.Text.StringBuilder();
                glyphs.UnicodeString = reversedText.Append(chars).ToString();
                if (useStroke) {
                    canvas.DrawString(glyphs.UnicodeString, font, pen, brush, origin, format);
                }
                else {
                    canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
                }
            }
            else if (useStroke) {
                canvas.DrawString(glyphs.UnicodeString, font, pen, brush, origin, format);
            }
            else {
                canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
            }

            // The skew state is restored before the outer state so the saves unwind in order.
            if (skewState != null) {
                canvas.Restore(skewState);
                skewState = null;
            }

            // Any gradient brush, whether from GetBrush or GlyphsFill, is disposed after drawing.
            if (brush != null && brush is LanvoDex.Graphics.PdfGradientBrush) {
                (brush as LanvoDex.Graphics.PdfGradientBrush).Dispose();
            }
        }

        // Restoring here undoes the transforms and clip for every non-early-return path, including
        // when nothing was drawn.
        if (state != null) {
            canvas.Restore(state);
        }
    }
}
