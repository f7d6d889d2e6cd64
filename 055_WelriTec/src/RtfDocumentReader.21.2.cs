/*
 * Part of an RTF reader that moves parsed formatting state onto document objects. Cell and row
 * formats are copied field by field onto table cells and rows, with RTF cell widths turned into
 * points or percentages, and borders copied property by property. Finished paragraphs are appended
 * to the current body, creating a section first if none exists. Small helpers convert twip strings
 * to points, split text into digit and non-digit parts, and rebuild a paragraph's break character
 * format from the current character format.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Replaces the cell's borders with a fresh Borders object, then copies type, color and line
    /// width for the four sides only. The width branch depends on RtfCellWidthType; any other
    /// WidthType value leaves the cell's width and width type unchanged.
    /// </summary>
    void ApplyCellFormat(TableCell cell, CellFormat format)
    {
        cell.CellFormat.BackColor = format.BackColor;

        cell.CellFormat.Borders = new WelriTec.Documents.Borders();
        CopyBorder(cell.CellFormat.Borders.Left, format.Borders.Left);
        CopyBorder(cell.CellFormat.Borders.Right, format.Borders.Right);
        CopyBorder(cell.CellFormat.Borders.Top, format.Borders.Top);
        CopyBorder(cell.CellFormat.Borders.Bottom, format.Borders.Bottom);

        WidthType op= format.RtfCellWidthType;
        switch (op)
        {
            // Without a precomputed width, RtfCellWidth is in twips, so 1440 divided by 20 gives
            // 72 points.
            case WidthType.Twip:
                if (format.IsRtfCellwidthCalc)
                    cell.Width = format.CellWidth;
                else
                    cell.Width = format.RtfCellWidth / 20f;
                cell.WidthType = FtsWidth.Point;
                break;

            case WidthType.None:
            case WidthType.Auto:
                // A positive width is kept only for fixed-layout tables. Otherwise the cell is set
                // to auto with width 0. This calls GetCurrentTable, so a current table must exist.
                if (GetCurrentTable().LayoutType == TableLayoutType.Fixed && format.CellWidth > 0)
                {
                    cell.Width = format.CellWidth;
                    cell.WidthType = FtsWidth.Point;
                }
                else
                {
                    cell.Width = 0;
                    cell.WidthType = FtsWidth.Auto;
                }
                break;

            case WidthType.Percentage:
                if (format.IsRtfCellwidthCalc)
                    cell.Scaling = format.CellScaling;
                else
                    cell.Scaling = format.RtfCellWidth / 50f;

                cell.WidthType = FtsWidth.Percentage;
                break;
        }

        cell.CellFormat.FitText = format.FitText;
        cell.CellFormat.ForeColor = format.ForeColor;
        cell.CellFormat.IsAutoResized = format.IsAutoResized;
        cell.CellFormat.Paddings.Bottom = format.Paddings.Bottom;
        cell.CellFormat.Paddings.Right = format.Paddings.Right;
        cell.CellFormat.Paddings.Left = format.Paddings.Left;
        cell.CellFormat.Paddings.Top = format.Paddings.Top;
        cell.CellFormat.TextDirection = format.TextDirection;
        cell.CellFormat.TextWrap = format.TextWrap;
        cell.CellFormat.VerticalAlignment = format.VerticalAlignment;
        cell.CellFormat.VerticalMerge = format.VerticalMerge;
        cell.CellFormat.HorizontalMerge = format.HorizontalMerge;
        cell.CellFormat.TextureStyle = format.TextureStyle;
    }


    void ApplyRowFormat(TableRow row, RowFormat format)
    {
        CopyRowFormat(row.RowFormat, format);
    }


    #region Conversion functions

    /// <summary>
    /// Copies row settings from format onto format1. Each guarded property is copied only when the
    /// source reports that key as set, so unset values keep the target's existing value.
    /// WrapTextAround and LayoutType are always copied. Paddings are imported, and all six borders
    /// are copied.
    /// </summary>
    void CopyRowFormat(RowFormat format1, RowFormat format)
    {
        if (format.HasValue(2)) format1.Height = format.Height;
        if (format.HasValue(53)) format1.LeftIndent = format.LeftIndent;
        if (format.HasValue(107)) format1.RowIndent = format.RowIndent;
        if (format.HasValue(105)) format1.HorizontalAlignment = format.HorizontalAlignment;
        if (format.HasValue(104)) format1.Bidi = format.Bidi;
        format1.WrapTextAround = format.WrapTextAround;
        if (format.Positioning.HasValue(62)) format1.Positioning.VertPosition = format.Positioning.VertPosition;
        if (format.Positioning.HasValue(60)) format1.Positioning.VertPositionAbs = format.Positioning.VertPositionAbs;
        if (format.Positioning.HasValue(63)) format1.Positioning.HorizRelationTo = format.Positioning.HorizRelationTo;
        if (format.Positioning.HasValue(61)) format1.Positioning.HorizPosition = format.Positioning.HorizPosition;
        if (format.Positioning.HasValue(59)) format1.Positioning.HorizPositionAbs = format.Positioning.HorizPositionAbs;
        if (format.Positioning.HasValue(67)) format1.Positioning.DistanceFromLeft = format.Positioning.DistanceFromLeft;
        if (format.Positioning.HasValue(68)) format1.Positioning.DistanceFromRight = format.Positioning.DistanceFromRight;
        if (format.Positioning.HasValue(65)) format1.Positioning.DistanceFromTop = format.Positioning.DistanceFromTop;
        if (format.Positioning.HasValue(66)) format1.Positioning.DistanceFromBottom = format.Positioning.DistanceFromBottom;
        if (format.HasValue(103)) format1.IsAutoResized = format.IsAutoResized;
        if (format.Positioning.HasValue(64)) format1.Positioning.VertRelationTo = format.Positioning.VertRelationTo;
        if (format.HasValue(52)) format1.CellSpacing = format.CellSpacing;
        format1.LayoutType = format.LayoutType;
        if (format.HasValue(106)) format1.IsBreakAcrossPages = format.IsBreakAcrossPages;
        if (format.HasValue(108)) format1.BackColor = format.BackColor;
        if (format.HasValue(110)) format1.TextureStyle = format.TextureStyle;
        format1.Paddings.ImportContainer(format.Paddings);
        CopyBorder(format1.Borders.Left, format.Borders.Left);
        CopyBorder(format1.Borders.Right, format.Borders.Right);
        CopyBorder(format1.Borders.Top, format.Borders.Top);
        CopyBorder(format1.Borders.Bottom, format.Borders.Bottom);
        CopyBorder(format1.Borders.Horizontal, format.Borders.Horizontal);
        CopyBorder(format1.Borders.Vertical, format.Borders.Vertical);
    }

    /// <summary>
    /// Copies only type, color and line width; other properties of the target border keep their
    /// values.
    /// </summary>
    void CopyBorder(Border border, Border Operator)
    {
        border.BorderType = Operator.BorderType;
        border.Color = Operator.Color;
        border.LineWidth = Operator.LineWidth;

    }

    #endregion


    #region Helper functions largely specific to RTF

    /// <summary>
    /// Adds a tab for each ShadingTable entry unless a tab with the same position, justification
    /// and leader already exists, so repeated calls add no duplicates. It then appends the
    /// paragraph to the current body, resets NestingLevel to RowFlag and clears currentParagraph.
    /// </summary>
    void ApplyTabStops(IParagraph paragraph)
    {
        if (ShadingTable.Count > 0)
        {
            foreach (KeyValuePair<int, CellState> entry in ShadingTable)
            {
                if (!paragraph.Format.Tabs.ContainsTab(entry.Value.GetPosition(), entry.Value.GetJustification(), entry.Value.GetLeader()))
                    paragraph.Format.Tabs.AddTab(entry.Value.GetPosition(), entry.Value.GetJustification(), entry.Value.GetLeader());
            }
        }

        // With no section yet, one is created with equal column widths, and its body becomes the
        // target for the paragraph.
        if (currentSection == null)
        {
            currentSection = this.document.AddSection();
            currentSection.PageSetup.EqualColumnWidth = true;
            this.currentBody = currentSection.Body;
        }

        if (this.currentBody == null)
            this.currentBody = currentSection.Body;

        this.currentBody.Items.Add(paragraph);
        this.NestingLevel = RowFlag;
        this.paragraphFormat = paragraph.Format;
        // The paragraph's break character takes the formatting that is current when the paragraph
        // is closed.
        ApplyCharacterFormat(paragraph.BreakCharacterFormat, this.currentFormat);
        currentParagraph = null;
    }



    void AddSection(ISection section)
    {
        // After the section is added, currentBody points at the body of document.LastSection, so
        // later items go there.
        this.document.ChildObjects.Add(section);
        this.currentBody = document.LastSection.Body;
    }

    float TwipsStringToPoints(string argument)
    {
        // Convert.ToInt32 throws on text that is not an integer or is out of range. For example,
        // "240" becomes 240 / 20 = 12 points.
        int Valueerature = Convert.ToInt32(argument);
        float sDestination = Convert.ToSingle(Valueerature / 20f);
        return sDestination;
    }

    /// <summary>
    /// Index 0 collects every non-digit character and index 1 collects digits and minus signs that
    /// start a number, in order, even when the two are interleaved. For example, "abc-12" gives
    /// ["abc", "-12"] and "a1b2" gives ["ab", "12"]. A part with no characters stays null, so empty
    /// text gives two nulls.
    /// </summary>
    string[] SplitNumberAndSuffix(string text)
    {
        string[] content = new string[2];
        for (int i = 0; i < text.Length; i++)
        {
            char curChar = text[i];
            if (Char.IsDigit(curChar) || (curChar == '-' && IsNegativeNumberAt(text, i)))
            {
                content[1] += curChar;
                continue;
            }

            content[0] += curChar;
        }

        return content;
    }

    /// <summary>
    /// Returns true only for a '-' that is directly followed by a digit. In "--5" the first '-' is
    /// false and the second is true. A trailing '-' is false.
    /// </summary>
    bool IsNegativeNumberAt(string text, int index)
    {
        switch (text[index])
        {
            case '-':
                return index < text.Length - 1 && Char.IsDigit(text[index + 1]);
        }

        return false;
    }

    void ApplyBreakCharacterFormat(IParagraph paragraph)
    {
        // The format is cleared first, so anything not set below stays at its cleared default.
        paragraph.BreakCharacterFormat.ClearFormatting();


        // Only set values are applied: a non-empty font name, a positive size, and colors other
        // than Color.Empty.
        if (currentFormat.FontName.Length > 0)
            paragraph.BreakCharacterFormat.FontName = currentFormat.FontName;

        if (currentFormat.FontSize > 0)
            paragraph.BreakCharacterFormat.FontSize = currentFormat.FontSize;

        // Italic, bold and underline are turned on only for ThreeState.True. Any other state
        // leaves the cleared value.
        if (currentFormat.IsItalic == ThreeState.True)
            paragraph.BreakCharacterFormat.Italic = true;

        if (currentFormat.IsBold == ThreeState.True)
            paragraph.BreakCharacterFormat.Bold = true;

        // Underline is always applied as single here, whatever underline kind the current format
        // came from.
        if (currentFormat.IsUnderlined == ThreeState.True)
            paragraph.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;

        if (currentFormat.HighlightColor != Color.Empty)
            paragraph.BreakCharacterFormat.HighlightColor = currentFormat.HighlightColor;

        if (currentFormat.TextColor != Color.Empty)
            paragraph.BreakCharacterFormat.TextColor = currentFormat.TextColor;
    }
    #endregion
}
