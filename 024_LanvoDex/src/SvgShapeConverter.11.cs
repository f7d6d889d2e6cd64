/*
 * Turns a text node into glyph path shapes. LayoutText walks each character of the trimmed text,
 * takes its outline from a GlyphFontMetrics held in the aait table, and passes it to
 * AppendSegment. AppendSegment builds a new path node whose attribute string carries the position
 * and scale, then sends it to BuildShapes. If the style is filled, stroked or clipped, LayoutText
 * also builds one line node across the advanced width for AppendBorder. RegisterFont puts a
 * MetricsTable-based font into aait before layout; RenderRuns draws one glyph per call and
 * advances LineWidth; ComputeOffsets sets OffsetX and OffsetY, and LayoutText then advances
 * OffsetX.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class SvgShapeConverter
{
    /// <summary>
    /// Precondition: fontKey must already be in aait, as RegisterFont ensures. A missing key gives
    /// a null font, which throws at its first member access.
    /// </summary>
    internal void LayoutText(ConfigNode node, LayoutElement2 element, SizeF size, string fontKey, TextStyle2 style, float x, float y)
    {
        string text = node.Text.Trim();
        float cursorX = x;
        float cursorY = y;
        float startX = cursorX;
        GlyphFontMetrics font = (GlyphFontMetrics)this.aait[fontKey];
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            float advance;
            // A space is not measured but advances half the font size, so 6 at FontSize 12.
            if (ch == ' ')
            {
                advance = style.FontSize / 2f;
            }
            else
            {
                advance = this.MeasureCharWidth(ch, style);
            }
            // FamilyName holds units per em as text (see RegisterFont), so scale maps outline
            // units to the font size: FontSize 12 with "1000" gives 0.012. Text that is not
            // numeric makes Convert.ToDecimal throw.
            float scale = 1f;
            if (!string.IsNullOrEmpty(font.FamilyName))
            {
                scale = style.FontSize / (float)Convert.ToDecimal(font.FamilyName);
            }
            // A character with no outline of its own uses one fallback outline key. If that key is
            // also absent, the null value throws on ToString.
            if (font.Outlines.ContainsKey(ch.ToString()))
            {
                this.AppendSegment(node, font.Outlines[ch.ToString()].ToString(), scale, cursorX, cursorY, element, size, true);
            }
            else
            {
                this.AppendSegment(node, font.Outlines[LanvoDex.Actions.PdfNamedAction.b("", 16)].ToString(), scale, cursorX, cursorY, element, size, true);
            }
            // cursorX places the next glyph in this call, while OffsetX is shared state that keeps
            // the total advance for the decoration width below.
            cursorX += advance;
            this.OffsetX += advance;
        }

        // Plain text ends here without building the extra line node.
        if (!style.IsFilled && !style.IsStroked && !style.IsClipped)
        {
            return;
        }

        ConfigNode segment = new ConfigNode(LanvoDex.Actions.PdfNamedAction.b("", 16), new Hashtable(), (ConfigNode)null);
        segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 16)))
        {
            segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 16)].ToString());
        }
        else
        {
            segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), startX.ToString());
        // Only the first true flag, tested in the order filled, stroked, clipped, picks the
        // vertical offset. At y 100 and FontSize 10 these give 101, 92 and about 96.67.
        if (style.IsFilled)
        {
            segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), (y + style.FontSize / 10f).ToString());
        }
        else if (style.IsStroked)
        {
            segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), (y - style.FontSize * 0.8f).ToString());
        }
        else if (style.IsClipped)
        {
            segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), (y - style.FontSize / 3f).ToString());
        }
        // After the loop OffsetX has grown by the summed advances, so this width equals that sum
        // only when OffsetX equalled x on entry.
        segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), (this.OffsetX - x).ToString());
        // Thickness scales with the font, giving 1 at FontSize 14.
        segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), (style.FontSize / 14f).ToString());
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 16)))
        {
            segment.Attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 16)].ToString());
        }
        this.AppendBorder(segment, element, size, true);
    }

    /// <summary>
    /// Wraps one outline in a new path node. pathData is stored under one key, and a second
    /// attribute string is built from the node's existing value, x, y, an optional node value,
    /// scale twice and, when present, the negated parent length.
    /// </summary>
    private void AppendSegment(ConfigNode node, string pathData, float scale, float x, float y, LayoutElement2 element, SizeF size, bool useScale)
    {
        Hashtable attributes = new Hashtable();
        attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), pathData);
        string text = "";
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            text = text + node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 12)];
        }
        // Invariant culture keeps a period as the decimal separator for x, y and scale whatever
        // the thread locale.
        text = string.Concat(new string[]
        {
            text,
            LanvoDex.Actions.PdfNamedAction.b("", 12),
            Convert.ToString(x, CultureInfo.InvariantCulture),
            LanvoDex.Actions.PdfNamedAction.b("", 12),
            Convert.ToString(y, CultureInfo.InvariantCulture),
            LanvoDex.Actions.PdfNamedAction.b("", 12)
        });
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            text = text + LanvoDex.Actions.PdfNamedAction.b("", 12) + node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString() + LanvoDex.Actions.PdfNamedAction.b("", 12);
        }
        text = text + LanvoDex.Actions.PdfNamedAction.b("", 12) + Convert.ToString(scale, CultureInfo.InvariantCulture) + LanvoDex.Actions.PdfNamedAction.b("", 12);
        // useScale only adds one extra separator piece between the two scale values.
        if (useScale)
        {
            text += LanvoDex.Actions.PdfNamedAction.b("", 12);
        }
        text = text + Convert.ToString(scale, CultureInfo.InvariantCulture) + LanvoDex.Actions.PdfNamedAction.b("", 12);
        if (node.Parent.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            // The parent's length is resolved and negated, so 5 becomes -5 in the string.
            float length = this.ResolveLength(node.Parent.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString(), "", node);
            text += LanvoDex.Actions.PdfNamedAction.b("", 12) + (length * -1f) + LanvoDex.Actions.PdfNamedAction.b("", 12);
        }
        attributes.Add(LanvoDex.Actions.PdfNamedAction.b("", 12), text);
        // The node's remaining attributes are copied trimmed and never overwrite the ones set
        // above, and one key is skipped. The check uses the untrimmed key but Add uses the trimmed
        // one, so a key that differs from a present key only by outer spaces makes Add throw.
        foreach (DictionaryEntry entry in node.Attributes)
        {
            if (!attributes.ContainsKey(entry.Key.ToString()) && entry.Key.ToString() != LanvoDex.Actions.PdfNamedAction.b("", 12))
            {
                attributes.Add(entry.Key.ToString().Trim(), entry.Value.ToString().Trim());
            }
        }
        ConfigNode pathNode = new ConfigNode(LanvoDex.Actions.PdfNamedAction.b("", 12), attributes, (ConfigNode)null);
        this.BuildShapes(pathNode, element, size, true);
    }

    /// <summary>
    /// Draws one glyph for the node and moves LineWidth forward so later calls place their glyphs
    /// after it.
    /// </summary>
    internal void RenderRuns(ConfigNode node, LayoutElement2 element, SizeF size)
    {
        try
        {
            string fontKey = "";
            if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            {
                fontKey = node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 7)].ToString();
            }
            // With no cached font for the key, the method returns and draws nothing.
            if (!this.aait.ContainsKey(fontKey))
            {
                return;
            }
            GlyphFontMetrics font = (GlyphFontMetrics)this.aait[fontKey];
            string name = node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 7)].ToString();
            // Only one leading character is removed before the ValueTable lookup.
            if (name.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            {
                name = name.Remove(0, 1);
            }
            if (!this.ValueTable.ContainsKey(name))
            {
                return;
            }
            // Defaults are used when the parent lacks an attribute: Height for the size, 0 for x
            // and y.
            float fontSize = this.Height;
            float x = 0f;
            float y = 0f;
            if (node.GetParentNode().Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            {
                x = this.ResolveLength(node.GetParentNode().Attributes[LanvoDex.Actions.PdfNamedAction.b("", 7)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 7), node);
            }
            if (node.GetParentNode().Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            {
                y = this.ResolveLength(node.GetParentNode().Attributes[LanvoDex.Actions.PdfNamedAction.b("", 7)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 7), node);
            }
            if (node.GetParentNode().Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 7)))
            {
                fontSize = this.ResolveLength(node.GetParentNode().Attributes[LanvoDex.Actions.PdfNamedAction.b("", 7)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 7), node);
            }
            // fontSize 20 with FamilyName "1000" gives scale 0.02.
            float scale = fontSize / (float)Convert.ToDecimal(font.FamilyName);
            // ValueTable maps the name to the key used in font.Glyphs.
            string glyph = font.Glyphs[this.ValueTable[name].ToString()].ToString();
            // Adding LineWidth to x puts successive glyphs side by side on one line.
            this.AppendSegment(node, glyph, scale, x + this.LineWidth, y, element, size, true);
            // The advance is 0.7 of the size, 14 at size 20. It runs last, so a failure above
            // leaves LineWidth unchanged.
            this.LineWidth += fontSize * 0.7f;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Sets style.FontName to a fixed key and builds that font only on first use. Every later call
    /// reuses the cached entry before laying out the text.
    /// </summary>
    private void RegisterFont(ConfigNode node, LayoutElement2 element, SizeF size, TextStyle2 style, float x, float y)
    {
        string fontKey = LanvoDex.Actions.PdfNamedAction.b("", 17);
        style.FontName = fontKey;
        if (!this.aait.ContainsKey(fontKey))
        {
            GlyphFontMetrics font = new GlyphFontMetrics();
            MetricsTable metrics = new MetricsTable();
            font.FontName = fontKey;
            // Units per em are stored as text in FamilyName, where the scale code reads them back.
            font.FamilyName = metrics.UnitsPerEm.ToString();
            foreach (DictionaryEntry entry in metrics.Entries)
            {
                if (entry.Value != null && entry.Value is AttributeEntry)
                {
                    AttributeEntry glyph = (AttributeEntry)entry.Value;
                    // Only AttributeEntry values are taken, and the first entry for a glyph name
                    // wins.
                    if (!font.Outlines.ContainsKey(glyph.Name))
                    {
                        font.Outlines.Add(glyph.Name, glyph.Data);
                    }
                }
            }
            this.aait.Add(font.FontName, font);
        }
        this.LayoutText(node, element, size, fontKey, style, x, y);
    }

    /// <summary>
    /// Each offset is one resolved attribute or 0, plus a second resolved attribute if present. For
    /// example, 10 and 5 give 15, and an absent first attribute with 5 gives 5.
    /// </summary>
    internal void ComputeOffsets(ConfigNode node, SizeF size)
    {
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            this.OffsetX = this.ResolveLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node);
        }
        else
        {
            this.OffsetX = 0f;
        }
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            this.OffsetX += this.ResolveLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node);
        }
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            this.OffsetY = this.ResolveLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node);
        }
        else
        {
            this.OffsetY = 0f;
        }
        if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 13)))
        {
            this.OffsetY += this.ResolveLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node);
        }
    }
}
