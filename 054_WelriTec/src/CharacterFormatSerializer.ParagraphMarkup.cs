/*
 * Both overloads turn a ParagraphFormat into a string of paragraph markup, always appending
 * fragments in the same order: alignment, keep-lines, keep-with-next, page-break-before, optional
 * background color and line spacing, before and after spacing, indents, right indent, direction,
 * and the font size of an empty paragraph. Each numeric value is written with XmlConvert.ToString,
 * so the text does not depend on the current culture. The overloads differ only in how they
 * compute the left and hanging indents for list paragraphs. The finished builder is handed to
 * AppendBorders, and its return value is the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatSerializer
{
    /// <summary>
    /// 生成段落格式标记
    /// </summary>
    /// <param name="_Paragraph">段落实例</param>
    /// <param name="_ParagraphFormat">段落格式实例</param>
    /// <param name="_WriteListIndent">是否写出列表缩进</param>
    /// <param name="_UseOwnerListLevel">是否使用所属段落的列表级别位置</param>
    /// <param name="_ListFormat">列表格式实例</param>
    /// <returns>段落格式标记</returns>
    private string BuildParagraphMarkup(WelriTec.Documents.Paragraph _Paragraph, WelriTec.Formatting.ParagraphFormat _ParagraphFormat, bool _WriteListIndent, bool _UseOwnerListLevel, WelriTec.Formatting.ListFormat _ListFormat)
    {
        float left_Indent = 0;
        WelriTec.Documents.ListLevel tempListLevel = null;
        float num2;
        float num3;
        bool flag;
        StringBuilder builder = new StringBuilder();
        // The alignment's ToString name is lowercased, so a value named Center is written as
        // center.
        builder.Append("" + _ParagraphFormat.HorizontalAlignment.ToString().ToLower() + "");
        if (_ParagraphFormat.KeepLines)
        {
            builder.Append("");
        }
        else
        {
            builder.Append("");
        }
        if (_ParagraphFormat.KeepFollow)
        {
            builder.Append("");
        }
        else
        {
            builder.Append("");
        }
        if (_ParagraphFormat.PageBreakBefore)
        {
            builder.Append("");
        }
        else
        {
            builder.Append("");
        }
        // Only an unset color equal to Color.Empty is skipped; any assigned color, black included,
        // is written through FormatColor.
        if (_ParagraphFormat.BackColor != System.Drawing.Color.Empty)
        {
            builder.Append("" + FormatColor(_ParagraphFormat.BackColor) + "");
        }
        // Line spacing is written only when it is positive and IsSpacingSuppressed also returns
        // true; otherwise no line-spacing fragment appears at all.
        if (_ParagraphFormat.LineSpacing > 0 && IsSpacingSuppressed(_ParagraphFormat))
        {
            builder.Append("" + XmlConvert.ToString(_ParagraphFormat.LineSpacing) + "");
        }
        builder.Append("" + XmlConvert.ToString(_ParagraphFormat.BeforeSpacing) + "");
        builder.Append("" + XmlConvert.ToString(_ParagraphFormat.AfterSpacing) + "");
        // With both flags set, the indents come straight from the owner paragraph's current list
        // level. If the owner is not a Paragraph, the fallback is left plus first-line indent with
        // 0 as the second value: LeftIndent 36 and FirstLineIndent -18 give 18 and 0.
        if (_WriteListIndent && _UseOwnerListLevel)
        {
            num2 = _ParagraphFormat.LeftIndent + _ParagraphFormat.FirstLineIndent;
            num3 = 0;
            if (_ParagraphFormat.OwnerBase is Paragraph)
            {
                WelriTec.Documents.ListLevel currentListLevel = (_ParagraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.CurrentListLevel;
                num2 = currentListLevel.TextPosition;
                num3 = currentListLevel.NumberPosition;
            }
            builder.Append("" + XmlConvert.ToString(num2) + "");
            builder.Append("" + XmlConvert.ToString(num3) + "");
        }
        else if (_WriteListIndent)
        {
            left_Indent = _ParagraphFormat.LeftIndent + _ParagraphFormat.FirstLineIndent;
            tempListLevel = null;
            #region Tabs

            // A leading list tab turns the indent into the distance from the text start to that
            // tab. For example, LeftIndent 18 plus FirstLineIndent 18 is 36, and a list tab at 54
            // gives 54 - 36 = 18. Non-positive indents skip this step.
            if (left_Indent > 0 && _ParagraphFormat.Tabs.Count > 0 && _ParagraphFormat.Tabs[0].Justification == WelriTec.Documents.TabJustification.List)
            {
                left_Indent = _ParagraphFormat.Tabs[0].Position - left_Indent;
            }

            #endregion
            if (_ParagraphFormat.OwnerBase is Paragraph)
            {
                if (_ListFormat != null)
                {
                    tempListLevel = _ListFormat.CurrentListLevel;
                }
                // A missing list level, or positions summing to zero (for example 18 and -18),
                // resets the indent to 0, discarding any tab-based value.
                if (tempListLevel == null || tempListLevel.TextPosition + tempListLevel.NumberPosition == 0)
                {
                    left_Indent = 0;
                }
                else if ((_ParagraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.ListType == WelriTec.Documents.ListType.Numbered)
                {
                    // Numbered lists ignore the tab result and use the position sum: TextPosition
                    // 36 plus NumberPosition 18 gives 54.
                    left_Indent = tempListLevel.TextPosition + tempListLevel.NumberPosition;
                }
                else if ((_ParagraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.ListType == WelriTec.Documents.ListType.Bulleted)
                {
                    // Bulleted lists measure from the level's text position and take the absolute
                    // value. A tab-adjusted 18 against TextPosition 36 gives |18 - 36| = 18.
                    left_Indent = Math.Abs((float)(left_Indent - tempListLevel.TextPosition));
                }
                else
                {
                    // Any other list type falls back to the same position sum as numbered lists.
                    left_Indent = tempListLevel.TextPosition + tempListLevel.NumberPosition;
                }
            }
            // The computed indent is written, followed by a fixed fragment that carries no value.
            builder.Append("" + XmlConvert.ToString(left_Indent) + "");
            builder.Append("");
        }
        else
        {
            // Outside lists, the left indent is written only when positive, and the first-line
            // indent only when HasValue(5) reports it as set, so zero or negative first-line
            // indents can still be written.
            if (_ParagraphFormat.LeftIndent > 0)
            {
                builder.Append("" + XmlConvert.ToString(_ParagraphFormat.LeftIndent) + "");
            }
            if (_ParagraphFormat.HasValue(5))
            {
                builder.Append("" + XmlConvert.ToString(_ParagraphFormat.FirstLineIndent) + "");
            }
        }
        if (_ParagraphFormat.RightIndent > 0)
        {
            builder.Append("" + XmlConvert.ToString(_ParagraphFormat.RightIndent) + "");
        }
        // The direction fragment is emitted when the paragraph is bidirectional or HasValue(31)
        // reports the property as set, so an explicitly set non-bidi value is still written.
        flag = _ParagraphFormat.HasValue(31);
        if (_ParagraphFormat.IsBidi || flag)
        {
            string direction;
            if (_ParagraphFormat.IsBidi)
            {
                direction = "";
            }
            else
            {
                direction = "";
            }
            builder.AppendFormat("", direction);
        }
        // A null paragraph skips this step. For a paragraph with no items, the break character's
        // font size is passed to the format.
        if (_Paragraph != null && _Paragraph.Items.Count == 0)
        {
            builder.AppendFormat("", _Paragraph.BreakCharacterFormat.FontSize);
        }

        // The borders are added to the same builder, and AppendBorders' return value is the
        // method's result.
        return AppendBorders(_ParagraphFormat.Borders, builder, true);
    }

    /// <summary>
    /// 生成段落格式标记
    /// </summary>
    /// <param name="_Paragraph">段落实例</param>
    /// <param name="_ParagraphFormat">段落格式实例</param>
    /// <param name="_WriteListIndent">是否写出列表缩进</param>
    /// <param name="_ListFormat">列表格式实例</param>
    /// <returns>段落格式标记</returns>
    private string BuildParagraphMarkup(WelriTec.Documents.Paragraph _Paragraph, WelriTec.Formatting.ParagraphFormat _ParagraphFormat, bool _WriteListIndent, WelriTec.Formatting.ListFormat _ListFormat)
    {
        float left_Indent = 0;
        WelriTec.Documents.ListLevel tempListLevel = null;
        float num3 = 0;
        bool flag = default;

        StringBuilder builder = new StringBuilder();
        builder.Append("" + _ParagraphFormat.HorizontalAlignment.ToString().ToLower() + "");
        if (_ParagraphFormat.KeepLines)
        {
            builder.Append("");
        }
        else
        {
            builder.Append("");
        }
        if (_ParagraphFormat.KeepFollow)
        {
            builder.Append("");
        }
        else
        {
            builder.Append("");
        }
        if (_ParagraphFormat.PageBreakBefore)
        {
            builder.Append("");
        }
        else
        {
            builder.Append("");
        }
        if (_ParagraphFormat.BackColor != System.Drawing.Color.Empty)
        {
            builder.Append("" + FormatColor(_ParagraphFormat.BackColor) + "");
        }
        if (_ParagraphFormat.LineSpacing > 0 && IsSpacingSuppressed(_ParagraphFormat))
        {
            builder.Append("" + XmlConvert.ToString(_ParagraphFormat.LineSpacing) + "");
        }
        builder.Append("" + XmlConvert.ToString(_ParagraphFormat.BeforeSpacing) + "");
        builder.Append("" + XmlConvert.ToString(_ParagraphFormat.AfterSpacing) + "");
        // Unlike the other overload, this one does not distinguish bulleted lists, and the second
        // indent value is always 0.
        if (_WriteListIndent)
        {
            left_Indent = _ParagraphFormat.LeftIndent + _ParagraphFormat.FirstLineIndent;
            num3 = 0;
            tempListLevel = null;
            #region Tabs

            // As in the other overload, a leading list tab converts the indent to the gap from
            // text start to tab. This value survives only when the owner is not a Paragraph,
            // because that branch always overwrites it.
            if (left_Indent > 0 && _ParagraphFormat.Tabs.Count > 0 && _ParagraphFormat.Tabs[0].Justification == WelriTec.Documents.TabJustification.List)
            {
                left_Indent = _ParagraphFormat.Tabs[0].Position - left_Indent;
            }

            #endregion
            if (_ParagraphFormat.OwnerBase is Paragraph)
            {
                if (_ListFormat != null)
                {
                    tempListLevel = _ListFormat.CurrentListLevel;
                }
                if (tempListLevel == null || tempListLevel.TextPosition + tempListLevel.NumberPosition == 0)
                {
                    left_Indent = 0;
                }
                else
                {
                    // Every list type with a non-zero position sum uses TextPosition plus
                    // NumberPosition, for example 36 + 18 = 54.
                    left_Indent = tempListLevel.TextPosition + tempListLevel.NumberPosition;
                }
            }
            builder.Append("" + XmlConvert.ToString(left_Indent) + "");
            builder.Append("" + XmlConvert.ToString(num3) + "");
        }
        else
        {
            // Both indents are always written here. A negative left indent is clamped to 0, while
            // the first-line indent is written as is, with no HasValue check.
            builder.Append("" + XmlConvert.ToString(_ParagraphFormat.LeftIndent > 0 ? _ParagraphFormat.LeftIndent : 0f) + "");
            builder.Append("" + XmlConvert.ToString(_ParagraphFormat.FirstLineIndent) + "");
        }
        if (_ParagraphFormat.RightIndent > 0)
        {
            builder.Append("" + XmlConvert.ToString(_ParagraphFormat.RightIndent) + "");
        }
        flag = _ParagraphFormat.HasValue(31);
        if (_ParagraphFormat.IsBidi || flag)
        {
            string direction;
            if (_ParagraphFormat.IsBidi)
            {
                direction = "";
            }
            else
            {
                direction = "";
            }
            builder.AppendFormat("", direction);
        }
        // This matches the other overload: only a non-null paragraph with no items adds its
        // break-character font size.
        if (_Paragraph != null && _Paragraph.Items.Count == 0)
        {
            builder.AppendFormat("", _Paragraph.BreakCharacterFormat.FontSize);
        }
        return AppendBorders(_ParagraphFormat.Borders, builder, true);
    }
}
