/*
 * Renders text as scaled glyph outline paths. CollectSegments makes sure FontCache holds a glyph
 * cache for a fixed font, built from the outlines in a TextSource, then calls LayoutLine.
 * LayoutLine walks the trimmed text one character at a time, scales each glyph path by the style
 * size over the cache's Title value and passes it to RenderText, which builds a transform string
 * and a new attribute table for AddFieldAppearance. LayoutLine advances both a local pen and the
 * shared OffsetX field, then may draw one decoration line through DrawBorderShape. LayoutParagraph
 * draws one aliased symbol and advances the shared baseOffset field, and ResetLineOffsets sets
 * OffsetX and OffsetY from node attributes.
 */
using System.Globalization;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

partial class AnnotationPainter
{
    #region

    /// <summary>
    /// Expects fontName to be cached in FontCache already, which CollectSegments ensures before
    /// calling.
    /// </summary>
    internal void LayoutLine(ActionDictionary node, ShapeGroup2 group, SizeF pageSize, String fontName, TextStyle3 style, float x, float y)
    {
        string text = node.Text.Trim();
        float curPos = x;
        float lineY = y;
        float startPos = curPos;

        GlyphCache glyphCache;
        glyphCache = (GlyphCache)FontCache[fontName];

        string tmpForRank = text;

        for (int i = 0; i < tmpForRank.Length; i++)
        {
            char character = tmpForRank[i];
            float offset;
            // A space advances by half the font size (size 12 gives 6) and is not measured; every
            // other character is measured with MeasureCharBounds.
            if (character == ' ')
            {
                offset = (style.Size / 2);
            }
            else
            {
                offset = MeasureCharBounds(character, style);
            }

            // The glyph scale is 1 when Title is null or empty; otherwise it is size divided by
            // Title parsed as a decimal with the current culture, so size 12 with Title "1000"
            // gives 0.012.
            float lineVerticalOffset = 1f;
            if (!string.IsNullOrEmpty(glyphCache.Title))
            {
                lineVerticalOffset = style.Size / (float)Convert.ToDecimal(glyphCache.Title);
            }

            // A character with no outline in Lookup is drawn with the outline stored under a fixed
            // fallback key, so the pen still advances by that character's width.
            if (glyphCache.Lookup.ContainsKey(character.ToString()))
            {
                this.RenderText(node, (String)glyphCache.Lookup[character.ToString()].ToString(), lineVerticalOffset, curPos, lineY, group, pageSize, true);
            }
            else
            {
                this.RenderText(node, (String)glyphCache.Lookup[PdfNamedAction.b("", 19)].ToString(), lineVerticalOffset, curPos, lineY, group, pageSize, true);
            }

            // OffsetX gets the same advance as curPos, so OffsetX - x later gives the run width
            // when OffsetX was equal to x on entry.
            curPos += offset;
            OffsetX += offset;
        }

        // At most one decoration is drawn: underline is chosen over overline, and overline over
        // strikeout.
        if (!(style.Underline || style.Overline || style.Strikeout))
        {
            return;
        }

        // The decoration node is given its colour (copied from the text node when present), its
        // start x, its vertical position, its width and a thickness of size / 14.
        ActionDictionary decoration = new ActionDictionary(PdfNamedAction.b("", 19), new Hashtable(), null);
        decoration.Attributes.Add(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 19)))
        {
            decoration.Attributes.Add(PdfNamedAction.b("", 19), node.Attributes[PdfNamedAction.b("", 19)].ToString());
        }
        else
        {
            decoration.Attributes.Add(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
        }

        decoration.Attributes.Add(PdfNamedAction.b("", 19), startPos.ToString());

        float newOffsetY;
        if (style.Underline)
        {
            // For size 14 the line sits at y + 1.4 for underline, y - 11.2 for overline or y -
            // 4.67 for strikeout, and it is 1 unit thick.
            newOffsetY = y + (style.Size / 10);
            decoration.Attributes.Add(PdfNamedAction.b("", 19), newOffsetY.ToString());
        }
        else if (style.Overline)
        {
            newOffsetY = y - (style.Size) * 0.8F;
            decoration.Attributes.Add(PdfNamedAction.b("", 19), newOffsetY.ToString());
        }
        else if (style.Strikeout)
        {
            newOffsetY = y - (style.Size / 3);
            decoration.Attributes.Add(PdfNamedAction.b("", 19), newOffsetY.ToString());
        }

        // Uses the shared OffsetX, not curPos, so the width includes any offset OffsetX held
        // before this call.
        decoration.Attributes.Add(PdfNamedAction.b("", 19), (OffsetX - x).ToString());
        decoration.Attributes.Add(PdfNamedAction.b("", 19), (style.Size / 14).ToString());

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 19)))
        {
            decoration.Attributes.Add(PdfNamedAction.b("", 19), node.Attributes[PdfNamedAction.b("", 19)].ToString());
        }

        // Draws the decoration after the glyphs, so it is painted over them.
        DrawBorderShape(decoration, group, pageSize, true);
    }



    /// <summary>
    /// Builds one path element: any existing transform from the node comes first, then a
    /// translation to x,y, an optional node segment, and the scale written twice, with an extra
    /// segment between the two values when isGlyph is true.
    /// </summary>
    private void RenderText(ActionDictionary node, String pathData, float scale, float x, float y, ShapeGroup2 group, SizeF pageSize, bool isGlyph)
    {

        Hashtable itemCollForTextCenter = new Hashtable();
        itemCollForTextCenter.Add(PdfNamedAction.b("", 18), pathData);
        String transform = "";

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 18)))
        {
            transform += node.Attributes[PdfNamedAction.b("", 18)];
        }

        // InvariantCulture keeps a dot as the decimal separator in every locale.
        transform += PdfNamedAction.b("", 18) + Convert.ToString(x, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 18) + Convert.ToString(y, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 18);

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 18)))
        {
            transform += PdfNamedAction.b("", 18) + node.Attributes[PdfNamedAction.b("", 18)].ToString() + PdfNamedAction.b("", 18);
        }

        transform += PdfNamedAction.b("", 18) + Convert.ToString(scale, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 18);

        if (isGlyph)
        {
            transform += PdfNamedAction.b("", 18);
        }

        transform += Convert.ToString(scale, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 18);

        if (node.Owner.Attributes.ContainsKey(PdfNamedAction.b("", 18)))
        {
            // The owner's attribute is converted to points and negated, so an offset of 5 is
            // written as -5 at the end of the transform.
            float offset = this.ConvertToPoints(node.Owner.Attributes[PdfNamedAction.b("", 18)].ToString(), "", node);

            string newY = PdfNamedAction.b("", 18) + (offset * -1) + PdfNamedAction.b("", 18);
            transform += newY;
        }

        itemCollForTextCenter.Add(PdfNamedAction.b("", 18), transform);

        // Path data and transform are already set, so those node attributes are skipped, which
        // also keeps Hashtable.Add from throwing on a duplicate key; one further key is left out,
        // and the copied keys and values are trimmed.
        foreach (DictionaryEntry de in node.Attributes)
        {
            if (itemCollForTextCenter.ContainsKey(de.Key.ToString()))
            {
            }
            else if (de.Key.ToString() != PdfNamedAction.b("", 18))
            {
                itemCollForTextCenter.Add(de.Key.ToString().Trim(), de.Value.ToString().Trim());
            }
        }

        ActionDictionary mmm = new ActionDictionary(PdfNamedAction.b("", 18), itemCollForTextCenter, null);
        AddFieldAppearance(mmm, group, pageSize, true);
    }

    /// <summary>
    /// Draws a single aliased symbol at the shared baseOffset, then moves baseOffset on for the
    /// next symbol.
    /// </summary>
    internal void LayoutParagraph(ActionDictionary node, ShapeGroup2 group, SizeF pageSize)
    {
        try
        {
            string stdFont = "";
            GlyphCache glyphCache;

            if (node.Attributes.ContainsKey(PdfNamedAction.b("", 2)))
            {
                stdFont = node.Attributes[PdfNamedAction.b("", 2)].ToString();
            }

            // Returns without drawing anything when the requested font has not been cached.
            if (FontCache.ContainsKey(stdFont))
            {
            }
            else
            {
                return;
            }
            glyphCache = (GlyphCache)FontCache[stdFont];

            string symbol = node.Attributes[PdfNamedAction.b("", 2)].ToString();

            // Drops the first character when it matches the prefix, so the alias lookup uses the
            // bare symbol name.
            if (symbol.StartsWith(PdfNamedAction.b("", 2)))
            {
                symbol = symbol.Remove(0, 1);
            }

            if (aliasTable.ContainsKey(symbol))
            {
                // Width falls back to FontSize, and hight and top fall back to 0, when the parent
                // does not have the matching attribute.
                float width = FontSize;
                float hight = 0f;
                float top = 0f;

                if (node.GetParent().Attributes.ContainsKey(PdfNamedAction.b("", 2)))
                {
                    hight = this.ConvertToPoints(node.GetParent().Attributes[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                }
                if (node.GetParent().Attributes.ContainsKey(PdfNamedAction.b("", 2)))
                {
                    top = this.ConvertToPoints(node.GetParent().Attributes[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                }
                if (node.GetParent().Attributes.ContainsKey(PdfNamedAction.b("", 2)))
                {
                    width = this.ConvertToPoints(node.GetParent().Attributes[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                }

                // Scale is width over Title, so a width of 10 with Title "1000" gives 0.01; hight
                // + baseOffset is passed as the x position.
                float font = width / (float)Convert.ToDecimal(glyphCache.Title);
                var tmp = glyphCache.Entries[aliasTable[symbol].ToString()];
                this.RenderText(node, (String)tmp.ToString(), font, hight + baseOffset, top, group, pageSize, true);
                // Symbols are spaced at 70% of their width, so a width of 10 moves baseOffset by
                // 7.
                baseOffset += width * 0.7F;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Always uses one fixed font, which it writes into style.FontName, and builds that font's
    /// cache only on the first call.
    /// </summary>
    private void CollectSegments(ActionDictionary node, ShapeGroup2 group, SizeF pageSize, TextStyle3 style, float x, float y)
    {
        string fontName = PdfNamedAction.b("", 19);
        style.FontName = fontName;

        if (FontCache.ContainsKey(fontName))
        {

        }
        else
        {
            GlyphCache glyphCache = new GlyphCache();
            var source = new TextSource();
            glyphCache.FontName = fontName;
            // Title holds units-per-em as text, and LayoutLine and LayoutParagraph divide by it to
            // scale glyphs.
            glyphCache.Title = source.UnitsPerEm.ToString();

            foreach (DictionaryEntry de in source.Glyphs)
            {
                if (de.Value is GlyphOutline)
                {
                    GlyphOutline outline;
                    outline = (GlyphOutline)de.Value;
                    // Entries that are not GlyphOutline are skipped, and only the first outline
                    // found for each character is kept.
                    if (!glyphCache.Lookup.ContainsKey(outline.Character))
                    {
                        glyphCache.Lookup.Add(outline.Character, outline.PathData);
                    }
                }
            }

            FontCache.Add(glyphCache.FontName, glyphCache);
        }

        LayoutLine(node, group, pageSize, fontName, style, x, y);
    }

    /// <summary>
    /// Sets OffsetX from one attribute, or to 0 when it is absent, then adds a second attribute if
    /// present; OffsetY is set the same way, and both are converted to points first.
    /// </summary>
    internal void ResetLineOffsets(ActionDictionary node, SizeF pageSize)
    {
        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 1)))
        {
            OffsetX = this.ConvertToPoints(node.Attributes[PdfNamedAction.b("", 1)].ToString(), PdfNamedAction.b("", 1), node);
        }
        else
        {
            OffsetX = 0;
        }

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 1)))
        {
            OffsetX += this.ConvertToPoints(node.Attributes[PdfNamedAction.b("", 1)].ToString(), PdfNamedAction.b("", 1), node);
        }

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 1)))
        {
            OffsetY = this.ConvertToPoints(node.Attributes[PdfNamedAction.b("", 1)].ToString(), PdfNamedAction.b("", 1), node);
        }
        else
        {
            OffsetY = 0;
        }

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 1)))
        {
            OffsetY += this.ConvertToPoints(node.Attributes[PdfNamedAction.b("", 1)].ToString(), PdfNamedAction.b("", 1), node);
        }
    }
    #endregion


}
