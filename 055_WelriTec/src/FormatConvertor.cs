/*
 * Builds the paragraph-formatting text for one paragraph by concatenating separator-prefixed keys
 * with values converted from points to twips (points times 20). BuildParagraphStyle is the entry
 * point: it resolves the style replacement and list-level indents, then appends text from
 * BuildSpacingStyle, border, list, tab and character-style helpers in a fixed order.
 * BuildSpacingStyle falls back to the document's default paragraph format for spacing the
 * paragraph leaves unset, using FormatTwips, FormatBoolProperty and BuildLineSpacing for the
 * values. The shared state read here is the document, the Replacements() table, which
 * WriteNamedStyle fills on demand, and nestingDepth.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FormatConvertor : DocumentWriterBase
{
    private string BuildParagraphStyle(ParagraphFormat format, Paragraph para)
    {
        if (format == null)
        {
            return String.Empty;
        }
        TextBuilder tempStr = new TextBuilder();
        string styleReplacement = string.Empty;
        string styleName = string.Empty;
        ParagraphFormat styleFormat = null;

        if (para != null)
        {
            // An empty style name is treated as "Normal", so every paragraph gets a replacement
            // lookup.
            styleName = para.StyleName;
            if (string.IsNullOrEmpty(styleName))
            {
                styleName = "Normal";
            }
            // WriteNamedStyle is called only when the name is missing from the table; the second
            // lookup then picks up whatever it added, and styleReplacement stays empty if nothing
            // was added.
            if (!Replacements().ContainsKey(styleName))
            {
                WriteNamedStyle(styleName);
            }
            if (Replacements().ContainsKey(styleName))
            {
                styleReplacement = Replacements()[styleName];
            }
            // A format with an empty Sprms collection is re-rendered from the document default
            // instead. The ReferenceEquals check ends the recursion, because the second call
            // passes DefParaFormat itself.
            if (format.Sprms != null
                && format.Sprms.GetCount() == 0
                && document.DefParaFormat != null
                && !ReferenceEquals(format, document.DefParaFormat))
            {
                return BuildParagraphStyle(document.DefParaFormat, para);
            }
        }

        // This uses the paragraph's own StyleName and not the "Normal" fallback, so an unnamed
        // paragraph gets no styleFormat and no contextual-spacing key later.
        if (para != null && !string.IsNullOrEmpty(para.StyleName))
        {
            ParagraphStyle paraStyle = document.Styles.FindByName(para.StyleName) as ParagraphStyle;
            if (paraStyle != null && paraStyle.ParagraphFormat != null)
            {
                styleFormat = paraStyle.ParagraphFormat;
            }
        }

        tempStr.Append(Separator + BookmarkStart.b("", 4));
        if (format.IsBidi)
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
        }
        tempStr.Append(Separator + BookmarkStart.b("", 4));
        tempStr.Append(Separator + BookmarkStart.b("", 4));
        tempStr.Append(Separator + BookmarkStart.b("", 4));
        tempStr.Append(styleReplacement);
        tempStr.Append(Separator + BookmarkStart.b("", 4));

        int firstLineIndent;
        // For list paragraphs the first-line indent always comes from the current list level. The
        // cast truncates before scaling: 12.5pt becomes 12 * 20 = 240 twips, not 250.
        if (para != null && para.ListFormat.ListType != ListType.NoList)
        {
            firstLineIndent = (int)para.ListFormat.CurrentListLevel.ParagraphFormat.FirstLineIndent * 20;
        }
        else
        {
            firstLineIndent = (int)format.FirstLineIndent * 20;
        }
        tempStr.Append(firstLineIndent);
        tempStr.Append(Separator + BookmarkStart.b("", 4));

        int leftIndent;
        // The list level's left indent is used only when the paragraph's own left indent is
        // exactly zero.
        if (para != null && para.ListFormat.ListType != ListType.NoList && format.LeftIndent == 0f)
        {
            leftIndent = (int)para.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent * 20;
        }
        else
        {
            leftIndent = (int)format.LeftIndent * 20;
        }
        tempStr.Append(leftIndent);

        int rightInDent = (int)format.RightIndent * 20;
        tempStr.Append(Separator + BookmarkStart.b("", 4));
        // The right indent falls back to the list level only when the truncated twips value is 0,
        // so a value under 1pt also counts as unset.
        if (rightInDent == 0 && para != null && para.ListFormat.ListType != ListType.NoList)
        {
            rightInDent = (int)para.ListFormat.CurrentListLevel.ParagraphFormat.RightIndent * 20;
        }
        tempStr.Append(rightInDent);
        tempStr.Append(FormatParagraphFormat(format));

        bool isInCell = para != null && para.IsInCell;
        if (isInCell)
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
        }
        tempStr.Append(WriteParagraphBorders(format));
        // isInCell is passed as isAddStyle, so paragraphs in table cells do not inherit the
        // default spacing.
        tempStr.Append(BuildSpacingStyle(format, isInCell));

        if (format.HasKey(6))
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
        }

        if (format.HasKey(10))
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
        }

        if (format.HasKey(12) && format.PageBreakBefore)
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
        }

        // The outline level is written only when key 56 is set and the level is below 9, for
        // example level 2 appends the number 2.
        if (format.HasKey(56) && (byte)format.OutlineLevel < 9)
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
            tempStr.Append((int)(byte)format.OutlineLevel);
        }

        // With shading set, the back color, then the fore color, then the texture code are
        // appended, and an empty color is skipped.
        if (format.HasShading())
        {
            if (!format.BackColor.IsEmpty)
            {
                tempStr.Append(FormatColorReference(format.BackColor, Separator + BookmarkStart.b("", 4)));
            }
            if (!format.ForeColor.IsEmpty)
            {
                tempStr.Append(FormatColorReference(format.ForeColor, Separator + BookmarkStart.b("", 4)));
            }
            tempStr.Append(GetTextureCode(format.TextureStyle));
        }

        switch (format.HorizontalAlignment)
        {
            case HorizontalAlignment.Left:
                tempStr.Append(Separator + BookmarkStart.b("", 4));
                break;
            case HorizontalAlignment.Right:
                tempStr.Append(Separator + BookmarkStart.b("", 4));
                break;
            case HorizontalAlignment.Center:
                tempStr.Append(Separator + BookmarkStart.b("", 4));
                break;
            case HorizontalAlignment.Justify:
                tempStr.Append(Separator + BookmarkStart.b("", 4));
                break;
            default:
                tempStr.Append(Separator + BookmarkStart.b("", 4));
                break;
        }

        tempStr.Append(FormatListParagraph(para, format));
        tempStr.Append(WriteTabs(format.Tabs));

        // Character formatting comes from the paragraph style when there is one; otherwise the
        // document default character format is used.
        if (para != null && para.ParaStyle != null)
        {
            CharacterFormat paraCharFormat = para.ParaStyle.CharacterFormat;
            tempStr.Append(BuildCharacterStyle(paraCharFormat));
        }
        else if (document.DefCharFormat != null)
        {
            tempStr.Append(BuildCharacterStyle(document.DefCharFormat));
        }

        if (styleFormat != null && styleFormat.IsContextualSpacing)
        {
            tempStr.Append(Separator + BookmarkStart.b("", 4));
        }

        // nestingDepth is stored into the paragraph's own properties before being read back, so
        // this call changes para as a side effect.
        if (para != null && nestingDepth > 1)
        {
            para.Format.ParaProps.SetTableDepth(nestingDepth);
            tempStr.Append(Separator + BookmarkStart.b("", 4) + para.Format.ParaProps.GetTableDepth().ToString());
        }

        tempStr.Append(Environment.NewLine);

        return tempStr.ToString();
    }


    private string BuildSpacingStyle(ParagraphFormat format, bool isAddStyle)
    {
        TextBuilder tempStr = new TextBuilder();

        // Contextual spacing returns at once, so before, after and line spacing are not written
        // for such paragraphs.
        if (format.IsContextualSpacing)
        {
            tempStr.Append(Separator + BookmarkStart.b("", 6));
            return tempStr.ToString();
        }

        // An explicit key wins. Otherwise the document default is used only when it has a value
        // and isAddStyle is false.
        if (format.HasKey(8))
        {
            tempStr.Append(FormatTwips(Separator + BookmarkStart.b("", 6), format.BeforeSpacing));
        }
        else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(8) && !isAddStyle)
        {
            tempStr.Append(FormatTwips(Separator + BookmarkStart.b("", 6), document.DefParaFormat.BeforeSpacing));
        }

        if (format.HasKey(9))
        {
            tempStr.Append(FormatTwips(Separator + BookmarkStart.b("", 6), format.AfterSpacing));
        }
        else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(9) && !isAddStyle)
        {
            tempStr.Append(FormatTwips(Separator + BookmarkStart.b("", 6), document.DefParaFormat.AfterSpacing));
        }

        // The auto-spacing flags have no default fallback and are written only when set on this
        // format.
        if (format.HasKey(54))
        {
            tempStr.Append(FormatBoolProperty(Separator + BookmarkStart.b("", 6), format.IsSpacingBeforeAuto));
        }

        if (format.HasKey(55))
        {
            tempStr.Append(FormatBoolProperty(Separator + BookmarkStart.b("", 6), format.IsSpacingAfterAuto));
        }

        if (format.HasKey(52))
        {
            tempStr.Append(BuildLineSpacing(format));
        }
        else if (document.DefParaFormat != null && document.DefParaFormat.HasValue(52) && !isAddStyle)
        {
            tempStr.Append(BuildLineSpacing(document.DefParaFormat));
        }

        return tempStr.ToString();
    }

    private string FormatTwips(string key, float spaceValue)
    {
        // Math.Round uses banker's rounding by default: 6pt gives 120, 2.53pt gives 50.6 and then
        // 51, and 0.625pt gives 12.5 and then 12.
        return key + (int)Math.Round(spaceValue * 20f);
    }

    private string FormatBoolProperty(string spaceKey, bool isAuto)
    {
        // Chooses the suffix appended after spaceKey from the flag.
        if (isAuto)
        {
            return spaceKey + BookmarkStart.b("", 16);
        }
        else
        {
            return spaceKey + BookmarkStart.b("", 16);
        }
    }

    private string BuildLineSpacing(ParagraphFormat paraProp)
    {
        TextBuilder lineSpancing = new TextBuilder();
        lineSpancing.Append(Separator + BookmarkStart.b("", 16));
        // The line spacing is rounded to whole points before scaling and appended as a double, so
        // 12.4 becomes 12 * 20 = 240.
        lineSpancing.Append(Math.Round((double)paraProp.LineSpacing) * 20d);
        // Rules other than AtLeast, Exactly and Multiple append no rule key after the value.
        switch (paraProp.LineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
            case LineSpacingRule.Exactly:
                lineSpancing.Append(Separator + BookmarkStart.b("", 16));
                break;
            case LineSpacingRule.Multiple:
                lineSpancing.Append(Separator + BookmarkStart.b("", 16));
                break;
        }
        return lineSpancing.ToString();
    }
}
