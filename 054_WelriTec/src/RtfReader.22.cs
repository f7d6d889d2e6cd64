/*
 * Turns parsed RTF keywords and collected formats into document settings. ApplySectionSettings
 * looks each keyword up in a shared keyword-to-index table that is built on first use. Indices 0
 * to 15 switch the flags that pick which border edges are targeted, or set page-border options.
 * Indices 16 to 39 are passed on to ApplyBorders. CopyCellFormat and CopyRowFormatValues move
 * collected cell and row formats onto table cells and rows, converting RTF width units on the way.
 * AppendParagraphs adds a paragraph to the current body, creating the section or body first if
 * needed, then flushes the paragraphs queued behind it.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// A_1 is the keyword to look up and A_2 is its value; A_2 is only read by index 11 and by the
    /// ApplyBorders branch.
    /// </summary>
    private void ApplySectionSettings(string A_0, string A_1, string A_2)
    {
        string keyword = A_1;
        // A null keyword returns before the table is built or read.
        if (keyword == null)
        {
            return;
        }
        // The table is static on KeywordTables, so it is built once and reused by every later call
        // and every reader.
        if (KeywordTables.TokenTable170 == null)
        {
            // A capacity of 40 matches the 40 entries added below, indexed 0 through 39.
            Dictionary<string, int> table = new Dictionary<string, int>(40);
            table.Add(BookmarkStart.b("", 6), 0);
            table.Add(BookmarkStart.b("", 6), 1);
            table.Add(BookmarkStart.b("", 6), 2);
            table.Add(BookmarkStart.b("", 6), 3);
            table.Add(BookmarkStart.b("", 6), 4);
            table.Add(BookmarkStart.b("", 6), 5);
            table.Add(BookmarkStart.b("", 6), 6);
            table.Add(BookmarkStart.b("", 6), 7);
            table.Add(BookmarkStart.b("", 6), 8);
            table.Add(BookmarkStart.b("", 6), 9);
            table.Add(BookmarkStart.b("", 6), 10);
            table.Add(BookmarkStart.b("", 6), 11);
            table.Add(BookmarkStart.b("", 6), 12);
            table.Add(BookmarkStart.b("", 6), 13);
            table.Add(BookmarkStart.b("", 6), 14);
            table.Add(BookmarkStart.b("", 6), 15);
            table.Add(BookmarkStart.b("", 6), 16);
            table.Add(BookmarkStart.b("", 6), 17);
            table.Add(BookmarkStart.b("", 6), 18);
            table.Add(BookmarkStart.b("", 6), 19);
            table.Add(BookmarkStart.b("", 6), 20);
            table.Add(BookmarkStart.b("", 6), 21);
            table.Add(BookmarkStart.b("", 6), 22);
            table.Add(BookmarkStart.b("", 6), 23);
            table.Add(BookmarkStart.b("", 6), 24);
            table.Add(BookmarkStart.b("", 6), 25);
            table.Add(BookmarkStart.b("", 6), 26);
            table.Add(BookmarkStart.b("", 6), 27);
            table.Add(BookmarkStart.b("", 6), 28);
            table.Add(BookmarkStart.b("", 6), 29);
            table.Add(BookmarkStart.b("", 6), 30);
            table.Add(BookmarkStart.b("", 6), 31);
            table.Add(BookmarkStart.b("", 6), 32);
            table.Add(BookmarkStart.b("", 6), 33);
            table.Add(BookmarkStart.b("", 6), 34);
            table.Add(BookmarkStart.b("", 6), 35);
            table.Add(BookmarkStart.b("", 6), 36);
            table.Add(BookmarkStart.b("", 6), 37);
            table.Add(BookmarkStart.b("", 6), 38);
            table.Add(BookmarkStart.b("", 6), 39);
            KeywordTables.TokenTable170 = table;
        }
        int index;
        // A keyword that is not in the table is ignored, and no flags change.
        if (!KeywordTables.TokenTable170.TryGetValue(keyword, out index))
        {
            return;
        }
        switch (index)
        {
            // Cases 0 to 9 call ClearEdgeFlags first, so afterwards exactly one of the ten
            // edge-selection flags is set, including the horizontal and vertical ones.
            case 0:
                ClearEdgeFlags();
                applyTopEdges = true;
                return;
            case 1:
                ClearEdgeFlags();
                applyBottomEdges = true;
                return;
            case 2:
                ClearEdgeFlags();
                applyLeftBorder = true;
                return;
            case 3:
                ClearEdgeFlags();
                applyRightBorder = true;
                return;
            case 4:
                ClearEdgeFlags();
                applyHorizontalEdges = true;
                return;
            case 5:
                ClearEdgeFlags();
                applyVerticalEdges = true;
                return;
            case 6:
                ClearEdgeFlags();
                hasPendingBorder = true;
                return;
            case 7:
                ClearEdgeFlags();
                applyFormatBorders = true;
                return;
            case 8:
                ClearEdgeFlags();
                applyLeftEdges = true;
                return;
            case 9:
                ClearEdgeFlags();
                applyRightEdges = true;
                return;
            // Case 10 clears only the side flags, so applyHorizontalEdges and applyVerticalEdges
            // keep their earlier values while four flags are switched on together.
            case 10:
                ClearSideFlags();
                hasPendingBorder = true;
                applyFormatBorders = true;
                applyLeftEdges = true;
                applyRightEdges = true;
                return;
            // Unlike the other cases, this one clears no flags; it sets applyOutline and then
            // chooses page-border settings from A_2.
            case 11:
                applyOutline = true;
                // Each branch pairs an offset origin with a front-page setting; if A_2 matches
                // none of the three strings, PageSetup is left unchanged.
                if (A_2 == BookmarkStart.b("", 6))
                {
                    GetOrCreateSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.Text;
                    GetOrCreateSection().PageSetup.IsFrontPageBorder = false;
                }
                else if (A_2 == BookmarkStart.b("", 6))
                {
                    GetOrCreateSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                    GetOrCreateSection().PageSetup.IsFrontPageBorder = true;
                }
                else if (A_2 == BookmarkStart.b("", 6))
                {
                    GetOrCreateSection().PageSetup.PageBorderOffsetFrom = PageBorderOffsetFrom.PageEdge;
                    GetOrCreateSection().PageSetup.IsFrontPageBorder = false;
                }
                return;
            // Cases 12 to 15 work like case 10 but set a single flag, again leaving the horizontal
            // and vertical flags untouched.
            case 12:
                ClearSideFlags();
                hasPendingBorder = true;
                return;
            case 13:
                ClearSideFlags();
                applyLeftEdges = true;
                return;
            case 14:
                ClearSideFlags();
                applyFormatBorders = true;
                return;
            case 15:
                ClearSideFlags();
                applyRightEdges = true;
                return;
            default:
                // Border keywords are handled without clearing anything here, so the edge flags
                // chosen by earlier keywords are still set when ApplyBorders runs.
                if (index >= 16 && index <= 39)
                {
                    ApplyBorders(A_1, A_2);
                }
                return;
        }
    }

    /// <summary>
    /// This resets eight selection flags; applyHorizontalEdges, applyVerticalEdges and applyOutline
    /// keep their values.
    /// </summary>
    private void ClearSideFlags()
    {
        hasPendingBorder = false;
        applyFormatBorders = false;
        applyLeftEdges = false;
        applyRightEdges = false;
        applyTopEdges = false;
        applyBottomEdges = false;
        applyLeftBorder = false;
        applyRightBorder = false;
    }

    /// <summary>
    /// This resets all ten edge-selection flags; applyOutline is still not touched.
    /// </summary>
    private void ClearEdgeFlags()
    {
        ClearSideFlags();
        applyHorizontalEdges = false;
        applyVerticalEdges = false;
    }

    /// <summary>
    /// Copies the collected format A_1 onto cell A_0; the width type decides whether Width or
    /// Scaling is set and which unit is used.
    /// </summary>
    private void CopyCellFormat(TableCell A_0, CellFormat A_1)
    {
        A_0.CellFormat.BackColor = A_1.BackColor;
        A_1.Borders.ᜀ(A_0.CellFormat.Borders);
        switch (A_1.RtfCellWidthType)
        {
            // With no width type or an auto width type, a fixed-layout row with a positive width
            // gets a point width: for example, CellWidth 72 gives Width 72 in points, while
            // CellWidth 0 gives an auto width of 0.
            case WidthType.None:
            case WidthType.Auto:
                // The layout type is read from the current row format, not from A_1.
                if (GetRowFormat().LayoutType == LayoutType.Fixed && A_1.CellWidth > 0f)
                {
                    A_0.Width = A_1.CellWidth;
                    A_0.WidthType = FtsWidth.Point;
                }
                else
                {
                    A_0.Width = A_1.CellWidth;
                    A_0.WidthType = FtsWidth.Auto;
                }
                break;
            // RTF percentage widths are in fiftieths of a percent, so RtfCellWidth 2500 becomes
            // Scaling 50; a CellScaling that was already calculated is used as it is.
            case WidthType.Percentage:
                if (A_1.IsRtfCellwidthCalc)
                {
                    A_0.Scaling = A_1.CellScaling;
                }
                else
                {
                    A_0.Scaling = A_1.RtfCellWidth / 50f;
                }
                A_0.WidthType = FtsWidth.Percentage;
                break;
            // RTF twips are divided by 20 to get points, so 1440 becomes Width 72; an already
            // calculated CellWidth is taken without conversion.
            case WidthType.Twip:
                if (A_1.IsRtfCellwidthCalc)
                {
                    A_0.Width = A_1.CellWidth;
                }
                else
                {
                    A_0.Width = A_1.RtfCellWidth / 20f;
                }
                A_0.WidthType = FtsWidth.Point;
                break;
        }
        A_0.CellFormat.FitText = A_1.FitText;
        A_0.CellFormat.ForeColor = A_1.ForeColor;
        A_0.CellFormat.IsAutoResized = A_1.IsAutoResized;
        A_0.CellFormat.SamePaddingsAsTable = A_1.SamePaddingsAsTable;
        A_0.CellFormat.Paddings.Bottom = A_1.Paddings.Bottom;
        A_0.CellFormat.Paddings.Right = A_1.Paddings.Right;
        A_0.CellFormat.Paddings.Left = A_1.Paddings.Left;
        A_0.CellFormat.Paddings.Top = A_1.Paddings.Top;
        A_0.CellFormat.TextDirection = A_1.TextDirection;
        A_0.CellFormat.TextWrap = A_1.TextWrap;
        A_0.CellFormat.VerticalAlignment = A_1.VerticalAlignment;
        A_0.CellFormat.VerticalMerge = A_1.VerticalMerge;
        A_0.CellFormat.HorizontalMerge = A_1.HorizontalMerge;
        A_0.CellFormat.TextureStyle = A_1.TextureStyle;
        A_0.CellFormat.Cellx = A_1.Cellx;
    }

    private void CopyRowFormat(TableRow A_0, RowFormat A_1)
    {
        CopyRowFormatValues(A_0.RowFormat, A_1);
    }

    /// <summary>
    /// Copies row settings from A_1 into A_0. Properties guarded by HasValue are copied only when
    /// A_1 holds an explicit value, so the values already in A_0 survive otherwise.
    /// </summary>
    private void CopyRowFormatValues(RowFormat A_0, RowFormat A_1)
    {
        if (A_1.HasValue(103))
        {
            A_0.IsAutoResized = A_1.IsAutoResized;
        }
        if (A_1.HasValue(108))
        {
            A_0.BackColor = A_1.BackColor;
        }
        if (A_1.HasValue(4380))
        {
            A_0.Bidi = A_1.Bidi;
        }
        if (A_1.HasValue(4290))
        {
            A_0.CellSpacingEx = A_1.CellSpacingEx;
        }
        // HasCellSpacing, LayoutType, wrapping, positioning, paddings, borders and grid widths are
        // copied whether or not A_1 set them.
        A_0.HasCellSpacing = A_1.HasCellSpacing;
        if (A_1.HasValue(4010))
        {
            A_0.HorizontalAlignment = A_1.HorizontalAlignment;
        }
        if (A_1.HasValue(4120))
        {
            A_0.Height = A_1.Height;
        }
        if (A_1.HasValue(103))
        {
            A_0.IsAutoResized = A_1.IsAutoResized;
        }
        if (A_1.HasValue(4360))
        {
            A_0.IsBreakAcrossPages = A_1.IsBreakAcrossPages;
        }
        A_0.LayoutType = A_1.LayoutType;
        if (A_1.HasValue(4340))
        {
            A_0.LeftIndent = A_1.LeftIndent;
        }
        if (A_1.HasValue(110))
        {
            A_0.TextureStyle = A_1.TextureStyle;
        }
        A_0.ᜃ(A_1.WrapTextAround);
        if (A_1.HasValue(107))
        {
            A_0.RowIndent = A_1.RowIndent;
        }
        // Every positioning field is copied, so A_0 ends up with A_1's floating-table placement in
        // full.
        A_0.Positioning.TableOverlap = A_1.Positioning.TableOverlap;
        A_0.Positioning.DistanceFromBottom = A_1.Positioning.DistanceFromBottom;
        A_0.Positioning.DistanceFromLeft = A_1.Positioning.DistanceFromLeft;
        A_0.Positioning.DistanceFromRight = A_1.Positioning.DistanceFromRight;
        A_0.Positioning.DistanceFromTop = A_1.Positioning.DistanceFromTop;
        A_0.Positioning.HorizPositionAbs = A_1.Positioning.HorizPositionAbs;
        A_0.Positioning.HorizPositionEx = A_1.Positioning.HorizPositionEx;
        A_0.Positioning.HorizRelationTo = A_1.Positioning.HorizRelationTo;
        A_0.Positioning.VertPositionAbs = A_1.Positioning.VertPositionAbs;
        A_0.Positioning.VertPositionEx = A_1.Positioning.VertPositionEx;
        A_0.Positioning.VertRelationTo = A_1.Positioning.VertRelationTo;
        A_0.LayoutType = A_1.LayoutType;
        CopyPaddings(A_0.Paddings, A_1.Paddings);
        // Each of the six border edges is copied through CopyBorder, which carries only type,
        // color and line width.
        CopyBorder(A_0.Borders.Left, A_1.Borders.Left);
        CopyBorder(A_0.Borders.Right, A_1.Borders.Right);
        CopyBorder(A_0.Borders.Top, A_1.Borders.Top);
        CopyBorder(A_0.Borders.Bottom, A_1.Borders.Bottom);
        CopyBorder(A_0.Borders.Horizontal, A_1.Borders.Horizontal);
        CopyBorder(A_0.Borders.Vertical, A_1.Borders.Vertical);
        A_0.GridAfterWidth = A_1.GridAfterWidth;
        A_0.GridBeforeWidth = A_1.GridBeforeWidth;
        A_0.TablePreferredWidthInfo = A_1.TablePreferredWidthInfo;
    }

    private void CopyPaddings(Paddings A_0, Paddings A_1)
    {
        A_0.Left = A_1.Left;
        A_0.Right = A_1.Right;
        A_0.Top = A_1.Top;
        A_0.Bottom = A_1.Bottom;
    }

    /// <summary>
    /// Only BorderType, Color and LineWidth are copied; any other border properties on A_0 stay as
    /// they were.
    /// </summary>
    private void CopyBorder(Border A_0, Border A_1)
    {
        A_0.BorderType = A_1.BorderType;
        A_0.Color = A_1.Color;
        A_0.LineWidth = A_1.LineWidth;
    }

    /// <summary>
    /// Adds A_0 to the current body, then appends any queued paragraphs after it, and applies
    /// paragraphState to the break character format of each one.
    /// </summary>
    private void AppendParagraphs(IParagraph A_0)
    {
        if (cellBorders.Count > 0)
        {
            // For each entry in cellBorders, a tab is added with that entry's three values, unless
            // the tab collection's check on those same values returns true.
            foreach (KeyValuePair<int, CellBorderInfo> entry in cellBorders)
            {
                if (!A_0.Format.Tabs.ᜀ(entry.Value.ᜀ(), entry.Value.ᜃ(), entry.Value.ᜂ()))
                {
                    A_0.Format.Tabs.AddTab(entry.Value.ᜀ(), entry.Value.ᜃ(), entry.Value.ᜂ());
                }
            }
        }
        // With no section yet, GetOrCreateSection supplies one and sets it to equal column widths;
        // the next line depends on that call having set currentSection.
        if (currentSection == null)
        {
            GetOrCreateSection().PageSetup.EqualColumnWidth = true;
            currentBody = currentSection.Body;
        }
        // A section can exist without a current body, so the body is taken from that section
        // before items are added.
        if (currentBody == null)
        {
            currentBody = currentSection.Body;
        }
        currentBody.Items.Add(A_0);
        // Records the position of this paragraph by copying itemIndex into lastItemIndex.
        lastItemIndex = itemIndex;
        // paragraphFormat now refers to A_0's format, so later paragraph keywords act on the
        // paragraph just appended.
        paragraphFormat = A_0.Format;
        ApplyCharacterFormat(A_0.BreakCharacterFormat, paragraphState);
        // Queued paragraphs go in after A_0 in queue order, and the queue is emptied so none of
        // them is added twice.
        if (paragraphs.Count > 0)
        {
            foreach (Paragraph paragraph in paragraphs)
            {
                currentBody.Items.Add(paragraph);
                ApplyCharacterFormat(paragraph.BreakCharacterFormat, paragraphState);
            }
            paragraphs.Clear();
        }
        // Clearing currentParagraph means later text cannot be written into A_0 through that
        // field.
        currentParagraph = null;
    }
}
