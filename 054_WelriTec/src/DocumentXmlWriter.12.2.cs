/*
 * Resolves paragraph indentation and builds inline character style strings for XML output.
 * ResolveLeftIndent walks a paragraph's own format and then its style chain. ComputeListIndents
 * layers list level, list override, own style and direct paragraph values onto the caller's
 * indents through ref parameters. BuildStyleString joins fragments from several helpers; the two
 * inherited helpers read the document default, the writer's paragraphStyle and currentParagraph
 * fields, and the character style, so those fields must be set before calling.
 */
using System;
using System.Text;

using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Returns the left indent by precedence: a null paragraph falls back to the supplied format;
    /// otherwise the paragraph's own value when key 1160 is set, then the first style up the
    /// BaseStyle chain that sets it, else 0.
    /// </summary>
    private float ResolveLeftIndent(Paragraph paragraph, ParagraphFormat format)
    {
        if (paragraph == null)
        {
            return format.LeftIndent;
        }
        if (paragraph.Format.HasValue(1160))
        {
            return paragraph.Format.LeftIndent;
        }
        ParagraphStyle style = paragraph.ParaStyle;
        while (style != null)
        {
            ParagraphFormat styleFormat = style.ParagraphFormat;
            if (styleFormat.HasValue(1160))
            {
                return styleFormat.LeftIndent;
            }
            style = style.BaseStyle;
        }
        return 0f;
    }

    /// <summary>
    /// Changes leftIndent and firstLineIndent only when list formatting applies; on each early
    /// return the caller keeps the values it passed in.
    /// </summary>
    private void ComputeListIndents(Paragraph paragraph, ref float leftIndent, ref float firstLineIndent)
    {
        if (paragraph.ListFormat.IsEmptyList)
        {
            return;
        }
        // A section-end paragraph with no text gets no list indent.
        if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
        {
            return;
        }

        // A working copy merges the paragraph's list format with values inherited from its styles,
        // so paragraph.ListFormat itself is not changed by the walk.
        ListFormat listFormat = new ListFormat(paragraph);
        listFormat.CopyFrom(paragraph.ListFormat);
        ParagraphStyle ownStyle = paragraph.ParaStyle;
        ParagraphStyle style = ownStyle;
        while (style != null)
        {
            ListFormat styleList = style.ListFormat;
            // A style's list format is copied whole when it has no current list style or level, or
            // when its current level points back to this style; the walk then moves on to the base
            // style.
            if (!styleList.IsEmptyList && (styleList.CurrentListStyle == null || styleList.CurrentListLevel == null
                || style.StyleId == styleList.CurrentListLevel.ParaStyleName))
            {
                listFormat.CopyFrom(styleList);
                style = style.BaseStyle;
                continue;
            }

            bool levelFound = false;
            // Otherwise, when neither side has key 0, the level whose ParaStyleName matches the
            // style id is searched and its index becomes the level number; with no match the walk
            // stops.
            if (!styleList.IsEmptyList && !styleList.HasKey(0) && !listFormat.HasKey(0))
            {
                foreach (ListLevel styleLevel in styleList.CurrentListStyle.Levels)
                {
                    if (style.StyleId == styleLevel.ParaStyleName)
                    {
                        levelFound = true;
                        listFormat.CopyFrom(styleList);
                        listFormat.ListLevelNumber = styleList.CurrentListStyle.Levels.IndexOf(styleLevel);
                        break;
                    }
                }
            }
            if (!levelFound)
            {
                break;
            }
            style = style.BaseStyle;
        }

        if (listFormat.CurrentListStyle == null)
        {
            return;
        }

        ListStyle listStyle = listFormat.CurrentListStyle;
        // The level number stays 0 unless key 0 is set, and GetNearLevel resolves it against the
        // style's levels.
        int levelNumber = 0;
        if (listFormat.HasKey(0))
        {
            levelNumber = listFormat.ListLevelNumber;
        }
        ListLevel level = listStyle.Levels.Count > 0 ? listStyle.GetNearLevel(levelNumber) : null;
        if (level != null)
        {
            ListOverride listOverride = null;
            if (!string.IsNullOrEmpty(listFormat.LFOStyleName))
            {
                listOverride = paragraph.Document.ListOverrides.FindByStyleName(listFormat.LFOStyleName);
            }
            // An override level replaces the style's level only when the override at that number
            // has OverrideFormatting set.
            if (listOverride != null && listOverride.GetLevelOverrides().HasLevel(levelNumber)
                && listOverride.GetLevelOverrides().GetLevel(levelNumber).OverrideFormatting)
            {
                level = listOverride.GetLevelOverrides().GetLevel(levelNumber).OverrideListLevel;
            }

            // Only numbered and bulleted lists change indents; the level value is applied first,
            // then the own-style value under the conditions below, then the paragraph's direct
            // value, which wins last.
            if (listStyle.ListType == ListType.Numbered || listStyle.ListType == ListType.Bulleted)
            {
                if (level.ParagraphFormat.HasKey(1160))
                {
                    leftIndent = level.ParagraphFormat.LeftIndent;
                }
                // With no list of its own, the paragraph takes its style's indent when the style
                // sets key 1160 or holds a nonzero value differing from the level's; for example
                // style 36 and level 18 give 36.
                if (paragraph.ListFormat.ListType == ListType.NoList)
                {
                    if (ownStyle.ParagraphFormat.HasKey(1160)
                        || (ownStyle.ParagraphFormat.LeftIndent != 0f
                            && ownStyle.ParagraphFormat.LeftIndent != level.ParagraphFormat.LeftIndent))
                    {
                        leftIndent = ownStyle.ParagraphFormat.LeftIndent;
                    }
                }
                else if (!paragraph.ListFormat.HasKey(1) && ownStyle.ListFormat.HasKey(1)
                    && (ownStyle.ParagraphFormat.HasKey(1160) || !level.ParagraphFormat.HasKey(1160)))
                {
                    // When only the style carries key 1, the style's indent applies if the style
                    // sets key 1160 or the level does not.
                    leftIndent = ownStyle.ParagraphFormat.LeftIndent;
                }
                if (paragraph.Format.HasKey(1160))
                {
                    leftIndent = paragraph.Format.LeftIndent;
                }

                // First-line indent follows the same precedence with key 1170 in place of 1160.
                if (level.ParagraphFormat.HasKey(1170))
                {
                    firstLineIndent = level.ParagraphFormat.FirstLineIndent;
                }
                if (paragraph.ListFormat.ListType == ListType.NoList)
                {
                    if (ownStyle.ParagraphFormat.HasKey(1170)
                        || (ownStyle.ParagraphFormat.FirstLineIndent != 0f
                            && ownStyle.ParagraphFormat.FirstLineIndent != level.ParagraphFormat.FirstLineIndent))
                    {
                        firstLineIndent = ownStyle.ParagraphFormat.FirstLineIndent;
                    }
                }
                else if (!paragraph.ListFormat.HasKey(1) && ownStyle.ListFormat.HasKey(1)
                    && (ownStyle.ParagraphFormat.HasKey(1170) || !level.ParagraphFormat.HasKey(1170)))
                {
                    firstLineIndent = ownStyle.ParagraphFormat.FirstLineIndent;
                }
                if (paragraph.Format.HasKey(1170))
                {
                    firstLineIndent = paragraph.Format.FirstLineIndent;
                }

                if (firstLineIndent < 0f && leftIndent == 0f
                    && !paragraph.Format.HasValue(1160) && !ownStyle.ParagraphFormat.HasValue(1160))
                {
                    // A hanging first line with no left indent gets a matching left indent; for
                    // example firstLineIndent -18 and leftIndent 0 give leftIndent 18, so the
                    // first line starts at 0.
                    leftIndent = Math.Abs(firstLineIndent);
                }
            }
        }
        listFormat.Close();
    }

    private string ToStyleString(CharacterFormat format)
    {
        return BuildStyleString(format, false);
    }

    /// <summary>
    /// 当作为样式初始点时，需要将样式基础格式考虑进来
    /// </summary>
    private string BuildStyleString(CharacterFormat format, bool asStyleOrigin)
    {
        // Fragments are appended in a fixed order, and each AppendIfSet call handles one format
        // key.
        StringBuilder builder = new StringBuilder();
        builder.Append(BuildSpacingStyle(format));
        builder.Append(BuildColorStyle(format));
        builder.Append(BuildCharacterStyle2(format));
        builder.Append(BuildBackgroundStyle(format));
        AppendIfSet(120, "", "", format, builder);
        AppendIfSet(60, "", "", format, builder);
        AppendIfSet(130, "", string.Empty, format, builder);
        AppendIfSet(70, "", "", format, builder);
        AppendIfSet(110, "", "", format, builder);
        AppendIfSet(80, "", "", format, builder);
        builder.Append(BuildInheritedFontStyle(format));
        builder.Append(BuildInheritedStyleString(format));
        // A direction fragment is written when Bidi is true or key 265 has a value.
        if (format.Bidi || format.HasValue(265))
        {
            string direction = format.Bidi ? "" : "";
            builder.AppendFormat("{0};", direction);
        }
        return builder.ToString();
    }

    /// <summary>
    /// 只过滤段格式，当出行有段格式为基初始去处时需通过基样式计算
    /// </summary>
    private string BuildInheritedStyleString(CharacterFormat format)
    {
        // Each later source replaces result, so the returned string comes from the final call on
        // the format itself.
        string result = string.Empty;
        if (format.Document.DefCharFormat != null)
        {
            result = BuildFontStyleString(format.Document.DefCharFormat);
        }
        if (paragraphStyle != null)
        {
            result = BuildFontStyleString(paragraphStyle.CharacterFormat);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            result = BuildFontStyleString(currentParagraph.ParaStyle.CharacterFormat);
        }
        if (format.CharStyle != null)
        {
            result = BuildFontStyleString(format.CharStyle.CharacterFormat);
        }
        result = BuildFontStyleString(format);
        return result;
    }

    private string BuildFontStyleString(CharacterFormat format)
    {
        // A null format yields null, which StringBuilder.Append treats as adding nothing.
        if (format == null)
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        // The result is empty unless key 140 has a value, some underline or strike is set, and the
        // current paragraph's text is not empty.
        if (!format.HasValue(140))
        {
            return builder.ToString();
        }
        if (format.UnderlineStyle == UnderlineStyle.None && !format.DoubleStrike && !format.IsStrikeout)
        {
            return builder.ToString();
        }
        if (currentParagraph != null && currentParagraph.Text == "")
        {
            return builder.ToString();
        }
        builder.Append("");
        // Underline and strike fragments are added independently, so both can appear together.
        if (format.UnderlineStyle != UnderlineStyle.None)
        {
            builder.Append("");
        }
        if (format.DoubleStrike || format.IsStrikeout)
        {
            builder.Append("");
        }
        builder.Append("");
        return builder.ToString();
    }

    private string BuildInheritedFontStyle(CharacterFormat format)
    {
        // Mirrors BuildInheritedStyleString with BuildVerticalAlignStyle, and again the last call
        // on the format itself decides the result.
        string result = string.Empty;
        if (format.Document.DefCharFormat != null)
        {
            result = BuildVerticalAlignStyle(format.Document.DefCharFormat);
        }
        if (paragraphStyle != null)
        {
            result = BuildVerticalAlignStyle(paragraphStyle.CharacterFormat);
        }
        if (currentParagraph != null && currentParagraph.ParaStyle != null)
        {
            result = BuildVerticalAlignStyle(currentParagraph.ParaStyle.CharacterFormat);
        }
        if (format.CharStyle != null)
        {
            result = BuildVerticalAlignStyle(format.CharStyle.CharacterFormat);
        }
        result = BuildVerticalAlignStyle(format);
        return result;
    }
}
