/*
 * Lays out the cells of one table row. LayoutCell widens a cell box by four extents read from its
 * owner, each reduced by twice the table's CellSpacing. GetNextElement and GetPreviousElement
 * build a layout for the next or current cell, and LayoutByState routes a child's result to a
 * handler by its state. The handlers share cellIndex with GetNextElement, which advances it. They
 * store the cell layout, row height and row index at that position, append RowLayout to
 * ContentContainer, and set allowRowBreak. CellIndex selects the row in table.Rows, while
 * cellIndex selects the cell within that row.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class sprḮ : LayoutBase
{
    private void LayoutCell(LayoutBox layoutBox)
    {
        // The height is first raised to at least the floating height, so measured floating content
        // stays inside the box.
        RectangleF bounds = layoutBox.ᜐ();
        float floatingHeight = this.MeasureFloatingHeight(layoutBox);
        bounds.Height = Math.Max(bounds.Height, floatingHeight);
        // The box's owner is either the TableCell itself or a CellLayout that wraps it.
        TableCell tableCell = layoutBox.ᜑ() is TableCell
            ? layoutBox.ᜑ() as TableCell
            : (layoutBox.ᜑ() as CellLayout).ᜁ() as TableCell;
        // A positive CellSpacing is doubled and subtracted from each extent. With CellSpacing 1.5
        // and a top extent of 5, spacing is 3 and top is 2, so Y moves up 2 and Height grows 2,
        // keeping the bottom edge fixed.
        float spacing = 0f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            spacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }
        float top = (float)((spr᷃)layoutBox.ᜑ().ᜀ()).ᜁ().ᜆ() - spacing;
        if (top > 0f)
        {
            bounds.Y -= top;
            bounds.Height += top;
        }
        // Left moves X and widens the box just as top does, while right and bottom only add size
        // because the origin stays put.
        float left = (float)((spr᷃)layoutBox.ᜑ().ᜀ()).ᜁ().ᜅ() - spacing;
        if (left > 0f)
        {
            bounds.X -= left;
            bounds.Width += left;
        }
        float right = (float)((spr᷃)layoutBox.ᜑ().ᜀ()).ᜁ().ᜇ() - spacing;
        if (right > 0f)
        {
            bounds.Width += right;
        }
        float bottom = (float)((spr᷃)layoutBox.ᜑ().ᜀ()).ᜀ().ᜃ() - spacing;
        if (bottom > 0f)
        {
            bounds.Height += bottom;
        }
        int childObjectsCount = tableCell.ChildObjects.Count;
        if (tableCell != null && childObjectsCount > 0 && spacing > 0f)
        {
            Paragraph paragraph = tableCell.ChildObjects[childObjectsCount - 1] as Paragraph;
            // With spacing in effect, a last paragraph that has before-spacing under the Multiple
            // rule has that spacing taken off the height.
            if (paragraph != null && paragraph.Format.BeforeSpacing != 0f && paragraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
            {
                bounds.Height -= paragraph.Format.BeforeSpacing;
            }
        }
        // Negative extents are clamped to zero, so only positive ones shift the content. Left 2
        // and top -1 give a shift of (-2, 0).
        if (left > 0f || top > 0f)
        {
            if (left < 0f)
            {
                left = 0f;
            }
            if (top < 0f)
            {
                top = 0f;
            }
            layoutBox.ᜀ((double)(-left), (double)(-top), true);
        }
        // The adjusted bounds are applied after the shift.
        layoutBox.ᜀ(bounds);
    }

    /// <summary>
    /// Sums the LayoutWidth of the cells right after the current one while their HorizontalMerge is
    /// Continue, without the current cell's own width. For cells [A, B(Continue), C(Continue), D]
    /// at index 0 the result is B + C, and a cell with no Continue neighbour gives 0.
    /// </summary>
    private double GetCellWidth()
    {
        double width = 0d;
        TableCell currentCell = this.table.Rows[this.CellIndex].Cells[this.cellIndex];
        TableCell nextCell = null;
        int index = this.cellIndex + 1;
        if (this.cellIndex < this.table.Rows[this.CellIndex].Cells.Count - 1)
        {
            nextCell = this.table.Rows[this.CellIndex].Cells[index];
        }
        while (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue)
        {
            width += nextCell.LayoutWidth;
            ++index;
            nextCell = index < this.table.Rows[this.CellIndex].Cells.Count
                ? this.table.Rows[this.CellIndex].Cells[index]
                : null;
        }
        return width;
    }

    private LayoutBase GetNextElement()
    {
        // At the row's last cell this returns null and cellIndex is left unchanged.
        if (this.cellIndex + 1 >= this.table.Rows[this.CellIndex].Cells.Count)
        {
            return null;
        }
        // cellIndex advances before the node lookup, so the handlers called afterwards store their
        // data at the new index.
        ++this.cellIndex;
        CellNode cellNode = null;
        // When CellIndex equals cellSequence.ᜀ() minus one, the node stored in the sequence is
        // reused, or the context node is wrapped in a new CellLayout if that slot is empty.
        if (this.cellSequence != null && this.cellSequence.ᜁ() != null && this.CellIndex == this.cellSequence.ᜀ() - 1)
        {
            cellNode = this.cellSequence.ᜁ()[this.cellIndex];
            if (cellNode == null)
            {
                cellNode = new CellLayout(this.ParentContext.ᜀ(this.CellIndex, this.cellIndex));
            }
        }
        if (cellNode == null)
        {
            cellNode = this.ParentContext.ᜀ(this.CellIndex, this.cellIndex);
        }
        return LayoutBase.ᜀ((LayoutKey)cellNode, this.bog, (float)this.bof.ᜁ());
    }

    private LayoutBase GetPreviousElement()
    {
        // Unlike GetNextElement, this leaves cellIndex alone and rebuilds the layout of the
        // current cell when the index lies within the row.
        if (this.cellIndex <= -1 || this.cellIndex >= this.table.Rows[this.CellIndex].Cells.Count)
        {
            return null;
        }
        CellNode cellNode = this.ParentContext.ᜀ(this.CellIndex, this.cellIndex);
        return LayoutBase.ᜀ((LayoutKey)cellNode, this.bog, (float)this.bof.ᜁ());
    }

    private void LayoutByState(LayoutBase layout)
    {
        switch (layout.bok())
        {
            case LayoutState.Splitted:
                this.HandleSplit(layout);
                break;
            case LayoutState.NotFitted:
                this.HandleNotFitted(layout);
                break;
            case LayoutState.Fitted:
                this.HandleFitted(layout);
                break;
            case LayoutState.Unknown:
                // Unknown appends the row layout and allows a row break, but stores no cell
                // layout, height or index.
                this.ContentContainer.ᜆ().ᜁ(this.RowLayout);
                this.ContentContainer.ᜉ(this.RowLayout.bqi());
                this.allowRowBreak = true;
                break;
            case LayoutState.Breaked:
                this.LayoutRows(layout);
                break;
        }
    }

    protected virtual void LayoutRows(LayoutBase layout)
    {
        sprṖ format = this.ContentContainer.ᜑ().ᜀ() as sprṖ;
        // This is the reverse of the condition in HandleFitted: here the cell layout is kept only
        // when axr() holds.
        if (format.axr())
        {
            this.cellLayouts[this.cellIndex] = layout.ᜢ() is CellLayout
                ? layout.ᜢ() as CellLayout
                : new CellLayout(layout.ᜡ() as CellNode);
            (this.cellLayouts[this.cellIndex].ᜄ() as sprṖ).ᜈ(true);
        }
        this.ContentContainer.ᜆ().ᜁ(this.RowLayout);
        this.ContentContainer.ᜉ(this.RowLayout.bqi());
        if (format.axt())
        {
            // The stored height is the row box's height plus three further values read from
            // format.
            this.rowHeights[this.cellIndex] = this.RowLayout.ᜐ().Height + format.__n8b3ded6986c981496ff2e029().ᜃ() + format.ᝃ().ᜃ() + format.ᝃ().ᜆ();
            if (this.cellSequence != null)
            {
                // With a cellSequence the stored index is relative to it. For cellSequence.ᜀ() of
                // 3 and CellIndex 4 it is 2.
                this.cellIndexes[this.cellIndex] = this.CellIndex - (this.cellSequence.ᜀ() - 1);
            }
            else
            {
                this.cellIndexes[this.cellIndex] = this.CellIndex;
            }
        }
        else if (!format.axu())
        {
            this.ComputeFrameBounds(layout);
        }
        this.allowRowBreak = true;
        // Unlike HandleFitted, this also sets layoutState to Breaked.
        this.layoutState = LayoutState.Breaked;
    }

    private void HandleSplit(LayoutBase layout)
    {
        sprṖ format = this.ContentContainer.ᜑ().ᜀ() as sprṖ;
        // Either condition makes the split count as a plain fit, and boa is set to Unknown.
        if (format.axr() || layout.bol().ᜊ())
        {
            this.HandleFitted(layout);
            this.boa = LayoutState.Unknown;
        }
        else
        {
            (this.RowLayout.ᜑ().ᜀ() as sprṖ).ᜈ(true);
            format.ᜈ(true);
            this.HandleFitted(layout);
            // Only a Fitted outcome is turned into Splitted and flagged in LayoutResult. Any other
            // state is left as HandleFitted set it.
            if (this.layoutState == LayoutState.Fitted)
            {
                this.layoutState = LayoutState.Splitted;
                this.LayoutResult.IsSplitted = true;
            }
        }
    }

    private void HandleNotFitted(LayoutBase layout)
    {
        if (!layout.boq())
        {
            // Rows before the last one are split, and boa is then set to NotFitted, replacing the
            // value HandleSplit left. The last row is only marked NotFitted.
            if (this.CellIndex < this.ParentContext.ᜃ() - 1)
            {
                this.HandleSplit(layout);
                this.boa = LayoutState.NotFitted;
            }
            else
            {
                this.boa = LayoutState.NotFitted;
            }
        }
        else
        {
            sprṖ format = this.ContentContainer.ᜑ().ᜀ() as sprṖ;
            if (!format.axr())
            {
                this.boa = LayoutState.NotFitted;
            }
            else
            {
                RectangleF bounds = this.RowLayout.ᜐ();
                // A zero-height row box gets the absolute value of axy() as its height before
                // being treated as fitted.
                if (bounds.Height != 0f)
                {
                    this.HandleFitted(layout);
                }
                else
                {
                    bounds.Height = (float)Math.Abs(format.axy());
                    this.RowLayout.ᜀ(bounds);
                    this.HandleFitted(layout);
                }
            }
        }
    }

    private void HandleFitted(LayoutBase layout)
    {
        if (!(this.ContentContainer.ᜑ().ᜀ() as sprṖ).axr())
        {
            this.cellLayouts[this.cellIndex] = layout.ᜢ() is CellLayout
                ? layout.ᜢ() as CellLayout
                : new CellLayout(layout.ᜡ() as CellNode);
            (this.cellLayouts[this.cellIndex].ᜄ() as sprṖ).ᜈ(true);
        }
        this.ContentContainer.ᜆ().ᜁ(this.RowLayout);
        this.ContentContainer.ᜉ(this.RowLayout.bqi());
        sprṖ format = this.RowLayout.ᜑ().ᜀ() as sprṖ;
        if (format.axt())
        {
            if (this.RowLayout.ᜑ() is TableCell)
            {
                // For the four listed directions the box's Width is stored as the row height
                // instead of its Height. No height is stored when the owner is not a TableCell.
                switch ((this.RowLayout.ᜑ() as TableCell).CellFormat.TextDirection)
                {
                    case TextDirection.TopToBottom:
                    case TextDirection.LeftToRightRotated:
                    case TextDirection.RightToLeft:
                    case TextDirection.RightToLeftRotated:
                        this.rowHeights[this.cellIndex] = this.RowLayout.ᜐ().Width + format.__n8b3ded6986c981496ff2e029().ᜃ() + format.ᝃ().ᜃ() + format.ᝃ().ᜆ();
                        break;
                    default:
                        this.rowHeights[this.cellIndex] = this.RowLayout.ᜐ().Height + format.__n8b3ded6986c981496ff2e029().ᜃ() + format.ᝃ().ᜃ() + format.ᝃ().ᜆ();
                        break;
                }
            }
            if (this.cellSequence != null)
            {
                this.cellIndexes[this.cellIndex] = this.CellIndex - (this.cellSequence.ᜀ() - 1);
            }
            else
            {
                this.cellIndexes[this.cellIndex] = this.CellIndex;
            }
        }
        else if (!format.axu())
        {
            this.ComputeFrameBounds(layout);
        }
        this.allowRowBreak = true;
    }

    private void UpdateBottom()
    {
        // Passes the container's current bottom edge to bof.ᜂ.
        this.bof.ᜂ(this.ContentContainer.ᜐ().Bottom);
    }
}
