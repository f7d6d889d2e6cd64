/*
 * Lays out text as glyph outlines. RegisterFont makes sure destinationsByName holds a
 * GlyphPathCache for a fixed charset key, filling its Advances from a new FontMetrics, and then
 * calls LayoutRun. LayoutRun walks the node's text one character at a time, picks that character's
 * stored path or a fallback entry, and passes it to EmitSegment with a scale taken from
 * widths.aakt and the cache's FontName. Both the local x and the shared offsetX field grow by each
 * character's width. EmitSegment builds an attribute Hashtable and hands it to BuildPathCommands.
 * FlushFontRuns emits one glyph and advances CurrentOffset, and ComputeLineMetrics resets offsetX
 * and lineHeight from node attributes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;

internal partial class ActionDictionaryReader
{
    internal void LayoutRun(PdfDictionary3 node, LayoutNode layout, SizeF pageSize, string fontKey, CharWidthTable widths, float startX, float startY)
    {
        const int i0 = 5;
        string Locale;
        float x;
        float y;
        float X;
        GlyphPathCache Charset;
        string Text;
        int oi;
        float Height_;
        PdfDictionary3 Template;
        // The text is trimmed, so leading and trailing whitespace gets no glyph and no advance.
        Locale = node.irf.Trim();
        x = startX;
        y = startY;
        // X keeps the starting position for the decoration drawn after the loop, because x moves
        // with every character.
        X = x;
        // RegisterFont adds this entry before it calls here. A key that is absent from
        // destinationsByName gives null, and reading FontName below then throws.
        Charset = (GlyphPathCache)destinationsByName[fontKey];
        Text = Locale;

        for (oi = 0; oi < Text.Length; oi++)
        {
            char cd = Text[oi];
            Height_ = widths.aakt;
            if (cd == ' ')
            {
                // A space advances by half of aakt, so aakt 12 moves x by 6. Every other character
                // is measured by MeasureGlyphWidth.
                Height_ = widths.aakt / 2.0f;
            }
            else
            {
                Height_ = MeasureGlyphWidth(cd, widths);
            }

            float h;

            // The scale divides aakt by FontName read as a decimal. For example, aakt 12 and
            // FontName "1000" give 0.012. Convert.ToDecimal uses the current culture, and a
            // non-numeric value throws. A null or empty FontName leaves the scale at 1.
            if (string.IsNullOrEmpty(Charset.FontName) == false)
            {
                h = widths.aakt / (float)Convert.ToDecimal(Charset.FontName);
            }
            else
            {
                h = 1.0f;
            }

            // Advances is keyed by one-character strings. A character with no entry is drawn with
            // the path stored under the fallback key.
            if (Charset.Advances.ContainsKey(cd.ToString()) == true)
            {
                EmitSegment(node, Charset.Advances[cd.ToString()].ToString(), h, x, y, layout, pageSize, true);
            }
            else
            {
                EmitSegment(node, Charset.Advances[PdfNamedAction.b("", i0)].ToString(), h, x, y, layout, pageSize, true);
            }

            x += Height_;
            // offsetX is a field, so it keeps this run's total width on top of whatever it held
            // before. If it equals startX on entry, three glyphs 6 wide move it from 10 to 28, and
            // the width written below is 18.
            offsetX += Height_;
        }

        // The decoration is built only when at least one of aala, aalb or aalc is set. Otherwise
        // the run ends after the glyphs.
        if (widths.aala == false && widths.aalb == false && widths.aalc == false)
        {
            return;
        }

        Template = new PdfDictionary3(PdfNamedAction.b("", i0), new Hashtable(), null);
        Template.iqz.Add(PdfNamedAction.b("", i0), PdfNamedAction.b("", i0));

        // This copies the node's own value when it has one and otherwise uses a default.
        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == false)
        {
            Template.iqz.Add(PdfNamedAction.b("", i0), PdfNamedAction.b("", i0));
        }
        else
        {
            Template.iqz.Add(PdfNamedAction.b("", i0), node.iqz[PdfNamedAction.b("", i0)].ToString());
        }

        Template.iqz.Add(PdfNamedAction.b("", i0), X.ToString());

        // Only the first flag that is set picks the vertical position. With aakt 12 and startY
        // 100, aala gives 101.2, aalb gives 90.4 and aalc gives 96. These ToString calls use the
        // current culture, unlike the invariant formatting in EmitSegment.
        if (widths.aala == true)
        {
            Template.iqz.Add(PdfNamedAction.b("", i0), (startY + widths.aakt / 10.0f).ToString());
        }
        else if (widths.aalb == true)
        {
            Template.iqz.Add(PdfNamedAction.b("", i0), (startY - widths.aakt * 0.8f).ToString());
        }
        else if (widths.aalc == true)
        {
            Template.iqz.Add(PdfNamedAction.b("", i0), (startY - widths.aakt / 3.0f).ToString());
        }

        Template.iqz.Add(PdfNamedAction.b("", i0), (offsetX - startX).ToString());
        // This value scales with aakt, so aakt 14 gives 1.
        Template.iqz.Add(PdfNamedAction.b("", i0), (widths.aakt / 14.0f).ToString());

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            Template.iqz.Add(PdfNamedAction.b("", i0), node.iqz[PdfNamedAction.b("", i0)].ToString());
        }

        PaintBorderGroup(Template, layout, pageSize, true);
    }

    /// <summary>
    /// Wraps one glyph path in a new PdfDictionary3. It writes the path data and a composed string
    /// of position, optional node values and scale, then copies the node's other attributes and
    /// sends the result to BuildPathCommands.
    /// </summary>
    private void EmitSegment(PdfDictionary3 node, string pathData, float scale, float x, float y, LayoutNode layout, SizeF pageSize, bool mirror)
    {
        const int i0 = 12;
        Hashtable h;
        float b;
        h = new Hashtable();
        h.Add(PdfNamedAction.b("", i0), pathData);
        string l;
        l = "";

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            l += node.iqz[PdfNamedAction.b("", i0)];
        }

        // x and y are formatted with InvariantCulture, so the decimal separator is a period on
        // every locale.
        l += PdfNamedAction.b("", i0) + Convert.ToString(x, CultureInfo.InvariantCulture) + PdfNamedAction.b("", i0) + Convert.ToString(y, CultureInfo.InvariantCulture) + PdfNamedAction.b("", i0);

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            l += PdfNamedAction.b("", i0) + node.iqz[PdfNamedAction.b("", i0)].ToString() + PdfNamedAction.b("", i0);
        }

        l += PdfNamedAction.b("", i0) + Convert.ToString(scale, CultureInfo.InvariantCulture) + PdfNamedAction.b("", i0);

        // When mirror is true, an extra token goes between the two copies of the scale. Every call
        // shown here passes true.
        if (mirror == true)
        {
            l += PdfNamedAction.b("", i0);
        }

        l += Convert.ToString(scale, CultureInfo.InvariantCulture) + PdfNamedAction.b("", i0);

        // When node.iqx carries this attribute, its parsed length is negated before it is
        // appended.
        if (node.iqx.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            b = this.ParseLength(node.iqx.iqz[PdfNamedAction.b("", i0)].ToString(), "", node);
            string M;
            M = PdfNamedAction.b("", i0) + (-b) + PdfNamedAction.b("", i0);
            l += M;
        }

        h.Add(PdfNamedAction.b("", i0), l);

        // Every node attribute except the excluded key is copied, trimmed. Keys already placed in
        // h are not overwritten.
        foreach (System.Collections.DictionaryEntry i in node.iqz)
        {
            string Key = i.Key.ToString();
            if (Key != PdfNamedAction.b("", i0))
            {
                if (h.ContainsKey(Key) == false)
                {
                    h.Add(Key.Trim(), i.Value.ToString().Trim());
                }
            }
        }

        PdfDictionary3 Template;
        Template = new PdfDictionary3(PdfNamedAction.b("", i0), h, null);
        this.BuildPathCommands(Template, layout, pageSize, true);
    }

    internal void FlushFontRuns(PdfDictionary3 node, LayoutNode layout, SizeF pageSize)
    {
        const int i0 = 3;
        // Any exception, such as a missing attribute or an unparsable FontName, ends the call
        // silently and emits nothing.
        try
        {
            string Charset = "";
            if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)))
            {
                Charset = node.iqz[PdfNamedAction.b("", i0)].ToString();
            }

            float height = 0.0f;
            float wr = 0.0f;
            float aeh = 0.0f;

            if (this.destinationsByName.ContainsKey(Charset) == true)
            {
                GlyphPathCache Charsets = (GlyphPathCache)destinationsByName[Charset];
                string s = node.iqz[PdfNamedAction.b("", i0)].ToString();
                // One leading character is removed before the name is looked up in fontNameIndex.
                if (s.StartsWith(PdfNamedAction.b("", i0)) == true)
                {
                    s = s.Remove(0, 1);
                }

                if (this.fontNameIndex.ContainsKey(s) == true)
                {
                    // height falls back to defaultTolerance, and both offsets fall back to 0, when
                    // node.iqx lacks the matching attributes.
                    height = defaultTolerance;
                    wr = 0.0f;
                    aeh = 0.0f;

                    if (node.iqx.iqz.ContainsKey(PdfNamedAction.b("", i0)))
                    {
                        wr = this.ParseLength(node.iqx.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
                    }

                    if (node.iqx.iqz.ContainsKey(PdfNamedAction.b("", i0)))
                    {
                        aeh = this.ParseLength(node.iqx.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
                    }

                    if (node.iqx.iqz.ContainsKey(PdfNamedAction.b("", i0)))
                    {
                        height = this.ParseLength(node.iqx.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
                    }

                    // The scale works like LayoutRun's: a height of 10 with FontName "1000" gives
                    // 0.01.
                    float lb = height / (float)Convert.ToDecimal(Charsets.FontName);

                    string F = Charsets.GlyphPaths[this.fontNameIndex[s].ToString()].ToString();
                    this.EmitSegment(node, F, lb, wr + this.CurrentOffset, aeh, layout, pageSize, true);
                    // CurrentOffset grows by 0.7 × height, for example 7 for a height of 10. This
                    // shifts each later glyph right by that amount.
                    this.CurrentOffset += height * 0.7f;
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// The charset cache is created only the first time its key is seen. Later calls reuse it, so
    /// FontMetrics is read once per key.
    /// </summary>
    private void RegisterFont(PdfDictionary3 node, LayoutNode layout, SizeF pageSize, CharWidthTable widths, float startX, float startY)
    {
        const int i0 = 13;
        string CharsetName;
        CharsetName = PdfNamedAction.b("", i0);
        widths.aakq = CharsetName;

        if (this.destinationsByName.ContainsKey(CharsetName) == false)
        {
            GlyphPathCache CharsetTable = new GlyphPathCache();
            FontMetrics Bpip = new FontMetrics();
            CharsetTable.FontFamily = CharsetName;
            CharsetTable.FontName = Bpip.lna.ToString();

            foreach (DictionaryEntry i in Bpip.lmy)
            {
                if (i.Value is CharacterMapping)
                {
                    CharacterMapping pe = (CharacterMapping)i.Value;

                    // When two mappings share an aamu key, the first one's aamy is kept.
                    if (CharsetTable.Advances.ContainsKey(pe.aamu) == false)
                    {
                        CharsetTable.Advances.Add(pe.aamu, pe.aamy);
                    }
                }
            }

            this.destinationsByName.Add(CharsetTable.FontFamily, CharsetTable);
        }

        this.LayoutRun(node, layout, pageSize, CharsetName, widths, startX, startY);
    }

    /// <summary>
    /// The first two attributes are summed into offsetX and the next two into lineHeight. A missing
    /// first attribute resets its total to 0. LayoutRun later adds glyph widths to this offsetX.
    /// </summary>
    internal void ComputeLineMetrics(PdfDictionary3 node, SizeF pageSize)
    {
        const int i0 = 12;

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            this.offsetX = this.ParseLength(node.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
        }
        else
        {
            this.offsetX = 0;
        }

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            offsetX += this.ParseLength(node.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
        }

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            lineHeight = this.ParseLength(node.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
        }
        else
        {
            lineHeight = 0;
        }

        if (node.iqz.ContainsKey(PdfNamedAction.b("", i0)) == true)
        {
            lineHeight += this.ParseLength(node.iqz[PdfNamedAction.b("", i0)].ToString(), PdfNamedAction.b("", i0), node);
        }
    }
}
