/*
 * Turns a paragraph's ParagraphFormat into one attribute or style string, built up in a
 * StringBuilder. BuildParagraphAttributes and BuildParagraphSpacingMarkup append alignment, keep
 * and page-break flags, back color, line spacing from GetLineSpacingValue, before and after
 * spacing, indents, direction and, for a paragraph with no items, the break character's font size.
 * They differ in how they get list indents: the first works them out inline from the list level or
 * tabs, the second calls ComputeParagraphIndents. For indents outside lists, the second uses
 * GetEffectiveLeftIndent, which walks the style chain. Each builder hands its text and the
 * format's borders to BuildBordersStyle and returns that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    #region MyRegion
    /// <summary>
    /// Alignment is always written here, and before and after spacing are written even when auto
    /// spacing is set; BuildParagraphSpacingMarkup makes both depend on the format.
    /// useLevelPositions only matters when isListParagraph is true.
    /// </summary>
    string BuildParagraphAttributes(Paragraph paragraph, ParagraphFormat format, bool isListParagraph, bool useLevelPositions, ListFormat listFormat)
    {
        float num = 0f;
        ListLevel currentListLevel = null;
        float num2 = 0f, num3 = 0f;
        bool isWord97 = false;
        System.Text.StringBuilder stringBuilder = new StringBuilder();
        // The alignment enum name is lowercased, so Center is written as center.
        stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + format.HorizontalAlignment.ToString().ToLower() + BookmarkStart.b("œŽŸ€", 15));
        // Each flag appends one of two texts, so this part of the output is written whether or not
        // the flag is set.
        if (format.KeepLines)
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        else
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        if (format.KeepFollow)
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        else
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        if (format.PageBreakBefore)
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        else
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        if (format.BackColor != Color.Empty)
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + ColorToHex(format.BackColor) + BookmarkStart.b("œŽŸ€", 15));
        }
        // GetLineSpacingValue may return an empty string, and then nothing is added.
        stringBuilder.Append(GetLineSpacingValue(format));
        stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(format.BeforeSpacing) + BookmarkStart.b("œŽŸ€", 15));
        stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(format.AfterSpacing) + BookmarkStart.b("œŽŸ€", 15));
        if (isListParagraph && useLevelPositions)
        {
            // This sum is only a fallback. It is replaced by the level's positions whenever
            // OwnerBase is a Paragraph, so it is used only when the format has no owning
            // paragraph.
            num2 = format.LeftIndent + format.FirstLineIndent;
            num3 = 0f;
            if ((format.OwnerBase as Paragraph) != null)
            {
                // The level comes from the owning paragraph's own ListFormat, not from the
                // listFormat parameter.
                ListLevel listLevel = ((format.OwnerBase as Paragraph).ListFormat.CurrentListLevel);
                num2 = listLevel.TextPosition;
                num3 = listLevel.NumberPosition;
            }
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(num2) + BookmarkStart.b("œŽŸ€", 15));
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(num3) + BookmarkStart.b("œŽŸ€", 15));
        }
        else if (isListParagraph)
        {
            num = format.LeftIndent + format.FirstLineIndent;
            currentListLevel = null;
            // With a left indent of 36, a first-line indent of -18 and a first tab of List
            // justification at 36, num goes from 18 to 36 - 18 = 18. The tab is used only when num
            // is positive.
            if (num > 0f && format.Tabs.Count > 0 && format.Tabs[0].Justification == TabJustification.List)
            {
                num = format.Tabs[0].Position - num;
            }
            if ((format.OwnerBase as Paragraph) != null)
            {
                if (listFormat != null)
                {
                    currentListLevel = listFormat.CurrentListLevel;
                }
                // With no level, or with a level whose text and number positions add up to 0, the
                // value worked out from tabs is dropped and 0 is written.
                if (currentListLevel == null || currentListLevel.TextPosition + currentListLevel.NumberPosition == 0f)
                {
                    num = 0f;
                }
                else if ((format.OwnerBase as Paragraph).ListFormat.ListType == ListType.Bulleted)
                {
                    // Bulleted: with num 18 and TextPosition 36, the value is |18 - 36| = 18.
                    num = Math.Abs(num - currentListLevel.TextPosition);
                }
                else
                {
                    // Otherwise, with TextPosition 36 and NumberPosition 18, the value is 54, and
                    // the indent worked out earlier is ignored.
                    num = currentListLevel.TextPosition + currentListLevel.NumberPosition;
                }
            }
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(num) + BookmarkStart.b("œŽŸ€", 15));
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15));
        }
        else
        {
            // A left indent of zero or less is left out, while the first-line indent depends only
            // on key 1170 being set, so a negative hanging value can still be written.
            if (format.LeftIndent > 0f)
            {
                stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(format.LeftIndent) + BookmarkStart.b("œŽŸ€", 15));
            }
            if (format.HasValue(1170))
            {
                stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(format.FirstLineIndent) + BookmarkStart.b("œŽŸ€", 15));
            }
        }
        if (format.RightIndent > 0f)
        {
            stringBuilder.Append(BookmarkStart.b("œŽŸ€", 15) + XmlConvert.ToString(format.RightIndent) + BookmarkStart.b("œŽŸ€", 15));
        }
        // The same test as in BuildParagraphSpacingMarkup: either IsBidi or a value stored under
        // key 1560 makes the direction part appear, and IsBidi picks which text is used.
        isWord97 = format.HasValue(1560);
        if (format.IsBidi || isWord97)
        {
            string direction;
            if (format.IsBidi)
                direction = BookmarkStart.b("œŽŸ€", 15);
            else
                direction = BookmarkStart.b("œŽŸ€", 15);
            stringBuilder.AppendFormat(BookmarkStart.b("œŽŸ€", 15), direction);
        }
        // Only a paragraph with no items gets the break character's font size. A null paragraph
        // skips this step.
        if (paragraph != null && paragraph.Items.Count == 0)
        {
            stringBuilder.AppendFormat(BookmarkStart.b("œŽŸ€", 15), paragraph.BreakCharacterFormat.FontSize);
        }
        return BuildBordersStyle(format.Borders, stringBuilder, true);
    }

    string BuildParagraphSpacingMarkup(Paragraph paragraph, ParagraphFormat format, bool isListParagraph, ListFormat listFormat)
    {
        System.Text.StringBuilder styleBuilder = new StringBuilder();

        // Becomes true if IsBidi is set or key 1560 has a value. It then chooses the text around
        // the left and right indents and turns on the direction part.
        bool bidiControlChar;
        if (format.IsBidi)
            bidiControlChar = true;
        else
            bidiControlChar = format.HasValue(1560);

        // Alignment appears only when key 1020 holds a value, unlike BuildParagraphAttributes.
        if (format.HasValue(1020))
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + format.HorizontalAlignment.ToString().ToLower() + BookmarkStart.b("œŽŸ€", 2));

        if (format.KeepLines)
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2));
        }
        else
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2));
        }

        if (format.KeepFollow)
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2));
        }
        else
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2));
        }

        if (format.PageBreakBefore)
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2));
        }
        else
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2));
        }

        if (format.BackColor != Color.Empty)
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + ColorToHex(format.BackColor) + BookmarkStart.b("œŽŸ€", 2));
        }
        styleBuilder.Append(GetLineSpacingValue(format));
        // Spacing is left out on each side where auto spacing is on.
        if (!format.BeforeAutoSpacing)
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(format.BeforeSpacing) + BookmarkStart.b("œŽŸ€", 2));
        }
        if (!format.AfterAutoSpacing)
        {
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(format.AfterSpacing) + BookmarkStart.b("œŽŸ€", 2));
        }

        if (isListParagraph)
        {
            float num = 0f;
            float num2 = 0f;
            // Both values start at 0 and are filled through ref by ComputeParagraphIndents from
            // the paragraph; the format and listFormat parameters are not passed to it.
            ComputeParagraphIndents(paragraph, ref num, ref num2);
            if (bidiControlChar)
            {
                styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(num) + BookmarkStart.b("œŽŸ€", 2));
            }
            else
            {
                styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(num) + BookmarkStart.b("œŽŸ€", 2));
            }
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(num2) + BookmarkStart.b("œŽŸ€", 2));
        }
        else
        {
            // Negative left indents are written as 0, so -10 becomes 0. The first-line indent
            // below is written as it is, with no clamp.
            float val = GetEffectiveLeftIndent(paragraph, format);
            if (bidiControlChar)
            {
                styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(val <= 0f ? 0f : val) + BookmarkStart.b("œŽŸ€", 2));
            }
            else
            {
                styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(val <= 0f ? 0f : val) + BookmarkStart.b("œŽŸ€", 2));
            }
            styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(format.FirstLineIndent) + BookmarkStart.b("œŽŸ€", 2));
        }

        // The right indent is written only when positive, with the text around it chosen by
        // bidiControlChar.
        if (format.RightIndent > 0f)
        {
            if (bidiControlChar)
            {
                styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(format.RightIndent) + BookmarkStart.b("œŽŸ€", 2));
            }
            else
            {
                styleBuilder.Append(BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(format.RightIndent) + BookmarkStart.b("œŽŸ€", 2));
            }
        }
        if (bidiControlChar)
        {
            string direction;
            if (format.IsBidi)
                direction = BookmarkStart.b("œŽŸ€", 2);
            else
                direction = BookmarkStart.b("œŽŸ€", 2);
            styleBuilder.AppendFormat(BookmarkStart.b("œŽŸ€", 2), direction);
        }
        if (paragraph != null && paragraph.Items.Count == 0)
        {
            styleBuilder.AppendFormat(BookmarkStart.b("œŽŸ€", 2), paragraph.BreakCharacterFormat.FontSize);
        }
        return BuildBordersStyle(format.Borders, styleBuilder, true);
    }

    string GetLineSpacingValue(ParagraphFormat format)
    {
        string result = string.Empty;
        // Only AtLeast, Exactly and Multiple produce output, and only when LineSpacing is positive
        // and HasLineSpacingValue agrees. Any other case returns an empty string.
        if (format.LineSpacing > 0 && HasLineSpacingValue(format))
        {
            switch (format.LineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                case LineSpacingRule.Exactly:
                    result = BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(format.LineSpacing) + BookmarkStart.b("œŽŸ€", 2);
                    break;
                case LineSpacingRule.Multiple:
                    // Multiple: LineSpacing is divided by 12 and rounded to two places, so 18
                    // becomes 1.5 and 14 becomes 1.17.
                    result = BookmarkStart.b("œŽŸ€", 2) + XmlConvert.ToString(Math.Round((double)(format.LineSpacing / 12f), 2)) + BookmarkStart.b("œŽŸ€", 2);
                    break;
            }
        }
        return result;
    }


    /// <summary>
    /// When paragraph is not null, the format parameter is ignored. The paragraph's own left indent
    /// under key 1160 wins; if it has none, the search goes up ParaStyle and then BaseStyle, and
    /// the first style that sets 1160 gives the value. If nothing sets it, the result is 0.
    /// </summary>
    float GetEffectiveLeftIndent(Paragraph paragraph, ParagraphFormat format)
    {
        float num = 0f;
        if (paragraph != null)
        {
            if (paragraph.Format.HasValue(1160))
            {
                num = paragraph.Format.LeftIndent;
            }
            else
            {
                for (ParagraphStyle paraStyle = paragraph.ParaStyle; paraStyle != null; paraStyle = paraStyle.BaseStyle)
                {
                    ParagraphFormat paraFormat = paraStyle.ParagraphFormat;
                    if (paraFormat.HasValue(1160))
                    {
                        num = paraFormat.LeftIndent;
                        break;
                    }
                }
            }
        }
        else
        {
            // Without a paragraph there is no style chain, so the format's LeftIndent is used
            // directly.
            num = format.LeftIndent;
        }
        return num;
    }
    #endregion
}
