/*
 * Turns text nodes into path nodes by looking up an outline string per character or alias in a
 * cached TextLayout and handing each one, with a built transform, to ProcessContentEntry.
 * LayoutTextRuns steps a cursor across the characters and may add one decoration line through
 * RenderTarget. ComposeLines stacks alias glyphs using the running lineAdvance field.
 * MeasureColumns sets the shared currentX/currentY cursor from node attributes. LoadFontMetrics
 * fills entriesByKey with a built-in layout on first use, so the layout exists before
 * LayoutTextRuns casts it.
 */
using System.Collections;
using System;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    /// <summary>
    /// Each character of the trimmed node name becomes one path node placed at the running x;
    /// startY stays fixed for the whole run.
    /// </summary>
    internal void LayoutTextRuns(SvgNode node, ChartSeriesElement series, System.Drawing.SizeF size, string layoutKey, TextState2 state, float startX, float startY)
    {
        string text = node.Name.Trim();
        float x = startX;
        float y = startY;
        float lineStart = x;
        // The cast assumes layoutKey is already cached; LoadFontMetrics guarantees this for its
        // own key.
        TextLayout layout = (TextLayout)this.entriesByKey[layoutKey];
        string characters = text;
        for (int index = 0; index < characters.Length; index++)
        {
            char glyph = characters[index];
            // A space advances half the font size with no measuring; for FontSize 20 that is 10.
            float advance = state.FontSize;
            if (glyph == ' ')
            {
                advance = state.FontSize / 2;
            }
            else
            {
                advance = this.MeasureGlyphWidth(glyph, state);
            }
            float scale = 1;
            // Description holds the layout's design size. Convert.ToDecimal throws on text that is
            // not a number. With FontSize 12 and Description "1000", scale is 0.012. Description
            // "0" gives an infinite scale, not an exception, because the division is done in
            // float.
            if (!string.IsNullOrEmpty(layout.Description))
            {
                scale = state.FontSize / (float)System.Convert.ToDecimal(layout.Description);
            }
            if (layout.Attributes.ContainsKey(glyph.ToString()))
            {
                this.BuildNodeText(node, layout.Attributes[glyph.ToString()].ToString(), scale, x, y, series, size, true);
            }
            else
            {
                // Characters with no outline of their own use one fixed fallback entry. If that
                // entry is also absent, the Hashtable indexer returns null and ToString throws.
                this.BuildNodeText(node, layout.Attributes[PdfNamedAction.b("凉涫松樗欐瑟菋䘷簯鼱騳颵顷銹飻驽銿䐵怷藹簻鱽ꩿ벁뱃", 6)].ToString(), scale, x, y, series, size, true);
            }
            x += advance;
            // The shared cursor advances with the local x, so later callers see where this run
            // ended.
            this.currentX += advance;
        }
        // At most one line is drawn; visible wins over clipping, and clipping wins over filled.
        if (state.IsVisible || state.IsClipping || state.IsFilled)
        {
            SvgNode line = new SvgNode(PdfNamedAction.b("凉促嬪檮", 6), new Hashtable(), null);
            line.Attributes.Add(PdfNamedAction.b("凉欩嘩", 6), PdfNamedAction.b("凉錝䔙署菆䘇築鲋飍颏顏銑飗騙銗䐏忇蘉簋鱍꩏벗뱙뵫", 6));
            if (node.Attributes.ContainsKey(PdfNamedAction.b("凉攼嬃", 6)))
            {
                line.Attributes.Add(PdfNamedAction.b("凉攼嬃", 6), node.Attributes[PdfNamedAction.b("凉攼嬃", 6)].ToString());
            }
            else
            {
                line.Attributes.Add(PdfNamedAction.b("凉攼嬃", 6), PdfNamedAction.b("凉錝䔙署菆䘇築鲋飍颏顏銑飗騙銗䐏忇蘉簋鱍꩏벗뱙뵫", 6));
            }
            line.Attributes.Add(PdfNamedAction.b("凉淼軚", 6), lineStart.ToString());
            // For FontSize 20 the line's y becomes startY+2 when visible, startY-16 when clipping,
            // and startY-6.67 when filled.
            if (state.IsVisible)
            {
                line.Attributes.Add(PdfNamedAction.b("凉桤封", 6), (startY + state.FontSize / 10).ToString());
            }
            else if (state.IsClipping)
            {
                line.Attributes.Add(PdfNamedAction.b("凉桤封", 6), (startY - state.FontSize * 0.8f).ToString());
            }
            else if (state.IsFilled)
            {
                line.Attributes.Add(PdfNamedAction.b("凉桤封", 6), (startY - state.FontSize / 3).ToString());
            }
            // The length is how far this.currentX has moved past startX. Thickness is FontSize/14,
            // about 1.43 for FontSize 20.
            line.Attributes.Add(PdfNamedAction.b("凉攼賝", 6), (this.currentX - startX).ToString());
            line.Attributes.Add(PdfNamedAction.b("凉嘩", 6), (state.FontSize / 14).ToString());
            if (node.Attributes.ContainsKey(PdfNamedAction.b("凉欩嬃", 6)))
            {
                line.Attributes.Add(PdfNamedAction.b("凉欩嬃", 6), node.Attributes[PdfNamedAction.b("凉欩嬃", 6)].ToString());
            }
            this.RenderTarget(line, series, size, true);
        }
    }

    /// <summary>
    /// Assembles one transform string and a path node, then passes it to ProcessContentEntry.
    /// Callers pass scale and x/y that are already worked out.
    /// </summary>
    private void BuildNodeText(SvgNode node, string pathData, float scale, float x, float y, ChartSeriesElement series, System.Drawing.SizeF size, bool appendSeparator)
    {
        string transform = "";
        Hashtable attributes = new Hashtable();
        attributes.Add(PdfNamedAction.b("凉櫟堲楉", 17), pathData);
        // Any transform text the node already has comes first, so it is applied ahead of the
        // per-glyph placement.
        if (node.Attributes.ContainsKey(PdfNamedAction.b("凉櫟壯", 17)))
        {
            transform += node.Attributes[PdfNamedAction.b("凉櫟壯", 17)];
        }
        // x and y use the invariant culture, so a decimal comma never reaches the transform text.
        transform = transform + PdfNamedAction.b("凉桝盭冯", 17) + System.Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture) + PdfNamedAction.b("凉桝盭冯", 17) + System.Convert.ToString(y, System.Globalization.CultureInfo.InvariantCulture) + PdfNamedAction.b("凉桝盭冯", 17);
        if (node.Attributes.ContainsKey(PdfNamedAction.b("凉欩嬃", 17)))
        {
            transform = transform + PdfNamedAction.b("凉櫟誫", 17) + node.Attributes[PdfNamedAction.b("凉欩嬃", 17)].ToString() + PdfNamedAction.b("凉櫟誫", 17);
        }
        transform = transform + PdfNamedAction.b("凉櫟誫", 17) + System.Convert.ToString(scale, System.Globalization.CultureInfo.InvariantCulture) + PdfNamedAction.b("凉櫟誫", 17);
        if (appendSeparator)
        {
            transform += PdfNamedAction.b("梐", 17);
        }
        // The same scale goes out twice, once per axis; the optional separator between them is set
        // by appendSeparator.
        transform = transform + System.Convert.ToString(scale, System.Globalization.CultureInfo.InvariantCulture) + PdfNamedAction.b("凉櫟誫", 17);
        // When the parent has this attribute, its parsed length is added in negated form.
        if (node.ParentNode.Attributes.ContainsKey(PdfNamedAction.b("凉欩嬃", 17)))
        {
            float offset = this.ParseLength(node.ParentNode.Attributes[PdfNamedAction.b("凉欩嬃", 17)].ToString(), "", node);
            string shift = PdfNamedAction.b("梐", 17) + (offset * -1) + PdfNamedAction.b("梐", 17);
            transform += shift;
        }
        attributes.Add(PdfNamedAction.b("凉櫟忪", 17), transform);
        // The node's other attributes are copied unless the key is already set, so pathData and
        // the built transform win. The transform key is skipped so the node's own value is not
        // copied again.
        foreach (DictionaryEntry entry in node.Attributes)
        {
            if (entry.Key.ToString() != PdfNamedAction.b("凉櫟忪", 17))
            {
                if (!attributes.ContainsKey(entry.Key.ToString()))
                {
                    attributes.Add(entry.Key.ToString().Trim(), entry.Value.ToString().Trim());
                }
            }
        }

        SvgNode pathNode = new SvgNode(PdfNamedAction.b("凉欟忪柉", 17), attributes, null);
        this.ProcessContentEntry(pathNode, series, size, true);
    }

    /// <summary>
    /// Draws one alias glyph sized to the parent's height. Each call moves lineAdvance, so
    /// successive calls lay glyphs side by side.
    /// </summary>
    internal void ComposeLines(SvgNode node, ChartSeriesElement series, System.Drawing.SizeF size)
    {
        try
        {
            // With no key attribute, the empty key is looked up and usually misses, so nothing is
            // drawn.
            string layoutKey = "";
            if (node.Attributes.ContainsKey(PdfNamedAction.b("击檮", 1)))
            {
                layoutKey = node.Attributes[PdfNamedAction.b("击檮", 1)].ToString();
            }
            if (this.entriesByKey.ContainsKey(layoutKey))
            {
                TextLayout layout = (TextLayout)this.entriesByKey[layoutKey];
                string alias = node.Attributes[PdfNamedAction.b("凉淼嬃", 1)].ToString();
                // A leading marker character is stripped before the alias lookup.
                if (alias.StartsWith(PdfNamedAction.b("凉櫟", 1)))
                {
                    alias = alias.Remove(0, 1);
                }
                if (this.aliasTargets.ContainsKey(alias))
                {
                    // baseHeight is used unless the parent gives its own height.
                    float height = this.baseHeight;
                    float offsetX = 0;
                    float offsetY = 0;
                    if (node.Parent().Attributes.ContainsKey(PdfNamedAction.b("凉旁欰", 1)))
                    {
                        offsetX = this.ParseLength(node.Parent().Attributes[PdfNamedAction.b("凉旁欰", 1)].ToString(), PdfNamedAction.b("凉旁欰", 1), node);
                    }
                    if (node.Parent().Attributes.ContainsKey(PdfNamedAction.b("凉桥桤", 1)))
                    {
                        offsetY = this.ParseLength(node.Parent().Attributes[PdfNamedAction.b("凉桥桤", 1)].ToString(), PdfNamedAction.b("凉桥桤", 1), node);
                    }
                    if (node.Parent().Attributes.ContainsKey(PdfNamedAction.b("凉恁", 1)))
                    {
                        height = this.ParseLength(node.Parent().Attributes[PdfNamedAction.b("凉恁", 1)].ToString(), PdfNamedAction.b("凉恁", 1), node);
                    }
                    // For height 10 and Description "1000", scale is 0.01.
                    float scale = height / (float)System.Convert.ToDecimal(layout.Description);
                    string pathData = layout.Properties[this.aliasTargets[alias].ToString()].ToString();
                    this.BuildNodeText(node, pathData, scale, offsetX + this.lineAdvance, offsetY, series, size, true);
                    // The next glyph starts 70% of the height further on; for height 10 that is 7
                    // units.
                    this.lineAdvance += height * 0.7f;
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Sets the absolute cursor first and then adds the relative offset; doing it the other way
    /// would lose the offset. Each axis falls back to 0 when its absolute value is missing.
    /// </summary>
    internal void MeasureColumns(SvgNode node, System.Drawing.SizeF size)
    {
        if (node.Attributes.ContainsKey(PdfNamedAction.b("击樢桲", 5)))
        {
            this.currentX = this.ParseLength(node.Attributes[PdfNamedAction.b("击樢桲", 5)].ToString(), PdfNamedAction.b("击樢桲", 5), node);
        }
        else
        {
            this.currentX = 0;
        }
        if (node.Attributes.ContainsKey(PdfNamedAction.b("击嘼", 5)))
        {
            this.currentX += this.ParseLength(node.Attributes[PdfNamedAction.b("击嘼", 5)].ToString(), PdfNamedAction.b("击嘼", 5), node);
        }
        if (node.Attributes.ContainsKey(PdfNamedAction.b("击櫪", 5)))
        {
            this.currentY = this.ParseLength(node.Attributes[PdfNamedAction.b("击櫪", 5)].ToString(), PdfNamedAction.b("击櫪", 5), node);
        }
        else
        {
            this.currentY = 0;
        }
        if (node.Attributes.ContainsKey(PdfNamedAction.b("击槌", 5)))
        {
            this.currentY += this.ParseLength(node.Attributes[PdfNamedAction.b("击槌", 5)].ToString(), PdfNamedAction.b("击槌", 5), node);
        }
    }

    /// <summary>
    /// The fixed font name is written into state before layout, so later code using state sees the
    /// same name.
    /// </summary>
    private void LoadFontMetrics(SvgNode node, ChartSeriesElement series, System.Drawing.SizeF size, TextState2 state, float x, float y)
    {
        string fontName = PdfNamedAction.b("击嘧", 9);
        state.FontName = fontName;
        // The layout is built only once per parser and then reused from entriesByKey.
        if (!entriesByKey.ContainsKey(fontName))
        {
            TextLayout layout = new TextLayout();
            FontSource source = new FontSource();
            layout.Title = fontName;
            // kdh becomes Description, which LayoutTextRuns later parses as the scale divisor.
            layout.Description = source.kdh.ToString();
            foreach (DictionaryEntry entry in source.kdf)
            {
                if (entry.Value != null && entry.Value is GlyphRun)
                {
                    GlyphRun run = (GlyphRun)entry.Value;
                    // When two runs share the same Text, the first one kept wins.
                    if (!layout.Attributes.ContainsKey(run.Text))
                    {
                        layout.Attributes.Add(run.Text, run.Name);
                    }
                }
            }
            this.entriesByKey.Add(layout.Title, layout);
        }
        this.LayoutTextRuns(node, series, size, fontName, state, x, y);
    }
}
