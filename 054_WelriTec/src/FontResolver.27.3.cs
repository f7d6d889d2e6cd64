/*
 * Supplies font measurements, drawing settings and text colors for page layout. Metric queries for
 * ranges, symbols, shapes and paragraph marks take one of two routes, chosen by UsePsCoversion:
 * FontHandle objects, whose metrics are kept in the run cache, or System.Drawing fonts, whose
 * metrics and family ascent/descent are kept in the font and family caches. Each cache entry is
 * built on the first lookup and reused afterwards. Superscript and subscript helpers shrink the
 * size and move the layout rectangle using these cached metrics. Text colors fall back to black or
 * white, depending on cell, text box and paragraph backgrounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : PageLayouter, IDisposable
{
    #region Deafult font
    internal FontMetrics GetRangeMetrics(TextRange textRange)
    {
        return GetTextMetrics(textRange, false);
    }

    /// <summary>
    /// When UsePsCoversion is true, the symbol's format is turned into a FontHandle and measured
    /// through the run cache. Otherwise the format's own Font is measured through the font cache
    /// without calling CreateFont first.
    /// </summary>
    internal FontMetrics GetSymbolMetrics(Symbol symbol)
    {
        if (UsePsCoversion())
        {
            return GetRunMetrics(MeasureFormat(symbol.CharacterFormat));
        }
        else
        {
            return GetFontMetrics(symbol.CharacterFormat.Font);
        }
    }

    /// <summary>
    /// Same two routes as for symbols, except the System.Drawing route builds the Font with
    /// CreateFont from the shape's character format.
    /// </summary>
    internal FontMetrics GetShapeMetrics(ShapeObject shape)
    {
        if (UsePsCoversion())
        {
            return GetRunMetrics(MeasureFormat(shape.CharacterFormat));
        }
        else
        {
            return GetFontMetrics(CreateFont(shape.CharacterFormat));
        }
    }

    /// <summary>
    /// Measures the paragraph mark through the break character format, so empty lines still get a
    /// height from that format.
    /// </summary>
    internal FontMetrics GetParagraphMetrics(Paragraph para)
    {
        if (UsePsCoversion())
        {
            return GetRunMetrics(MeasureFormat(para.BreakCharacterFormat));
        }
        else
        {
            return GetFontMetrics(CreateFont(para.BreakCharacterFormat));
        }
    }

    /// <summary>
    /// Returns the cached entry when this Font is already a key. Otherwise one FontBuilder is
    /// created, and it fills both the family cache entry (if the family is new) and the font cache
    /// entry.
    /// </summary>
    internal FontMetrics GetFontMetrics(Font font)
    {
        FontMetrics result = new FontMetrics();
        if (GetFontCache().ContainsKey(font))
            return GetFontCache()[font];

        FontBuilder pf = new FontBuilder(font.Name, font.Size, font.Style);
        if (!GetFontFamilyCache().ContainsKey(font.FontFamily))
        {
            FontFamilyInfo ff = new FontFamilyInfo();
            // The family ascent here comes from the builder's baseline, while GetFontFamilyInfo
            // takes it from the horizontal header ascender; whichever method sees a family first
            // decides the cached value.
            ff.SetAscent(pf.GetBaseline());
            ff.SetDescent(pf.GetFontFile().GetHorizontalHeader().GetDescender());
            GetFontFamilyCache().Add(font.FontFamily, ff);
        }

        if (!GetFontCache().ContainsKey(font))
        {
            result.SetLeading(pf.GetLeading());
            result.SetAscent(pf.GetAscent());
            result.SetDescent(pf.GetDescent());
            // EmSize is the Font.Size in the font's own unit, which GetFontSize returns unchanged.
            result.SetEmSize(font.Size);
            result.SetDescent(pf.GetBaseline());
            result.SetHeight(pf.GetHeight());
            GetFontCache().Add(font, result);
        }
        return result;
    }

    internal float GetFontSize(Font font)
    {
        return (float)(GetFontMetrics(font).GetEmSize());
    }

    internal float GetFontAscent(Font font)
    {
        return (float)(GetFontMetrics(font).GetAscent());
    }

    /// <summary>
    /// A null font yields a new FontFamilyInfo with default values, and that object is not cached.
    /// For a new family this also fills the font cache for this font, so a later GetFontMetrics
    /// call finds it there.
    /// </summary>
    private FontFamilyInfo GetFontFamilyInfo(System.Drawing.Font font)
    {
        FontFamilyInfo ff = new FontFamilyInfo();
        if (font == null) return ff;

        if (GetFontFamilyCache().ContainsKey(font.FontFamily)) return GetFontFamilyCache()[font.FontFamily];

        FontBuilder pf = new FontBuilder(font.Name, font.Size, font.Style);
        ff.SetAscent(pf.GetFontFile().GetHorizontalHeader().GetAscender());
        ff.SetDescent(pf.GetFontFile().GetHorizontalHeader().GetDescender());
        GetFontFamilyCache().Add(font.FontFamily, ff);

        if (!GetFontCache().ContainsKey(font))
        {
            FontMetrics result = new FontMetrics();
            result.SetLeading(pf.GetLeading());
            result.SetAscent(pf.GetAscent());
            result.SetDescent(pf.GetDescent());
            result.SetEmSize(font.Size);
            result.SetDescent(pf.GetBaseline());
            result.SetHeight(pf.GetHeight());
            GetFontCache().Add(font, result);
        }
        return ff;
    }
    #endregion

    #region Custom font
    private float GetRunLeading(FontHandle font)
    {
        return (float)(GetRunMetrics(font).GetLeading());
    }

    private float GetRunDescent(FontHandle font)
    {
        return (float)(GetRunMetrics(font).GetDescent());
    }

    internal float GetRunSize(FontHandle font)
    {
        return (float)(GetRunMetrics(font).GetEmSize());
    }

    /// <summary>
    /// Metrics are keyed by the FontHandle itself. Handles created on the fly, as in the script
    /// placement helpers, therefore each add their own entry unless the handle type treats equal
    /// fonts as equal keys.
    /// </summary>
    internal FontMetrics GetRunMetrics(FontHandle f)
    {
        FontMetrics result;

        if (GetRunCache().ContainsKey(f))
        {
            result = GetRunCache()[f];
        }
        else
        {
            result = new FontMetrics();
            result.SetLeading(f.GetLeading());
            result.SetAscent(f.GetAscent());
            result.SetDescent(f.GetDescent());
            result.SetEmSize(f.GetSize());
            result.SetDescent(f.GetFamily().GetBaseline());
            result.SetHeight(f.GetHeight());
            if (!GetRunCache().ContainsKey(f))
            {
                GetRunCache().Add(f, result);
            }
        }

        return result;
    }

    internal float GetRunAscent(FontHandle font)
    {
        return (float)GetRunMetrics(font).GetAscent();
    }
    #endregion

    /// <summary>
    /// Starts from a copy of GenericTypographic. MeasureTrailingSpaces makes trailing blanks count
    /// in measured widths, and NoClip lets glyphs draw past the layout rectangle. A null format
    /// gets the same settings without the right-to-left flag.
    /// </summary>
    private StringFormat CreateStringFormat(CharacterFormat cf)
    {
        StringFormat result = new StringFormat(StringFormat.GenericTypographic);
        result.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        result.FormatFlags |= StringFormatFlags.NoClip;
        result.Trimming = StringTrimming.Word;

        if (cf != null)
        {
            if (cf.Bidi)
            {
                result.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
        }

        return result;
    }

    private StringFormat CreateDefaultStringFormat()
    {
        return CreateStringFormat(null);
    }

    private SolidBrush CreateBrush(Color color)
    {
        return new SolidBrush(color);
    }

    /// <summary>
    /// Picks the explicit color first. For a hyperlink or table-of-contents range, the paragraph
    /// style's text color is used, or black when there is no style. For other ranges, the run's
    /// TextColor is used unless it is empty or fully transparent. Only an empty result goes on to
    /// the background-based choice below.
    /// </summary>
    private Color ResolveTextColor(CharacterFormat textFormat)
    {
        Color result = Color.Black;
        bool bIsEmpty = false;

        if (IsHyperlinkRange(CurrentRange))
        {
            Color paraColor;
            if (CurrentParagraph != null && CurrentParagraph.ParaStyle != null)
            {
                paraColor = CurrentParagraph.ParaStyle.CharacterFormat.TextColor;
            }
            else
            {
                paraColor = Color.Black;
            }
            result = paraColor;
            bIsEmpty = (result == Color.Empty);
        }
        else
        {
            Color curColor = textFormat.TextColor;
            if (curColor.IsEmpty || curColor.A <= 0)
            {
                bIsEmpty = true;
            }
            else
            {
                result = curColor;
            }
        }

        // With no current range or owner paragraph, an empty color simply returns black, so the
        // background checks never run.
        if (!bIsEmpty || CurrentRange == null || CurrentRange.OwnerParagraph == null)
        {
            return result;
        }

        result = Color.Black;

        // Inside a cell, the text turns white when colorRangeChecker accepts the cell back color,
        // or the texture foreground color for textures whose name lacks "TextureStyle_25". It also
        // turns white when the cell has no back color, sits in a ShapeContainer2 and
        // colorRangeChecker accepts the text box fill.
        if (CurrentRange.OwnerParagraph.IsInCell)
        {
            // IsInCell is taken to mean that OwnerTextBody is a TableCell; any other owner would
            // make cellFormat null.
            CellFormat cellFormat = (CurrentRange.OwnerParagraph.OwnerTextBody as TableCell).CellFormat;

            if (!cellFormat.BackColor.IsEmpty && colorRangeChecker.IsInRange(cellFormat.BackColor))
            {
                result = Color.FromArgb(255, 255, 255, 255);
            }

            if (cellFormat.TextureStyle != TextureStyle.TextureNone
                && !cellFormat.TextureStyle.ToString().Contains("TextureStyle_25")
                && !cellFormat.ForeColor.IsEmpty
                && colorRangeChecker.IsInRange(cellFormat.ForeColor))
            {
                result = Color.FromArgb(255, 255, 255, 255);
            }
            else if (cellFormat.BackColor.IsEmpty && CurrentRange.OwnerParagraph.Owner.Owner.Owner is ShapeContainer2)
            {
                ShapeContainer2 container = CurrentRange.OwnerParagraph.Owner.Owner.Owner as ShapeContainer2;
                if (colorRangeChecker.IsInRange(container.TextBox.Format.FillColor))
                {
                    result = Color.FromArgb(255, 255, 255, 255);
                }
            }
        }

        // The paragraph back color is checked last, so an accepted paragraph shade makes the text
        // white even when no cell rule matched. For example, a run with alpha 0 in a shaded
        // paragraph is drawn white.
        Color bg = CurrentRange.OwnerParagraph.Format.BackColor;
        if (!bg.IsEmpty && colorRangeChecker.IsInRange(CurrentRange.OwnerParagraph.Format.BackColor))
        {
            result = Color.FromArgb(255, 255, 255, 255);
        }

        return result;
    }

    /// <summary>
    /// sourceFont is replaced only when all of these hold: the format belongs to a document, the
    /// requested name differs from the font actually created, and the document's substitution table
    /// lists that name. The replacement keeps the original size and style.
    /// </summary>
    private void SubstituteFont(CharacterFormat textFormat, string fontName, ref Font sourceFont)
    {
        if (textFormat.Document != null)
        {
            if (fontName != sourceFont.Name)
            {
                if (textFormat.Document.FontSubstitutionTable.ContainsKey(fontName))
                {
                    sourceFont = CreateFontFromName(textFormat.Document.FontSubstitutionTable[fontName],
                        sourceFont.Size, sourceFont.Style, textFormat);
                }
            }
        }
    }

    /// <summary>
    /// A range counts as a link when its paragraph starts with a table of contents, or with a
    /// hyperlink field whose bookmark name has the prefix returned by BookmarkStart.b. In a TOC
    /// paragraph, only the items before the run are checked for the same conditions, so a run at
    /// index 0 checks nothing.
    /// </summary>
    internal bool IsHyperlinkRange(TextRange run)
    {
        if (run != null && run.OwnerParagraph != null)
        {
            if (run.OwnerParagraph.ChildObjects.FirstItem != null)
            {
                if (run.OwnerParagraph.ChildObjects.FirstItem is TableOfContent)
                {
                    return true;
                }
                else if (run.OwnerParagraph.ChildObjects.FirstItem is Field
                    && (run.OwnerParagraph.ChildObjects.FirstItem as Field).Type == FieldType.FieldHyperlink
                    && new Hyperlink(run.OwnerParagraph.ChildObjects.FirstItem as Field).BookmarkName != null
                    && new Hyperlink(run.OwnerParagraph.ChildObjects.FirstItem as Field).BookmarkName.StartsWith(BookmarkStart.b("", 6)))
                {
                    return true;
                }
            }
        }

        if (run != null && run.OwnerParagraph != null && run.OwnerParagraph.IsTOCPara)
        {
            Paragraph p = run.OwnerParagraph;
            int index = p.ChildObjects.IndexOf(run);

            for (int i = 0; i < index; i++)
            {
                if (p.ChildObjects[i] is TableOfContent)
                {
                    return true;
                }
                else if (p.ChildObjects[i] is Field
                    && (p.ChildObjects[i] as Field).Type == FieldType.FieldHyperlink
                    && new Hyperlink(p.ChildObjects[i] as Field).BookmarkName != null
                    && new Hyperlink(p.ChildObjects[i] as Field).BookmarkName.StartsWith(BookmarkStart.b("", 6)))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Superscript moves the rectangle up by a tenth of the run's measured width. Subscript moves
    /// it down by a third of Font.Height: a height of 15 gives 15 - 10 = 5. Both cases divide the
    /// point size by 1.5, so 12 becomes 8. Any other value leaves the rectangle alone and returns
    /// the full size.
    /// </summary>
    internal float ApplyScriptOffset(TextRange textRange, CharacterFormat textFormat, ref RectangleF layout)
    {
        float result = textFormat.Font.SizeInPoints;
        float top = layout.Top;
        SubSuperScript script = textFormat.SubSuperScript;

        switch (script)
        {
            case SubSuperScript.SuperScript:
                layout.Y = (float)(top - MeasureRunWidth(textRange) * 0.1f);
                result /= 1.5f;
                break;

            case SubSuperScript.SubScript:
                int fontHeight = textFormat.Font.Height;
                layout.Y = (float)(top + (fontHeight - fontHeight / 1.5f));
                result /= 1.5f;
                break;
        }

        return result;
    }

    internal float ApplyFontScriptPlacement(SubSuperScript textFormat, Font curFont, ref RectangleF layout)
    {
        return ApplyFontScriptPlacementWithOptions(textFormat, curFont, ref layout, false);
    }

    /// <summary>
    /// With bKeepSize the size is not reduced. Superscript then gets a zero shift, while subscript
    /// still moves down by the font's descent.
    /// </summary>
    internal float ApplyFontScriptPlacementWithOptions(SubSuperScript textFormat, Font curFont, ref RectangleF layout, bool bKeepSize)
    {
        float sizeInPoints = curFont.SizeInPoints;
        float top = layout.Top;

        SubSuperScript subSuperType = textFormat;
        switch (subSuperType)
        {
            case SubSuperScript.SuperScript:
                float parentSize = GetFontSize(curFont);
                if (!bKeepSize)
                {
                    sizeInPoints /= 1.5f;
                }
                using (Font font = new Font(curFont.Name, sizeInPoints, curFont.Style))
                {
                    float size = GetFontSize(font);
                    // Raises the text by the em-size difference: a 12 pt parent and an 8 pt
                    // superscript give top - 4.
                    layout.Y = top - (parentSize - size);
                }
                break;

            case SubSuperScript.SubScript:
                if (!bKeepSize)
                {
                    sizeInPoints /= 1.5f;
                }
                // The temporary font is disposed here, but GetFontMetrics may already have stored
                // it as a font cache key.
                using (Font curSizeBase = new Font(curFont.Name, sizeInPoints, curFont.Style))
                {
                    FontMetrics font = GetFontMetrics(curSizeBase);
                    double descent = font.GetDescent();
                    // Subscript moves down by the descent stored for the scaled font, without
                    // using the parent's metrics.
                    layout.Y = (float)(top + descent);
                }
                break;
        }

        return sizeInPoints;
    }

    internal float ApplyRunScriptPlacement(
        SubSuperScript textFormat, FontHandle curFont, ref RectangleF layout)
    {
        return ApplyRunScriptPlacementWithOptions(textFormat, curFont, ref layout, false);
    }

    /// <summary>
    /// Same placement as the System.Drawing version, using FontHandle sizes from GetSize and run
    /// cache metrics. The scaled handles come from CreateFontHandle and are not disposed here.
    /// </summary>
    internal float ApplyRunScriptPlacementWithOptions(
        SubSuperScript textFormat, FontHandle curFont, ref RectangleF layout, bool bKeepSize)
    {
        float sizeInPoints = curFont.GetSize();
        float top = layout.Top;

        SubSuperScript subSuperType = textFormat;
        switch (subSuperType)
        {
            case SubSuperScript.SuperScript:
                float parentSize = GetRunSize(curFont);
                if (!bKeepSize)
                {
                    sizeInPoints /= 1.5f;
                }
                FontHandle font = CreateFontHandle(curFont.GetName(), sizeInPoints, curFont.GetStyle());
                float size = GetRunSize(font);
                // For example, a 12 pt handle scaled to 8 pt gives layout.Y = top - 4.
                layout.Y = (float)(top - (parentSize - size));
                break;

            case SubSuperScript.SubScript:
                if (!bKeepSize)
                {
                    sizeInPoints /= 1.5f;
                }
                FontHandle curSizeBase = CreateFontHandle(curFont.GetName(), sizeInPoints, curFont.GetStyle());
                FontMetrics metrics = GetRunMetrics(curSizeBase);
                double descent = metrics.GetDescent();
                layout.Y = (float)(top + descent);
                break;
        }

        return sizeInPoints;
    }
}
