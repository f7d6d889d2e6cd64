/*
 * Computes and corrects the rectangle a table occupies during layout, and derives its column
 * widths. AdjustTableBounds widens the bounds held by RectangleHelper for cell spacing and outer
 * borders, stores them on the table, and for an unsplit absolutely positioned table calls
 * PositionVertically. PositionVertically uses the owning section's margins, found by walking up
 * the owner chain, to move the table toward the bottom or centre of the space left.
 * ShrinkToAvoidWrappedObjects moves or narrows a candidate rectangle around each wrapped floating
 * area, passing every change through InflateForCellSpacing and SetCurrentBounds.
 */
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec;
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Collections;
using System.Linq;
using WelriTec.Interface;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Half of each outer border is added on each side only when cell spacing is positive;
    /// otherwise the rectangle is stored unchanged.
    /// </summary>
    private void AdjustTableBounds()
    {
        RectangleF rect = RectangleHelper.GetBounds();
        float spacing = 0, left = 0, right = 0, top = 0, buttom = 0;
        if (Table.TableFormat.CellSpacing > 0)
        {
            spacing = Table.TableFormat.CellSpacing * 2;
            left = this.Table.TableFormat.Borders.Left.LineWidth / 2;
            right = this.Table.TableFormat.Borders.Right.LineWidth / 2;
            top = this.Table.TableFormat.Borders.Top.LineWidth / 2;
            buttom = this.Table.TableFormat.Borders.Bottom.LineWidth / 2;
        }

        // Example: spacing 1 and every border 2 gives spacing 2 and halves of 1, so (10,20,100,50)
        // becomes (9,19,104,54).
        rect.X = rect.X - left;
        rect.Y = rect.Y - top;
        rect.Width += spacing + left + right;
        rect.Height += spacing + top + buttom;
        this.Table.LayoutBounds = rect;
        RectangleHelper.SetBounds(rect);

        // The bounds are stored before this check, so a split table keeps the widened rectangle
        // but is never repositioned.
        if (this.GetOwnerTable().IsSplitted)
        {
            return;
        }
        if (this.GetOwnerTable().UseAbsolutePosition)
        {
            this.PositionVertically();
        }
    }

    /// <summary>
    /// Returns a copy of rect moved onto the page, sized from format rather than rect for the edge
    /// tests, or RectangleF.Empty when no move was needed.
    /// </summary>
    private RectangleF ClampToPage(TextBoxFormat format, RectangleF rect)
    {
        float x = rect.X, y = rect.Y;
        float curPageWidth = this.GetCurrentTextBox().GetLayoutInfo().GetPage().PageSize.Width;
        float curPageHeigth = this.GetCurrentTextBox().GetLayoutInfo().GetPage().PageSize.Height;
        if (x < 0)
        {
            x = 0;
        }
        if (y < 0)
        {
            y = 0;
        }
        // A negative X was already set to zero and is not tested here; with page width 600, format
        // width 200 and X 450, x becomes 400.
        if (rect.X >= 0 && rect.X + format.Width > curPageWidth)
        {
            x = curPageWidth - format.Width;
        }
        // The bottom clamp runs after the top clamp and wins. A format taller than the page is
        // placed at zero.
        if (rect.Y + format.Height > curPageHeigth)
        {
            y = Math.Max(0f, curPageHeigth - format.Height);
        }
        // Callers must treat Empty as "keep the original position".
        if (x != rect.X || y != rect.Y)
        {
            return new RectangleF(x, y, rect.Width, rect.Height);
        }
        return RectangleF.Empty;
    }

    /// <summary>
    /// The offset y is the vertical space left below the table; x is always zero.
    /// </summary>
    private void PositionVertically()
    {
        float x = 0, y = 0;
        MarginsF owenerBodyMargin = null;
        float height = 0;
        owenerBodyMargin = GetSectionMargins();
        // Without a section, height stays zero and only the first branch below can set y.
        if (owenerBodyMargin != null)
        {
            RectangleF size = (this.CurCell as LayoutContext).GetPageBounds();
            height = size.Height + owenerBodyMargin.Top + owenerBodyMargin.Bottom;
        }

        RectangleF bounds = RectangleHelper.GetBounds();
        // Example: body height 700 and table height 100 give y 600; Center then moves the table by
        // 300.
        if (bounds.Height < (this.CurCell as LayoutContext).GetPageBounds().Height && Table.TableFormat.Positioning.VertRelationTo != VerticalRelation.Page)
        {
            y = (this.CurCell as LayoutContext).GetPageBounds().Height - RectangleHelper.GetBounds().Height;
        }
        else if (RectangleHelper.GetBounds().Height < height)
        {
            y = height - RectangleHelper.GetBounds().Height;
        }

        // Text box tables, and tables nested in a cell of a non-SDT table, return here before
        // anything is moved.
        if (this.Table.IsTextBox)
        {
            return;
        }
        if (Table.OwnerTextBody is TableCell && (Table.OwnerTextBody as TableCell).Owner.Owner is Table)
        {
            if (!((Table.OwnerTextBody as TableCell).Owner.Owner as Table).IsSDTTable)
            {
                return;
            }
        }
        if (y == 0)
        {
            return;
        }

        // Any other VertPositionAbs value leaves the location untouched.
        if (Table.TableFormat.Positioning.VertPositionAbs == VerticalPosition.Bottom || Table.TableFormat.Positioning.VertPositionAbs == VerticalPosition.Outside)
        {
            RectangleHelper.SetLocation(x, y, false);
        }
        else if (Table.TableFormat.Positioning.VertPositionAbs == VerticalPosition.Center)
        {
            RectangleHelper.SetLocation(x, y / 2, false);
        }
    }

    private MarginsF GetSectionMargins()
    {
        Section section = null;
        MarginsF margin = GetOwnerSectionMargins(ref section);
        return margin;
    }

    /// <summary>
    /// Falls back to ClonedOwner when Owner is null. Returns null and leaves section unchanged when
    /// no Section is reached.
    /// </summary>
    private MarginsF GetOwnerSectionMargins(ref Section section)
    {
        Section sec = null;
        MarginsF margin = null;
        IDocumentObject docObj = Table.Owner;
        if (docObj == null)
        {
            docObj = Table.ClonedOwner;
        }
        if (docObj == null)
        {
            return margin;
        }
        // Stops at the top of the chain, so the check below is still needed when no Section was
        // found.
        while (docObj.DocumentObjectType != DocumentObjectType.Section && docObj.Owner != null)
        {
            docObj = docObj.Owner;
        }
        if (docObj.DocumentObjectType == DocumentObjectType.Section)
        {
            sec = docObj as Section;
            if (sec != null)
            {
                margin = sec.PageSetup.Margins;
                section = docObj as Section;
            }
        }
        return margin;
    }

    /// <summary>
    /// Each area is tested in index order, and newRect keeps every earlier change, including the
    /// cell-spacing inflation, so later areas see the moved rectangle.
    /// </summary>
    private void ShrinkToAvoidWrappedObjects(SizeF colWidthAndSpaceWidth, ref RectangleF newRect)
    {
        if (this.Table.IsTextBox)
        {
            if (this.Table.TextBoxFormat.AllowOverlap
                || this.Table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                || this.Table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || (this.Table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null)
            {
                return;
            }
        }
        if (FrameLayoutEngine.LayoutAreas.Count <= 0)
        {
            return;
        }
        if ((this.CurCell as LayoutContext).IsWrappingIgnored())
        {
            return;
        }
        if (this.Table.IsFrame)
        {
            return;
        }

        RectangleF pageBody = (this.CurCell as LayoutContext).GetPageBounds();
        // LayoutAreas and LayoutAreaWrappingStyles are read with the same index, so they must be
        // in step.
        for (int areaIndex = 0; areaIndex < FrameLayoutEngine.LayoutAreas.Count; areaIndex++)
        {
            RectangleF area = FrameLayoutEngine.LayoutAreas[areaIndex];
            // Areas more than 16 points beyond either side of the page body are ignored.
            if (pageBody.X > area.Right + 16f || pageBody.Right < area.X - 16f)
            {
                continue;
            }

            float tableBottom = newRect.Y + colWidthAndSpaceWidth.Height;
            // The top or bottom edge falling inside the area, or the table spanning the whole
            // area vertically, counts as overlapping.
            bool overlaps = (newRect.Y >= area.Y && newRect.Y < area.Bottom) || (tableBottom >= area.Y && tableBottom < area.Bottom)
                || (newRect.Y < area.Y && tableBottom >= area.Bottom);
            TextWrappingStyle wrappingStyle = FrameLayoutEngine.LayoutAreaWrappingStyles[areaIndex];
            // Only overlapping areas with a side-wrapping style reach the cases below;
            // TopAndBottom pushes the table under the area.
            if (!overlaps
                || wrappingStyle == TextWrappingStyle.Inline
                || wrappingStyle == TextWrappingStyle.TopAndBottom
                || wrappingStyle == TextWrappingStyle.InFrontOfText
                || wrappingStyle == TextWrappingStyle.Behind)
            {
                if (overlaps && wrappingStyle == TextWrappingStyle.TopAndBottom)
                {
                    newRect.Height = newRect.Height - (area.Bottom - newRect.Y);
                    newRect.Y = area.Bottom;
                    InflateForCellSpacing(ref newRect);
                    SetCurrentBounds(newRect);
                }
                continue;
            }

            // The table's left edge lies inside the area: it moves to the right of the area
            // without changing width, unless too little of it would stick out and the space to the
            // right is too narrow.
            if (newRect.X >= area.X && newRect.X < area.Right)
            {
                float remainingWidth = newRect.Width - (area.Right - newRect.X);
                if (remainingWidth < 16f && this.ClientArea.Right - area.Right < newRect.Width)
                {
                    newRect.Height = newRect.Height - (area.Bottom - newRect.Y);
                    newRect.Y = area.Bottom;
                    InflateForCellSpacing(ref newRect);
                    SetCurrentBounds(newRect);
                    continue;
                }
                if (this.Table.TableFormat.HorizontalAlignment == RowAlignment.Center)
                {
                    // Example: client right 600, area right 200, width 300 gives plusWidth 50 and
                    // X 250, centring the table in the free space.
                    float plusWidth = (this.ClientArea.Right - area.Right - newRect.Width) / 2;
                    newRect.X = area.Right + plusWidth;
                }
                else
                {
                    newRect.X = area.Right;
                }
                InflateForCellSpacing(ref newRect);
                SetCurrentBounds(newRect);
                continue;
            }

            // Only reached when the table starts left of the area and extends into it; the table
            // moves under the area.
            if (newRect.Right - area.Left > 0 && newRect.Right - area.Right < newRect.Width && (newRect.Y >= area.Y || tableBottom >= area.Y))
            {
                newRect.Height = newRect.Height - (area.Bottom - newRect.Y);
                newRect.Y = area.Bottom;
                InflateForCellSpacing(ref newRect);
                SetCurrentBounds(newRect);
                continue;
            }

            // Tries the gap left of the area first, then the gap right of it; if both are under 16
            // points, the table moves under the area.
            if (area.X > newRect.X && newRect.Right > area.X)
            {
                newRect.Width = area.X - newRect.X;
                if (newRect.Width < 16f)
                {
                    newRect.Width = ColumnBounds.GetClientBounds().Right - area.Right;
                    if (newRect.Width < 16f)
                    {
                        newRect.Height = newRect.Height - (area.Bottom - newRect.Y);
                        newRect.Y = area.Bottom;
                    }
                    else
                    {
                        newRect.X = area.Right;
                    }
                    InflateForCellSpacing(ref newRect);
                    SetCurrentBounds(newRect);
                    continue;
                }
                InflateForCellSpacing(ref newRect);
                SetCurrentBounds(newRect);
                continue;
            }

            // A table starting right of the area stretches to the column's right client edge.
            if (newRect.X > area.X && newRect.X > area.Right)
            {
                newRect.Width = ColumnBounds.GetClientBounds().Right - newRect.X;
                InflateForCellSpacing(ref newRect);
                SetCurrentBounds(newRect);
            }
        }
    }

    /// <summary>
    /// Moves the left edge out by twice the cell spacing and widens by the same amount, so the
    /// right edge stays put.
    /// </summary>
    private void InflateForCellSpacing(ref RectangleF newRect)
    {
        float spacing = 0;
        if (Table.TableFormat.CellSpacing > 0)
        {
            spacing = Table.TableFormat.CellSpacing * 2;
        }
        // Example: spacing 1.5 gives 3, so (100,y,200,h) becomes (97,y,203,h).
        newRect = new RectangleF(newRect.X - spacing, newRect.Y, newRect.Width + spacing, newRect.Height);
    }

    /// <summary>
    /// Turns cumulative cell offsets into per-column widths; columnAdjustments is only allocated
    /// and left at zero here.
    /// </summary>
    private void ComputeDifferences()
    {
        int count = GetLayoutItems().GetColumnCount();
        columnWidths = new double[count];
        columnAdjustments = new double[count];
        ArrayList offsets = CollectCellOffsets(Table);
        // Columns past the end of the offset list get width zero. Example: offsets [50,120,200]
        // with four columns give [50,70,80,0].
        for (int i = columnWidths.Length - 1; i >= 1; i--)
        {
            if (i >= offsets.Count)
            {
                columnWidths[i] = 0d;
            }
            else
            {
                columnWidths[i] = Convert.ToDouble(offsets[i]) - Convert.ToDouble(offsets[i - 1]);
            }
        }
        // Read unconditionally, so both the column count and the offset list must be non-empty.
        columnWidths[0] = Convert.ToDouble(offsets[0]);
    }

    /// <summary>
    /// Returns false without changing state when the next index would be past the last item.
    /// </summary>
    private bool TryAdvanceItem()
    {
        if (this.GetCurrentIndex() + 1 >= this.GetLayoutItems().GetCount())
            return false;
        // The row index is reset to -1 before ProcessTableRows runs.
        this.currentRowIndex = -1;
        this.ProcessTableRows();
        // The element is built from whatever GetCurrentIndex returns after ProcessTableRows,
        // placed at the client origin with zero size.
        this.currentElement = new LayoutElement(this.GetLayoutItems().GetItem(this.GetCurrentIndex()));
        this.currentElement.SetBounds(new RectangleF(ColumnBounds.GetClientBounds().Location, default(SizeF)));
        this.currentElement.GetInfo().Reset();
        return true;
    }
}
