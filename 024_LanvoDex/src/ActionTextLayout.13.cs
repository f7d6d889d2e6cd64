/*
 * Draws one text node into a render context while keeping a running pen position in lastX and
 * lastY, which each drawn run advances by its measured width. DrawActionText and ArrangeActionText
 * both build a style from node.hof and then from the node itself, and shift the pen for alignment.
 * Each then either passes the node to LayoutNode when a name cached in PageInfoByName matches, or
 * builds a TextElement through CreateTextBlock. That element is flipped against the page height,
 * given any parsed transform and added to the context. ArrangeActionText first sets or offsets the
 * pen from node.hof attributes, and MeasureTextWidth supplies every width used for alignment,
 * stretching and advancing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class ActionTextLayout
{
    internal void DrawActionText(ActionDictionary node, RenderContext3 context, SizeF pageSize)
    {
        try
        {
            // The style from node.hof is parsed first and handed to the second call as its base,
            // so attributes on the node itself win over those on node.hof.
            ActionStyle style = this.ParseStyle(node.hof, null, pageSize);
            style = this.ParseStyle(node, style, pageSize);
            // This must run before x and y are captured below, because it moves lastX.
            this.AdjustOffsetForAlignment(node, style);
            // When the node has this attribute and style.xit is in ActionRegistry.khu, a glyph map
            // for that name is built once, cached in PageInfoByName, and the node is passed to
            // LayoutNode.
            if (node.hoh.ContainsKey(PdfNamedAction.b("T¶³¬ M", 4)) && ActionRegistry.khu.Contains(style.xit))
            {
                if (!this.PageInfoByName.ContainsKey(style.xit))
                {
                    ActionEntry entry = new ActionEntry();
                    GlyphMapLoader loader = new GlyphMapLoader();
                    Hashtable glyphs = new Hashtable();
                    // The loader method is chosen by style.xit. Any other value returns without
                    // drawing or caching, so a later call tries again.
                    if (style.xit == PdfNamedAction.b("", 4))
                    {
                        glyphs = loader.vum();
                    }
                    else if (style.xit == PdfNamedAction.b("", 4))
                    {
                        glyphs = loader.vun();
                    }
                    else if (style.xit == PdfNamedAction.b("", 4))
                    {
                        glyphs = loader.vuo();
                    }
                    else
                    {
                        return;
                    }
                    entry.pge = style.xit;
                    entry.pgf = loader.khx.ToString();
                    // Keys are compared after ToString and only the first value for each key is
                    // kept, so Add never meets a duplicate.
                    foreach (DictionaryEntry glyph in glyphs)
                    {
                        if (!entry.pfz.ContainsKey(glyph.Key.ToString()))
                        {
                            entry.pfz.Add(glyph.Key.ToString(), ((FontEntry)glyph.Value).xlb);
                        }
                    }
                    this.PageInfoByName.Add(style.xit, entry);
                }
                this.LayoutNode(node, context, pageSize, style.xit, style, this.lastX, this.lastY);
                return;
            }

            // A cached name that appears in the node's separator-split list sends the node to
            // LayoutNode at the current pen. Empty pieces are dropped and the first match ends the
            // call.
            foreach (DictionaryEntry item in this.PageInfoByName)
            {
                string name = item.Key.ToString();
                if (node.hoh.ContainsKey(PdfNamedAction.b("T·\x00b1\x00b2GK", 4)))
                {
                    ArrayList names = new ArrayList(node.hoh[PdfNamedAction.b("T·\x00b1\x00b2GK", 4)].ToString().Split(new string[] { PdfNamedAction.b("  ", 4) }, StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(name))
                    {
                        this.LayoutNode(node, context, pageSize, name, style, this.lastX, this.lastY);
                        return;
                    }
                }
            }

            string text = node.hon.Trim();
            float x = this.lastX;
            float y = this.lastY;
            // The node's own colour attribute is applied after the one on node.hof, so it
            // overrides it.
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("·¨\x00acµ¨³µ³\x00b1T¹¥¶\x00b4¥§¡«³", 4)))
            {
                style.xjc = ParseColor(node.hof.hoh[PdfNamedAction.b("·¨\x00acµ¨³µ³\x00b1T¹¥¶\x00b4¥§¡«³", 4)].ToString());
            }
            if (node.hoh.ContainsKey(PdfNamedAction.b("\x00b8³ª\x00b4´«TÌM", 4)))
            {
                style.xjc = ParseColor(node.hoh[PdfNamedAction.b("\x00b8³ª\x00b4´«TÌM", 4)].ToString());
            }
            // The text is uppercased and the size divided by 1.3, so 13 becomes 10. Math.Abs keeps
            // the size non-negative.
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("T´W\x00b8\x00b8", 4)) && node.hof.hoh[PdfNamedAction.b("T´W\x00b8\x00b8", 4)].ToString().Equals(PdfNamedAction.b("¥T´W\x00b8\x00b8", 4)))
            {
                text = text.ToUpper();
                style.xiw = Math.Abs((float)style.xiw / 1.3f);
            }
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("\x00b0·¨T H¦ª", 4)))
            {
                // Only a target wider than the measured text is used, and the extra is split over
                // the gaps between characters. A target of 110, a width of 100 and 5 characters
                // give 10 / 4 = 2.5.
                float targetWidth = this.ParseLength(node.hof.hoh[PdfNamedAction.b("\x00b0·¨T H¦ª", 4)].ToString(), PdfNamedAction.b("\x00b0·¨T H¦ª", 4), node);
                float actualWidth = MeasureTextWidth(text, style);
                if (targetWidth > actualWidth)
                {
                    float extra = targetWidth - actualWidth;
                    style.xiz = extra / (text.Length - 1);
                }
            }

            // A font name in keywordList hands the text to WriteTextEntry at the current pen, and
            // the pen is not advanced here.
            string[] keywords = this.keywordList;
            for (int index = 0; index < keywords.Length; index++)
            {
                string keyword = keywords[index];
                if (style.xit == keyword)
                {
                    this.WriteTextEntry(node, context, text, x, y, style, pageSize);
                    return;
                }
            }

            TextElement element = this.CreateTextBlock(style, text, x, y);
            // This matrix keeps x and maps y to pageSize.Height minus y, which flips the vertical
            // axis within the page.
            element.hye(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageSize.Height));
            if (node.hoh.ContainsKey(PdfNamedAction.b("TËȨ¥a H¦ª", 4)))
            {
                // The node's parsed transform is passed with MatrixOrder.Append, after the flip
                // has been set on the element.
                TransformMatrix matrix = GeometryHelper2.uex(this.ParseTransform(node.hoh[PdfNamedAction.b("TËȨ¥a H¦ª", 4)].ToString(), pageSize));
                element.__nd4735e3a265e16eee03f5971().ahbt(matrix, MatrixOrder.Append);
            }
            context.hww(element);
            // The pen moves right by the width of the text, measured in the regular face, so the
            // next run starts after this one.
            this.lastX += MeasureTextWidth(text, style);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Uses the font bytes stored in attributeMap under style.xit when there are any, and otherwise
    /// a font from the factory. Per-character advances are then rewritten when spacing is set.
    /// </summary>
    private TextElement CreateTextBlock(ActionStyle style, string text, float x, float y)
    {
        FontStyle fontStyle = FontStyle.Regular;
        if (style.xix)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (style.xiy)
        {
            fontStyle |= FontStyle.Bold;
        }
        FontInfo font;
        if (this.attributeMap.ContainsKey(style.xit))
        {
            FontCacheEntry2 fontProgram = new FontProgram((byte[])this.attributeMap[style.xit]);
            FontEmbedder embedder = new FontEmbedder();
            font = new FontInfo(style.xiw, fontStyle, embedder.akgf(fontProgram, style.xit));
        }
        else
        {
            font = CreateFont(style, fontStyle);
        }
        SizeF size = font.whm(text);
        TextElement element = new TextElement(font, ArgbColor.ydj(style.xjc), ArgbColor.ydj(style.xjc), new PointF(x, y), text, size, 0f);
        // Here a non-zero xiz is read as a target width. Each advance is reduced by (width - xiz)
        // / (length - 1), so a width of 100, an xiz of 110 and 5 characters add 2.5 to every
        // advance. An exact match returns the element unchanged.
        if (!style.xiz.Equals(0f) && text.Length > 1)
        {
            float width = font.whm(text).Width;
            if (style.xiz.Equals(width))
            {
                return element;
            }
            float adjustment = (width - style.xiz) / (text.Length - 1);
            TextBuilderTypes.TextBuilder spacedBuilder = new TextBuilderTypes.TextBuilder();
            foreach (char ch in text)
            {
                // Each character gets one segment, the last one included, so it also receives the
                // adjustment.
                float advance = font.whd().uhx(ch, font.whl());
                spacedBuilder.hzr((TextBuilderTypes.TextSegment)null, advance - adjustment, 0f, 0f);
            }
            element.hye(spacedBuilder.hzt());
            return element;
        }
        // Letter spacing applies only when xiz is zero. xja is added to every advance, so 1 on
        // "abc" adds 1 to each of its three advances.
        if (!style.xja.Equals(0f) && text.Length > 1)
        {
            TextBuilderTypes.TextBuilder builder = new TextBuilderTypes.TextBuilder();
            foreach (char ch in text)
            {
                float advance = font.whd().uhx(ch, font.whl());
                builder.hzr((TextBuilderTypes.TextSegment)null, advance + style.xja, 0f, 0f);
            }
            element.hye(builder.hzt());
        }
        return element;
    }

    private static FontInfo CreateFont(ActionStyle style, FontStyle fontStyle)
    {
        return FontFactory.umf().__n5feceb66ffc86f38d952786c(style.xit, style.xiw, fontStyle);
    }

    /// <summary>
    /// Unlike DrawActionText, this first places the pen from node.hof, with absolute values before
    /// relative offsets, and aligns afterwards so alignment acts on the new position.
    /// </summary>
    internal void ArrangeActionText(ActionDictionary node, RenderContext3 context, SizeF pageSize)
    {
        try
        {
            ActionStyle style = this.ParseStyle(node.hof, null, pageSize);
            style = this.ParseStyle(node, style, pageSize);
            string text = node.hon.Trim();
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("T·\x00b1\x00b2GK", 13)))
            {
                // An absolute value replaces lastX, and the offset in the next step is added on
                // top of it.
                this.lastX = this.ParseLength(node.hof.hoh[PdfNamedAction.b("T·\x00b1\x00b2GK", 13)].ToString(), PdfNamedAction.b("T·\x00b1\x00b2GK", 13), node);
            }
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("", 13)))
            {
                this.lastX += this.ParseLength(node.hof.hoh[PdfNamedAction.b("", 13)].ToString(), PdfNamedAction.b("", 13), node);
            }
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("\x00b4¥T\x00b3\x00b0µ\x00b1", 13)))
            {
                this.lastY = this.ParseLength(node.hof.hoh[PdfNamedAction.b("\x00b4¥T\x00b3\x00b0µ\x00b1", 13)].ToString(), PdfNamedAction.b("\x00b4¥T\x00b3\x00b0µ\x00b1", 13), node);
            }
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("", 13)))
            {
                this.lastY += this.ParseLength(node.hof.hoh[PdfNamedAction.b("", 13)].ToString(), PdfNamedAction.b("", 13), node);
            }
            this.AdjustOffsetForAlignment(node, style);
            float x = this.lastX;
            float y = this.lastY;
            // This is the same cached-name lookup as in DrawActionText, but with this method's
            // attribute and separator.
            foreach (DictionaryEntry item in this.PageInfoByName)
            {
                string name = item.Key.ToString();
                if (node.hoh.ContainsKey(PdfNamedAction.b("", 13)))
                {
                    ArrayList names = new ArrayList(node.hoh[PdfNamedAction.b("", 13)].ToString().Split(new string[] { PdfNamedAction.b(",,", 13) }, StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(name))
                    {
                        this.LayoutNode(node, context, pageSize, name, style, this.lastX, this.lastY);
                        return;
                    }
                }
            }
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("T´W\x00b8\x00b8", 13)) && node.hof.hoh[PdfNamedAction.b("T´W\x00b8\x00b8", 13)].ToString().Equals(PdfNamedAction.b("¥T´W\x00b8\x00b8", 13)))
            {
                text = text.ToUpper();
                style.xiw = Math.Abs((float)style.xiw / 1.3f);
            }
            if (node.hof.hoh.ContainsKey(PdfNamedAction.b("\x00b0·¨T H¦ª", 13)))
            {
                // Here xiz gets the whole target width, which CreateTextBlock reads as the width
                // to reach.
                style.xiz = this.ParseLength(node.hof.hoh[PdfNamedAction.b("\x00b0·¨T H¦ª", 13)].ToString(), PdfNamedAction.b("\x00b0·¨T H¦ª", 13), node);
            }
            TextElement element = this.CreateTextBlock(style, text, x, y);
            element.hye(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageSize.Height));
            if (node.hoh.ContainsKey(PdfNamedAction.b("\x00b8³ª\x00b4´«TÌM", 13)))
            {
                TransformMatrix matrix = GeometryHelper2.uex(this.ParseTransform(node.hoh[PdfNamedAction.b("\x00b8³ª\x00b4´«TÌM", 13)].ToString(), pageSize));
                element.__nd4735e3a265e16eee03f5971().ahbt(matrix, MatrixOrder.Append);
            }
            context.hww(element);
            // The pen advance uses the uppercased text and reduced size, if that step applied.
            this.lastX += MeasureTextWidth(text, style);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// One alignment value moves lastX left by half the text width, and another by the full width.
    /// A missing attribute or any other value leaves the pen in place. The width is measured from
    /// the trimmed text before any uppercasing.
    /// </summary>
    private void AdjustOffsetForAlignment(ActionDictionary node, ActionStyle style)
    {
        if (!node.hof.hoh.ContainsKey(PdfNamedAction.b("T¨£¥©­GK", 7)))
        {
            return;
        }
        if (node.hof.hoh[PdfNamedAction.b("T¨£¥©­GK", 7)].ToString() == PdfNamedAction.b("¤«¯©§¡", 7))
        {
            float width = MeasureTextWidth(node.hon.Trim(), style);
            this.lastX -= width / 2f;
        }
        if (node.hof.hoh[PdfNamedAction.b("T¨£¥©­GK", 7)].ToString() == PdfNamedAction.b("³µôÀ", 7))
        {
            float width = MeasureTextWidth(node.hon.Trim(), style);
            this.lastX -= width;
        }
    }

    /// <summary>
    /// Measures in the regular face at style.xiw. A null font from the factory is replaced by a
    /// fallback family at the same size, and any exception yields 0, so steps that depend on the
    /// width then move nothing.
    /// </summary>
    private static float MeasureTextWidth(string text, ActionStyle style)
    {
        try
        {
            FontInfo font = CreateFont(style, FontStyle.Regular);
            if (font == null)
            {
                font = FontFactory.umf().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 12), style.xiw, FontStyle.Regular);
            }
            return font.whm(text).Width;
        }
        catch (Exception)
        {
            return 0f;
        }
    }
}
