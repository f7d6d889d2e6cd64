/*
 * Turns RTF control words into reader flags and section page settings, copies table cell, row,
 * padding and border formats onto table objects, and appends parsed paragraphs to the document.
 * ApplyRtfControlWord finds the first keyword branch that matches, sets a combination of
 * border-related flags, passes a group of keywords to ApplyBordersToAll, and returns.
 * CopyRowFormat delegates to CopyRowFormatProperties, which copies some row properties only when
 * the source reports them through HasValue and copies others unconditionally. AddParagraph merges
 * pending tab stops, creates a section and body if none exist, and clears the paragraph in
 * progress. SplitIntoFields and IsNegativeNumberAt split a control token into a prefix, a numeric
 * part and a suffix.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Handles one parsed control word; the group argument is not read here, and value is used only
    /// by the ApplyBordersToAll branch and the final page-border branch.
    /// </summary>
    private void ApplyRtfControlWord(string group, string keyword, string value)
    {
        // A null keyword returns before any flag is touched, so the reader state stays as it was.
        if (keyword == null)
        {
            return;
        }

        // Each branch compares keyword with a result of ColumnCollection.b and returns once it
        // matches, so only the first matching branch takes effect. The first six branches each set
        // one flag and clear the other nine, so the flags chosen by an earlier keyword never carry
        // over.
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTopOption = true;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            borderPending = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTopOption = false;
            hasBottomOption = true;
            hasLeftOption = false;
            hasRightOption = false;
            borderPending = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = true;
            hasRightOption = false;
            borderPending = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = true;
            borderPending = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            borderPending = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasBorders = true;
            hasTopBorder = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            borderPending = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasTopBorder = true;
            hasBorders = false;
            return;
        }
        // From here the edge branches set one or more of hasLeftEdge, hasBottomEdge, hasRightEdge
        // and borderPending, and clear the four option flags.
        if (keyword == ColumnCollection.b("", 5))
        {
            hasLeftEdge = true;
            hasBottomEdge = false;
            hasRightEdge = false;
            borderPending = false;
            hasBorders = false;
            hasTopBorder = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasBottomEdge = true;
            hasRightEdge = false;
            borderPending = false;
            hasLeftEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasRightEdge = true;
            borderPending = false;
            hasLeftEdge = false;
            hasBottomEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            borderPending = true;
            hasBottomEdge = false;
            hasRightEdge = false;
            hasLeftEdge = false;
            hasBorders = false;
            hasTopBorder = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        // Unlike the branches above, this branch and the three after it do not touch hasBorders or
        // hasTopBorder, so those two flags keep whatever an earlier keyword set. Here three edges
        // and borderPending are all set at once.
        if (keyword == ColumnCollection.b("", 5))
        {
            hasLeftEdge = true;
            hasBottomEdge = true;
            hasRightEdge = true;
            borderPending = true;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasLeftEdge = true;
            hasBottomEdge = false;
            hasRightEdge = false;
            borderPending = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasLeftEdge = false;
            hasBottomEdge = false;
            hasRightEdge = true;
            borderPending = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasLeftEdge = false;
            hasBottomEdge = true;
            hasRightEdge = false;
            borderPending = false;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        if (keyword == ColumnCollection.b("", 5))
        {
            hasLeftEdge = false;
            hasBottomEdge = false;
            hasRightEdge = false;
            borderPending = true;
            hasTopOption = false;
            hasBottomOption = false;
            hasLeftOption = false;
            hasRightOption = false;
            return;
        }
        // Every keyword in this list goes to ApplyBordersToAll with the raw value, and the return
        // that follows leaves all the flags in this method unchanged.
        if (keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5)
            || keyword == ColumnCollection.b("", 5))
        {
            ApplyBordersToAll(keyword, value);
            return;
        }
        // hasTabStops is set whatever value holds. The value then picks one of three combinations
        // of offset origin and front-page flag. For example, the second match gives PageEdge with
        // IsFrontPageBorder true. A value that matches none of them leaves the page setup as it
        // was.
        if (keyword == ColumnCollection.b("", 5))
        {
            hasTabStops = true;
            if (value == ColumnCollection.b("", 5))
            {
                GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.Text;
                GetCurrentSection().PageSetup.IsFrontPageBorder = false;
            }
            else if (value == ColumnCollection.b("", 5))
            {
                GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                GetCurrentSection().PageSetup.IsFrontPageBorder = true;
            }
            else if (value == ColumnCollection.b("", 5))
            {
                GetCurrentSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                GetCurrentSection().PageSetup.IsFrontPageBorder = false;
            }
        }
    }

    /// <summary>
    /// Copies a parsed cell format onto a table cell, converting the RTF width according to its
    /// width type.
    /// </summary>
    private void CopyCellFormat(TableCell cell, CellFormat format)
    {
        cell.CellFormat.BackColor = format.BackColor;
        // Giving the cell a new Borders object drops any border settings it had before, and the
        // four sides are then filled from the source.
        cell.CellFormat.Borders = new Borders();
        CopyBorder(cell.CellFormat.Borders.Left, format.Borders.Left);
        CopyBorder(cell.CellFormat.Borders.Right, format.Borders.Right);
        CopyBorder(cell.CellFormat.Borders.Top, format.Borders.Top);
        CopyBorder(cell.CellFormat.Borders.Bottom, format.Borders.Bottom);

        // Any width type other than the four handled here leaves the cell's Width, Scaling and
        // WidthType unchanged.
        switch (format.RtfCellWidthType)
        {
            case WidthType.None:
            case WidthType.Auto:
                // A width is treated as fixed points only in a fixed-layout row with a positive
                // width. For example, a fixed row with CellWidth 0, or an autofit row, still
                // copies the width but marks it Auto.
                if (GetCurrentRowFormat().LayoutType == LayoutType.Fixed && format.CellWidth > 0f)
                {
                    cell.Width = format.CellWidth;
                    cell.WidthType = FtsWidth.Point;
                }
                else
                {
                    cell.Width = format.CellWidth;
                    cell.WidthType = FtsWidth.Auto;
                }
                break;
            case WidthType.Percentage:
                if (format.IsRtfCellwidthCalc)
                {
                    cell.Scaling = format.CellScaling;
                }
                else
                {
                    // RTF percentage widths are in fiftieths of a percent, so a raw 5000 becomes a
                    // scaling of 100.
                    cell.Scaling = format.RtfCellWidth / 50f;
                }
                cell.WidthType = FtsWidth.Percentage;
                break;
            case WidthType.Twip:
                if (format.IsRtfCellwidthCalc)
                {
                    cell.Width = format.CellWidth;
                }
                else
                {
                    // Twips are divided by 20 to give points, so a raw width of 1440 becomes 72
                    // points.
                    cell.Width = format.RtfCellWidth / 20f;
                }
                cell.WidthType = FtsWidth.Point;
                break;
        }

        // The remaining properties, including both merge states and Cellx, are copied without any
        // condition or conversion.
        cell.CellFormat.FitText = format.FitText;
        cell.CellFormat.ForeColor = format.ForeColor;
        cell.CellFormat.IsAutoResized = format.IsAutoResized;
        cell.CellFormat.SamePaddingsAsTable = format.SamePaddingsAsTable;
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
        cell.CellFormat.Cellx = format.Cellx;
    }

    private void CopyRowFormat(TableRow row, RowFormat format)
    {
        CopyRowFormatProperties(row.RowFormat, format);
    }

    /// <summary>
    /// Properties guarded by HasValue are copied only when the source row format holds a value for
    /// that key. The target keeps its own value for any key the source lacks, so settings built up
    /// from several formats are not overwritten.
    /// </summary>
    private void CopyRowFormatProperties(RowFormat target, RowFormat source)
    {
        if (source.HasValue(103))
        {
            target.IsAutoResized = source.IsAutoResized;
        }
        if (source.HasValue(108))
        {
            target.BackColor = source.BackColor;
        }
        if (source.HasValue(104))
        {
            target.Bidi = source.Bidi;
        }
        if (source.HasValue(52))
        {
            target.CellSpacing = source.CellSpacing;
        }
        // HasCellSpacing, LayoutType and WrapTextAround are copied whether or not the source set
        // them.
        target.HasCellSpacing = source.HasCellSpacing;
        if (source.HasValue(105))
        {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }
        if (source.HasValue(2))
        {
            target.Height = source.Height;
        }
        if (source.HasValue(103))
        {
            target.IsAutoResized = source.IsAutoResized;
        }
        if (source.HasValue(106))
        {
            target.IsBreakAcrossPages = source.IsBreakAcrossPages;
        }
        target.LayoutType = source.LayoutType;
        if (source.HasValue(53))
        {
            target.LeftIndent = source.LeftIndent;
        }
        if (source.HasValue(110))
        {
            target.TextureStyle = source.TextureStyle;
        }
        target.WrapTextAround = source.WrapTextAround;
        if (source.HasValue(107))
        {
            target.RowIndent = source.RowIndent;
        }

        // Every floating-table positioning value and the paddings, borders and grid widths below
        // are copied unconditionally, so the source's values replace the target's even when they
        // are defaults.
        target.Positioning.TableOverlap = source.Positioning.TableOverlap;
        target.Positioning.DistanceFromBottom = source.Positioning.DistanceFromBottom;
        target.Positioning.DistanceFromLeft = source.Positioning.DistanceFromLeft;
        target.Positioning.DistanceFromRight = source.Positioning.DistanceFromRight;
        target.Positioning.DistanceFromTop = source.Positioning.DistanceFromTop;
        target.Positioning.HorizPositionAbs = source.Positioning.HorizPositionAbs;
        target.Positioning.HorizPosition = source.Positioning.HorizPosition;
        target.Positioning.HorizRelationTo = source.Positioning.HorizRelationTo;
        target.Positioning.VertPositionAbs = source.Positioning.VertPositionAbs;
        target.Positioning.VertPosition = source.Positioning.VertPosition;
        target.Positioning.VertRelationTo = source.Positioning.VertRelationTo;
        target.LayoutType = source.LayoutType;
        CopyPaddings(target.Paddings, source.Paddings);
        CopyBorder(target.Borders.Left, source.Borders.Left);
        CopyBorder(target.Borders.Right, source.Borders.Right);
        CopyBorder(target.Borders.Top, source.Borders.Top);
        CopyBorder(target.Borders.Bottom, source.Borders.Bottom);
        CopyBorder(target.Borders.Horizontal, source.Borders.Horizontal);
        CopyBorder(target.Borders.Vertical, source.Borders.Vertical);
        target.GridAfterWidth = source.GridAfterWidth;
        target.GridBeforeWidth = source.GridBeforeWidth;
    }

    /// <summary>
    /// Copies the four padding values one by one into the target's existing Paddings object.
    /// </summary>
    private void CopyPaddings(Paddings target, Paddings source)
    {
        target.Left = source.Left;
        target.Right = source.Right;
        target.Top = source.Top;
        target.Bottom = source.Bottom;
    }

    /// <summary>
    /// Only the border type, color and line width are transferred. Any other members of the target
    /// Border keep their current values.
    /// </summary>
    private void CopyBorder(Border target, Border source)
    {
        target.BorderType = source.BorderType;
        target.Color = source.Color;
        target.LineWidth = source.LineWidth;
    }

    /// <summary>
    /// Appends a finished paragraph to the current body, creating a section first if needed, and
    /// resets the paragraph in progress.
    /// </summary>
    private void AddParagraph(IParagraph para)
    {
        if (FontDefinitions.Count > 0)
        {
            // Each entry in FontDefinitions is added to the paragraph as a tab stop from its
            // position, justification and leader. An entry that already matches a tab on the
            // paragraph is skipped, so it is not added twice.
            foreach (KeyValuePair<int, CellState> cur in FontDefinitions)
            {
                if (para.Format.Tabs.ContainsTab(cur.Value.GetPosition(), cur.Value.GetJustification(), cur.Value.GetLeader()))
                    continue;
                para.Format.Tabs.AddTab(cur.Value.GetPosition(), cur.Value.GetJustification(), cur.Value.GetLeader());
            }
        }

        // The first paragraph in a document with no current section creates one with equal column
        // widths and uses its body.
        if (currentSection == null)
        {
            currentSection = document.AddSection();
            currentSection.PageSetup.EqualColumnWidth = true;
            currentBody = currentSection.Body;
        }
        // A section can exist while currentBody is null, so the body is taken again from the
        // current section.
        if (currentBody == null)
        {
            currentBody = currentSection.Body;
        }

        currentBody.Items.Add(para);
        // lastItemIndex records the counter as it stands; itemCounter itself is not changed here.
        lastItemIndex = itemCounter;
        currentParagraphFormat = para.Format;
        // The paragraph's break character receives the current character formatting through
        // ApplyCharacterFormat with CurrentFrame.
        ApplyCharacterFormat(para.BreakCharacterFormat, CurrentFrame);
        // After this the reader holds no paragraph in progress; currentParagraphFormat still
        // points at the appended paragraph's format.
        currentParagraph = null;
    }

    private void AddSection(ISection section)
    {
        // currentBody is then read from document.LastSection, not from the section argument.
        document.ChildObjects.Add(section);
        currentBody = document.LastSection.Body;
    }

    private float ConvertTwipsToPoints(string value)
    {
        // A null value converts to 0, and text that is not an integer makes Convert throw. For
        // example, "-360" gives -18 points.
        int twips = Convert.ToInt32(value);
        float points = Convert.ToSingle(twips / 20f);
        return points;
    }

    /// <summary>
    /// Splits text into a prefix (parts[0]), numeric characters (parts[1]) and a suffix (parts[2]).
    /// A part that receives no characters stays null, and null text throws when Length is read.
    /// </summary>
    private string[] SplitIntoFields(string text)
    {
        string[] parts = new string[3];
        bool numberFound = false;
        int index = 0;
        while (index < text.Length)
        {
            char ch = text[index];
            // Digits go to parts[1] even after the suffix has started. For example, "li20a5" gives
            // "li", "205" and "a", because the final 5 is appended to the number.
            if (char.IsDigit(ch) || IsNegativeNumberAt(text, index))
            {
                // string.Concat treats the initial null as empty, so the first character starts
                // the part without any separate setup.
                parts[1] = string.Concat((object)parts[1], (object)ch);
                numberFound = true;
            }
            else if (numberFound)
            {
                parts[2] = string.Concat((object)parts[2], (object)ch);
            }
            else
            {
                parts[0] = string.Concat((object)parts[0], (object)ch);
            }
            index++;
        }
        return parts;
    }

    /// <summary>
    /// Reports whether the character at index is a minus sign directly followed by a digit, so that
    /// it can begin a negative number.
    /// </summary>
    private bool IsNegativeNumberAt(string text, int index)
    {
        char ch = text[index];
        if (ch != '-')
        {
            return false;
        }
        // A minus sign in the last position is not a number start, which also keeps text[index +
        // 1] within range.
        if (index >= text.Length - 1)
        {
            return false;
        }
        return char.IsDigit(text[index + 1]);
    }
}
