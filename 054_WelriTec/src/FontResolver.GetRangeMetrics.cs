/*
 * Computes font metrics (height, ascent, descent, size, em size, line spacing) for text ranges,
 * symbols, shapes and paragraphs, and caches them. GetUsePsConversion picks the path: ResolvedFont
 * metrics go into the resolved-font cache, while System.Drawing fonts go into a per-Font cache
 * plus a per-family cache. The same class also builds StringFormat objects for measuring and picks
 * a text color that turns white over dark cell, text box or paragraph backgrounds. It also detects
 * hyperlink or table-of-contents context and shifts bounds for subscript and superscript runs,
 * whose size it divides by 1.5.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Both branches resolve the run's font the same way. They differ only in whether the
    /// ResolvedFont itself or its GetFont() Drawing font is measured, and so in which cache is
    /// filled.
    /// </summary>
    internal FontMetrics GetRangeMetrics(TextRange range, bool isFormatted)
    {
        // This rectangle exists only because ResolveRunFont takes bounds by ref; the updated value
        // is discarded here.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();
        if (this.GetUsePsConversion())
            return this.GetRunFontMetrics(this.ResolveRunFont(range, range.CharacterFormat, ref bounds, isFormatted));
        else
            return this.GetFontMetrics(this.ResolveRunFont(range, range.CharacterFormat, ref bounds, isFormatted).GetFont());
    }

    internal FontMetrics GetRangeMetricsDefault(TextRange range)
    {
        return this.GetRangeMetrics(range, false);
    }

    /// <summary>
    /// In the non-conversion path a symbol measures CharacterFormat.Font directly, while shapes and
    /// paragraphs below go through GetFont(format).
    /// </summary>
    internal FontMetrics GetSymbolMetrics(Symbol symbol)
    {
        if (this.GetUsePsConversion())
            return this.GetRunFontMetrics(this.ResolveDefaultFont(symbol.CharacterFormat));
        else
            return this.GetFontMetrics(symbol.CharacterFormat.Font);
    }

    internal FontMetrics GetShapeMetrics(ShapeObject shape)
    {
        if (this.GetUsePsConversion())
            return this.GetRunFontMetrics(this.ResolveDefaultFont(shape.CharacterFormat));
        else
            return this.GetFontMetrics(this.GetFont(shape.CharacterFormat));
    }

    internal FontMetrics GetParagraphMetrics(Paragraph paragraph)
    {
        if (this.GetUsePsConversion())
            return this.GetRunFontMetrics(this.ResolveDefaultFont(paragraph.BreakCharacterFormat));
        else
            return this.GetFontMetrics(this.GetFont(paragraph.BreakCharacterFormat));
    }

    /// <summary>
    /// On a cache miss the metrics come from a FontBuilder created from the font's name, size and
    /// style. The family entry is added only if absent, so the first font seen for a family fixes
    /// that family's em size and name.
    /// </summary>
    internal FontMetrics GetFontMetrics(Font font)
    {
        if (this.GetFontMetricsCache().ContainsKey(font))
            return this.GetFontMetricsCache()[font];
        FontMetrics metrics = new FontMetrics();
        FontBuilder builder = new FontBuilder(font.Name, font.Size, font.Style);
        if (!this.GetFamilyMetricsCache().ContainsKey(font.FontFamily))
        {
            FontFamilyMetrics family = new FontFamilyMetrics();
            family.SetEmSize(builder.GetEmSize());
            family.SetFamilyName(builder.GetFont().GetFamily().GetName());
            this.GetFamilyMetricsCache().Add(font.FontFamily, family);
        }
        metrics.SetHeight((double)builder.GetHeight());
        metrics.SetAscent((double)builder.GetAscent());
        metrics.SetDescent((double)builder.GetDescent());
        metrics.SetSize((double)font.Size);
        metrics.SetEmSize(builder.GetEmSize());
        metrics.SetLineSpacing((double)builder.GetLineSpacing());
        // Storing the result means later calls for this key return the same FontMetrics instance
        // without building a FontBuilder again.
        this.GetFontMetricsCache().Add(font, metrics);
        return metrics;
    }

    /// <summary>
    /// These wrappers read through GetFontMetrics, so the first call for a font also fills both
    /// caches.
    /// </summary>
    internal float GetFontSize(Font font)
    {
        return (float)this.GetFontMetrics(font).GetSize();
    }

    internal float GetFontAscent(Font font)
    {
        return (float)this.GetFontMetrics(font).GetAscent();
    }

    /// <summary>
    /// A null font yields a fresh, uncached FontFamilyMetrics. On a miss this fills the family
    /// cache and, if absent, the per-font cache, so a later GetFontMetrics for the same font is a
    /// hit. The em size here comes from the built font's family, while GetFontMetrics stores
    /// builder.GetEmSize(); whichever method first sees a family decides the cached value.
    /// </summary>
    private FontFamilyMetrics GetFamilyMetrics(Font font)
    {
        FontFamilyMetrics family = new FontFamilyMetrics();
        if (font == null)
            return family;
        if (this.GetFamilyMetricsCache().ContainsKey(font.FontFamily))
            return this.GetFamilyMetricsCache()[font.FontFamily];
        FontBuilder builder = new FontBuilder(font.Name, font.Size, font.Style);
        family.SetEmSize(builder.GetFont().GetFamily().GetEmSize());
        family.SetFamilyName(builder.GetFont().GetFamily().GetName());
        this.GetFamilyMetricsCache().Add(font.FontFamily, family);
        if (!this.GetFontMetricsCache().ContainsKey(font))
        {
            FontMetrics metrics = new FontMetrics();
            metrics.SetHeight((double)builder.GetHeight());
            metrics.SetAscent((double)builder.GetAscent());
            metrics.SetDescent((double)builder.GetDescent());
            metrics.SetSize((double)font.Size);
            metrics.SetEmSize(builder.GetEmSize());
            metrics.SetLineSpacing((double)builder.GetLineSpacing());
            this.GetFontMetricsCache().Add(font, metrics);
        }
        return family;
    }

    private float GetRunLineSpacing(ResolvedFont font)
    {
        return (float)this.GetRunFontMetrics(font).GetLineSpacing();
    }

    /// <summary>
    /// Returns the descent of the run's metrics as the baseline value.
    /// </summary>
    private float GetRunBaseline(ResolvedFont font)
    {
        return (float)this.GetRunFontMetrics(font).GetDescent();
    }

    internal float GetRunSize(ResolvedFont font)
    {
        return (float)this.GetRunFontMetrics(font).GetSize();
    }

    /// <summary>
    /// Metrics are copied once from the ResolvedFont, with the em size taken from its family, and
    /// then served from the resolved-font cache.
    /// </summary>
    internal FontMetrics GetRunFontMetrics(ResolvedFont font)
    {
        FontMetrics metrics;
        if (this.GetResolvedFontMetricsCache().TryGetValue(font, out metrics))
            return this.GetResolvedFontMetricsCache()[font];
        metrics = new FontMetrics();
        metrics.SetHeight((double)font.GetHeight());
        metrics.SetAscent((double)font.GetAscent());
        metrics.SetDescent((double)font.GetDescent());
        metrics.SetSize((double)font.GetSize());
        metrics.SetEmSize(font.GetFamily().GetEmSize());
        metrics.SetLineSpacing((double)font.GetLineSpacing());
        this.GetResolvedFontMetricsCache().Add(font, metrics);
        return metrics;
    }

    internal float GetRunAscent(ResolvedFont font)
    {
        return (float)this.GetRunFontMetrics(font).GetAscent();
    }

    /// <summary>
    /// Both branches start from a copy of GenericTypographic, add MeasureTrailingSpaces so trailing
    /// spaces count toward measured width, disable clipping and trim by word. Only a non-null
    /// format with Bidi set adds right-to-left direction, so a null format always gives
    /// left-to-right.
    /// </summary>
    private StringFormat CreateStringFormat(CharacterFormat format)
    {
        StringFormat stringFormat;
        if (null == format || !format.Bidi)
        {
            stringFormat = new StringFormat(StringFormat.GenericTypographic);
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            stringFormat.FormatFlags |= StringFormatFlags.NoClip;
            stringFormat.Trimming = StringTrimming.Word;
            return stringFormat;
        }
        stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        stringFormat.FormatFlags |= StringFormatFlags.NoClip;
        stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        stringFormat.Trimming = StringTrimming.Word;
        return stringFormat;
    }

    private StringFormat CreateDefaultStringFormat()
    {
        return this.CreateStringFormat(null);
    }

    /// <summary>
    /// The caller owns the returned brush and must dispose it.
    /// </summary>
    private SolidBrush CreateBrush(Color color)
    {
        return new SolidBrush(color);
    }

    /// <summary>
    /// Picks a base color first. Outside a hyperlink, an explicit color with alpha above zero is
    /// used, and an empty or fully transparent color counts as automatic. Inside a hyperlink, the
    /// paragraph style's text color is used, and only Color.Empty counts as automatic.
    /// </summary>
    private Color ResolveTextColor(CharacterFormat format)
    {
        Color color = Color.Black;
        bool useBackground = false;
        if (!this.IsWithinHyperlink(this.SelectedRange))
        {
            if (format.TextColor.IsEmpty || format.TextColor.A <= 0)
                useBackground = true;
            else
                color = format.TextColor;
        }
        else
        {
            if (null != this.CurrentParagraph && null != this.CurrentParagraph.ParaStyle)
                color = this.CurrentParagraph.ParaStyle.CharacterFormat.TextColor;
            else
                color = Color.Black;
            useBackground = color == Color.Empty;
        }
        // A non-automatic color, or a selection with no owning paragraph, returns the base color
        // unchanged.
        if (!useBackground || null == this.SelectedRange || null == this.SelectedRange.OwnerParagraph)
            return color;
        // An automatic color starts as black and becomes opaque white if any checked background is
        // dark. Checks only ever set white, so one dark layer is enough. For example, a light cell
        // with a dark paragraph background still gives white.
        color = Color.Black;
        Paragraph paragraph = this.SelectedRange.OwnerParagraph;
        if (paragraph.IsInCell)
        {
            // Relies on IsInCell meaning the paragraph's OwnerTextBody is a TableCell.
            CellFormat cellFormat = (paragraph.OwnerTextBody as TableCell).CellFormat;
            if (!cellFormat.BackColor.IsEmpty && this.colorRules.IsDarkColor(cellFormat.BackColor))
                color = Color.FromArgb(255, 255, 255, 255);
            // Texture styles are excluded by name, so any style whose enum name contains
            // "Bdiagonal" is not treated as textured.
            bool textured = cellFormat.TextureStyle != TextureStyle.TextureNone
                && !cellFormat.TextureStyle.ToString().Contains("Bdiagonal");
            if (textured && !cellFormat.ForeColor.IsEmpty && this.colorRules.IsDarkColor(cellFormat.ForeColor))
                color = Color.FromArgb(255, 255, 255, 255);
            else if (cellFormat.BackColor.IsEmpty && paragraph.Owner.Owner.Owner is TextBoxTable)
            {
                TextBoxTable container = paragraph.Owner.Owner.Owner as TextBoxTable;
                if (this.colorRules.IsDarkColor(container.TextBox.Format.FillColor))
                    color = Color.FromArgb(255, 255, 255, 255);
            }
        }
        // The paragraph's own back color is checked even when the paragraph is not in a cell.
        if (!paragraph.Format.BackColor.IsEmpty && this.colorRules.IsDarkColor(paragraph.Format.BackColor))
            color = Color.FromArgb(255, 255, 255, 255);
        return color;
    }

    /// <summary>
    /// Replaces the font only when a document exists and the created font's name differs from the
    /// requested name, meaning the requested face was not obtained. The substitution table must
    /// also have an entry for the requested name. Size and style are kept.
    /// </summary>
    private void SubstituteFont(CharacterFormat format, string fontName, ref Font font)
    {
        if (null != format.Document && fontName != font.Name && format.Document.FontSubstitutionTable.ContainsKey(fontName))
            font = this.BuildFont(format.Document.FontSubstitutionTable[fontName], font.Size, font.Style, format);
    }

    /// <summary>
    /// First checks the paragraph's first child: a TableOfContent, or a hyperlink field whose
    /// bookmark name starts with the prefix from BookmarkStart.DecodeString. Only then, and only
    /// for TOC paragraphs, does it scan the children before the range.
    /// </summary>
    internal bool IsWithinHyperlink(TextRange range)
    {
        if (null != range && null != range.OwnerParagraph && null != range.OwnerParagraph.ChildObjects.FirstItem)
        {
            DocumentObject first = range.OwnerParagraph.ChildObjects.FirstItem;
            if (first is TableOfContent)
                return true;
            if (first is Field && (first as Field).Type == FieldType.FieldHyperlink)
            {
                if (null != new Hyperlink(first as Field).BookmarkName && new Hyperlink(first as Field).BookmarkName.StartsWith(BookmarkStart.DecodeString("", 10)))
                    return true;
            }
        }
        if (null == range || null == range.OwnerParagraph || !range.OwnerParagraph.IsTOCPara)
            return false;
        Paragraph paragraph = range.OwnerParagraph;
        int index = paragraph.ChildObjects.IndexOf(range);
        // The scan stops before the range itself; if IndexOf returns a negative value the loop
        // does not run and the result is false.
        for (int i = 0; i < index; i++)
        {
            if (paragraph.ChildObjects[i] is TableOfContent)
                return true;
            Field field = paragraph.ChildObjects[i] as Field;
            if (null != field && field.Type == FieldType.FieldHyperlink)
            {
                if (null != new Hyperlink(field).BookmarkName && new Hyperlink(field).BookmarkName.StartsWith(BookmarkStart.DecodeString("", 10)))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A superscript moves the top up by 10% of the range height. A subscript moves it down by a
    /// third of the font's Height, for example Height 15 gives 15 - 10 = 5. Either way the size is
    /// divided by 1.5, so 12pt becomes 8pt. Any other value leaves bounds unchanged and returns the
    /// full size.
    /// </summary>
    internal float GetSubSuperScriptOffset(TextRange range, CharacterFormat format, ref RectangleF bounds)
    {
        float size = format.Font.SizeInPoints;
        float top = bounds.Top;
        switch (format.SubSuperScript)
        {
            case SubSuperScript.SuperScript:
                bounds.Y = (float)(top - this.GetRangeHeight(range) * 0.1f);
                size /= 1.5f;
                break;
            case SubSuperScript.SubScript:
                // The integer Height is divided by 1.5f as a float, so the offset is not
                // truncated.
                int height = format.Font.Height;
                bounds.Y = (float)(top + (height - height / 1.5f));
                size /= 1.5f;
                break;
        }
        return size;
    }

    internal float ApplyScriptShift(SubSuperScript script, Font font, ref RectangleF bounds)
    {
        return this.ApplyScriptShiftFormatted(script, font, ref bounds, false);
    }

    /// <summary>
    /// When isFormatted is true the size is taken as already reduced and is not divided again. For
    /// a superscript, Y rises by the difference between the cached sizes of the original and scaled
    /// fonts. For example, 12 against 8 raises it by 4, and with isFormatted the difference is 0.
    /// For a subscript, Y drops by the scaled font's descent.
    /// </summary>
    internal float ApplyScriptShiftFormatted(SubSuperScript script, Font font, ref RectangleF bounds, bool isFormatted)
    {
        float size = font.SizeInPoints;
        float top = bounds.Top;
        switch (script)
        {
            case SubSuperScript.SuperScript:
                float fontSize = this.GetFontSize(font);
                if (!isFormatted)
                    size /= 1.5f;
                using (Font scaled = new Font(font.Name, size, font.Style))
                {
                    float scaledSize = this.GetFontSize(scaled);
                    bounds.Y = (float)(top - (fontSize - scaledSize));
                }
                break;
            case SubSuperScript.SubScript:
                if (!isFormatted)
                    size /= 1.5f;
                using (Font scaled = new Font(font.Name, size, font.Style))
                {
                    FontMetrics metrics = this.GetFontMetrics(scaled);
                    double descent = metrics.GetDescent();
                    bounds.Y = (float)(top + descent);
                }
                break;
        }
        return size;
    }

    internal float ApplyScriptShiftToRun(SubSuperScript script, ResolvedFont font, ref RectangleF bounds)
    {
        return this.ApplyScriptShiftToRunFormatted(script, font, ref bounds, false);
    }

    /// <summary>
    /// Mirrors ApplyScriptShiftFormatted for ResolvedFont. The scaled font comes from CreateFont
    /// with the same name and style, so the resolved-font cache gains an entry for each scaled size
    /// measured.
    /// </summary>
    internal float ApplyScriptShiftToRunFormatted(SubSuperScript script, ResolvedFont font, ref RectangleF bounds, bool isFormatted)
    {
        float size = font.GetSize();
        float top = bounds.Top;
        switch (script)
        {
            case SubSuperScript.SuperScript:
                float fontSize = this.GetRunSize(font);
                if (!isFormatted)
                    size /= 1.5f;
                ResolvedFont raised = this.CreateFont(font.GetName(), size, font.GetStyle());
                float raisedSize = this.GetRunSize(raised);
                bounds.Y = (float)(top - (fontSize - raisedSize));
                break;
            case SubSuperScript.SubScript:
                if (!isFormatted)
                    size /= 1.5f;
                ResolvedFont lowered = this.CreateFont(font.GetName(), size, font.GetStyle());
                FontMetrics metrics = this.GetRunFontMetrics(lowered);
                double descent = metrics.GetDescent();
                bounds.Y = (float)(top + descent);
                break;
        }
        return size;
    }
}
