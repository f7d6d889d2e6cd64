/*
 * Chooses the colour, font and vertical offset used to paint a text run. ResolveForeColor takes
 * the run's own colour, or the paragraph style's colour for table-of-contents and hyperlink runs,
 * and turns an automatic colour white when the cell or paragraph behind the run has a colour
 * listed in ExcludedColors. The font path goes from GetRunFont or GetAsciiFont, through
 * ResolveFontForCategory and the script-offset helpers, down to CreateNamedFont. CreateNamedFont
 * can fall back to the PDF parameters' private font list. Subscript and superscript shrink the
 * font size by a factor of 1.5 and move the character bounds up or down.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns an explicit colour as soon as one is known. Otherwise it starts from black, and any
    /// later matching check can only turn the colour white; no check turns it back to black.
    /// </summary>
    private Color ResolveForeColor(CharacterFormat format)
    {
        CellFormat cfm = null;
        Color foreColor = Color.Black;
        bool isColorAuto = false;
        if (IsPartOfHyperlinkField(CurrentRange))
        {
            Color styleColor;
            if (CurrentParagraph != null && CurrentParagraph.ParaStyle != null)
            {
                styleColor = CurrentParagraph.ParaStyle.CharacterFormat.TextColor;
            }
            else
            {
                styleColor = Color.Black;
            }
            foreColor = styleColor;
            // Color.Black is not Color.Empty, so a missing paragraph style never counts as
            // automatic here; only an empty style colour does.
            isColorAuto = (foreColor == Color.Empty);
        }
        else
        {
            Color charColor = format.TextColor;
            if (charColor.IsEmpty)
            {
                isColorAuto = true;
            }
            else
            {
                foreColor = charColor;
            }
        }
        if (!isColorAuto || CurrentRange == null || CurrentRange.OwnerParagraph == null)
        {
            return foreColor;
        }
        foreColor = Color.Black;
        if (CurrentRange.OwnerParagraph.IsInCell)
        {
            cfm = (CurrentRange.OwnerParagraph.OwnerTextBody as TableCell).CellFormat;
            // A cell back colour listed in ExcludedColors makes automatic text opaque white.
            if (!cfm.BackColor.IsEmpty && ExcludedColors.Contains(cfm.BackColor))
            {
                foreColor = Color.FromArgb(255, 255, 255, 255);
            }
            // Cell textures only count when their enum name lacks "Bullet" and their foreground
            // colour is listed in ExcludedColors.
            if (cfm.TextureStyle != WelriTec.Documents.TextureStyle.TextureNone
                && !cfm.TextureStyle.ToString().Contains("Bullet")
                && !cfm.ForeColor.IsEmpty
                && ExcludedColors.Contains(cfm.ForeColor))
            {
                foreColor = Color.FromArgb(255, 255, 255, 255);
            }
        }
        // The paragraph's back colour is checked last and can also force white, even inside a cell
        // that left the colour black.
        Color paragraphBackColor = CurrentRange.OwnerParagraph.Format.BackColor;
        if (!paragraphBackColor.IsEmpty && ExcludedColors.Contains(CurrentRange.OwnerParagraph.Format.BackColor))
        {
            foreColor = Color.FromArgb(255, 255, 255, 255);
        }
        return foreColor;
    }

    /// <summary>
    /// Replaces the ref font only when the document's substitution table has foreName and foreName
    /// differs from the current font's name. Size, style and format are kept.
    /// </summary>
    private void ApplySubstituteFont(CharacterFormat format, string foreName, ref System.Drawing.Font font)
    {
        if (format.Document != null)
        {
            if (format.Document.FontSubstitutionTable.ContainsKey(foreName))
            {
                if (foreName != font.Name)
                {
                    font = CreateSubstitutedFont(format.Document.FontSubstitutionTable[foreName], font.Size, font.Style, format);
                }
            }
        }
    }

    /// <summary>
    /// Returns true in two cases. The first is when the paragraph's first child is a
    /// TableOfContent, or a hyperlink field whose bookmark name starts with "_Toc". The second is
    /// when the paragraph is marked as a TOC paragraph and such an object comes before the range.
    /// </summary>
    internal bool IsPartOfHyperlinkField(TextRange range)
    {
        Paragraph ownerParagraph = null;
        int index = 0;
        int count = 0;
        if ((range != null) && (range.OwnerParagraph != null) && (range.OwnerParagraph.ChildObjects.FirstItem != null))
        {
            if (range.OwnerParagraph.ChildObjects.FirstItem is TableOfContent)
            {
                return true;
            }
            if (range.OwnerParagraph.ChildObjects.FirstItem is Field)
            {
                Field firstField = range.OwnerParagraph.ChildObjects.FirstItem as Field;
                if (firstField.Type == FieldType.FieldHyperlink
                    && new Hyperlink(firstField).BookmarkName != null
                    && new Hyperlink(firstField).BookmarkName.StartsWith("_Toc"))
                {
                    return true;
                }
            }
        }
        if (range != null && range.OwnerParagraph != null && range.OwnerParagraph.IsTOCPara)
        {
            ownerParagraph = range.OwnerParagraph;
            // Only children before the range's own index are scanned, so objects after the range
            // never make it count.
            index = ownerParagraph.ChildObjects.IndexOf(range);
            count = 0;
            while (count < index)
            {
                if (ownerParagraph.ChildObjects[count] is TableOfContent)
                {
                    return true;
                }
                if (ownerParagraph.ChildObjects[count] is Field)
                {
                    Field field = ownerParagraph.ChildObjects[count] as Field;
                    if (field.Type == FieldType.FieldHyperlink
                        && new Hyperlink(field).BookmarkName != null
                        && new Hyperlink(field).BookmarkName.StartsWith("_Toc"))
                    {
                        return true;
                    }
                }
                count++;
            }
        }
        return false;
    }

    /// <summary>
    /// Adjusts char_Bounds in place and returns the reduced point size. For example, a 12 pt
    /// superscript becomes 8 pt and is raised by a tenth of the run height.
    /// </summary>
    internal float MeasureBaselineOffset(TextRange range, CharacterFormat format,
            ref RectangleF char_Bounds)
    {
        int charHeight;
        float charFontSize = format.Font.SizeInPoints;
        float y = char_Bounds.Top;
        SubSuperScript subSupType = format.SubSuperScript;
        switch (subSupType)
        {
            case SubSuperScript.SuperScript:
                char_Bounds.Y = (float)(y - GetRunHeight(range) * 0.1f);
                charFontSize = charFontSize / 1.5f;
                break;
            case SubSuperScript.SubScript:
                charHeight = format.Font.Height;
                // Moves the run down by one third of the font height. For a Font.Height of 15,
                // that is 15 - 10 = 5.
                char_Bounds.Y = y + (charHeight - (charHeight / 1.5f));
                charFontSize = charFontSize / 1.5f;
                break;
        }
        return charFontSize;
    }

    /// <summary>
    /// Works like MeasureBaselineOffset but uses the real metrics of a temporary smaller font. Each
    /// temporary font is disposed at the end of its using block.
    /// </summary>
    internal float ApplyScriptOffset(SubSuperScript subSupType, System.Drawing.Font charFont,
            ref RectangleF char_Bounds)
    {
        float charFontSize = charFont.SizeInPoints;
        float quaterHeight;
        double modHeight;
        float y = char_Bounds.Top;
        float smallHeight;
        switch (subSupType)
        {
            case SubSuperScript.SuperScript:
                quaterHeight = GetAscent(charFont);
                charFontSize = charFontSize / 1.5f;
                using (System.Drawing.Font smallFont = new System.Drawing.Font(charFont.Name, charFontSize, charFont.Style))
                {
                    smallHeight = GetAscent(smallFont);
                    // Raises the superscript by the ascent lost when shrinking. For example, an
                    // ascent of 12 at full size and 8 at two-thirds size moves it up by 4.
                    char_Bounds.Y = (float)(y - (quaterHeight - smallHeight));
                }
                break;
            case SubSuperScript.SubScript:
                charFontSize = charFontSize / 1.5f;
                using (System.Drawing.Font smallFont1 = new System.Drawing.Font(charFont.Name, charFontSize, charFont.Style))
                {
                    FontMetrics metrics = CreateFontMetrics(smallFont1);
                    // The subscript drop comes entirely from the font-metrics factor of the
                    // smaller font, not from the full-size font.
                    modHeight = metrics.GetYOffsetFactorForSubScript();
                    char_Bounds.Y = (float)(y + modHeight);
                }
                break;
        }
        return charFontSize;
    }

    /// <summary>
    /// Matches whole style values only. Any style that also has Underline or Strikeout, such as
    /// Bold | Underline, gets an empty suffix.
    /// </summary>
    private string GetStyleSuffix(FontStyle style)
    {
        switch (style)
        {
            case FontStyle.Bold:
                return "bold";
            case FontStyle.Italic:
                return "italic";
            case (FontStyle.Bold | FontStyle.Italic):
                return "bold_italic";
            default:
                return String.Empty;
        }
    }

    private System.Drawing.Font CreateSubstitutedFont(string name, float emSize, FontStyle fontStyle, CharacterFormat charformat)
    {
        return CreateNamedFont(name, name, emSize, fontStyle, charformat);
    }

    /// <summary>
    /// Builds the font and, if its resulting Name is "default" in any case, retries with bidiName
    /// when that is non-empty and different. If the name is still "default" and private fonts
    /// exist, it then looks them up.
    /// </summary>
    private System.Drawing.Font CreateNamedFont(string name, string bidiName, float emSize, FontStyle fontStyle,
        CharacterFormat charformat)
    {
        System.Drawing.Font font = new System.Drawing.Font(name, emSize, fontStyle);
        if (font.Name.ToLowerInvariant() == "default")
        {
            if (!string.IsNullOrEmpty(bidiName) && !name.Equals(bidiName))
            {
                font = new System.Drawing.Font(bidiName, emSize, fontStyle);
            }
        }
        if (font.Name.ToLowerInvariant() == "default"
            && GetPdfParameters() != null
            && GetPdfParameters().PrivateFontList.Count > 0)
        {
            string actualFontName;
            if (string.IsNullOrEmpty(bidiName))
            {
                actualFontName = name;
            }
            else
            {
                actualFontName = bidiName;
            }
            // Tries a key for the style first, for example "arial" + "bold" = "arialbold", then
            // falls back to the bare lower-case name. It uses the first family of the matching
            // collection.
            string styleKey = actualFontName.ToLowerInvariant() + GetStyleSuffix(fontStyle);
            if (GetPdfParameters().PrivateFontList.ContainsKey(styleKey))
            {
                EmbeddedFontSource privateFontSource = GetPdfParameters().PrivateFontList[styleKey];
                PrivateFontCollection privateFonts = privateFontSource.FontCollection();
                font = new System.Drawing.Font(privateFonts.Families[0], emSize, fontStyle);
            }
            else if (GetPdfParameters().PrivateFontList.ContainsKey(actualFontName.ToLowerInvariant()))
            {
                EmbeddedFontSource privateFontSource = GetPdfParameters().PrivateFontList[actualFontName.ToLowerInvariant()];
                PrivateFontCollection privateFonts = privateFontSource.FontCollection();
                font = new System.Drawing.Font(privateFonts.Families[0], emSize, fontStyle);
            }
        }
        return font;
    }

    internal System.Drawing.Font GetAsciiFont(CharacterFormat charformat)
    {
        return ResolveFontForCategory(charformat, CharacterCategory.Ascii);
    }

    /// <summary>
    /// Starts from the hint font name. FarEast and ComplexScript always replace it, Other replaces
    /// it only when IdctHint is off, and Ascii keeps it.
    /// </summary>
    internal System.Drawing.Font ResolveFontForCategory(CharacterFormat charformat, CharacterCategory charcategory)
    {
        RectangleF char_Bounds = new RectangleF();
        System.Drawing.Font charFont = charformat.Font;
        FontStyle fontStyle = charFont.Style;
        WelriTec.Documents.IdctHint csi = charformat.IdctHintValue;
        string fontName = GetHintFontName(charformat, csi);
        switch (charcategory)
        {
            case WelriTec.CharacterCategory.Other:
                if (!charformat.IdctHint)
                {
                    fontName = charformat.FontNameNonFarEast;
                }
                break;
            case WelriTec.CharacterCategory.FarEast:
                fontName = charformat.FontNameFarEast;
                break;
            case WelriTec.CharacterCategory.ComplexScript:
                fontName = charformat.FontNameBidi;
                break;
        }
        // The rectangle is a throwaway. Only the reduced size returned for subscript or
        // superscript is used here; the offset itself is dropped.
        float charFontSize = ApplyScriptOffset(charformat.SubSuperScript, charFont, ref char_Bounds);
        if (charformat.CharStyleName != null
            && charformat.CharStyleName.ToLower().Equals("")
            && charformat.UnderlineStyle == UnderlineStyle.Single)
        {
            // The automatic underline is skipped for table-of-contents and hyperlink runs, and for
            // formats that have key 7 set.
            if (CurrentRange == null || !IsPartOfHyperlinkField(CurrentRange))
            {
                if (!charformat.HasKey(7))
                {
                    fontStyle |= FontStyle.Underline;
                }
            }
        }
        // For numbered lists, the current list level's underline wins in both directions, adding
        // or removing the run's underline.
        if (IsListFormatted && CurrentParagraph != null
            && CurrentParagraph.ListFormat.ListType == ListType.Numbered
            && CurrentParagraph.ListFormat.CurrentListLevel != null)
        {
            if (CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
            {
                if ((fontStyle & FontStyle.Underline) == 0)
                {
                    fontStyle |= FontStyle.Underline;
                }
            }
            else if ((fontStyle & FontStyle.Underline) != 0)
            {
                fontStyle &= ~FontStyle.Underline;
            }
        }
        // The bidi name is applied last, so it overrides any name chosen by character category
        // when the run is right-to-left.
        if (charformat.Bidi)
        {
            if (!string.IsNullOrEmpty(charformat.FontNameBidi) && charformat.FontName != charformat.FontNameBidi)
            {
                fontName = charformat.FontNameBidi;
            }
        }
        charFont = ResolveFontByName(fontName, charFontSize, fontStyle, charformat);
        return charFont;
    }

    /// <summary>
    /// The new rectangle means any bounds changes made while resolving the font are thrown away.
    /// Callers that need the offset use ResolveRunFont instead.
    /// </summary>
    internal System.Drawing.Font GetRunFont(TextRange layoutInfo)
    {
        if (layoutInfo == null)
        {
            // The null check throws with a message instead of failing later inside ResolveFont.
            throw new NullReferenceException("text Range object must not be null");
        }
        RectangleF charBounds = new RectangleF();
        return ResolveRunFont(layoutInfo, ref charBounds);
    }

    /// <summary>
    /// Passes the caller's rectangle by reference, together with the range's own CharacterFormat.
    /// </summary>
    internal System.Drawing.Font ResolveRunFont(TextRange layoutInfo, ref RectangleF charBounds)
    {
        if (layoutInfo == null)
        {
            throw new NullReferenceException("text Range object must not be null");
        }
        return ResolveFont(layoutInfo, layoutInfo.CharacterFormat, ref charBounds);
    }
}
