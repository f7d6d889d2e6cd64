/*
 * Lays out a floating table: it sets the table's outer bounds, shifts the table down, clamps a
 * text box to the page, narrows or moves the table around wrapped objects, and builds column
 * widths. UpdateTableBounds enlarges the measured geometry, stores the result on both the table
 * and LayoutGeometry, and then calls PositionVertically, which reads those stored bounds back.
 * AdjustForWrapping walks the body layouter's wrap rectangles in order, and each change passes
 * through InflateByCellSpacing and SetClientArea. The section margins come from walking up the
 * owner chain. TryMoveToNextPage resets the row and header state before a new node starts at the
 * page origin.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class FloatingTableLayout : LayoutBase
{
    /// <summary>
    /// Half of each outer border width is added only when cell spacing is positive; with spacing 2
    /// and left and right borders of 1, X moves left by 0.5 and the width grows by 4 + 0.5 + 0.5 =
    /// 5.
    /// </summary>
    private void UpdateTableBounds()
    {
        RectangleF bounds = LayoutGeometry.GetBounds();
        float spacing = 0f;
        float leftBorder = 0f;
        float rightBorder = 0f;
        float topBorder = 0f;
        float bottomBorder = 0f;
        if (table.TableFormat.CellSpacing > 0f)
        {
            spacing = table.TableFormat.CellSpacing * 2f;
            leftBorder = table.TableFormat.Borders.Left.LineWidth / 2f;
            rightBorder = table.TableFormat.Borders.Right.LineWidth / 2f;
            topBorder = table.TableFormat.Borders.Top.LineWidth / 2f;
            bottomBorder = table.TableFormat.Borders.Bottom.LineWidth / 2f;
        }
        bounds.X -= leftBorder;
        bounds.Y -= topBorder;
        bounds.Width += spacing + leftBorder + rightBorder;
        bounds.Height += spacing + topBorder + bottomBorder;
        table.LayoutRect = bounds;
        LayoutGeometry.SetBounds(bounds);
        // PositionVertically must come after SetBounds because it measures the bounds just stored.
        if (!GetLayoutState().IsSplitted && GetLayoutState().UseAbsolutePosition)
        {
            PositionVertically();
        }
    }

    /// <summary>
    /// The overflow tests use the format's width and height, but the returned rectangle keeps the
    /// size from bounds. With page width 600, format width 200 and X 450, the right edge 650
    /// overflows, so x becomes 400. When no move is needed the result is an empty default
    /// rectangle, which callers must treat as no change.
    /// </summary>
    private RectangleF ClampToPage(TextBoxFormat format, RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        SizeF pageSize = GetLayouter().GetSection().GetPageSetup().PageSize;
        float width = pageSize.Width;
        pageSize = GetLayouter().GetSection().GetPageSetup().PageSize;
        float height = pageSize.Height;
        if (bounds.X < 0f)
        {
            x = 0f;
        }
        else if (bounds.X + format.Width > width)
        {
            x = width - format.Width;
        }
        // A bottom overflow wins over a negative Y. A box taller than the page is placed at
        // zero.
        if (bounds.Y + format.Height > height)
        {
            y = Math.Max(0f, height - format.Height);
        }
        else if (bounds.Y < 0f)
        {
            y = 0f;
        }
        if (x != bounds.X || y != bounds.Y)
        {
            return new RectangleF(x, y, bounds.Width, bounds.Height);
        }
        return default(RectangleF);
    }

    private void PositionVertically()
    {
        float offsetX = 0f;
        float offsetY = 0f;
        // With no section margins, availableHeight stays 0, so the fallback branch below can never
        // produce an offset.
        MarginsF margins = GetCurrentSectionMargins();
        float availableHeight = 0f;
        if (margins != null)
        {
            RectangleF area = ((LayoutContext)Context).GetAvailableArea();
            availableHeight = area.Height + margins.Top + margins.Bottom;
        }
        RectangleF bounds = LayoutGeometry.GetBounds();
        RectangleF contextArea = ((LayoutContext)Context).GetAvailableArea();
        // A table shorter than the available area and not page-relative takes its leftover space
        // from that area; otherwise the area plus the top and bottom margins is used.
        if (bounds.Height < contextArea.Height && table.TableFormat.Positioning.VertRelationTo != VerticalRelation.Page)
        {
            offsetY = contextArea.Height - bounds.Height;
        }
        else
        {
            RectangleF currentBounds = LayoutGeometry.GetBounds();
            if (currentBounds.Height < availableHeight)
            {
                offsetY = availableHeight - currentBounds.Height;
            }
        }
        // The offset is worked out first, but text boxes and tables nested in a cell of a non-SDT
        // table are never moved.
        if (table.IsTextBox)
        {
            return;
        }
        if (table.OwnerTextBody is TableCell && ((TableCell)table.OwnerTextBody).Owner.Owner is Table
            && !((Table)((TableCell)table.OwnerTextBody).Owner.Owner).IsSDTTable)
        {
            return;
        }
        if (offsetY == 0f)
        {
            return;
        }
        // With 100 units of leftover height, Bottom and Outside move the table down by 100 and
        // Center moves it by 50; any other position leaves it in place.
        switch (table.TableFormat.Positioning.VertPositionAbs)
        {
            case VerticalPosition.Bottom:
            case VerticalPosition.Outside:
                LayoutGeometry.MoveBy(offsetX, offsetY, false);
                break;
            case VerticalPosition.Center:
                LayoutGeometry.MoveBy(offsetX, offsetY / 2f, false);
                break;
        }
    }

    private MarginsF GetCurrentSectionMargins()
    {
        Section section = null;
        return FindSectionMargins(ref section);
    }

    /// <summary>
    /// Starts at the owner, or the cloned owner when detached, and climbs to the first Section.
    /// When none is reached it returns null and leaves foundSection untouched.
    /// </summary>
    private MarginsF FindSectionMargins(ref Section foundSection)
    {
        Section section = null;
        MarginsF margins = null;
        IDocumentObject current = table.Owner;
        if (current == null)
        {
            current = table.ClonedOwner;
        }
        if (current == null)
        {
            return margins;
        }
        while (current.DocumentObjectType != DocumentObjectType.Section && current.Owner != null)
        {
            current = current.Owner;
        }
        if (current.DocumentObjectType == DocumentObjectType.Section)
        {
            section = current as Section;
            if (section != null)
            {
                margins = section.PageSetup.Margins;
                foundSection = current as Section;
            }
        }
        return margins;
    }

    /// <summary>
    /// Text boxes that may overlap, sit behind or in front of text, or carry shape info are never
    /// moved, and neither are frames nor layouts without wrap rectangles or with wrapping enabled
    /// in the context.
    /// </summary>
    private void AdjustForWrapping(SizeF size, ref RectangleF bounds)
    {
        if (table.IsTextBox)
        {
            if (table.TextBoxFormat.AllowOverlap
                || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || (table.TextBox as TextBox).ShapeInfo != null)
            {
                return;
            }
        }
        if (BodyLayouter.WrapBounds.Count <= 0 || ((LayoutContext)Context).IsWrapEnabled() || table.IsFrame)
        {
            return;
        }
        RectangleF area = ((LayoutContext)Context).GetAvailableArea();
        // WrapBounds and WrapStyles are read with the same index, so they must stay parallel.
        for (int index = 0; index < BodyLayouter.WrapBounds.Count; index++)
        {
            RectangleF wrap = BodyLayouter.WrapBounds[index];
            // Objects lying more than 16 units to the side of the available area are ignored.
            if (area.X > wrap.Right + 16f || area.Right < wrap.X - 16f)
            {
                continue;
            }
            TextWrappingStyle style = BodyLayouter.WrapStyles[index];
            // The table overlaps when its top is inside the object, its bottom is inside it, or it
            // spans the object fully.
            bool overlaps = (bounds.Y >= wrap.Y && bounds.Y < wrap.Bottom)
                || (bounds.Y + size.Height >= wrap.Y && bounds.Y + size.Height < wrap.Bottom)
                || (bounds.Y < wrap.Y && bounds.Y + size.Height >= wrap.Bottom);
            if (!overlaps || style == TextWrappingStyle.Inline || style == TextWrappingStyle.TopAndBottom
                || style == TextWrappingStyle.InFrontOfText || style == TextWrappingStyle.Behind)
            {
                if (overlaps && style == TextWrappingStyle.TopAndBottom)
                {
                    // The top moves to the object's bottom and the height shrinks by the same
                    // amount, so the bottom edge stays put; Y 100, height 300 and object bottom
                    // 150 give Y 150 and height 250.
                    bounds.Height -= wrap.Bottom - bounds.Y;
                    bounds.Y = wrap.Bottom;
                    InflateByCellSpacing(ref bounds);
                    SetClientArea(bounds);
                }
                continue;
            }
            // The table starts inside the object, so it is pushed past the object's right edge. If
            // fewer than 16 units remain, it tries the space from the object to the page edge; if
            // that is also too narrow, it drops below the object at full content width.
            if (bounds.X >= wrap.X && bounds.X < wrap.Right)
            {
                bounds.Width -= wrap.Right - bounds.X;
                if (bounds.Width < 16f)
                {
                    bounds.Width = PageMetrics.GetPageBounds().Right - wrap.Right;
                    if (bounds.Width < 16f)
                    {
                        bounds.Height -= wrap.Bottom - bounds.Y;
                        bounds.Y = wrap.Bottom;
                        bounds.Width = PageMetrics.GetContentBounds().Width;
                        InflateByCellSpacing(ref bounds);
                        SetClientArea(bounds);
                        continue;
                    }
                }
                bounds.X = wrap.Right;
                InflateByCellSpacing(ref bounds);
                SetClientArea(bounds);
                continue;
            }
            // The right edge crosses into the object, so the table is moved below the object
            // instead of being narrowed.
            if (bounds.Right - wrap.Left > 0f && bounds.Right - wrap.Right < bounds.Width
                && (bounds.Y >= wrap.Y || bounds.Y + size.Height >= wrap.Y))
            {
                bounds.Height -= wrap.Bottom - bounds.Y;
                bounds.Y = wrap.Bottom;
                InflateByCellSpacing(ref bounds);
                SetClientArea(bounds);
                continue;
            }
            // The object begins inside the table's span, so the table is cut to end at the
            // object's left edge. Below 16 units it tries the right of the object, and failing
            // that it moves below it.
            if (wrap.X > bounds.X && bounds.Right > wrap.X)
            {
                bounds.Width = wrap.X - bounds.X;
                if (bounds.Width < 16f)
                {
                    bounds.Width = PageMetrics.GetPageBounds().Right - wrap.Right;
                    if (bounds.Width < 16f)
                    {
                        bounds.Height -= wrap.Bottom - bounds.Y;
                        bounds.Y = wrap.Bottom;
                    }
                    else
                    {
                        bounds.X = wrap.Right;
                    }
                    InflateByCellSpacing(ref bounds);
                    SetClientArea(bounds);
                    continue;
                }
                InflateByCellSpacing(ref bounds);
                SetClientArea(bounds);
                continue;
            }
            // The table lies wholly to the right of the object, so it gets the width up to the
            // page's right edge.
            if (bounds.X > wrap.X && bounds.X > wrap.Right)
            {
                bounds.Width = PageMetrics.GetPageBounds().Right - bounds.X;
                InflateByCellSpacing(ref bounds);
                SetClientArea(bounds);
                continue;
            }
            if (bounds.X > wrap.X && bounds.X < wrap.Right)
            {
                bounds.Width -= wrap.Right - bounds.X;
                bounds.X = wrap.Right;
                InflateByCellSpacing(ref bounds);
                SetClientArea(bounds);
            }
        }
    }

    /// <summary>
    /// The left edge moves out by twice the cell spacing while the right edge stays fixed; spacing
    /// 3 gives X − 6 and width + 6.
    /// </summary>
    private void InflateByCellSpacing(ref RectangleF bounds)
    {
        float spacing = table.TableFormat.CellSpacing > 0f ? table.TableFormat.CellSpacing * 2f : 0f;
        bounds = new RectangleF(bounds.X - spacing, bounds.Y, bounds.Width + spacing, bounds.Height);
    }

    /// <summary>
    /// Each width is the gap between consecutive column offsets, and the first width is the first
    /// offset itself; offsets 50, 120 and 200 give widths 50, 70 and 80. Columns beyond the offset
    /// list get width 0.
    /// </summary>
    private void ComputeRowDifferences()
    {
        int count = GetSource().GetColumnCount();
        columnWidths = new double[count];
        columnPositions = new double[count];
        ArrayList offsets = GetColumnOffsets(table);
        for (int index = columnWidths.Length - 1; index >= 1; index--)
        {
            if (index >= offsets.Count)
            {
                columnWidths[index] = 0.0;
            }
            else
            {
                columnWidths[index] = Convert.ToDouble(offsets[index]) - Convert.ToDouble(offsets[index - 1]);
            }
        }
        columnWidths[0] = Convert.ToDouble(offsets[0]);
    }

    /// <summary>
    /// Only when another item follows the current index does it reset the row to −1, restart header
    /// repeats and start a zero-size node at the page's top-left corner; otherwise it returns
    /// false.
    /// </summary>
    private bool TryMoveToNextPage()
    {
        if (GetItemIndex() + 1 < GetSource().GetItemCount())
        {
            currentRow = -1;
            ResetHeaderRepeat();
            currentNode = new LayoutNode(GetSource().GetItem(GetItemIndex()));
            currentNode.SetBounds(new RectangleF(PageMetrics.GetPageBounds().Location, default(SizeF)));
            return true;
        }
        return false;
    }
}
