/*
 * Turns parsed border keywords into border flags on the formatter, copies parsed cell and row
 * formatting onto table cells and rows, and adds finished paragraphs to the current body.
 * ApplyPageBorderRule looks each keyword up in a shared keyword-to-index table that it builds on
 * first use. The index then picks one of three actions: set a pattern of side and group flags, set
 * the current section's page border offset, or pass the keyword on to ApplyBorders.
 * ApplyCellFormat and ApplyRowFormat copy values field by field, using CopyPaddings and CopyBorder
 * as helpers. AppendParagraphToBody merges tab stops from paragraphContexts, makes sure a section
 * and body exist, then appends the paragraph followed by any queued Paragraphs.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Maps one border keyword to formatter state. A null keyword or a keyword missing from the
    /// table returns without changing anything. Only keyword and value are read here.
    /// </summary>
    private void ApplyPageBorderRule(string name, string keyword, string value)
    {
        string text = keyword;
        int index;
        if (text == null)
        {
            return;
        }
        // The table is built on the first call and stored in LookupTables, so every later call
        // reuses it. The capacity of 40 matches the 40 entries added below.
        if (LookupTables.BorderKeywordIndex == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(40);
            dictionary.Add("cs", 0);
            dictionary.Add("cc", 1);
            dictionary.Add("cl", 2);
            dictionary.Add("cm", 3);
            dictionary.Add("mh", 4);
            dictionary.Add("pm", 5);
            dictionary.Add("emh", 6);
            dictionary.Add("epm", 7);
            dictionary.Add("nc", 8);
            dictionary.Add("cf", 9);
            dictionary.Add("cb", 10);
            dictionary.Add("pb", 11);
            dictionary.Add("dr", 12);
            dictionary.Add("ds", 13);
            dictionary.Add("rc", 14);
            dictionary.Add("rt", 15);
            dictionary.Add("rs", 16);
            dictionary.Add("rn", 17);
            dictionary.Add("rh", 18);
            dictionary.Add("rr", 19);
            dictionary.Add("rb", 20);
            dictionary.Add("re", 21);
            dictionary.Add("rq", 22);
            dictionary.Add("ro", 23);
            dictionary.Add("rp", 24);
            dictionary.Add("rd", 25);
            dictionary.Add("rx", 26);
            dictionary.Add("ry", 27);
            dictionary.Add("rk", 28);
            dictionary.Add("chbgdkfwdmiss", 29);
            dictionary.Add("chbgdkdiagonal", 30);
            dictionary.Add("chbgdkhoriz", 31);
            dictionary.Add("chbgdkreversediagonal", 32);
            dictionary.Add("chbgdkvert", 33);
            dictionary.Add("chbgfdiagonal", 34);
            dictionary.Add("chbgcross", 35);
            dictionary.Add("chbgdcross", 36);
            dictionary.Add("chbghoriz", 37);
            dictionary.Add("chbgvert", 38);
            dictionary.Add("clbgsolid", 39);
            LookupTables.BorderKeywordIndex = dictionary;
        }
        // The dictionary is created without a comparer, so lookup is exact and case-sensitive:
        // "CS" is not found and is silently ignored.
        if (!LookupTables.BorderKeywordIndex.TryGetValue(text, out index))
        {
            return;
        }
        switch (index)
        {
            // Cases 0 through 9 each set exactly one of the ten flags true and clear the other
            // nine. A later keyword in this range therefore replaces an earlier one rather than
            // adding to it.
            case 0:
                this.hasInsideBorder = true;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                this.hasLeftBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                return;
            case 1:
                this.hasInsideBorder = false;
                this.hasOutsideBorder = true;
                this.hasShadow = false;
                this.hasFrame = false;
                this.hasLeftBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                return;
            case 2:
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = true;
                this.hasFrame = false;
                this.hasLeftBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                return;
            case 3:
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = true;
                this.hasLeftBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                return;
            case 4:
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                this.hasLeftBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = true;
                this.hasHorizontalBorder = false;
                return;
            case 5:
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                this.hasLeftBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasHorizontalBorder = true;
                this.hasVerticalBorder = false;
                return;
            case 6:
                this.hasTopBorder = true;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasLeftBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            case 7:
                this.hasRightBorder = true;
                this.hasBottomBorder = false;
                this.hasLeftBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            case 8:
                this.hasBottomBorder = true;
                this.hasLeftBorder = false;
                this.hasTopBorder = false;
                this.hasRightBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            case 9:
                this.hasLeftBorder = true;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasTopBorder = false;
                this.hasVerticalBorder = false;
                this.hasHorizontalBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            // Sets all four side flags at once and clears inside, outside, shadow and frame.
            // hasVerticalBorder and hasHorizontalBorder keep whatever value they had.
            case 10:
                this.hasTopBorder = true;
                this.hasRightBorder = true;
                this.hasBottomBorder = true;
                this.hasLeftBorder = true;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            // hasBorderStyle is set for every value. Only the three offset strings change
            // PageSetup, and any other value leaves the offset origin and front-page flag as they
            // were. Example: "offset-page-front" gives PageEdge with IsFrontPageBorder true.
            case 11:
                this.hasBorderStyle = true;
                if (value == "offset-text")
                {
                    this.GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.Text;
                    this.GetCurrentSection().PageSetup.IsFrontPageBorder = false;
                }
                else if (value == "offset-page-front")
                {
                    this.GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                    this.GetCurrentSection().PageSetup.IsFrontPageBorder = true;
                }
                else if (value == "offset-page")
                {
                    this.GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                    this.GetCurrentSection().PageSetup.IsFrontPageBorder = false;
                }
                return;
            // Cases 12 through 15 each set one side and clear the other sides and the four group
            // flags. Unlike cases 6 through 9, they leave the vertical and horizontal flags alone.
            // Example: "mh" followed by "dr" leaves hasVerticalBorder true alongside hasTopBorder.
            case 12:
                this.hasTopBorder = true;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasLeftBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            case 13:
                this.hasTopBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = true;
                this.hasLeftBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            case 14:
                this.hasTopBorder = false;
                this.hasRightBorder = true;
                this.hasBottomBorder = false;
                this.hasLeftBorder = false;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            case 15:
                this.hasTopBorder = false;
                this.hasRightBorder = false;
                this.hasBottomBorder = false;
                this.hasLeftBorder = true;
                this.hasInsideBorder = false;
                this.hasOutsideBorder = false;
                this.hasShadow = false;
                this.hasFrame = false;
                return;
            default:
                // Indices 16 through 39 pass the original keyword and value unchanged to
                // ApplyBorders, which decides what they mean.
                if (index >= 16 && index <= 39)
                {
                    this.ApplyBorders(keyword, value);
                }
                return;
        }
    }

    /// <summary>
    /// Copies a parsed CellFormat onto a table cell. How the width is set depends on
    /// RtfCellWidthType; all other properties are copied as they stand.
    /// </summary>
    private void ApplyCellFormat(TableCell tableCell, CellFormat cellFormat)
    {
        tableCell.CellFormat.BackColor = cellFormat.BackColor;
        // Borders are copied into the cell's existing Borders object through CopyTo rather than by
        // replacing the reference.
        cellFormat.Borders.CopyTo(tableCell.CellFormat.Borders);
        WidthType rtfCellWidthType = cellFormat.RtfCellWidthType;
        switch (rtfCellWidthType)
        {
            // The width value is always copied here, but the width type becomes Points only under
            // fixed table layout with a positive width. Example: fixed layout with CellWidth 72
            // gives 72 points, while CellWidth 0 or a non-fixed layout gives Auto.
            case WidthType.None:
            case WidthType.Auto:
                if (this.GetTableFormat().LayoutType == LayoutType.Fixed && cellFormat.CellWidth > 0f)
                {
                    tableCell.Width = cellFormat.CellWidth;
                    tableCell.WidthType = WidthUnit2.Points;
                }
                else
                {
                    tableCell.Width = cellFormat.CellWidth;
                    tableCell.WidthType = WidthUnit2.Auto;
                }
                break;
            case WidthType.Percentage:
                // When IsRtfCellwidthCalc is set, the precomputed CellScaling is used. Otherwise
                // the raw RTF value is read as fiftieths of a percent, so 5000 becomes 100. This
                // branch sets only Scaling, not Width.
                if (cellFormat.IsRtfCellwidthCalc)
                {
                    tableCell.Scaling = cellFormat.CellScaling;
                }
                else
                {
                    tableCell.Scaling = cellFormat.RtfCellWidth / 50f;
                }
                tableCell.WidthType = WidthUnit2.Percentage;
                break;
            case WidthType.Twip:
                // Without a precomputed width, the raw value is in twips and dividing by 20 gives
                // points. Example: 1440 twips becomes 72 points.
                if (cellFormat.IsRtfCellwidthCalc)
                {
                    tableCell.Width = cellFormat.CellWidth;
                }
                else
                {
                    tableCell.Width = cellFormat.RtfCellWidth / 20f;
                }
                tableCell.WidthType = WidthUnit2.Points;
                break;
        }
        // These properties, including Cellx and the four paddings, are copied without any check,
        // so defaults in the source overwrite whatever the cell already held.
        tableCell.CellFormat.FitText = cellFormat.FitText;
        tableCell.CellFormat.ForeColor = cellFormat.ForeColor;
        tableCell.CellFormat.IsAutoResized = cellFormat.IsAutoResized;
        tableCell.CellFormat.SamePaddingsAsTable = cellFormat.SamePaddingsAsTable;
        tableCell.CellFormat.Paddings.Bottom = cellFormat.Paddings.Bottom;
        tableCell.CellFormat.Paddings.Right = cellFormat.Paddings.Right;
        tableCell.CellFormat.Paddings.Left = cellFormat.Paddings.Left;
        tableCell.CellFormat.Paddings.Top = cellFormat.Paddings.Top;
        tableCell.CellFormat.TextDirection = cellFormat.TextDirection;
        tableCell.CellFormat.TextWrap = cellFormat.TextWrap;
        tableCell.CellFormat.VerticalAlignment = cellFormat.VerticalAlignment;
        tableCell.CellFormat.VerticalMerge = cellFormat.VerticalMerge;
        tableCell.CellFormat.HorizontalMerge = cellFormat.HorizontalMerge;
        tableCell.CellFormat.TextureStyle = cellFormat.TextureStyle;
        tableCell.CellFormat.Cellx = cellFormat.Cellx;
    }

    /// <summary>
    /// Writes into the row's own RowFormat object; the RowFormat instance itself is not replaced.
    /// </summary>
    private void ApplyRowFormat(TableRow tableRow, RowFormat rowFormat)
    {
        this.CopyRowFormat(tableRow.RowFormat, rowFormat);
    }

    /// <summary>
    /// A property guarded by HasValue is copied only when the source explicitly holds a value under
    /// that key, so the target keeps its existing value otherwise. Unguarded properties are always
    /// overwritten.
    /// </summary>
    private void CopyRowFormat(RowFormat toRowFormat, RowFormat fromRowFormat)
    {
        if (fromRowFormat.HasValue(103))
        {
            toRowFormat.IsAutoResized = fromRowFormat.IsAutoResized;
        }
        if (fromRowFormat.HasValue(108))
        {
            toRowFormat.BackColor = fromRowFormat.BackColor;
        }
        if (fromRowFormat.HasValue(4380))
        {
            toRowFormat.Bidi = fromRowFormat.Bidi;
        }
        if (fromRowFormat.HasValue(4290))
        {
            toRowFormat.CellSpacingEx = fromRowFormat.CellSpacingEx;
        }
        // HasCellSpacing is copied even when the guarded CellSpacingEx above was not.
        toRowFormat.HasCellSpacing = fromRowFormat.HasCellSpacing;
        if (fromRowFormat.HasValue(4010))
        {
            toRowFormat.HorizontalAlignment = fromRowFormat.HorizontalAlignment;
        }
        if (fromRowFormat.HasValue(4120))
        {
            toRowFormat.Height = fromRowFormat.Height;
        }
        if (fromRowFormat.HasValue(103))
        {
            toRowFormat.IsAutoResized = fromRowFormat.IsAutoResized;
        }
        if (fromRowFormat.HasValue(4360))
        {
            toRowFormat.IsBreakAcrossPages = fromRowFormat.IsBreakAcrossPages;
        }
        toRowFormat.LayoutType = fromRowFormat.LayoutType;
        if (fromRowFormat.HasValue(4340))
        {
            toRowFormat.LeftIndent = fromRowFormat.LeftIndent;
        }
        if (fromRowFormat.HasValue(110))
        {
            toRowFormat.TextureStyle = fromRowFormat.TextureStyle;
        }
        // Wrapping is applied through SetWrapTextAround rather than by assigning a property.
        toRowFormat.SetWrapTextAround(fromRowFormat.WrapTextAround);
        if (fromRowFormat.HasValue(107))
        {
            toRowFormat.RowIndent = fromRowFormat.RowIndent;
        }
        // Each positioning value is copied one by one without a HasValue check. The target keeps
        // its own Positioning object and only that object's values change.
        toRowFormat.Positioning.TableOverlap = fromRowFormat.Positioning.TableOverlap;
        toRowFormat.Positioning.DistanceFromBottom = fromRowFormat.Positioning.DistanceFromBottom;
        toRowFormat.Positioning.DistanceFromLeft = fromRowFormat.Positioning.DistanceFromLeft;
        toRowFormat.Positioning.DistanceFromRight = fromRowFormat.Positioning.DistanceFromRight;
        toRowFormat.Positioning.DistanceFromTop = fromRowFormat.Positioning.DistanceFromTop;
        toRowFormat.Positioning.HorizPositionAbs = fromRowFormat.Positioning.HorizPositionAbs;
        toRowFormat.Positioning.HorizPositionEx = fromRowFormat.Positioning.HorizPositionEx;
        toRowFormat.Positioning.HorizRelationTo = fromRowFormat.Positioning.HorizRelationTo;
        toRowFormat.Positioning.VertPositionAbs = fromRowFormat.Positioning.VertPositionAbs;
        toRowFormat.Positioning.VertPositionEx = fromRowFormat.Positioning.VertPositionEx;
        toRowFormat.Positioning.VertRelationTo = fromRowFormat.Positioning.VertRelationTo;
        toRowFormat.LayoutType = fromRowFormat.LayoutType;
        // Paddings and all six border lines are copied by value into the target's existing objects
        // through the helpers below.
        this.CopyPaddings(toRowFormat.Paddings, fromRowFormat.Paddings);
        this.CopyBorder(toRowFormat.Borders.Left, fromRowFormat.Borders.Left);
        this.CopyBorder(toRowFormat.Borders.Right, fromRowFormat.Borders.Right);
        this.CopyBorder(toRowFormat.Borders.Top, fromRowFormat.Borders.Top);
        this.CopyBorder(toRowFormat.Borders.Bottom, fromRowFormat.Borders.Bottom);
        this.CopyBorder(toRowFormat.Borders.Horizontal, fromRowFormat.Borders.Horizontal);
        this.CopyBorder(toRowFormat.Borders.Vertical, fromRowFormat.Borders.Vertical);
        // Grid widths and preferred-width info are copied unconditionally, like the positioning
        // values.
        toRowFormat.GridAfterWidth = fromRowFormat.GridAfterWidth;
        toRowFormat.GridBeforeWidth = fromRowFormat.GridBeforeWidth;
        toRowFormat.TablePreferredWidthInfo = fromRowFormat.TablePreferredWidthInfo;
    }

    /// <summary>
    /// Copies the four padding sides only.
    /// </summary>
    private void CopyPaddings(Paddings toPaddings, Paddings fromPaddings)
    {
        toPaddings.Left = fromPaddings.Left;
        toPaddings.Right = fromPaddings.Right;
        toPaddings.Top = fromPaddings.Top;
        toPaddings.Bottom = fromPaddings.Bottom;
    }

    /// <summary>
    /// Copies only type, color and line width; any other property of the target border is left
    /// unchanged.
    /// </summary>
    private void CopyBorder(Border toBorder, Border fromBorder)
    {
        toBorder.BorderType = fromBorder.BorderType;
        toBorder.Color = fromBorder.Color;
        toBorder.LineWidth = fromBorder.LineWidth;
    }

    /// <summary>
    /// Adds a completed paragraph to the current body along with any queued paragraphs. It also
    /// records formatting state that later parsing uses: savedIndex, baseParagraphFormat and the
    /// paragraph-mark character format.
    /// </summary>
    private void AppendParagraphToBody(IParagraph newPara)
    {
        // Each context contributes one tab stop. A tab is added only if the paragraph lacks one
        // with the same position, justification and leader, so the same stop is never added twice.
        if (this.paragraphContexts.Count > 0)
        {
            foreach (KeyValuePair<int, ImportContext> current in this.paragraphContexts)
            {
                if (!newPara.Format.Tabs.ContainsTab(current.Value.GetTabPosition(), current.Value.GetTabJustification(), current.Value.GetTabLeader()))
                {
                    newPara.Format.Tabs.AddTab(current.Value.GetTabPosition(), current.Value.GetTabJustification(), current.Value.GetTabLeader());
                }
            }
        }
        // The next line reads this.section.Body, so GetCurrentSection must leave this.section
        // assigned. Column widths are set equal when the section is first obtained here.
        if (this.section == null)
        {
            this.GetCurrentSection().PageSetup.EqualColumnWidth = true;
            this.currentBody = this.section.Body;
        }
        // Covers the case where a section exists but no body has been chosen yet; the section's
        // main body is used.
        if (this.currentBody == null)
        {
            this.currentBody = this.section.Body;
        }
        this.currentBody.Items.Add(newPara);
        // Remembers the value of columnIndex2 at the moment this paragraph was appended.
        this.savedIndex = this.columnIndex2;
        // Later paragraph formatting builds on this paragraph's format object; it is not a copy.
        this.baseParagraphFormat = newPara.Format;
        // The paragraph mark takes its character formatting from activeBlock.
        this.ApplyCharacterFormat(newPara.BreakCharacterFormat, this.activeBlock);
        // Queued paragraphs go in after newPara, in queue order, and each gets the same
        // paragraph-mark formatting. The queue is then cleared so a later call does not add them
        // again.
        if (this.Paragraphs.Count > 0)
        {
            foreach (Paragraph current2 in this.Paragraphs)
            {
                this.currentBody.Items.Add(current2);
                this.ApplyCharacterFormat(current2.BreakCharacterFormat, this.activeBlock);
            }
            this.Paragraphs.Clear();
        }
        // The paragraph is now owned by the body, so currentParagraph is reset to null.
        this.currentParagraph = null;
    }
}
