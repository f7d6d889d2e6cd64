/*
 * Renders text as vector glyph outlines taken from fonts held in PageTable. Each character becomes
 * a path node whose transform carries its position and scale, and ApplyStyleAttributes draws that
 * node. LayoutText walks a string, advancing both a local left edge and the shared OffsetX, and
 * may end with a decoration line drawn through DrawPath. RegisterFont builds a FontInfo from
 * FontDescriptor2 the first time a name is needed, stores it in PageTable and then calls
 * LayoutText. LayoutLines draws one glyph found through FontTable and advances accumulatedOffset,
 * while ComputeOffsets sets the OffsetX and OffsetY that LayoutText later adds to.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Lays out the text of a node glyph by glyph and adds a decoration line when one is requested.
    /// </summary>
    /// <param name="node">The text node.</param>
    /// <param name="element">The drawing target.</param>
    /// <param name="size">The available size.</param>
    /// <param name="fontName">Name of the registered font.</param>
    /// <param name="state">The current text state.</param>
    /// <param name="x">Left.</param>
    /// <param name="y">Baseline.</param>
    internal void LayoutText(SvgElementNode node, DrawingElement element, SizeF size, string fontName, TextState state, float x, float y)
    {
        // Trim drops leading and trailing whitespace, so only inner spaces take the half-size
        // advance; empty or all-space Content draws nothing and leaves OffsetX unchanged.
        string text = node.Content.Trim();
        float left = x;
        float top = y;
        // start keeps the first left edge, because left moves on with every glyph and the
        // decoration must begin where the text began.
        float start = left;
        // The font must already be in PageTable, as RegisterFont ensures; a Hashtable indexer
        // gives null for an absent key.
        FontInfo font = (FontInfo)PageTable[fontName];
        int index = 0;
        while (index < text.Length)
        {
            char character = text[index];
            float advance = state.FontSize;
            // Spaces advance by half the font size, so FontSize 12 gives a 6-point step; other
            // characters use MeasureCharacterWidth.
            if (character == ' ')
            {
                advance = state.FontSize / 2f;
            }
            else
            {
                advance = MeasureCharacterWidth(character, state);
            }
            float scale = 1f;
            // Scale maps font units to points: FontSize 12 with UnitsPerEm "1000" gives 0.012;
            // with no UnitsPerEm the outline keeps scale 1.
            if (!string.IsNullOrEmpty(font.UnitsPerEm))
            {
                scale = state.FontSize / (float)Convert.ToDecimal(font.UnitsPerEm);
            }
            // Glyphs is keyed by the character as a one-character string; a character with no
            // entry falls back to one fixed glyph key.
            if (font.Glyphs.ContainsKey(character.ToString()))
            {
                AppendRunText(node, font.Glyphs[character.ToString()].ToString(), scale, left, top, element, size, true);
            }
            else
            {
                AppendRunText(node, font.Glyphs[PdfNamedAction.b("", 12)].ToString(), scale, left, top, element, size, true);
            }
            // left and OffsetX move by the same advance, and OffsetX keeps the running end of the
            // text, which the decoration width reads.
            left += advance;
            OffsetX += advance;
            index++;
        }
        // Any one of the three flags adds a single line; the branches below pick only its vertical
        // position.
        if (state.Kerning || state.Ligatures || state.Justified)
        {
            SvgElementNode decoration = new SvgElementNode(PdfNamedAction.b("", 12), new Hashtable(), null);
            decoration.Styles.Add(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
            if (node.Styles.ContainsKey(PdfNamedAction.b("", 12)))
            {
                decoration.Styles.Add(PdfNamedAction.b("", 12), node.Styles[PdfNamedAction.b("", 12)].ToString());
            }
            else
            {
                decoration.Styles.Add(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
            }
            decoration.Styles.Add(PdfNamedAction.b("", 12), start.ToString());
            // Kerning takes precedence over Ligatures, which takes precedence over Justified; for
            // FontSize 12 and baseline y the line sits at y+1.2, y−9.6 or y−4.
            if (state.Kerning)
            {
                float lineY = y + state.FontSize / 10f;
                decoration.Styles.Add(PdfNamedAction.b("", 12), lineY.ToString());
            }
            else if (state.Ligatures)
            {
                float lineY = y - state.FontSize * 0.8f;
                decoration.Styles.Add(PdfNamedAction.b("", 12), lineY.ToString());
            }
            else
            {
                float lineY = y - state.FontSize / 3f;
                decoration.Styles.Add(PdfNamedAction.b("", 12), lineY.ToString());
            }
            // Width runs from x to the final OffsetX; with OffsetX equal to x on entry and two
            // 6-point advances the width is 12.
            float width = OffsetX - x;
            decoration.Styles.Add(PdfNamedAction.b("", 12), width.ToString());
            // Thickness scales with the font, so FontSize 14 gives 1.
            float thickness = state.FontSize / 14f;
            decoration.Styles.Add(PdfNamedAction.b("", 12), thickness.ToString());
            if (node.Styles.ContainsKey(PdfNamedAction.b("", 12)))
            {
                decoration.Styles.Add(PdfNamedAction.b("", 12), node.Styles[PdfNamedAction.b("", 12)].ToString());
            }
            DrawPath(decoration, element, size, true);
        }
    }
    #region Private methods

    /// <summary>
    /// Builds a glyph node from the path data and the node's attributes and applies its styles.
    /// </summary>
    /// <param name="node">The owner node.</param>
    /// <param name="pathData">The glyph outline.</param>
    /// <param name="scale">Scale of the glyph.</param>
    /// <param name="x">Left.</param>
    /// <param name="y">Baseline.</param>
    /// <param name="element">The drawing target.</param>
    /// <param name="size">The available size.</param>
    /// <param name="appendSuffix">If set to <c>true</c>, appends the extra scale marker.</param>
    private void AppendRunText(SvgElementNode node, string pathData, float scale, float x, float y, DrawingElement element, SizeF size, bool appendSuffix)
    {
        // attributes gathers the path data, a transform string built step by step, and then copies
        // of the node's own styles.
        Hashtable attributes = new Hashtable();
        attributes.Add(PdfNamedAction.b("", 0), pathData);
        string transform = "";
        if (node.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            transform = transform + node.Styles[PdfNamedAction.b("", 0)];
        }
        // Numbers are written with the invariant culture so a decimal comma never enters the
        // transform text; x and y follow any transform already present on the node.
        transform = transform + PdfNamedAction.b("", 0) + Convert.ToString(x, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 0) + Convert.ToString(y, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 0);
        if (node.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            transform = transform + PdfNamedAction.b("", 0) + node.Styles[PdfNamedAction.b("", 0)].ToString() + PdfNamedAction.b("", 0);
        }
        // scale is written twice, at 123 and 128, with a fixed piece between and, when
        // appendSuffix is set, one more piece; every caller here passes true.
        transform = transform + PdfNamedAction.b("", 0) + Convert.ToString(scale, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 0);
        if (appendSuffix)
        {
            transform += PdfNamedAction.b("", 0);
        }
        transform = transform + Convert.ToString(scale, CultureInfo.InvariantCulture) + PdfNamedAction.b("", 0);
        // A style on ParentNode is converted to points and negated, so 5 becomes -5, before it is
        // added to the end of the transform.
        if (node.ParentNode.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            float offset = ConvertToPoints(node.ParentNode.Styles[PdfNamedAction.b("", 0)].ToString(), "", node);
            transform += PdfNamedAction.b("", 0) + (offset * -1f) + PdfNamedAction.b("", 0);
        }
        attributes.Add(PdfNamedAction.b("", 0), transform);
        // A style is copied only when its untrimmed key is not yet present and is not the excluded
        // key, so the path data and transform set above are kept; keys and values are trimmed as
        // they are copied.
        foreach (DictionaryEntry entry in node.Styles)
        {
            if (!attributes.ContainsKey(entry.Key.ToString()) && entry.Key.ToString() != PdfNamedAction.b("", 0))
            {
                attributes.Add(entry.Key.ToString().Trim(), entry.Value.ToString().Trim());
            }
        }
        // The glyph node has no parent and is drawn at once through ApplyStyleAttributes.
        SvgElementNode glyph = new SvgElementNode(PdfNamedAction.b("", 0), attributes, null);
        ApplyStyleAttributes(glyph, element, size, true);
    }
    #endregion
    /// <summary>
    /// Draws a single referenced glyph of a registered font and advances the running offset.
    /// </summary>
    /// <param name="node">The glyph reference node.</param>
    /// <param name="element">The drawing target.</param>
    /// <param name="size">The available size.</param>
    internal void LayoutLines(SvgElementNode node, DrawingElement element, SizeF size)
    {
        // Any exception, such as a missing style or glyph key, is swallowed; the rest is skipped,
        // including the advance of accumulatedOffset, and nothing is reported.
        try
        {
            string fontName = "";
            if (node.Styles.ContainsKey(PdfNamedAction.b("", 3)))
            {
                fontName = node.Styles[PdfNamedAction.b("", 3)].ToString();
            }
            if (PageTable.ContainsKey(fontName))
            {
                FontInfo font = (FontInfo)PageTable[fontName];
                string reference = node.Styles[PdfNamedAction.b("", 3)].ToString();
                // Remove(0, 1) strips one leading character when the reference starts with the
                // fixed prefix, leaving the key used for FontTable.
                if (reference.StartsWith(PdfNamedAction.b("", 3)))
                {
                    reference = reference.Remove(0, 1);
                }
                if (FontTable.ContainsKey(reference))
                {
                    // fontSize keeps bottomMargin unless the parent supplies its own size style.
                    float fontSize = bottomMargin;
                    float left = 0f;
                    float top = 0f;
                    if (node.Parent().Styles.ContainsKey(PdfNamedAction.b("", 3)))
                    {
                        left = ConvertToPoints(node.Parent().Styles[PdfNamedAction.b("", 3)].ToString(), PdfNamedAction.b("", 3), node);
                    }
                    if (node.Parent().Styles.ContainsKey(PdfNamedAction.b("", 3)))
                    {
                        top = ConvertToPoints(node.Parent().Styles[PdfNamedAction.b("", 3)].ToString(), PdfNamedAction.b("", 3), node);
                    }
                    if (node.Parent().Styles.ContainsKey(PdfNamedAction.b("", 3)))
                    {
                        fontSize = ConvertToPoints(node.Parent().Styles[PdfNamedAction.b("", 3)].ToString(), PdfNamedAction.b("", 3), node);
                    }
                    // Unlike LayoutText, UnitsPerEm is used without an emptiness check; fontSize
                    // 12 with "1000" gives 0.012.
                    float scale = fontSize / (float)Convert.ToDecimal(font.UnitsPerEm);
                    // The lookup has two steps: FontTable maps the reference to a glyph name, and
                    // GlyphsByName maps that name to the outline.
                    string pathData = font.GlyphsByName[FontTable[reference].ToString()].ToString();
                    AppendRunText(node, pathData, scale, left + accumulatedOffset, top, element, size, true);
                    // Each glyph advances by 0.7 of the font size whatever its shape, so 12 gives
                    // 8.4; the offset persists across calls so successive glyphs line up.
                    accumulatedOffset += fontSize * 0.7f;
                }
            }
        }
        catch (Exception)
        {
        }
    }
    #region Private methods

    /// <summary>
    /// Registers the default font when it is missing and lays out the node's text with it.
    /// </summary>
    /// <param name="node">The text node.</param>
    /// <param name="element">The drawing target.</param>
    /// <param name="size">The available size.</param>
    /// <param name="state">The current text state.</param>
    /// <param name="x">Left.</param>
    /// <param name="y">Baseline.</param>
    private void RegisterFont(SvgElementNode node, DrawingElement element, SizeF size, TextState state, float x, float y)
    {
        // state.FontName is set even when the font is already registered.
        string fontName = PdfNamedAction.b("", 15);
        state.FontName = fontName;
        // The font is built only once per name; later calls reuse the PageTable entry.
        if (!PageTable.ContainsKey(fontName))
        {
            FontInfo font = new FontInfo();
            FontDescriptor2 descriptor = new FontDescriptor2();
            font.Name = fontName;
            font.UnitsPerEm = descriptor.UnitsPerEm.ToString();
            IDictionaryEnumerator enumerator = descriptor.Glyphs.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                // Only non-null GlyphEntry values are copied, keyed by Unicode; for a repeated
                // Unicode the first one met wins, so the enumeration order of descriptor.Glyphs
                // decides which outline is kept.
                if (entry.Value != null)
                {
                    if (entry.Value is GlyphEntry)
                    {
                        GlyphEntry glyph = (GlyphEntry)entry.Value;
                        if (!font.Glyphs.ContainsKey(glyph.Unicode))
                        {
                            font.Glyphs.Add(glyph.Unicode, glyph.PathData);
                        }
                    }
                }
            }
            PageTable.Add(font.Name, font);
        }
        // LayoutText then finds the font in PageTable under fontName.
        LayoutText(node, element, size, fontName, state, x, y);
    }
    #endregion
    /// <summary>
    /// Reads the horizontal and vertical offsets of a node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="size">The available size.</param>
    internal void ComputeOffsets(SvgElementNode node, SizeF size)
    {
        // OffsetX comes from one style or resets to 0, and a second style may then add to it;
        // values 10 and 5 give 15.
        if (node.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            OffsetX = ConvertToPoints(node.Styles[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), node);
        }
        else
        {
            OffsetX = 0;
        }
        if (node.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            OffsetX += ConvertToPoints(node.Styles[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), node);
        }
        // OffsetY follows the same pattern: it is set from one style or reset to 0, then
        // optionally increased by another.
        if (node.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            OffsetY = ConvertToPoints(node.Styles[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), node);
        }
        else
        {
            OffsetY = 0;
        }
        if (node.Styles.ContainsKey(PdfNamedAction.b("", 0)))
        {
            OffsetY += ConvertToPoints(node.Styles[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), node);
        }
    }
}
