/*
 * Turns one text node of a parsed attribute tree into positioned text elements that are added to a
 * shape group. RenderPage and RenderLayout both build a style by parsing the parent node and then
 * the node itself. Each either hands the node to LayoutLine or AddTextEntry, or builds a single
 * run with CreateTextRun, flips it into page coordinates and appends any node transform. OffsetX
 * and OffsetY act as a shared cursor: ApplyAlignment shifts it before it is read, and each drawn
 * run advances OffsetX by its measured width. MeasureTextWidth returns 0 when measuring fails, so
 * the cursor then does not move.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Any exception is caught and ignored, so a failing node adds nothing to the group. The cursor
    /// keeps whatever ApplyAlignment already changed before the failure.
    /// </summary>
    internal void RenderPage(ActionDictionary node, ShapeGroup2 group, SizeF pageSize)
    {
        try
        {
            // The parent is parsed first and its style is passed as the base for the node, so
            // values set on the node override the inherited ones.
            TextStyle3 style = this.ParseStyle(node.Parent, null, pageSize);
            style = this.ParseStyle(node, style, pageSize);
            // This must run before OffsetX is read below, because both LayoutLine and the
            // single-run path take the already-shifted cursor.
            this.ApplyAlignment(node, style);
            if (node.Attributes.ContainsKey(PdfNamedAction.DecodeString("ofn_fh", 18))
                && ActionRegistry.DefaultActions.Contains(style.FontName))
            {
                // The glyph lookup for a font is built only once and kept in FontCache under the
                // font name, so later nodes with the same font skip this block.
                if (!this.FontCache.ContainsKey(style.FontName))
                {
                    GlyphCache glyphCache = new GlyphCache();
                    GlyphTable glyphTable = new GlyphTable();
                    Hashtable glyphs;
                    // The font name picks one of three glyph sets. Any other name returns without
                    // drawing anything and without caching.
                    if (style.FontName == PdfNamedAction.DecodeString("", 18))
                    {
                        glyphs = glyphTable.GetPrimaryGlyphs();
                    }
                    else if (style.FontName == PdfNamedAction.DecodeString("", 18))
                    {
                        glyphs = glyphTable.GetTertiaryGlyphs();
                    }
                    else if (style.FontName == PdfNamedAction.DecodeString("", 18))
                    {
                        glyphs = glyphTable.GetSecondaryGlyphs();
                    }
                    else
                    {
                        return;
                    }
                    glyphCache.FontName = style.FontName;
                    glyphCache.Title = glyphTable.Name.ToString();
                    foreach (DictionaryEntry dictionaryEntry in glyphs)
                    {
                        // When two keys give the same string, the first one wins; later duplicates
                        // are skipped instead of making Add throw.
                        if (!glyphCache.Lookup.ContainsKey(dictionaryEntry.Key.ToString()))
                        {
                            glyphCache.Lookup.Add(dictionaryEntry.Key.ToString(), ((GlyphEntry)dictionaryEntry.Value).Code);
                        }
                    }
                    this.FontCache.Add(style.FontName, glyphCache);
                }
                // The cached-font path hands the whole node to LayoutLine at the current cursor
                // and returns, so no single run is drawn here.
                this.LayoutLine(node, group, pageSize, style.FontName, style, this.OffsetX, this.OffsetY);
                return;
            }
            // When the node's attribute lists font names split by a separator and one of them is a
            // cached font, that font is laid out through LayoutLine. Only the first match found
            // while enumerating FontCache is used.
            foreach (DictionaryEntry dictionaryEntry2 in this.FontCache)
            {
                string fontName = dictionaryEntry2.Key.ToString();
                if (node.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
                {
                    ArrayList names = new ArrayList(node.Attributes[PdfNamedAction.DecodeString("", 18)].ToString().Split(new string[]
                    {
                        PdfNamedAction.DecodeString("rQm", 18)
                    }, StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(fontName))
                    {
                        this.LayoutLine(node, group, pageSize, fontName, style, this.OffsetX, this.OffsetY);
                        return;
                    }
                }
            }
            // The cursor is copied here, so the run is placed before OffsetX is advanced at the
            // end.
            string text = node.Text.Trim();
            float x = this.OffsetX;
            float y = this.OffsetY;
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                style.Color = ParseColor(node.Parent.Attributes[PdfNamedAction.DecodeString("tev_mr", 18)].ToString());
            }
            // The node's colour is applied after the parent's, so it wins when both are present.
            if (node.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                style.Color = ParseColor(node.Attributes[PdfNamedAction.DecodeString("tev_mr", 18)].ToString());
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("C3?6G", 18)) && node.Parent.Attributes[PdfNamedAction.DecodeString("C3?6G", 18)].ToString().Equals(PdfNamedAction.DecodeString("FLC", 18)))
            {
                text = text.ToUpper();
                // The text is uppercased and the size shrunk; Math.Abs keeps the result positive.
                // For example, with a spacing of 2 a size of 12 becomes 6.
                style.FontSize = Math.Abs(style.FontSize / DefaultLineSpacing);
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                float targetWidth = this.ConvertToPoints(node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), PdfNamedAction.DecodeString("", 18), node);
                float textWidth = MeasureTextWidth(text, style);
                // Only a target wider than the text is handled. The surplus per gap is stored in
                // TextLength: a target of 110 for a 5-character text measuring 100 gives 10 / 4 =
                // 2.5.
                if (targetWidth > textWidth)
                {
                    float difference = targetWidth - textWidth;
                    style.TextLength = difference / (text.Length - 1);
                }
            }
            // A font named in TextLines is handed to AddTextEntry instead of becoming a single
            // run.
            foreach (string lineFont in this.TextLines)
            {
                if (style.FontName == lineFont)
                {
                    this.AddTextEntry(node, group, text, x, y, style, pageSize);
                    return;
                }
            }
            TextElement2 element = this.CreateTextRun(style, text, x, y);
            // The matrix (1, 0, 0, -1, 0, height) maps y to height - y, flipping the vertical
            // axis. On a 792-point page, y = 10 lands at 782.
            element.Transform = new TransformMatrix3(1f, 0f, 0f, -1f, 0f, pageSize.Height);
            if (node.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                TransformMatrix3 matrix = MatrixConverter.ToMatrix(this.BuildTransform(node.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), pageSize));
                // The node's own transform is appended, so it applies after the flip.
                element.Transform.Multiply(matrix, MatrixOrder.Append);
            }
            group.Add(element);
            // The width is measured with the final style, so the next run starts right after this
            // one.
            this.OffsetX += MeasureTextWidth(text, style);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Bold and italic combine into one FontStyle. Font bytes stored in FontData for this name take
    /// precedence over a font from the factory.
    /// </summary>
    private TextElement2 CreateTextRun(TextStyle3 style, string text, float x, float y)
    {
        FontStyle fontStyle = FontStyle.Regular;
        if (style.Italic)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (style.Bold)
        {
            fontStyle |= FontStyle.Bold;
        }
        FontMetrics metrics;
        if (this.FontData.ContainsKey(style.FontName))
        {
            SerializerBase source = new ByteArrayStreamSource((byte[])this.FontData[style.FontName]);
            ActionStreamWriter writer = new ActionStreamWriter();
            metrics = new FontMetrics(style.FontSize, fontStyle, writer.ReadFont(source, style.FontName));
        }
        else
        {
            metrics = LoadFont(style, fontStyle);
        }
        SizeF size = metrics.MeasureText(text);
        TextElement2 element = new TextElement2(metrics, ColorValue2.Create(style.Color), ColorValue2.Create(style.Color), new PointF(x, y), text, size, 0f);
        // Every character's advance is reduced by (width - TextLength) / (n - 1). With width 100,
        // TextLength 90 and 5 characters, the adjustment is 2.5 and each of the 5 advances shrinks
        // by 2.5.
        if (style.TextLength != 0f && text.Length > 1)
        {
            float width = metrics.MeasureText(text).Width;
            if (style.TextLength == width)
            {
                // An exact match keeps the plain element with no per-character advances.
                return element;
            }
            float adjustment = (width - style.TextLength) / (text.Length - 1);
            PathBuilder2.LineBuilder builder = new PathBuilder2.LineBuilder();
            foreach (char c in text)
            {
                float charWidth = metrics.Font.GetCharWidth(c, metrics.Size);
                builder.AddAdvance(null, charWidth - adjustment, 0f, 0f);
            }
            element.Link = builder.Build();
            return element;
        }
        // Letter spacing is reached only when TextLength is zero, because the branch above always
        // returns. Each character's advance grows by LetterSpacing.
        if (style.LetterSpacing != 0f && text.Length > 1)
        {
            PathBuilder2.LineBuilder spacingBuilder = new PathBuilder2.LineBuilder();
            foreach (char c2 in text)
            {
                float charWidth2 = metrics.Font.GetCharWidth(c2, metrics.Size);
                spacingBuilder.AddAdvance(null, charWidth2 + style.LetterSpacing, 0f, 0f);
            }
            element.Link = spacingBuilder.Build();
        }
        return element;
    }

    private static FontMetrics LoadFont(TextStyle3 style, FontStyle fontStyle)
    {
        // The factory result is cast to FontFactory; MeasureTextWidth still checks the returned
        // font for null.
        return ((FontFactory)FontFactory2.GetInstance()).CreateFont(style.FontName, style.FontSize, fontStyle);
    }

    /// <summary>
    /// Errors are swallowed here as in RenderPage. Unlike RenderPage, this method first repositions
    /// the cursor from the parent's attributes.
    /// </summary>
    internal void RenderLayout(ActionDictionary node, ShapeGroup2 group, SizeF pageSize)
    {
        try
        {
            TextStyle3 style = this.ParseStyle(node.Parent, null, pageSize);
            style = this.ParseStyle(node, style, pageSize);
            string text = node.Text.Trim();
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("#iji", 18)))
            {
                // The assignments to OffsetX and OffsetY come before their += steps, so an
                // absolute position is set first and a relative shift is added to it.
                this.OffsetX = this.ConvertToPoints(node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), PdfNamedAction.DecodeString("", 18), node);
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                this.OffsetX += this.ConvertToPoints(node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), PdfNamedAction.DecodeString("", 18), node);
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                this.OffsetY = this.ConvertToPoints(node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), PdfNamedAction.DecodeString("", 18), node);
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                this.OffsetY += this.ConvertToPoints(node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), PdfNamedAction.DecodeString("", 18), node);
            }
            // Alignment runs after positioning, so the shift applies to the new cursor.
            this.ApplyAlignment(node, style);
            float x = this.OffsetX;
            float y = this.OffsetY;
            // Same font-list match as in RenderPage: a listed cached font sends the node to
            // LayoutLine.
            foreach (DictionaryEntry dictionaryEntry in this.FontCache)
            {
                string fontName = dictionaryEntry.Key.ToString();
                if (node.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
                {
                    ArrayList names = new ArrayList(node.Attributes[PdfNamedAction.DecodeString("", 18)].ToString().Split(new string[]
                    {
                        PdfNamedAction.DecodeString("", 18)
                    }, StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(fontName))
                    {
                        this.LayoutLine(node, group, pageSize, fontName, style, this.OffsetX, this.OffsetY);
                        return;
                    }
                }
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)) && node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString().Equals(PdfNamedAction.DecodeString("", 18)))
            {
                text = text.ToUpper();
                style.FontSize = Math.Abs(style.FontSize / DefaultLineSpacing);
            }
            if (node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 18)))
            {
                // Here TextLength holds the target width itself, not a surplus, so CreateTextRun
                // fits the run to it. A text measuring 100 with target 110 and 5 characters gets
                // an adjustment of -2.5, so each advance grows by 2.5.
                style.TextLength = this.ConvertToPoints(node.Parent.Attributes[PdfNamedAction.DecodeString("", 18)].ToString(), PdfNamedAction.DecodeString("", 18), node);
            }
            TextElement2 element = this.CreateTextRun(style, text, x, y);
            element.Transform = new TransformMatrix3(1f, 0f, 0f, -1f, 0f, pageSize.Height);
            if (node.Attributes.ContainsKey(PdfNamedAction.DecodeString("€ij", 18)))
            {
                TransformMatrix3 matrix = MatrixConverter.ToMatrix(this.BuildTransform(node.Attributes[PdfNamedAction.DecodeString("€ij", 18)].ToString(), pageSize));
                element.Transform.Multiply(matrix, MatrixOrder.Append);
            }
            // The run is added and the cursor advanced by the width measured from the unadjusted
            // text, not the fitted width.
            group.Add(element);
            this.OffsetX += MeasureTextWidth(text, style);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The method does nothing without the parent's alignment attribute. One value moves the cursor
    /// left by half the text width, another by the full width.
    /// </summary>
    private void ApplyAlignment(ActionDictionary node, TextStyle3 style)
    {
        if (!node.Parent.Attributes.ContainsKey(PdfNamedAction.DecodeString("", 14)))
        {
            return;
        }
        if (node.Parent.Attributes[PdfNamedAction.DecodeString("", 14)].ToString() == PdfNamedAction.DecodeString("", 14))
        {
            // The full measured width is taken here and halved on the next line.
            float halfWidth = MeasureTextWidth(node.Text.Trim(), style);
            this.OffsetX -= halfWidth / 2f;
        }
        if (node.Parent.Attributes[PdfNamedAction.DecodeString("", 14)].ToString() == PdfNamedAction.DecodeString("", 14))
        {
            float fullWidth = MeasureTextWidth(node.Text.Trim(), style);
            this.OffsetX -= fullWidth;
        }
    }

    /// <summary>
    /// Width is always measured in the regular style, ignoring bold and italic. A fallback font is
    /// tried when the factory returns null, and any exception yields 0.
    /// </summary>
    private static float MeasureTextWidth(string text, TextStyle3 style)
    {
        float width = 0f;
        try
        {
            FontMetrics metrics = LoadFont(style, FontStyle.Regular);
            if (metrics == null)
            {
                metrics = ((FontFactory)FontFactory2.GetInstance()).CreateFont(PdfNamedAction.DecodeString("", 8), style.FontSize, FontStyle.Regular);
            }
            width = metrics.MeasureText(text).Width;
        }
        catch (Exception)
        {
            width = 0f;
        }
        return width;
    }
}
