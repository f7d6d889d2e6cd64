/*
 * Turns RTF border keywords into the reader's border-side flags and page-border settings, copies
 * row, cell, padding and border formats onto document objects, and places finished paragraphs into
 * the current body. ApplyBorderState looks up a keyword in a lazily built index table to get a
 * case number. That case then sets a group of side flags, adjusts the current section's page
 * setup, or, for indexes 16 to 39, passes the keyword to ApplyDocumentBorders. CopyRowFormat and
 * CopyCellFormat write source formats onto a TableRow or TableCell, with CopyPaddings and
 * CopyBorder as shared helpers. AppendParagraphs adds pending tab stops, appends the paragraph and
 * any queued paragraphs to the current body, and clears the open-paragraph state.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Sets the reader's border-side flags from one RTF border keyword, or hands the keyword on for
    /// document borders. A null keyword, or one missing from the table, returns without changing
    /// any state.
    /// </summary>
    private void ApplyBorderState(string destination, string keyword, string parameter)
    {
        int key = 4;
        if (keyword == null)
        {
            return;
        }

        // The keyword table is built on the first call that finds it null and reused by later
        // calls, so the forty DecodeString calls are not repeated for each keyword.
        if (LookupTables.BorderKeywordIndex == null)
        {
            // Each entry maps a keyword to the case number used by the switch below. The values
            // run from 0 to 39, values 16 to 39 are handled by the default branch, and the
            // capacity of 40 matches the entry count.
            LookupTables.BorderKeywordIndex = new Dictionary<string, int>(40)
            {
                { BookmarkStart.DecodeString("", key), 0 },
                { BookmarkStart.DecodeString("", key), 1 },
                { BookmarkStart.DecodeString("", key), 2 },
                { BookmarkStart.DecodeString("", key), 3 },
                { BookmarkStart.DecodeString("", key), 4 },
                { BookmarkStart.DecodeString("", key), 5 },
                { BookmarkStart.DecodeString("", key), 6 },
                { BookmarkStart.DecodeString("", key), 7 },
                { BookmarkStart.DecodeString("", key), 8 },
                { BookmarkStart.DecodeString("", key), 9 },
                { BookmarkStart.DecodeString("", key), 10 },
                { BookmarkStart.DecodeString("", key), 11 },
                { BookmarkStart.DecodeString("", key), 12 },
                { BookmarkStart.DecodeString("", key), 13 },
                { BookmarkStart.DecodeString("", key), 14 },
                { BookmarkStart.DecodeString("", key), 15 },
                { BookmarkStart.DecodeString("", key), 16 },
                { BookmarkStart.DecodeString("", key), 17 },
                { BookmarkStart.DecodeString("", key), 18 },
                { BookmarkStart.DecodeString("", key), 19 },
                { BookmarkStart.DecodeString("", key), 20 },
                { BookmarkStart.DecodeString("", key), 21 },
                { BookmarkStart.DecodeString("", key), 22 },
                { BookmarkStart.DecodeString("", key), 23 },
                { BookmarkStart.DecodeString("", key), 24 },
                { BookmarkStart.DecodeString("", key), 25 },
                { BookmarkStart.DecodeString("", key), 26 },
                { BookmarkStart.DecodeString("", key), 27 },
                { BookmarkStart.DecodeString("", key), 28 },
                { BookmarkStart.DecodeString("", key), 29 },
                { BookmarkStart.DecodeString("", key), 30 },
                { BookmarkStart.DecodeString("", key), 31 },
                { BookmarkStart.DecodeString("", key), 32 },
                { BookmarkStart.DecodeString("", key), 33 },
                { BookmarkStart.DecodeString("", key), 34 },
                { BookmarkStart.DecodeString("", key), 35 },
                { BookmarkStart.DecodeString("", key), 36 },
                { BookmarkStart.DecodeString("", key), 37 },
                { BookmarkStart.DecodeString("", key), 38 },
                { BookmarkStart.DecodeString("", key), 39 }
            };
        }

        int index;
        if (!LookupTables.BorderKeywordIndex.TryGetValue(keyword, out index))
        {
            return;
        }

        // Cases 0 to 9 each leave exactly one of the ten side flags true and clear the other nine,
        // so a new side keyword replaces the previous selection rather than adding to it. For
        // example, case 6 ends with only hasTopBorder true.
        switch (index)
        {
            // Cases 0 to 3 select one of the four hasSection flags.
            case 0:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = true;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 1:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = true;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 2:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = true;
                hasSectionRight = false;
                break;
            case 3:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = true;
                break;
            // Cases 4 and 5 select hasInsideHorizontal or hasInsideVertical alone.
            case 4:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = true;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 5:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = true;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            // Cases 6 to 9 select a single outer side: top, bottom, left or right.
            case 6:
                hasTopBorder = true;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 7:
                hasTopBorder = false;
                hasBottomBorder = true;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 8:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = true;
                hasRightBorder = false;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 9:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = true;
                hasInsideHorizontal = false;
                hasInsideVertical = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            // Case 10 sets all four outer sides true and clears the section flags. Unlike cases 0
            // to 9, it does not write hasInsideHorizontal or hasInsideVertical, so those keep
            // whatever an earlier keyword set.
            case 10:
                hasTopBorder = true;
                hasBottomBorder = true;
                hasLeftBorder = true;
                hasRightBorder = true;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            // Case 11 marks custom borders and then chooses the page border's offset origin from
            // the parameter. A parameter that matches none of the three compared strings changes
            // only hasCustomBorders.
            case 11:
                hasCustomBorders = true;
                // Each branch writes both PageBorderOffsetFrom and IsFrontPageBorder on the
                // current section's page setup. The first branch gives Text with false, the second
                // gives PageEdge with true, and the third gives PageEdge with false.
                if (parameter == BookmarkStart.DecodeString("", key))
                {
                    GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.Text;
                    GetCurrentSection().PageSetup.IsFrontPageBorder = false;
                }
                else if (parameter == BookmarkStart.DecodeString("", key))
                {
                    GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                    GetCurrentSection().PageSetup.IsFrontPageBorder = true;
                }
                else if (parameter == BookmarkStart.DecodeString("", key))
                {
                    GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                    GetCurrentSection().PageSetup.IsFrontPageBorder = false;
                }
                break;
            // Cases 12 to 15 select a single outer side, as cases 6 to 9 do. Like case 10, they
            // leave both inside flags unchanged.
            case 12:
                hasTopBorder = true;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 13:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = true;
                hasRightBorder = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 14:
                hasTopBorder = false;
                hasBottomBorder = true;
                hasLeftBorder = false;
                hasRightBorder = false;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            case 15:
                hasTopBorder = false;
                hasBottomBorder = false;
                hasLeftBorder = false;
                hasRightBorder = true;
                hasSectionTop = false;
                hasSectionBottom = false;
                hasSectionLeft = false;
                hasSectionRight = false;
                break;
            default:
                // Table values 16 to 39 reach this branch and are passed, with the original
                // keyword and parameter, to ApplyDocumentBorders. The range check keeps any other
                // value from reaching it.
                if (index >= 16 && index <= 39)
                {
                    ApplyDocumentBorders(keyword, parameter);
                }
                break;
        }
    }

    /// <summary>
    /// Copies all four padding values from the second argument into the first, with the same
    /// target-then-source order as CopyBorder.
    /// </summary>
    private void CopyPaddings(Paddings paddings_0, Paddings paddings_1)
    {
        paddings_0.Left = paddings_1.Left;
        paddings_0.Right = paddings_1.Right;
        paddings_0.Top = paddings_1.Top;
        paddings_0.Bottom = paddings_1.Bottom;
    }

    /// <summary>
    /// Copies only border type, color and line width from source to target. Any other properties of
    /// the target border keep their values.
    /// </summary>
    private void CopyBorder(Border border_0, Border border_1)
    {
        border_0.BorderType = border_1.BorderType;
        border_0.Color = border_1.Color;
        border_0.LineWidth = border_1.LineWidth;
    }

    /// <summary>
    /// Copies a row format onto the row's own RowFormat by way of CopyRowFormatProperties.
    /// </summary>
    private void CopyRowFormat(TableRow tableRow_0, RowFormat rowFormat_1)
    {
        CopyRowFormatProperties(tableRow_0.RowFormat, rowFormat_1);
    }

    /// <summary>
    /// Copies row properties from rowFormat_1 into rowFormat_0. A property guarded by HasValue is
    /// copied only when the source holds a value under that key, so unset source properties leave
    /// the target as it was. HasCellSpacing, LayoutType, WrapTextAround, the Positioning values,
    /// paddings, the six borders, the grid widths and TablePreferredWidthInfo are copied without
    /// any check.
    /// </summary>
    private void CopyRowFormatProperties(RowFormat rowFormat_0, RowFormat rowFormat_1)
    {
        if (rowFormat_1.HasValue(103))
        {
            rowFormat_0.IsAutoResized = rowFormat_1.IsAutoResized;
        }

        if (rowFormat_1.HasValue(108))
        {
            rowFormat_0.BackColor = rowFormat_1.BackColor;
        }

        if (rowFormat_1.HasValue(4380))
        {
            rowFormat_0.Bidi = rowFormat_1.Bidi;
        }

        if (rowFormat_1.HasValue(4290))
        {
            rowFormat_0.CellSpacingEx = rowFormat_1.CellSpacingEx;
        }

        rowFormat_0.HasCellSpacing = rowFormat_1.HasCellSpacing;
        if (rowFormat_1.HasValue(4010))
        {
            rowFormat_0.HorizontalAlignment = rowFormat_1.HorizontalAlignment;
        }

        if (rowFormat_1.HasValue(4120))
        {
            rowFormat_0.Height = rowFormat_1.Height;
        }

        if (rowFormat_1.HasValue(103))
        {
            rowFormat_0.IsAutoResized = rowFormat_1.IsAutoResized;
        }

        if (rowFormat_1.HasValue(4360))
        {
            rowFormat_0.IsBreakAcrossPages = rowFormat_1.IsBreakAcrossPages;
        }

        rowFormat_0.LayoutType = rowFormat_1.LayoutType;
        if (rowFormat_1.HasValue(4340))
        {
            rowFormat_0.LeftIndent = rowFormat_1.LeftIndent;
        }

        if (rowFormat_1.HasValue(110))
        {
            rowFormat_0.TextureStyle = rowFormat_1.TextureStyle;
        }

        rowFormat_0.WrapTextAround = rowFormat_1.WrapTextAround;
        if (rowFormat_1.HasValue(107))
        {
            rowFormat_0.RowIndent = rowFormat_1.RowIndent;
        }

        // The table positioning values (overlap, the four distances, and the horizontal and
        // vertical positions and relations) are copied as a group without HasValue checks.
        rowFormat_0.Positioning.TableOverlap = rowFormat_1.Positioning.TableOverlap;
        rowFormat_0.Positioning.DistanceFromBottom = rowFormat_1.Positioning.DistanceFromBottom;
        rowFormat_0.Positioning.DistanceFromLeft = rowFormat_1.Positioning.DistanceFromLeft;
        rowFormat_0.Positioning.DistanceFromRight = rowFormat_1.Positioning.DistanceFromRight;
        rowFormat_0.Positioning.DistanceFromTop = rowFormat_1.Positioning.DistanceFromTop;
        rowFormat_0.Positioning.HorizPositionAbs = rowFormat_1.Positioning.HorizPositionAbs;
        rowFormat_0.Positioning.HorizPositionEx = rowFormat_1.Positioning.HorizPositionEx;
        rowFormat_0.Positioning.HorizRelationTo = rowFormat_1.Positioning.HorizRelationTo;
        rowFormat_0.Positioning.VertPositionAbs = rowFormat_1.Positioning.VertPositionAbs;
        rowFormat_0.Positioning.VertPositionEx = rowFormat_1.Positioning.VertPositionEx;
        rowFormat_0.Positioning.VertRelationTo = rowFormat_1.Positioning.VertRelationTo;
        rowFormat_0.LayoutType = rowFormat_1.LayoutType;
        // Paddings and all six border sides, including Horizontal and Vertical, go through the
        // shared helpers.
        CopyPaddings(rowFormat_0.Paddings, rowFormat_1.Paddings);
        CopyBorder(rowFormat_0.Borders.Left, rowFormat_1.Borders.Left);
        CopyBorder(rowFormat_0.Borders.Right, rowFormat_1.Borders.Right);
        CopyBorder(rowFormat_0.Borders.Top, rowFormat_1.Borders.Top);
        CopyBorder(rowFormat_0.Borders.Bottom, rowFormat_1.Borders.Bottom);
        CopyBorder(rowFormat_0.Borders.Horizontal, rowFormat_1.Borders.Horizontal);
        CopyBorder(rowFormat_0.Borders.Vertical, rowFormat_1.Borders.Vertical);
        rowFormat_0.GridAfterWidth = rowFormat_1.GridAfterWidth;
        rowFormat_0.GridBeforeWidth = rowFormat_1.GridBeforeWidth;
        rowFormat_0.TablePreferredWidthInfo = rowFormat_1.TablePreferredWidthInfo;
    }

    /// <summary>
    /// Copies a cell format onto a table cell and converts the RTF width into the cell's width or
    /// scaling plus a width type. The source's CopyPropertiesTo copies the borders, and the
    /// remaining properties are assigned directly.
    /// </summary>
    private void CopyCellFormat(TableCell tableCell_0, CellFormat cellFormat_1)
    {
        tableCell_0.CellFormat.BackColor = cellFormat_1.BackColor;
        cellFormat_1.Borders.CopyPropertiesTo(tableCell_0.CellFormat.Borders);
        // The RTF width type picks the unit: None and Auto give a point or auto width, Percentage
        // sets Scaling, and Twip sets Width in points. Any other width type leaves the cell's
        // width settings as they were.
        switch (cellFormat_1.RtfCellWidthType)
        {
            case WidthType.None:
            case WidthType.Auto:
                // In a fixed-layout table a positive CellWidth becomes a point width. Otherwise
                // the same width is kept but typed Auto, so a CellWidth of 0 in a fixed table
                // gives width 0 with Auto.
                if (GetCurrentTableFormat().LayoutType == LayoutType.Fixed && cellFormat_1.CellWidth > 0f)
                {
                    tableCell_0.Width = cellFormat_1.CellWidth;
                    tableCell_0.WidthType = FtsWidth.Point;
                }
                else
                {
                    tableCell_0.Width = cellFormat_1.CellWidth;
                    tableCell_0.WidthType = FtsWidth.Auto;
                }
                break;
            case WidthType.Percentage:
                // When IsRtfCellwidthCalc is set, the already computed CellScaling is used.
                // Otherwise RtfCellWidth is read as fiftieths of a percent, so 5000 gives a
                // Scaling of 100 and 2500 gives 50.
                if (cellFormat_1.IsRtfCellwidthCalc)
                {
                    tableCell_0.Scaling = cellFormat_1.CellScaling;
                }
                else
                {
                    tableCell_0.Scaling = cellFormat_1.RtfCellWidth / 50f;
                }
                tableCell_0.WidthType = FtsWidth.Percentage;
                break;
            case WidthType.Twip:
                // When IsRtfCellwidthCalc is set, the computed CellWidth is used. Otherwise the
                // twip width is divided by 20 to get points, so 1440 twips give 72.
                if (cellFormat_1.IsRtfCellwidthCalc)
                {
                    tableCell_0.Width = cellFormat_1.CellWidth;
                }
                else
                {
                    tableCell_0.Width = cellFormat_1.RtfCellWidth / 20f;
                }
                tableCell_0.WidthType = FtsWidth.Point;
                break;
        }

        tableCell_0.CellFormat.FitText = cellFormat_1.FitText;
        tableCell_0.CellFormat.ForeColor = cellFormat_1.ForeColor;
        tableCell_0.CellFormat.IsAutoResized = cellFormat_1.IsAutoResized;
        tableCell_0.CellFormat.SamePaddingsAsTable = cellFormat_1.SamePaddingsAsTable;
        tableCell_0.CellFormat.Paddings.Bottom = cellFormat_1.Paddings.Bottom;
        tableCell_0.CellFormat.Paddings.Right = cellFormat_1.Paddings.Right;
        tableCell_0.CellFormat.Paddings.Left = cellFormat_1.Paddings.Left;
        tableCell_0.CellFormat.Paddings.Top = cellFormat_1.Paddings.Top;
        tableCell_0.CellFormat.TextDirection = cellFormat_1.TextDirection;
        tableCell_0.CellFormat.TextWrap = cellFormat_1.TextWrap;
        tableCell_0.CellFormat.VerticalAlignment = cellFormat_1.VerticalAlignment;
        tableCell_0.CellFormat.VerticalMerge = cellFormat_1.VerticalMerge;
        tableCell_0.CellFormat.HorizontalMerge = cellFormat_1.HorizontalMerge;
        tableCell_0.CellFormat.TextureStyle = cellFormat_1.TextureStyle;
        // Cellx, the cell's RTF right-edge position, is carried over unchanged.
        tableCell_0.CellFormat.Cellx = cellFormat_1.Cellx;
    }

    /// <summary>
    /// Finishes a paragraph: adds the active tab stops it lacks and appends it, then any queued
    /// paragraphs, to the current body. The current character context is applied to each
    /// paragraph's break character.
    /// </summary>
    private void AppendParagraphs(IParagraph paragraph_0)
    {
        if (activeEntries.Count > 0)
        {
            foreach (KeyValuePair<int, DefaultParagraphFormat> keyValuePair in activeEntries)
            {
                // A tab is added only if the paragraph has no tab with the same position,
                // justification and leader. Repeated calls, or tabs already set on the paragraph,
                // therefore do not create duplicates.
                if (!paragraph_0.Format.Tabs.ContainsTab(keyValuePair.Value.GetTabPosition(), keyValuePair.Value.GetTabJustification(), keyValuePair.Value.GetTabLeader()))
                {
                    paragraph_0.Format.Tabs.AddTab(keyValuePair.Value.GetTabPosition(), keyValuePair.Value.GetTabJustification(), keyValuePair.Value.GetTabLeader());
                }
            }
        }

        // With no section yet, GetCurrentSection is called and its page setup gets equal column
        // widths. The next line reads currentSection.Body, so that call must leave currentSection
        // assigned.
        if (currentSection == null)
        {
            GetCurrentSection().PageSetup.EqualColumnWidth = true;
            currentBody = currentSection.Body;
        }

        // A section can exist without an active body; in that case the paragraph goes into the
        // section's Body.
        if (currentBody == null)
        {
            currentBody = currentSection.Body;
        }

        currentBody.Items.Add(paragraph_0);
        // nestingLevel takes the value of itemIndex2, and baseFormat is set to the format of the
        // paragraph just added.
        nestingLevel = itemIndex2;
        baseFormat = paragraph_0.Format;
        ApplyCharacterFormat(paragraph_0.BreakCharacterFormat, currentContext);
        // Queued paragraphs are appended after paragraph_0 in list order, and each gets the same
        // break character format. The list is then cleared so the next call does not add them
        // again.
        if (paragraphs.Count > 0)
        {
            foreach (Paragraph paragraph in paragraphs)
            {
                currentBody.Items.Add(paragraph);
                ApplyCharacterFormat(paragraph.BreakCharacterFormat, currentContext);
            }

            paragraphs.Clear();
        }

        // Clearing currentParagraph records that no paragraph is open once this one is in the
        // body.
        currentParagraph = null;
    }
}
