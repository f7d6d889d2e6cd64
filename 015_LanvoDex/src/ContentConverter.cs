/*
 * Turns parsed PDF dictionary nodes into content-stream text: label strings are drawn one
 * character at a time with optional line decorations, and summary labels are drawn from a cached
 * style entry. BuildStyleTable makes sure StyleTable holds a glyph map for the font key before
 * WriteLabels casts that entry, and WriteLabels calls DrawText once per character. DrawText builds
 * the marked-content operators and passes a new node to ApplyFieldLayout. PenX is shared state
 * that ComputeMetrics sets, WriteLabels advances per glyph and then reads back to size the
 * decoration, while RenderSummary advances accumulatedHeight after each label.
 */
using System;
using System.Collections;
using System.Globalization;
using LanvoDex.Actions;

internal partial class ContentConverter
{
    /// <summary>
    /// Draws each character of the label at a running x offset, then optionally emits one
    /// decoration node spanning the drawn run; srid must already be a key of StyleTable because the
    /// entry is cast without a check.
    /// </summary>
    internal void WriteLabels(PdfDictionary lbnumbering,
        ContentStream contentStream,
        System.Drawing.SizeF pageSize,
        string srid,
       TextStyle fontInfo,
       float posx,
       float posy)
    {
        // Leading and trailing whitespace is dropped, so an all-space label draws nothing but can
        // still produce a decoration.
        string labelText = lbnumbering.ᜈ.Trim();

        float woffset = posx;
        // startX keeps the original left edge for the decoration, since woffset moves forward with
        // every glyph.
        float startX = woffset;

        ActionEntry2 listInfo = (ActionEntry2)StyleTable[srid];

        char[] charset = labelText.ToCharArray();
        foreach (char codechar in charset)
        {
            float adjustSpace;

            if (codechar == ' ')
            {
                // A space is not measured; it advances by half of fontInfo.ᜄ, so 12 gives 6.
                adjustSpace = fontInfo.ᜄ / 2;
            }
            else
            {
                adjustSpace = MeasureGlyphWidth(codechar, fontInfo);
            }

            float fontscale = 1f;
            if (!string.IsNullOrEmpty(listInfo.ᜈ))
            {
                // The scale is fontInfo.ᜄ divided by the entry's numeric ᜈ, for example 12 / 1000
                // = 0.012; Convert.ToDecimal throws if ᜈ is not a number in the current culture.
                fontscale = fontInfo.ᜄ / (float)Convert.ToDecimal(listInfo.ᜈ);
            }

            // Characters with no entry in the glyph map fall back to a fixed key instead.
            if (listInfo.ᜂ.ContainsKey(codechar.ToString()))
            {
                this.DrawText(lbnumbering, listInfo.ᜂ[codechar.ToString()].ToString(), fontscale, woffset, posy, contentStream, pageSize, true);
            }
            else
            {
                this.DrawText(lbnumbering, listInfo.ᜂ[PdfNamedAction.b("", 5)].ToString(), fontscale, woffset, posy, contentStream, pageSize, true);
            }

            woffset += adjustSpace;
            // PenX is advanced together with woffset so the decoration width below can be derived
            // from it.
            PenX += adjustSpace;
        }

        // No decoration node is built unless at least one of the three style flags is set.
        if (!fontInfo.ᜋ && !fontInfo.ᜌ && !fontInfo.ᜍ)
        {
            return;
        }

        PdfDictionary decoration = new PdfDictionary(PdfNamedAction.b("", 5), new Hashtable(), null);
        decoration.ggb.Add(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));

        if (lbnumbering.ggb.ContainsKey(PdfNamedAction.b("", 5)))
        {
            decoration.ggb.Add(PdfNamedAction.b("", 5), lbnumbering.ggb[PdfNamedAction.b("", 5)].ToString());
        }
        else
        {
            decoration.ggb.Add(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        }

        decoration.ggb.Add(PdfNamedAction.b("", 5), startX.ToString());

        // The flags are checked in order and only the first one that is set picks the vertical
        // position: with posy 700 and ᜄ 12, the offsets give 701.2, 690.4 and 696.
        if (fontInfo.ᜋ)
        {
            decoration.ggb.Add(PdfNamedAction.b("", 5), (posy + fontInfo.ᜄ / 10f).ToString());
        }
        else if (fontInfo.ᜌ)
        {
            decoration.ggb.Add(PdfNamedAction.b("", 5), (posy - fontInfo.ᜄ * 0.8f).ToString());
        }
        else if (fontInfo.ᜍ)
        {
            decoration.ggb.Add(PdfNamedAction.b("", 5), (posy - fontInfo.ᜄ / 3f).ToString());
        }

        // The width is PenX minus posx, which equals the summed advances only when PenX started at
        // posx.
        decoration.ggb.Add(PdfNamedAction.b("", 5), (PenX - posx).ToString());
        // The line thickness scales with fontInfo.ᜄ, so 14 gives 1.
        decoration.ggb.Add(PdfNamedAction.b("", 5), (fontInfo.ᜄ / 14f).ToString());

        if (lbnumbering.ggb.ContainsKey(PdfNamedAction.b("", 5)))
        {
            decoration.ggb.Add(PdfNamedAction.b("", 5), lbnumbering.ggb[PdfNamedAction.b("", 5)].ToString());
        }

        RenderAppearance(decoration, contentStream, pageSize, true);
    }

