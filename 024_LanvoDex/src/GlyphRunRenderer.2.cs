internal partial class GlyphRunRenderer : System.IDisposable
{
    /// <summary>
    /// Draws one XPS Glyphs element onto the PDF canvas. It saves the graphics state and applies
    /// transforms and the clip. When the font is a CompositeFont it rebuilds the Unicode text from
    /// the glyph indices. It then shifts the origin using font metrics, picks the brush, pen and
    /// transparency, and draws the text per character, as one string or sideways before restoring
    /// the state. Both glyphs.UnicodeString and glyphs.Indices are overwritten in place, so callers
    /// see the rewritten values afterwards.
    /// </summary>
    public void RenderGlyphs(LanvoDex.Exporting.XPS.Schema.Glyphs glyphs)
    {
        // The variable keeps only the most recent saved state, because each Save below reassigns
        // it; the Restore calls at the end use whatever it holds then.
        LanvoDex.Graphics.PdfGraphicsState state = this.canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            state = this.canvas.Save();
            // RenderTransform is applied before GlyphsRenderTransform, so the second matrix is
            // composed on top of the first.
            SetRenderTransform(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            state = this.canvas.Save();
            SetRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        if (glyphs.Clip != null)
        {
            // The clip is parsed into a PdfPath and stays in effect on the canvas until a saved
            // state is restored.
            LanvoDex.Graphics.PdfPath clipPath = ParsePath(glyphs.Clip);
            this.canvas.SetClip(clipPath);
        }

        string originalText = string.Empty;
        // isComplexText is true only when UnicodeString is non-null and PdfString.mqp accepts it.
        // The untouched text is then kept in originalText for the pairing call further down,
        // before any rewriting below changes UnicodeString.
        bool isComplexText = glyphs.UnicodeString != null ? PdfString.mqp(glyphs.UnicodeString) : false;
        if (isComplexText)
        {
            originalText = glyphs.UnicodeString;
        }
        // A leading "//" is stripped, so "//abc" becomes "abc". This runs after originalText was
        // captured, so originalText keeps the prefix.
        if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2 && glyphs.UnicodeString.Substring(0, 2).Equals("//"))
        {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }

        LanvoDex.Graphics.PdfFontBase font = null;
        // The text rebuild runs only when Indices is non-empty; the font created here is reused
        // for drawing instead of being created again.
        if (!string.IsNullOrEmpty(glyphs.Indices))
        {
            font = this.CreateFont(glyphs);
            if (font is LanvoDex.Graphics.PdfTrueTypeFont && ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont is CompositeFont)
            {
                CompositeFont compositeFont = ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont as CompositeFont;
                string text = string.Empty;
                // Indices is a semicolon-separated list of entries; the part of an entry before
                // its first comma names the glyph or the cluster.
                string[] indexEntries = glyphs.Indices.Split(new char[] { ';' });
                int charCode = 0;
                if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length > 0)
                {
                    int entryIndex = 0;
                    int glyphPos = 0;
                    // Two cursors walk in step: entryIndex over the semicolon entries and glyphPos
                    // over the flat glyph id list from ParseIndexList, while charIndex walks the
                    // Unicode characters.
                    int[] glyphIndices = ParseIndexList(glyphs.Indices);
                    int charIndex = 0;
                    while (charIndex < glyphs.UnicodeString.Length)
                    {
                        // Once either the entries or the glyph ids run out, every remaining
                        // character is copied unchanged.
                        if (entryIndex >= indexEntries.Length || glyphPos >= glyphIndices.Length)
                        {
                            text += glyphs.UnicodeString[charIndex++];
                            continue;
                        }
                        int charCount = 1;
                        int glyphCount = 1;
                        string entry = indexEntries[entryIndex];
                        string cluster = entry.Split(new char[] { ',' })[0];
                        // An empty entry or an empty leading part copies one character and
                        // consumes one glyph id and one entry.
                        if (entry.Length == 0 || cluster.Length == 0)
                        {
                            text += glyphs.UnicodeString[charIndex++];
                            glyphPos++;
                            entryIndex++;
                            continue;
                        }
                        // A cluster written as "(chars:glyphs)" sets both counts. For example,
                        // "(2:1)" gives charCount 2 and glyphCount 1. Without parentheses, both
                        // counts stay 1, and a part that fails to parse leaves its count at 0.
                        int openParen = cluster.IndexOf('(');
                        int closeParen = cluster.IndexOf(')');
                        if (openParen >= 0 && closeParen > openParen)
                        {
                            string[] clusterParts = cluster.Substring(openParen + 1, closeParen - 1).Split(new char[] { ':' });
                            int.TryParse(clusterParts[0], out charCount);
                            if (clusterParts.Length == 2)
                            {
                                int.TryParse(clusterParts[1], out glyphCount);
                            }
                        }
                        // Each glyph of the cluster produces one output character from the
                        // position pos in the source text. When the code returned by abzu for that
                        // glyph is 32, or is 173 while the source character is '-', the source
                        // character is kept. Otherwise the code itself is cast to a char.
                        for (int pos = charIndex; pos < charIndex + glyphCount; pos++)
                        {
                            charCode = compositeFont.tnc().abzu(glyphIndices[glyphPos++]);
                            if (charCode == 32)
                            {
                                text += glyphs.UnicodeString[pos];
                            }
                            else if (charCode == 173 && glyphs.UnicodeString[pos] == '-')
                            {
                                text += glyphs.UnicodeString[pos];
                            }
                            else
                            {
                                text += (char)charCode;
                            }
                        }
                        // The character cursor moves by charCount and the entry cursor by
                        // glyphCount. For example, cluster "(2:1)" advances two characters and one
                        // entry.
                        charIndex += charCount;
                        entryIndex += glyphCount;
                    }
                }
                else
                {
                    // Without a UnicodeString, the text is built entirely from the glyph ids. The
                    // leading number of each entry is parsed, and an unparsable one becomes glyph
                    // id 0.
                    string[] entries = indexEntries;
                    for (int k = 0; k < entries.Length; k++)
                    {
                        int glyphId = 0;
                        int.TryParse(entries[k].Split(new char[] { ',' })[0], out glyphId);
                        charCode = compositeFont.tnc().abzu(glyphId);
                        // For code 32, the glyph id is registered in a pair of dictionaries chosen
                        // by the afsz flag: abzp and abzr when it is false, abzo and abzq when it
                        // is true. The ContainsKey checks keep Add from seeing a key twice. After
                        // registering, the glyph id itself becomes the character code.
                        if (charCode == 32)
                        {
                            if (!compositeFont.tne().afsz && !compositeFont.tnc().abzp().ContainsKey(glyphId) && !compositeFont.tnc().abzr().ContainsKey(glyphId))
                            {
                                GlyphEntry2 glyphEntry = default(GlyphEntry2);
                                glyphEntry.afzy = glyphId;
                                glyphEntry.agaa = glyphId;
                                // afzz comes from abzw only when the glyph id is below acad();
                                // otherwise it is 0.
                                glyphEntry.afzz = glyphId < compositeFont.tnc().acad() ? compositeFont.tnc().abzw(glyphId) : 0;
                                compositeFont.tnc().abzp().Add(glyphId, glyphEntry);
                                compositeFont.tnc().abzr().Add(glyphId, glyphEntry);
                                charCode = glyphId;
                            }
                            else if (compositeFont.tne().afsz && !compositeFont.tnc().abzp().ContainsKey(glyphId) && !compositeFont.tnc().abzq().ContainsKey(glyphId))
                            {
                                GlyphEntry2 glyphEntry = default(GlyphEntry2);
                                glyphEntry.afzy = glyphId;
                                glyphEntry.agaa = glyphId;
                                glyphEntry.afzz = glyphId < compositeFont.tnc().acad() ? compositeFont.tnc().abzw(glyphId) : 0;
                                compositeFont.tnc().abzo().Add(glyphId, glyphEntry);
                                compositeFont.tnc().abzq().Add(glyphId, glyphEntry);
                                charCode = glyphId;
                            }
                        }
                        text += (char)charCode;
                    }
                }
                // The rebuilt text replaces UnicodeString, and this text is what gets drawn below.
                glyphs.UnicodeString = text;
            }
        }

        // Nothing is drawn when the text is null or the em size is zero or negative; only the
        // saved state is restored.
        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0d)
        {
            System.Drawing.PointF origin = new System.Drawing.PointF(this.ToPoints(glyphs.OriginX), this.ToPoints(glyphs.OriginY));
            if (font == null)
            {
                // The font is created here only when the rebuild path above did not run because
                // Indices was empty.
                font = this.CreateFont(glyphs);
            }
            if (glyphs.Indices != null && glyphs.Indices != "" && font is LanvoDex.Graphics.PdfTrueTypeFont && ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont is CompositeFont)
            {
                CompositeFont registeredFont = ((LanvoDex.Graphics.PdfTrueTypeFont)font).InternalFont as CompositeFont;
                if (registeredFont != null && registeredFont.tnc() != null)
                {
                    // The final text and the Indices string are handed to the font's tnc object.
                    // For complex text, the original text is also paired with the rewritten text.
                    registeredFont.tnc().abzv(glyphs.UnicodeString, glyphs.Indices);
                    if (isComplexText)
                    {
                        registeredFont.tnc().abzj(glyphs.UnicodeString, originalText);
                    }
                }
            }

            // The metrics are read with a default format; the result of xqw is discarded.
            LanvoDex.Graphics.PdfStringFormat metricsFormat = new LanvoDex.Graphics.PdfStringFormat();
            float lineMetric = font.Metrics.xqv(metricsFormat);
            float baselineMetric = font.Metrics.xqy(metricsFormat);
            font.Metrics.xqw(metricsFormat);
            float gapMetric = font.Metrics.xqx(metricsFormat);
            float fontSize = font.Size;
            // For upright text, origin.Y moves up by baselineMetric or by lineMetric plus
            // gapMetric, depending on what xqk contains.
            if (!glyphs.IsSideways)
            {
                if (font.Metrics.xqk.IndexOf(" ") >= 0 || font.Metrics.xqk.IndexOf(" ") >= 0)
                {
                    origin.Y = origin.Y - baselineMetric;
                }
                else
                {
                    origin.Y = origin.Y - lineMetric - gapMetric;
                }
            }
            // An origin left at Y = 0 (within 0.0001) moves up further by the excess of the font
            // size over baselineMetric. For example, size 12 and baselineMetric 9 give an extra 3.
            if (System.Math.Abs(origin.Y - 0f) < 0.0001f && fontSize > baselineMetric)
            {
                origin.Y -= fontSize - baselineMetric;
            }

            LanvoDex.Graphics.PdfGraphicsState skewState = null;
            // Italic simulation translates the canvas to the origin and skews it, so drawing then
            // happens at (0,0). Its own saved state is restored right after drawing, before the
            // outer state.
            if ((glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.ItalicSimulation || glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation) && !font.Metrics.xqm.Contains(""))
            {
                skewState = this.canvas.Save();
                this.canvas.TranslateTransform(origin.X, origin.Y);
                this.canvas.SkewTransform(0f, -10f);
                origin = System.Drawing.PointF.Empty;
            }
            if ((font.Metrics.xqj == 1 && font.Metrics.xqk.IndexOf(" ") >= 0) || font.Metrics.xqk.IndexOf(" ") >= 0)
            {
                // The shift is one ninth of the font size, so an 18-point font moves up 2 points.
                origin.Y = origin.Y - fontSize / 9f;
            }

            // CreateFillBrush handles Fill. When Fill is absent and GlyphsFill holds a solid,
            // linear or radial brush, that brush replaces it; any other item type keeps the first
            // result.
            LanvoDex.Graphics.PdfBrush brush = CreateFillBrush(glyphs.Fill);
            LanvoDex.Graphics.PdfPen pen = null;
            bool useOutline = false;
            bool transparent = false;
            if (glyphs.Fill == null && glyphs.GlyphsFill != null)
            {
                if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.SolidColorBrush)
                {
                    brush = new LanvoDex.Graphics.PdfSolidBrush((LanvoDex.Graphics.PdfRGBColor)this.ParseColor((glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.SolidColorBrush).Color));
                }
                else if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)
                {
                    brush = this.CreateLinearBrush(glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush);
                }
                else if (glyphs.GlyphsFill.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)
                {
                    brush = this.CreateRadialBrush(glyphs.GlyphsFill.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush);
                }
            }
            // Bold simulation strokes the glyphs with a 0.3-wide pen built from the same brush, in
            // addition to filling them.
            if ((glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldSimulation || glyphs.StyleSimulations == LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation) && !font.Metrics.xqm.Contains(""))
            {
                useOutline = true;
                pen = new LanvoDex.Graphics.PdfPen(brush);
                pen.Width = 0.3f;
            }
            // A solid brush with alpha 0 marks the text transparent. A partial alpha sets canvas
            // transparency to alpha/255, so 128 gives about 0.502.
            if (brush is LanvoDex.Graphics.PdfSolidBrush)
            {
                LanvoDex.Graphics.PdfRGBColor color = (brush as LanvoDex.Graphics.PdfSolidBrush).Color;
                byte alpha = color.A;
                if (alpha == 0)
                {
                    transparent = true;
                }
                if (alpha > 0 && alpha < 255)
                {
                    this.canvas.SetTransparency(alpha / 255f);
                }
            }
            // An element opacity below 0.001 also forces transparency 0, whatever the brush alpha
            // was.
            if (glyphs.Opacity < 0.001)
            {
                transparent = true;
            }
            if (transparent)
            {
                this.canvas.SetTransparency(0f);
            }

            LanvoDex.Graphics.PdfStringFormat format = new LanvoDex.Graphics.PdfStringFormat();
            // Trailing spaces count toward measured widths, which matters for the right-to-left
            // width computation and for per-character advances.
            format.MeasureTrailingSpaces = true;
            if (glyphs.Indices != null && glyphs.Indices.Contains("(") && !glyphs.Indices.Contains("(") && !glyphs.Indices.Contains("(") && !glyphs.Indices.Contains("(") && !glyphs.Indices.Contains("(") && !glyphs.Indices.Contains("("))
            {
                // This path draws one character at a time, so the advance widths stored in Indices
                // can override the font's own widths.
                LanvoDex.Graphics.PdfTextWidget widget = new LanvoDex.Graphics.PdfTextWidget();
                if (glyphs.BidiLevel == "1")
                {
                    System.Text.StringBuilder reversed = new System.Text.StringBuilder();
                    string[] parts = glyphs.Indices.Split(new char[] { ';' });
                    System.Array.Reverse(parts);
                    // For BidiLevel "1" the entry order is reversed, for example "a;b;c" becomes
                    // "c;b;a", while the characters keep their order.
                    glyphs.Indices = reversed.Append(string.Join(";", parts)).ToString();
                }
                if (glyphs.UnicodeString.Length > 0)
                {
                    char[] chars = glyphs.UnicodeString.ToCharArray();
                    string[] advances = glyphs.Indices.Split(new char[] { ';' });
                    System.Drawing.PointF charOrigin = origin;
                    for (int i = 0; i < chars.Length; i++)
                    {
                        widget.Text = chars[i].ToString();
                        widget.Font = font;
                        widget.Brush = brush;
                        if (useOutline)
                        {
                            widget.Pen = pen;
                        }
                        widget.StringFormat = format;
                        // The font's width is the default advance. It is replaced by the second
                        // comma field of the matching entry, scaled by em size over 100 and then
                        // converted with ToPoints. For example, a field of 50 at em size 16 gives
                        // 8 before conversion.
                        float advance = font.GetCharWidth(glyphs.UnicodeString[i], format);
                        if (i < advances.Length && advances[i].Length > 0 && advances[i].Contains(","))
                        {
                            float advanceWidth = 0f;
                            if (float.TryParse(advances[i].Split(new char[] { ',' })[1], out advanceWidth))
                            {
                                advanceWidth = (float)(advanceWidth * glyphs.FontRenderingEmSize / 100d);
                                advanceWidth = this.ToPoints((double)advanceWidth);
                                advance = advanceWidth;
                            }
                        }
                        // Right-to-left text steps left before drawing each character, so each one
                        // ends where the previous one began; left-to-right text draws and then
                        // steps right.
                        if (glyphs.BidiLevel == "1")
                        {
                            charOrigin.X -= advance;
                            widget.Draw(this.page, charOrigin);
                        }
                        else
                        {
                            widget.Draw(this.page, charOrigin);
                            charOrigin.X += advance;
                        }
                    }
                    // This path returns early, so it restores the skew state and the outer state
                    // itself.
                    if (skewState != null)
                    {
                        this.canvas.Restore(skewState);
                        skewState = null;
                    }
                    if (state != null)
                    {
                        this.canvas.Restore(state);
                    }
                    return;
                }
            }

            if (!glyphs.IsSideways)
            {
                if (glyphs.BidiLevel == "1")
                {
                    // For right-to-left text, origin.X moves left by the string width plus the
                    // first-line indent, and the characters are reversed so the drawn string ends
                    // at the original X.
                    System.Drawing.SizeF layoutSize = new System.Drawing.SizeF(origin.X, origin.Y);
                    float lineWidth = font.GetLineWidth(glyphs.UnicodeString, format) + this.ComputeFirstLineIndent(format, layoutSize, true);
                    origin.X = origin.X - lineWidth;
                    char[] reversedChars = glyphs.UnicodeString.ToCharArray();
                    System.Array.Reverse(reversedChars);
                    System.Text.StringBuilder reversedText = new System.Text.StringBuilder();
                    glyphs.UnicodeString = reversedText.Append(reversedChars).ToString();
                }
                if (useOutline)
                {
                    this.canvas.DrawString(glyphs.UnicodeString, font, pen, brush, origin, format);
                }
                else
                {
                    this.canvas.DrawString(glyphs.UnicodeString, font, brush, origin, format);
                }
            }
            else
            {
                // Sideways text rotates the canvas by -90 degrees and lays out each character
                // separately. In the rotated frame, X becomes -origin.Y minus half the character
                // width and Y becomes origin.X. origin.X then advances by the character's laid-out
                // height converted with ToPoints. The rotation by 90 afterwards undoes the turn.
                this.canvas.RotateTransform(-90f);
                char[] sidewaysChars = glyphs.UnicodeString.ToCharArray();
                for (int k = 0; k < sidewaysChars.Length; k++)
                {
                    char c = sidewaysChars[k];
                    LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                    LanvoDex.Graphics.PdfStringLayoutResult layoutResult = layouter.Layout(c.ToString(), font, format, default(System.Drawing.SizeF));
                    System.Drawing.PointF charPoint = origin;
                    charPoint.X = -origin.Y - layoutResult.ActualSize.Width / 2f;
                    charPoint.Y = origin.X;
                    if (useOutline)
                    {
                        this.canvas.DrawString(c.ToString(), font, pen, brush, charPoint, format);
                    }
                    else
                    {
                        this.canvas.DrawString(c.ToString(), font, brush, charPoint, format);
                    }
                    origin.X = origin.X + this.ToPoints((double)layoutResult.ActualSize.Height);
                }
                this.canvas.RotateTransform(90f);
            }

            // The skew state is restored before the outer state. A gradient brush is disposed here
            // because it was created for this call.
            if (skewState != null)
            {
                this.canvas.Restore(skewState);
                skewState = null;
            }
            if (brush != null && brush is LanvoDex.Graphics.PdfGradientBrush)
            {
                (brush as LanvoDex.Graphics.PdfGradientBrush).Dispose();
            }
        }

        // This restores the state held in the variable, bringing back the transforms and clip from
        // before this element.
        if (state != null)
        {
            this.canvas.Restore(state);
        }
    }
}
