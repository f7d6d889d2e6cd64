/*
 * Converts one XPS Glyphs element into drawing calls on the PDF page canvas. It saves the graphics
 * state and applies the element's transforms and clip. When the glyph indices resolve to a
 * composite TrueType font, it rebuilds the text from glyph indices through the font program's char
 * codes and records the glyph and Unicode mappings. It then moves the origin using font metrics,
 * picks a fill brush and, for bold simulation, a thin outline pen, and sets transparency. Finally
 * it draws the text per character with explicit advances, rotated for sideways text, reversed for
 * bidi level 1, or as one string, and restores the saved state.
 */
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Text;

internal partial class XpsPageRenderer : IDisposable
{
    /// <summary>
    /// Mutates the element it is given: glyphs.UnicodeString is rewritten by the mapping steps and
    /// by the bidi reversal, and glyphs.Indices may be reassigned, so callers see the changed
    /// values after the call.
    /// </summary>
    public void ConvertGlyphs(Glyphs glyphs)
    {
        // The first save happens before any transform, clip or transparency change, so the restore
        // at the end of the method returns the canvas to its state before this element.
        PdfGraphicsState graphicsState = this.canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            graphicsState = this.canvas.Save();
            this.ApplyRenderTransform(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            graphicsState = this.canvas.Save();
            // The matrix is read through GlyphsRenderTransform.MatrixTransform.Matrix, so that
            // nested transform must be present whenever the property element is set.
            this.ApplyRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        if (glyphs.Clip != null)
        {
            // The clip is applied after both transforms, so its path is interpreted in the
            // transformed coordinate space.
            PdfPath clipPath = this.ParsePath(glyphs.Clip);
            this.canvas.SetClip(clipPath);
        }
        string text = string.Empty;
        // flag and text keep the original Unicode string before it is remapped below; the copy is
        // later registered as the Unicode mapping of the rebuilt string.
        bool flag = glyphs.UnicodeString != null && PdfString.IsUnicode(glyphs.UnicodeString);
        if (flag)
        {
            text = glyphs.UnicodeString;
        }
        // A leading "^^" pair is removed, so "^^AB" becomes "AB". This runs after text was
        // captured, so that copy keeps the prefix.
        if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2 && glyphs.UnicodeString.Substring(0, 2).Equals("^^"))
        {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }
        PdfFontBase internalFont = null;
        // With no indices the font is created later, just before drawing, and no remapping takes
        // place.
        if (!string.IsNullOrEmpty(glyphs.Indices))
        {
            internalFont = this.CreateFont(glyphs);
            PdfTrueTypeFont trueTypeFont = internalFont as PdfTrueTypeFont;
            if (trueTypeFont != null && trueTypeFont.InternalFont is CompositeFontBuilder)
            {
                CompositeFontBuilder tga = trueTypeFont.InternalFont as CompositeFontBuilder;
                string mapped = string.Empty;
                // One entry per glyph group, e.g. "12,50;13" splits into "12,50" and "13"; the
                // text before the first comma is the glyph index or cluster map.
                string[] array = glyphs.Indices.Split(new char[] { ';' });
                if (string.IsNullOrEmpty(glyphs.UnicodeString))
                {
                    // With no Unicode string, each group's first field is parsed as a glyph index
                    // and turned into a char code. A field that fails to parse gives index 0,
                    // because int.TryParse sets its out value to 0 on failure.
                    for (int k = 0; k < array.Length; k++)
                    {
                        int glyphIndex = 0;
                        int.TryParse(array[k].Split(new char[] { ',' })[0], out glyphIndex);
                        int code = tga.GetFontProgram().GetCharCode(glyphIndex);
                        // When the lookup yields 32 and the index is not yet registered, a
                        // Revision keyed by the glyph index is added, so the index itself becomes
                        // the emitted code. Symbolic fonts use the symbol tables and other fonts
                        // use the regular tables.
                        if (code == 32)
                        {
                            bool symbolic = tga.GetSettings().IsSymbolic;
                            if (!symbolic
                                && !tga.GetFontProgram().GetGlyphsByCode().ContainsKey(glyphIndex)
                                && !tga.GetFontProgram().GetGlyphsByIndex().ContainsKey(glyphIndex))
                            {
                                Revision revision = default(Revision);
                                revision.GlyphIndex = glyphIndex;
                                revision.Patch = glyphIndex;
                                // Width comes from the font only for an index inside the glyph
                                // count; with 100 glyphs, index 120 gets width 0.
                                revision.Width = glyphIndex < tga.GetFontProgram().GetGlyphCount() ? tga.GetFontProgram().GetGlyphWidth(glyphIndex) : 0;
                                tga.GetFontProgram().GetGlyphsByCode().Add(glyphIndex, revision);
                                tga.GetFontProgram().GetGlyphsByIndex().Add(glyphIndex, revision);
                                code = glyphIndex;
                            }
                            else if (symbolic
                                && !tga.GetFontProgram().GetGlyphsByCode().ContainsKey(glyphIndex)
                                && !tga.GetFontProgram().GetSymbolGlyphsByIndex().ContainsKey(glyphIndex))
                            {
                                Revision revision = default(Revision);
                                revision.GlyphIndex = glyphIndex;
                                revision.Patch = glyphIndex;
                                revision.Width = glyphIndex < tga.GetFontProgram().GetGlyphCount() ? tga.GetFontProgram().GetGlyphWidth(glyphIndex) : 0;
                                tga.GetFontProgram().GetSymbolGlyphsByCode().Add(glyphIndex, revision);
                                tga.GetFontProgram().GetSymbolGlyphsByIndex().Add(glyphIndex, revision);
                                code = glyphIndex;
                            }
                        }
                        mapped += (char)code;
                    }
                }
                else
                {
                    // Three cursors run in step: charIndex moves through UnicodeString, groupIndex
                    // through the ';' groups, and valueIndex through the integers from
                    // ParseGroupValues, which are looked up as glyph indices.
                    int groupIndex = 0;
                    int valueIndex = 0;
                    int[] values = this.ParseGroupValues(glyphs.Indices);
                    int charIndex = 0;
                    while (charIndex < glyphs.UnicodeString.Length)
                    {
                        // Once groups or values run out, the remaining characters are copied
                        // through unchanged.
                        if (groupIndex >= array.Length || valueIndex >= values.Length)
                        {
                            mapped += glyphs.UnicodeString[charIndex++];
                            continue;
                        }
                        int charCount = 1;
                        int glyphCount = 1;
                        string s = array[groupIndex];
                        string cluster = s.Split(new char[] { ',' })[0];
                        // An empty group, or one with an empty first field, copies one source
                        // character and advances every cursor by one.
                        if (s.Length == 0 || cluster.Length == 0)
                        {
                            mapped += glyphs.UnicodeString[charIndex++];
                            valueIndex++;
                            groupIndex++;
                            continue;
                        }
                        // A cluster map written as "(c:g)" sets how many characters and how many
                        // glyphs the group covers; "(2)" alone leaves glyphCount at 1. A count
                        // that fails to parse becomes 0.
                        int start = cluster.IndexOf('(');
                        int end = cluster.IndexOf(')');
                        if (start >= 0 && end > start)
                        {
                            string[] bid = cluster.Substring(start + 1, end - start - 1).Split(new char[] { ':' });
                            int.TryParse(bid[0], out charCount);
                            if (bid.Length == 2)
                            {
                                int.TryParse(bid[1], out glyphCount);
                            }
                        }
                        // Emits up to glyphCount characters, one per value consumed. j indexes the
                        // source string so each emitted glyph can be compared with its source
                        // character.
                        for (int j = charIndex; j < charIndex + glyphCount && valueIndex < values.Length; j++)
                        {
                            int code = tga.GetFontProgram().GetCharCode(values[valueIndex++]);
                            bool inText = j >= 0 && j < glyphs.UnicodeString.Length;
                            // A space code, or a soft hyphen (173) whose source character is '-',
                            // is replaced by the source character, so the original text is kept
                            // for those glyphs.
                            if (inText && (code == 32 || (code == 173 && glyphs.UnicodeString[j] == '-')))
                            {
                                mapped += glyphs.UnicodeString[j];
                            }
                            else
                            {
                                mapped += (char)code;
                            }
                        }
                        // Example: "ffi" with group "(3:1)" consumes one value, emits one
                        // character, then moves charIndex by 3 and groupIndex by 1.
                        charIndex += charCount;
                        groupIndex += glyphCount;
                    }
                }
                glyphs.UnicodeString = mapped;
            }
        }
        // Drawing happens only for a non-null string and a positive em size; otherwise only the
        // state restore below runs.
        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0.0)
        {
            PointF pointF3 = new PointF(this.ToPoints(glyphs.OriginX), this.ToPoints(glyphs.OriginY));
            if (internalFont == null)
            {
                internalFont = this.CreateFont(glyphs);
            }
            if (glyphs.Indices != null && glyphs.Indices != "")
            {
                PdfTrueTypeFont trueTypeFont = internalFont as PdfTrueTypeFont;
                if (trueTypeFont != null && trueTypeFont.InternalFont is CompositeFontBuilder)
                {
                    CompositeFontBuilder builder = trueTypeFont.InternalFont as CompositeFontBuilder;
                    if (builder != null && builder.GetFontProgram() != null)
                    {
                        // The final string is tied to the raw Indices text; when the original was
                        // Unicode, the rebuilt string is also mapped back to that original copy.
                        builder.GetFontProgram().AddGlyphMapping(glyphs.UnicodeString, glyphs.Indices);
                        if (flag)
                        {
                            builder.GetFontProgram().AddUnicodeMapping(glyphs.UnicodeString, text);
                        }
                    }
                }
            }
            PdfStringFormat metricsFormat = new PdfStringFormat();
            float ascent = internalFont.Metrics.GetAscent(metricsFormat);
            float height = internalFont.Metrics.GetHeight(metricsFormat);
            internalFont.Metrics.GetDescent(metricsFormat);
            float lineGap = internalFont.Metrics.GetLineGap(metricsFormat);
            float fontSize = internalFont.Size;
            // XPS places OriginY on the baseline, so the point is raised by ascent plus line gap.
            // Fonts whose PostScript name carries the vertical CMap suffixes are raised by the
            // full height instead.
            if (!glyphs.IsSideways)
            {
                if (internalFont.Metrics.PostScriptName.IndexOf("-18030-V") >= 0
                    || internalFont.Metrics.PostScriptName.IndexOf("-90ms-RKSJ-V") >= 0)
                {
                    pointF3.Y = pointF3.Y - height;
                }
                else
                {
                    pointF3.Y = pointF3.Y - ascent - lineGap;
                }
            }
            // Only when Y has landed at about zero and the size exceeds the metric height: size 12
            // and height 10 move Y from 0 to -2.
            if (Math.Abs(pointF3.Y - 0f) < 0.0001f && fontSize > height)
            {
                pointF3.Y -= fontSize - height;
            }
            PdfGraphicsState skewState = null;
            if ((glyphs.StyleSimulations == StyleSimulations.ItalicSimulation || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !internalFont.Metrics.StyleName.Contains(""))
            {
                // For italic simulation the canvas is moved to the origin and skewed, so the text
                // is then drawn at (0,0); skewState is undone right after drawing.
                skewState = this.canvas.Save();
                this.canvas.TranslateTransform(pointF3.X, pointF3.Y);
                this.canvas.SkewTransform(0f, -10f);
                pointF3 = PointF.Empty;
            }
            if ((internalFont.Metrics.EncodingType == 1 && internalFont.Metrics.PostScriptName.IndexOf("") >= 0)
                || internalFont.Metrics.PostScriptName.IndexOf("") >= 0)
            {
                // When this branch is taken, the point rises by a ninth of the font size, e.g. 2
                // for an 18-point font.
                pointF3.Y = pointF3.Y - fontSize / 9f;
            }
            PdfBrush brush = this.GetFillBrush(glyphs.Fill);
            PdfPen pen = null;
            bool hasPen = false;
            bool transparent = false;
            // The GlyphsFill property element is used only when the Fill attribute gave nothing;
            // any other brush type keeps the result of GetFillBrush.
            if (glyphs.Fill == null && glyphs.GlyphsFill != null)
            {
                if (glyphs.GlyphsFill.Item is SolidColorBrush)
                {
                    brush = new PdfSolidBrush((PdfRGBColor)this.ParseColor((glyphs.GlyphsFill.Item as SolidColorBrush).Color));
                }
                else if (glyphs.GlyphsFill.Item is LinearGradientBrush)
                {
                    brush = this.CreateLinearGradientBrush(glyphs.GlyphsFill.Item as LinearGradientBrush);
                }
                else if (glyphs.GlyphsFill.Item is RadialGradientBrush)
                {
                    brush = this.CreateRadialGradientBrush(glyphs.GlyphsFill.Item as RadialGradientBrush);
                }
            }
            if ((glyphs.StyleSimulations == StyleSimulations.BoldSimulation || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
                && !internalFont.Metrics.StyleName.Contains(""))
            {
                // Bold simulation strokes the glyph outlines with a 0.3-wide pen built from the
                // fill brush, in addition to filling them.
                hasPen = true;
                pen = new PdfPen(brush);
                pen.Width = 0.3f;
            }
            // Full alpha leaves transparency untouched, alpha 0 hides the text, and a partial
            // alpha such as 128 sets about 0.502.
            if (brush is PdfSolidBrush)
            {
                byte alpha = (brush as PdfSolidBrush).Color.A;
                if (alpha == 0)
                {
                    transparent = true;
                }
                if (alpha > 0 && alpha < 255)
                {
                    this.canvas.SetTransparency(alpha / 255f);
                }
            }
            if (glyphs.Opacity < 0.001)
            {
                transparent = true;
            }
            if (transparent)
            {
                this.canvas.SetTransparency(0f);
            }
            // Trailing spaces count in measurements, so line widths and per-character advances
            // include them.
            PdfStringFormat stringFormat = new PdfStringFormat();
            stringFormat.MeasureTrailingSpaces = true;
            if (glyphs.Indices != null
                && glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains(""))
            {
                PdfTextWidget textWidget = new PdfTextWidget();
                if (glyphs.BidiLevel == "1")
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    string[] reversed = glyphs.Indices.Split(new char[] { ';' });
                    Array.Reverse(reversed);
                    glyphs.Indices = stringBuilder.Append(reversed).ToString();
                }
                // Draws one character at a time. Each advance defaults to the font's character
                // width and is replaced by the group's second comma field when that parses.
                if (glyphs.UnicodeString.Length > 0)
                {
                    char[] chars = glyphs.UnicodeString.ToCharArray();
                    string[] advances = glyphs.Indices.Split(new char[] { ';' });
                    PointF location = pointF3;
                    for (int k = 0; k < chars.Length; k++)
                    {
                        textWidget.Text = chars[k].ToString();
                        textWidget.Font = internalFont;
                        textWidget.Brush = brush;
                        if (hasPen)
                        {
                            textWidget.Pen = pen;
                        }
                        textWidget.StringFormat = stringFormat;
                        float advance = internalFont.GetCharWidth(glyphs.UnicodeString[k], stringFormat);
                        if (k < advances.Length && advances[k].Length > 0 && advances[k].Contains(""))
                        {
                            float width = 0f;
                            string[] advanceParts = advances[k].Split(new char[] { ',' });
                            if (advanceParts.Length > 1 && float.TryParse(advanceParts[1], out width))
                            {
                                // The advance is in hundredths of the em size: 50 at em size 20
                                // gives 10 units, which ToPoints then converts.
                                width = (float)(width * glyphs.FontRenderingEmSize / 100.0);
                                width = this.ToPoints((double)width);
                                advance = width;
                            }
                        }
                        // Right-to-left text steps left before each draw; left-to-right text draws
                        // and then steps right.
                        if (glyphs.BidiLevel == "1")
                        {
                            location.X -= advance;
                            textWidget.Draw(this.page, location);
                        }
                        else
                        {
                            textWidget.Draw(this.page, location);
                            location.X += advance;
                        }
                    }
                    if (skewState != null)
                    {
                        this.canvas.Restore(skewState);
                        skewState = null;
                    }
                    if (graphicsState != null)
                    {
                        this.canvas.Restore(graphicsState);
                    }
                    // Returns early after undoing the skew and the outer state, so the
                    // whole-string drawing below never runs on this path.
                    return;
                }
            }
            if (glyphs.IsSideways)
            {
                // Each character is drawn in a -90 rotation. In the rotated space the point (x, y)
                // becomes (-y - w/2, x), which centres the character of width w on the original X.
                // The pen then moves by the converted layout height, and the rotation is undone
                // after the loop.
                this.canvas.RotateTransform(-90f);
                char[] chars = glyphs.UnicodeString.ToCharArray();
                for (int k = 0; k < chars.Length; k++)
                {
                    char c = chars[k];
                    PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
                    PdfStringLayoutResult layoutResult = pdfStringLayouter.Layout(c.ToString(), internalFont, stringFormat, new SizeF());
                    PointF location = pointF3;
                    location.X = -pointF3.Y - layoutResult.ActualSize.Width / 2f;
                    location.Y = pointF3.X;
                    if (hasPen)
                    {
                        this.canvas.DrawString(c.ToString(), internalFont, pen, brush, location, stringFormat);
                    }
                    else
                    {
                        this.canvas.DrawString(c.ToString(), internalFont, brush, location, stringFormat);
                    }
                    pointF3.X = pointF3.X + this.ToPoints((double)layoutResult.ActualSize.Height);
                }
                this.canvas.RotateTransform(90f);
            }
            else if (glyphs.BidiLevel == "1")
            {
                // For bidi level 1 the origin is treated as the right edge: X moves left by the
                // line width plus the indent. The characters are then reversed, so "abc" is drawn
                // as "cba", and glyphs.UnicodeString keeps the reversed text.
                SizeF layoutSize = new SizeF(pointF3.X, pointF3.Y);
                float num13 = internalFont.GetLineWidth(glyphs.UnicodeString, stringFormat) + this.GetLineIndent(stringFormat, layoutSize, true);
                pointF3.X = pointF3.X - num13;
                char[] array10 = glyphs.UnicodeString.ToCharArray();
                Array.Reverse(array10);
                StringBuilder stringBuilder2 = new StringBuilder();
                glyphs.UnicodeString = stringBuilder2.Append(array10).ToString();
                if (hasPen)
                {
                    this.canvas.DrawString(glyphs.UnicodeString, internalFont, pen, brush, pointF3, stringFormat);
                }
                else
                {
                    this.canvas.DrawString(glyphs.UnicodeString, internalFont, brush, pointF3, stringFormat);
                }
            }
            else
            {
                if (hasPen)
                {
                    this.canvas.DrawString(glyphs.UnicodeString, internalFont, pen, brush, pointF3, stringFormat);
                }
                else
                {
                    this.canvas.DrawString(glyphs.UnicodeString, internalFont, brush, pointF3, stringFormat);
                }
            }
            // The skew is undone before the outer state, matching the order in which the states
            // were saved.
            if (skewState != null)
            {
                this.canvas.Restore(skewState);
                skewState = null;
            }
            // Only gradient brushes are disposed after drawing; solid brushes are left as they
            // are.
            if (brush != null && brush is PdfGradientBrush)
            {
                (brush as PdfGradientBrush).Dispose();
            }
        }
        // This restore runs whether or not anything was drawn, undoing the transforms and clip
        // applied at the start.
        if (graphicsState != null)
        {
            this.canvas.Restore(graphicsState);
        }
    }
}