    /// <summary>
    /// Builds the text operators for one glyph string and hands them, with the node's other
    /// attributes, to ApplyFieldLayout as a new node.
    /// </summary>
    private void DrawText(PdfDictionary node,
        string textvalue,
        float fontscale,
       float posx,
       float posy,
    ContentStream contentStream,
    System.Drawing.SizeF pageSize,
    bool believeIt)
    {
       
        Hashtable attributes = new Hashtable();
        attributes.Add(PdfNamedAction.b("", 19), textvalue);

        string content = "";
        if (node.ggb.ContainsKey(PdfNamedAction.b("", 19)))
        {
            content = content + node.ggb[PdfNamedAction.b("", 19)];
        }

        String previous = content;
        // Td moves the text position to posx, posy and BDC opens a marked-content span; numbers
        // use the invariant culture so decimals are written with a dot.
        content = previous + PdfNamedAction.b("/P", 19) + Convert.ToString(posx, CultureInfo.InvariantCulture) + PdfNamedAction.b(" ", 19) + Convert.ToString(posy, CultureInfo.InvariantCulture) + PdfNamedAction.b(" Td /Span BDC \r\n", 19);

        if (node.ggb.ContainsKey(PdfNamedAction.b("", 19)))
        {
            content = content + PdfNamedAction.b("", 19) + node.ggb[PdfNamedAction.b("", 19)].ToString() + PdfNamedAction.b("", 19);
        }

        content += PdfNamedAction.b(" /P ", 19) + Convert.ToString(fontscale, CultureInfo.InvariantCulture) + PdfNamedAction.b(" BDC \r\n", 19);

        // Every caller shown passes true, so ET is always appended here.
        if (believeIt)
        {
            content += PdfNamedAction.b(" ET \r\n", 19);
        }

        content += Convert.ToString(fontscale, CultureInfo.InvariantCulture) + PdfNamedAction.b(" EMC \r\n", 19);

        if (node.gfz.ggb.ContainsKey(PdfNamedAction.b("", 19)))
        {
            //Font Vertical Position
            float lineHeight = this.ResolveLengthValue(node.gfz.ggb[PdfNamedAction.b("", 19)].ToString(), "", node);
            // The resolved line height is negated before TL sets the leading.
            string leading = PdfNamedAction.b("", 19) + Convert.ToString(lineHeight * -1, CultureInfo.InvariantCulture) + PdfNamedAction.b(" TL", 19);
            content += leading;
        }

        attributes.Add(PdfNamedAction.b("", 19), content);

        // Any attribute of the source node whose key is not already set is copied with key and
        // value trimmed, except for one excluded key.
        foreach (DictionaryEntry entry in node.ggb)
        {
            if (attributes.ContainsKey(entry.Key.ToString()))
            {
                continue;
            }

            if (entry.Key.ToString() == PdfNamedAction.b("", 19))
            {
                continue;
            }

            attributes.Add(entry.Key.ToString().Trim(), entry.Value.ToString().Trim());
        }

        PdfDictionary textNode = new PdfDictionary(PdfNamedAction.b("", 19), attributes, null);
        ApplyFieldLayout(textNode, contentStream, pageSize, true);
    }

