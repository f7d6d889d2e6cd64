/*
 * Renders one text node of a parsed document tree into a content stream. It merges the parent's
 * and the node's appearance into a style, then takes one of three paths: it hands the node to
 * block layout under a named StyleTable entry, sends it to WriteLabels for default font names, or
 * builds a single positioned text element with a flipped y axis. The shared pen fields PenX and
 * PenY give each element its start point, and after a text element is drawn the pen moves right by
 * the measured width, so consecutive nodes continue along the line. RenderAnnotations follows a
 * similar path but first places the pen from its parent's attributes. Any exception in either
 * render method is swallowed, and that node adds nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ContentRenderer
{
    /// <summary>
    /// The parent's parsed style is the base passed into the node's own parse. CenterOnLine must
    /// run before PenX is copied into left, because it moves the pen.
    /// </summary>
    internal void RenderContent(PdfDictionary node, ContentStream stream, SizeF pageSize)
    {
        try
        {
            TextStyle style = this.ParseAppearance(node.Parent, null, pageSize);
            style = this.ParseAppearance(node, style, pageSize);
            this.CenterOnLine(node, style);
            // This path applies only when the node has this attribute and the style's font name is
            // in ComponentBase.RegisteredNames. The node is then laid out as a block instead of a
            // text line.
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)) && ComponentBase.RegisteredNames.Contains(style.FontName))
            {
                // The entry is built only the first time a font name is seen. Later nodes with the
                // same font reuse the cached StyleTable entry.
                if (!StyleTable.ContainsKey(style.FontName))
                {
                    ActionEntry2 entry = new ActionEntry2();
                    PassthroughComponent component = new PassthroughComponent();
                    Hashtable table;
                    // The font name chooses which PassthroughComponent table to read. A name
                    // matching no branch returns with nothing cached and nothing laid out.
                    if (style.FontName == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        table = component.GetEntries();
                    }
                    else if (style.FontName == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        table = component.GetFallbackEntries();
                    }
                    else if (style.FontName == LanvoDex.Actions.PdfNamedAction.b("", 17))
                    {
                        table = component.GetAlternateEntries();
                    }
                    else
                    {
                        return;
                    }

                    entry.Name = style.FontName;
                    // Content is read from the component's Output after the table method has run,
                    // so it reflects whatever that call produced.
                    entry.Content = component.Output.ToString();

                    foreach (DictionaryEntry item in table)
                    {
                        // Keys are compared by their string form, so when two keys collide the
                        // first one enumerated is kept.
                        if (!entry.Entries.ContainsKey(item.Key.ToString()))
                        {
                            entry.Entries.Add(item.Key.ToString(), ((FontEntry)item.Value).Data);
                        }
                    }
                    StyleTable.Add(style.FontName, entry);
                }
                this.LayoutBlock(node, stream, pageSize, style.FontName, style, PenX, PenY);
                return;
            }

            // The node's attribute is split into names, and the first StyleTable key that appears
            // among them wins. Hashtable enumeration order is unspecified, so with several matches
            // the chosen key is not fixed.
            foreach (DictionaryEntry keyVal in StyleTable)
            {
                String key = keyVal.Key.ToString();
                if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
                {
                    ArrayList names = new ArrayList(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 17)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 17) }, StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(key))
                    {
                        this.LayoutBlock(node, stream, pageSize, key, style, PenX, PenY);
                        return;
                    }
                }
            }

            // left and top are taken here, after CenterOnLine has shifted PenX.
            String text = node.Text.Trim();
            float left = PenX; float top = PenY;

            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
                style.Color = ParseColor(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 17)].ToString());
            }
            // The node's own colour is applied after the parent's, so the node's colour wins when
            // both are present.
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
                style.Color = ParseColor(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 17)].ToString());
            }
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
                // For this parent value the text is upper-cased and the font size divided by
                // LineHeightFactor. With size 12 and a factor of 1.5, the size becomes 8. Math.Abs
                // keeps the size positive.
                if (node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 17)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 17)))
                {
                    text = text.ToUpper();
                    style.FontSize = Math.Abs((style.FontSize) / LineHeightFactor);
                }
            }
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
                // Surplus width is spread over the gaps between characters. For a target width of
                // 100, measured width of 80 and 5 characters, TextWidth becomes 20 / 4 = 5. A
                // target no wider than the text leaves TextWidth unchanged.
                float width = this.ResolveLengthValue(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 17)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 17), node);
                float measured = MeasureTextWidth(text, style);
                if (width > measured)
                {
                    float extra = width - measured;
                    style.TextWidth = extra / (text.Length - 1);
                }
            }

            // Fonts listed in defaultNames are drawn by WriteLabels, and this path does not
            // advance PenX.
            foreach (string name in defaultNames)
            {
                if (style.FontName == name)
                {
                    this.WriteLabels(node, stream, text, left, top, style, pageSize);
                    return;
                }
            }

            FloatingElement element = this.CreateTextLine(style, text, left, top);
            // The matrix (1, 0, 0, -1, 0, height) maps y to height − y. On an 842-high page, y =
            // 100 lands at 742.
            element.SetTransform(new TransformMatrix2(1, 0, 0, -1, 0, pageSize.Height));
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 17)))
            {
                // The node's own transform is appended, so it applies after the flip.
                TransformMatrix2 transform = MatrixFormatter.FromMatrix(this.BuildTransformMatrix(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 17)].ToString(), pageSize));
                element.GetTransform().Multiply(transform, MatrixOrder.Append);
            }
            stream.Add(element);
            // The pen advances by the regular-style measured width, not the width after glyph
            // spacing adjustments.
            PenX += MeasureTextWidth(text, style);
        }
        catch (Exception)
        { 
        }
    }

    /// <summary>
    /// Uses the font bytes from fontCache2 when that cache has the font name, and otherwise asks
    /// the font provider. When TextWidth or CharSpacing is non-zero, it replaces the default glyph
    /// advances.
    /// </summary>
    private FloatingElement CreateTextLine(TextStyle style, string text, float x, float y)
    {
        CodeKey font;
        FontStyle fontStyle = FontStyle.Regular;

        if (style.IsItalic)
        {
            fontStyle |= FontStyle.Italic;
        }
        if (style.IsBold)
        {
            fontStyle |= FontStyle.Bold;
        }
        if (fontCache2.ContainsKey(style.FontName))
        {
            ContentSource2 source = new ByteContent((byte[])(fontCache2[style.FontName]));
            FontFileReader reader = new FontFileReader();
            font = new CodeKey(style.FontSize, fontStyle, reader.Load(source, style.FontName));
        }
        else
        {
            font = LoadFont(style, fontStyle);
        }
        SizeF size = font.MeasureString(text);
        FloatingElement element = new FloatingElement(font, Color2.FromValue(style.Color), Color2.FromValue(style.Color), new PointF(x, y), text, size, 0);

        // This TextWidth path takes precedence and returns early, so CharSpacing is ignored
        // whenever TextWidth is non-zero on text longer than one character.
        if (!style.TextWidth.Equals(0f) && text.Length > 1)
        {
            float width = font.MeasureString(text).Width;
            if (!style.TextWidth.Equals(width))
            {
                // Each glyph's advance is reduced by spacing. With a measured width of 60,
                // TextWidth 40 and 5 characters, spacing is 5.
                float spacing = (width - style.TextWidth) / (text.Length - 1);
                GlyphSupport.GlyphBuilder builder = new GlyphSupport.GlyphBuilder();
                foreach (char ch in text)
                {
                    float advance = font.GetGlyphMetrics().GetCharWidth(ch, font.GetEmSize());
                    builder.AddAdvance(null, advance - spacing, 0, 0);
                }
                element.SetGlyphs(builder.Build());
            }
            return element;
        }
        // CharSpacing is added to every character's advance, including the last one.
        if (!style.CharSpacing.Equals(0f) && text.Length > 1)
        {
            GlyphSupport.GlyphBuilder builder = new GlyphSupport.GlyphBuilder();
            foreach (char ch in text)
            {
                float advance = font.GetGlyphMetrics().GetCharWidth(ch, font.GetEmSize());
                builder.AddAdvance(null, advance + style.CharSpacing, 0, 0);
            }
            element.SetGlyphs(builder.Build());
        }
        return element;
    }

    private static CodeKey LoadFont(TextStyle style, FontStyle fontStyle)
    {
        return ((FontProvider)(FontFactory.GetInstance())).CreateFont(style.FontName, style.FontSize, fontStyle);
    }

    /// <summary>
    /// The pen is first set from absolute parent values, and offsets are then added to it.
    /// Reordering these steps would lose the absolute position.
    /// </summary>
    internal void RenderAnnotations(PdfDictionary node, ContentStream stream, SizeF pageSize)
    {
        try
        {
            TextStyle style = this.ParseAppearance(node.Parent, null, pageSize);
            style = this.ParseAppearance(node, style, pageSize);
            string text = node.Text.Trim();
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                PenX = this.ResolveLengthValue(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 4), node);
            }
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                PenX = PenX + (this.ResolveLengthValue(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 4), node));
            }
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                PenY = this.ResolveLengthValue(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 4), node);
            }
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                PenY = PenY + (this.ResolveLengthValue(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 4), node));
            }

            // Centering runs after the pen has been placed, so it shifts from the new position.
            this.CenterOnLine(node, style);
            float left = PenX;
            float top = PenY;
            // Unlike RenderContent, this only looks up existing StyleTable entries and never
            // creates them.
            foreach (DictionaryEntry entry in StyleTable)
            {
                String key = entry.Key.ToString();
                if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                {
                    ArrayList names = new ArrayList(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 4) }, StringSplitOptions.RemoveEmptyEntries));
                    if (names.Contains(key))
                    {
                        this.LayoutBlock(node, stream, pageSize, key, style, PenX, PenY);
                        return;
                    }
                }
            }

            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                if (node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString().Equals(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                {
                    text = text.ToUpper();
                    style.FontSize = Math.Abs((style.FontSize) / LineHeightFactor);
                }
            }
            // TextWidth is set directly to the resolved length here, whereas RenderContent stores
            // a per-gap share.
            if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                style.TextWidth = this.ResolveLengthValue(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 4), node);
            }

            FloatingElement element = this.CreateTextLine(style, text, left, top);
            element.SetTransform(new TransformMatrix2(1, 0, 0, -1, 0, pageSize.Height));
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 4)))
            {
                TransformMatrix2 transform = MatrixFormatter.FromMatrix(this.BuildTransformMatrix(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 4)].ToString(), pageSize));
                element.GetTransform().Multiply(transform, MatrixOrder.Append);
            }
            stream.Add(element);
            PenX += MeasureTextWidth(text, style);
        }
        catch (Exception)
        { 
        }
    }

    /// <summary>
    /// Shifts PenX left to align text on the pen. One parent value subtracts half the width
    /// (centring) and the other subtracts the full width. With width 40 and PenX 200, the pen moves
    /// to 180 or 160.
    /// </summary>
    private void CenterOnLine(PdfDictionary node, TextStyle style)
    {
        if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3)))
        {
            if (node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 3)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 3))
            {
                float width = MeasureTextWidth(node.Text.Trim(), style);
                PenX = PenX - width / 2;
            }
            if (node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 3)].ToString() == LanvoDex.Actions.PdfNamedAction.b("", 3))
            {
                float width = MeasureTextWidth(node.Text.Trim(), style);
                PenX = PenX - width;
            }
        }
    }

    /// <summary>
    /// Always measures in the regular face and falls back to a second font when loading returns
    /// null. Any exception yields 0, so callers then neither shift nor advance the pen.
    /// </summary>
    private static float MeasureTextWidth(String text, TextStyle style)
    {
        try
        {
            CodeKey font = LoadFont(style, FontStyle.Regular);
            if (font == null)
            {
                font = ((FontProvider)(FontFactory.GetInstance())).CreateFont(LanvoDex.Actions.PdfNamedAction.b("", 8), style.FontSize, FontStyle.Regular);
            }
            SizeF size = font.MeasureString(text);
            return size.Width;
        }
        catch (Exception)
        {
            return 0;
        }

    }
}