    /// <summary>
    /// Draws one label chosen through LabelKeys from the node's style entry and returns silently if
    /// the style key or label key is unknown; any exception is caught and discarded, so a failure
    /// just skips the label.
    /// </summary>
    internal void RenderSummary(PdfDictionary node, ContentStream contentStream, System.Drawing.SizeF pageSize)
    {
        try
        {
            string styleKey = "";
            float offsetX;
            float offsetY;
            float size;
            if (node.ggb.ContainsKey(PdfNamedAction.b("", 19)))
            {
                styleKey = node.ggb[PdfNamedAction.b("", 19)].ToString();
            }

            if (!StyleTable.ContainsKey(styleKey))
            {
                return;
            }

            ActionEntry2 entry = (ActionEntry2)StyleTable[styleKey];

            string labelKey = node.ggb[PdfNamedAction.b("", 19)].ToString();
            if (labelKey.StartsWith(PdfNamedAction.b("", 19)))
            {
                // A single leading marker character is removed before the lookup.
                labelKey = labelKey.Remove(0, 1);
            }

            if (!LabelKeys.ContainsKey(labelKey))
            {
                return;
            }

            // The size defaults to fontSize and both offsets to 0 when the parent's attributes are
            // absent.
            size = fontSize;
            offsetX = 0;
            offsetY = 0;

            if (node.ᜅ().ggb.ContainsKey(PdfNamedAction.b("", 19)))
            {
                offsetX = this.ResolveLengthValue(node.ᜅ().ggb[PdfNamedAction.b("", 19)].ToString(), PdfNamedAction.b("", 19), node);
            }

            if (node.ᜅ().ggb.ContainsKey(PdfNamedAction.b("", 19)))
            {
                offsetY = this.ResolveLengthValue(node.ᜅ().ggb[PdfNamedAction.b("", 19)].ToString(), PdfNamedAction.b("", 19), node);
            }

            if (node.ᜅ().ggb.ContainsKey(PdfNamedAction.b("", 19)))
            {
                size = this.ResolveLengthValue(node.ᜅ().ggb[PdfNamedAction.b("", 19)].ToString(), PdfNamedAction.b("", 19), node);
            }

            // The scale is size divided by the entry's numeric ᜈ, as in WriteLabels.
            float scale = size / (float)Convert.ToDecimal(entry.ᜈ);
            string labelText = entry.jkl[LabelKeys[labelKey].ToString()].ToString();
            this.DrawText(node, labelText, scale, (offsetX + accumulatedHeight), offsetY, contentStream, pageSize, true);
            // accumulatedHeight is added to offsetX on each call, so with size 10 each following
            // label shifts by another 7.
            accumulatedHeight += size * 0.7f;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Creates and caches the style entry for a fixed font key once, then draws the labels through
    /// WriteLabels, which needs that entry to be present.
    /// </summary>
    private void BuildStyleTable(PdfDictionary node, ContentStream contentStream,
       System.Drawing.SizeF pageSize, TextStyle listInfo, float defoffsetx, float defoffsety)
    {
        //find font code
        string keysFont = PdfNamedAction.b("", 11);
        listInfo.ᜁ = keysFont;
       
        if (!StyleTable.ContainsKey(keysFont))
        {
            ActionEntry2 curObj = new ActionEntry2();
            TextBlock textBlock = new TextBlock();

            curObj.ᜇ = keysFont;
            curObj.ᜈ = textBlock.ᜃ.ToString();

            // Only non-null FontEntry values are taken, and for a repeated mue the first mui is
            // kept.
            foreach (DictionaryEntry item in textBlock.ᜁ)
            {
                if (item.Value == null)
                {
                    continue;
                }

                if (!(item.Value is FontEntry))
                {
                    continue;
                }

                FontEntry fontEntry = (FontEntry)item.Value;

                if (curObj.ᜂ.ContainsKey(fontEntry.mue))
                {
                    continue;
                }

                curObj.ᜂ.Add(fontEntry.mue, fontEntry.mui);
            }

            StyleTable.Add(curObj.ᜇ, curObj);
        }

        this.WriteLabels(node, contentStream, pageSize, keysFont, listInfo, defoffsetx, defoffsety);
    }

    /// <summary>
    /// Sets PenX and PenY each from one attribute, or to 0 when it is absent, and then adds a
    /// second attribute's resolved length to each if that attribute is present.
    /// </summary>
    internal void ComputeMetrics(PdfDictionary node, System.Drawing.SizeF pageSize)
    {   

        if (node.ggb.ContainsKey(PdfNamedAction.b("", 12)))
        {
            PenX = this.ResolveLengthValue(node.ggb[PdfNamedAction.b("", 12)].ToString(), PdfNamedAction.b("", 12), node);

        }
        else
        {
            PenX = 0;
        }


        if (node.ggb.ContainsKey(PdfNamedAction.b("", 12)))
        {
            PenX += this.ResolveLengthValue(node.ggb[PdfNamedAction.b("", 12)].ToString(), PdfNamedAction.b("", 12), node);

        }


        if (node.ggb.ContainsKey(PdfNamedAction.b("", 12)))
        {
            PenY = this.ResolveLengthValue(node.ggb[PdfNamedAction.b("", 12)].ToString(), PdfNamedAction.b("", 12), node);

        }
        else
        {
            PenY = 0;
        }


        if (node.ggb.ContainsKey(PdfNamedAction.b("", 12)))
        {
            PenY += this.ResolveLengthValue(node.ggb[PdfNamedAction.b("", 12)].ToString(), PdfNamedAction.b("", 12), node);

        }
        

    }
}
