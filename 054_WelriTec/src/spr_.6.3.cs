/*
 * Draws borders, backgrounds and edge lines for paragraphs, tables and cells. Each border side
 * goes through one line routine that skips cleared or empty borders, then draws with a pen either
 * through ᜍ() or through ᜐ().DrawLine, chosen by bya(). The cell routine narrows the cell
 * rectangle by its padding, stores it in the cell and fills it, then fills paragraph backgrounds
 * inside the cell. Other helpers find the top y coordinate of a paragraph's content and shrink a
 * cell rectangle by spacing from neighbouring cells.
 */
using sp1 = WelriTec.Formatting.Border;
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class spr᪺ : RendererBase, IDisposable
{
    #region Methods

    /// <summary>
    /// Two borders count as equal only when style, color and line width all match; other properties
    /// are ignored.
    /// </summary>
    private bool ᜀ(sp1 first, sp1 second)
    {
        return first.BorderType == second.BorderType && first.Color == second.Color && first.LineWidth == second.LineWidth;
    }

    /// <summary>
    /// Starts from the top of the area's rectangle and returns it unchanged for non-paragraphs, or
    /// for bordered paragraphs whose layout info gaa() is false; otherwise it may lower the value
    /// past leading zero-width children and raise it to the highest text or inline-picture top.
    /// </summary>
    private float ᜁ(spr᪁ area)
    {
        float result = area.dpe().Top;
        Paragraph paragraph = area.dph() as Paragraph;
        if (paragraph == null)
        {
            return result;
        }

        if (!paragraph.Format.Borders.NoBorder && !(area.dph().GetLayoutInfo() as nf).gaa())
        {
            return result;
        }

        spr᪁ parent = area;
        area = area.ᜈ().ᜀ(0);
        // Leading children whose dpc() matches the string and whose width passes the 0.005 check
        // move the result to their bottom and are skipped; the first other child becomes the area.
        // If every child qualifies, area stays the first child.
        if (area.dpc() == BookmarkStart.b("", 11) && t.ᜀ((double)area.dpe().Width, 0d, 0.005) <= 0)
        {
            result = area.dpe().Bottom;
            int count = parent.ᜈ().Count;
            for (int i = 1; i < count; i++)
            {
                spr᪁ next = parent.ᜈ().ᜀ(i);
                if (next.dpc() == BookmarkStart.b("", 11) && t.ᜀ((double)next.dpe().Width, 0d, 0.005) <= 0)
                {
                    result = next.dpe().Bottom;
                    continue;
                }

                area = next;
                break;
            }
        }

        // When the first grandchild's object is an sprᩛ, its Y replaces the result before the
        // minimum search.
        if (area.ᜈ().Count > 0 && area.ᜈ().ᜀ(0).dph() is sprᩛ)
        {
            result = area.ᜈ().ᜀ(0).dpe().Y;
        }

        int childCount = area.ᜈ().Count;
        for (int j = 0; j < childCount; j++)
        {
            object child = area.ᜈ().ᜀ(j).dph();
            // Only text runs, symbols, segments sourced from text runs, and inline pictures can
            // pull the result upward, for example from 120 down to a child top of 118.
            if (child is TextRange
                || child is Symbol
                || (child is TextSegment && (child as TextSegment).Source is TextRange)
                || (child is DocPicture && (child as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline))
            {
                float min = result;
                RectangleF childBounds = area.ᜈ().ᜀ(j).dpe();
                result = Math.Min(min, childBounds.Top);
            }
            else if (area.dpc() == BookmarkStart.b("", 11) && area.dpe().Width <= 0f)
            {
                result = area.dpe().Bottom;
            }
        }

        return result;
    }

    /// <summary>
    /// Sides are drawn left, top, right, bottom; each side is skipped or drawn on its own by the
    /// line routine.
    /// </summary>
    private void ᜀ(Borders borders, spr᪁ area)
    {
        RectangleF bounds = area.dpe();
        this.ᜀ(borders.Left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
        this.ᜀ(borders.Top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
        this.ᜀ(borders.Right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
        this.ᜀ(borders.Bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
    }

    private void ᜀ(Borders borders, RectangleF bounds)
    {
        this.ᜀ(borders.Left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
        this.ᜀ(borders.Top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
        this.ᜀ(borders.Right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
        this.ᜀ(borders.Bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
    }

    /// <summary>
    /// Draws a one-pixel black line down the left edge of the area, from its top-left corner to its
    /// bottom-left corner.
    /// </summary>
    internal void ᜍ(spr᪁ area)
    {
        Color lineColor = Color.Black;
        PointF pointF1 = area.dpe().Location;
        PointF pointF2 = new PointF(area.dpe().X, area.dpe().Bottom);
        if (this.bya())
        {
            this.ᜍ().ᜀ(new Pen(lineColor), pointF1, pointF2);
        }
        else
        {
            this.ᜐ().DrawLine(new Pen(lineColor), pointF1, pointF2);
        }
    }

    private void ᜀ(sp1 border, PointF start, PointF end)
    {
        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }

        // A None style is skipped when it has the none flag or a width that is not positive; the
        // negated comparison also skips a NaN width.
        if (border.BorderType == BorderStyle.None && (border.HasNoneStyle || !(border.LineWidth > 0f)))
        {
            return;
        }

        Pen pen = this.ᜀ(border);
        if (!this.bya())
        {
            this.ᜐ().DrawLine(pen, start, end);
        }
        else
        {
            this.ᜍ().ᜀ(pen, start, end);
        }
    }

    private void ᜀ(sp1 border, PointF start, PointF end, Color color)
    {
        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }

        // Unlike the overload without a color, a None border with zero width is still drawn here,
        // with the given color replacing the pen's color.
        if (border.BorderType == BorderStyle.None && border.HasNoneStyle)
        {
            return;
        }

        Pen pen = this.ᜀ(border);
        pen.Color = color;
        if (!this.bya())
        {
            this.ᜐ().DrawLine(pen, start, end);
        }
        else
        {
            this.ᜍ().ᜀ(pen, start, end);
        }
    }

    internal void ᜂ(Color color, RectangleF bounds)
    {
        Pen pen = new Pen(color);
        try
        {
            // Rectangle.Ceiling rounds each of X, Y, Width and Height up, so (1.2, 3.5, 10.1, 4.0)
            // becomes (2, 4, 11, 4); this path always uses ᜐ() regardless of bya().
            this.ᜐ().DrawRectangle(pen, Rectangle.Ceiling(bounds));
        }
        finally
        {
            if (pen != null)
            {
                ((IDisposable)pen).Dispose();
            }
        }
    }

    internal virtual void ᜀ(Table table, spr᪁ area)
    {
        // Table borders are drawn unless CellSpacingEx is -1 or lower.
        if (table.TableFormat.CellSpacingEx > -1f)
        {
            this.ᜀ(table.TableFormat.Borders, area);
        }

        // Flags the first child's layout info with ᜏ(true) and the last's with ᜋ(true); with one
        // child both calls reach the same object.
        if (area.ᜈ().Count > 0)
        {
            (area.ᜈ().ᜀ(0).dph().GetLayoutInfo() as ng).ᜏ(true);
            (area.ᜈ().ᜀ(area.ᜈ().Count - 1).dph().GetLayoutInfo() as ng).ᜋ(true);
        }
    }

    /// <summary>
    /// Rows draw nothing in this base renderer; derived renderers may override.
    /// </summary>
    internal virtual void ᜀ(TableRow row, spr᪁ area)
    {
    }

    internal virtual void ᜀ(TableCell cell, spr᪁ area)
    {
        if (cell == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 10));
        }

        if (area == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 10));
        }

        // When dpc() matches the string and the width is positive, the width is cut so the right
        // edge lands on area.ᜍ(): X 10, width 100 and ᜍ() 90 give width 80.
        RectangleF bounds = area.dpe();
        if (area.dpc() == BookmarkStart.b("", 10) && bounds.Width > 0f)
        {
            bounds.Width -= bounds.Right - area.ᜍ();
        }

        // Positive cell spacing is doubled and subtracted from each padding, so spacing 1.5 with
        // top padding 5 leaves an inset of 2.
        float spacing = (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f) ? (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f) : 0f;
        float topPaddingCell = (float)(area.dph().GetLayoutInfo().ᜡ().ᜆ() - spacing),
                bottomPaddingCell = (float)(area.dph().GetLayoutInfo().ᜡ().ᜃ() - spacing),
                leftPaddingCell = (float)(area.dph().GetLayoutInfo().ᜡ().ᜅ() - spacing),
                rightPaddingCell = (float)(area.dph().GetLayoutInfo().ᜡ().ᜇ() - spacing);

            bounds =
                new RectangleF(
                    bounds.X + leftPaddingCell,
                    bounds.Y + topPaddingCell,
                    bounds.Width - leftPaddingCell - rightPaddingCell,
                    bounds.Height - topPaddingCell - bottomPaddingCell);

        // An empty rectangle is neither stored in the cell nor filled, but paragraph backgrounds
        // below are still painted.
        if (!bounds.IsEmpty)
        {
            cell.Bounds = bounds;
            Table ownerTable = cell.OwnerRow.OwnerTable;
            // Fill priority is the text-box fill first, then the cell texture, then a plain back
            // color; only one is applied.
            if (ownerTable.IsTextBox
                && ownerTable.TextBoxFormat.FillEfects.ShapeType == ShapeType.TextBox
                && ownerTable.TextBoxFormat.FillEfects.Type != BackgroundType.NoBackground)
            {
                TextBoxFormat textBoxFormat = ownerTable.TextBoxFormat;
                this.ᜂ(textBoxFormat.FillEfects, bounds);
            }
            else if (cell.TextureStyle != TextureStyle.TextureNone)
            {
                this.ᜁ(cell.CellFormat.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
            }
            else
            {
                Color backColor = default(Color);
                if (!cell.CellFormat.BackColor.IsEmpty)
                {
                    backColor = cell.CellFormat.BackColor;
                }

                // A fully transparent or empty color paints nothing.
                if (!backColor.IsEmpty && backColor.A != 0)
                {
                    this.ᜀ(backColor, bounds, cell);
                }
            }
        }

        if (area.ᜈ().Count <= 0)
        {
            return;
        }

        int index = 0;
        // Only the children of the area's first child are checked; each paragraph with a back
        // color gets its own fill.
        while (index < area.ᜈ().ᜀ(0).ᜈ().Count)
        {
            spr᪁ child = area.ᜈ().ᜀ(0).ᜈ().ᜀ(index);
            Paragraph paragraph = child.dph() as Paragraph;
            if (paragraph != null && !paragraph.Format.BackColor.IsEmpty)
            {
                RectangleF paragraphArea;
                if (paragraph.Format.IsFrame)
                {
                    paragraphArea = child.dpe();
                }
                else
                {
                    // Non-frame paragraphs span the whole area width, shifted half a unit right,
                    // at the paragraph's own Y and height.
                    paragraphArea = new RectangleF(area.dpe().X + 0.5f, child.dpe().Y, area.dpe().Width, child.dpe().Height);
                }

                this.ᜀ(paragraph.Format.BackColor, paragraphArea);
            }

            index++;
        }
    }

    /// <summary>
    /// Gets the bounds of the cell reduced by the spacing to the previous cell and to the cell above.
    /// </summary>
    private RectangleF ᜀ(TableCell tableCell, RectangleF bounds)
    {
        sprᯖ prevCellFormat = null;
        sprᯖ aboveCellFormat = null;

        RectangleF result = bounds;
        int cellIndex = tableCell.GetCellIndex();
        int rowIndex = tableCell.OwnerRow.GetRowIndex();
        TableCell previousCell = null;
        TableCell aboveCell = null;
        Table ownerTable = tableCell.OwnerRow.OwnerTable;

        // If this is not the first cell in the row, get the previous cell.
        if (ownerTable != null && cellIndex > 0)
        {
            previousCell = ownerTable.Rows[rowIndex].Cells[cellIndex - 1];
        }

        // If this is not the first row of cells, get the cell above this one.
        if (ownerTable != null && rowIndex > 0)
        {
            TableRow aboveRow = ownerTable.Rows[rowIndex - 1];
            // The row above may have fewer cells, so no above cell is taken when the index is past
            // its end.
            if (cellIndex < aboveRow.Cells.Count)
            {
                aboveCell = ownerTable.Rows[rowIndex - 1].Cells[cellIndex];
            }
        }

        if (previousCell != null)
        {
            prevCellFormat = ((sprᯊ)previousCell).ᜁ() as sprᯖ;
            if (prevCellFormat.ᜋ())
            {
                // Takes 65% of the previous cell's ᜉ() value, so 10 gives 6.5 before
                // NumericHelper.Round; X moves right and width shrinks by that amount.
                float horizontalSpacing = NumericHelper.Round(prevCellFormat.ᜉ() * 0.65f);

                result = new RectangleF(new PointF(NumericHelper.Round(result.X + horizontalSpacing), result.Y),
                    new SizeF(NumericHelper.Round(result.Width - horizontalSpacing), result.Height));
            }
        }

        if (aboveCell != null)
        {
            aboveCellFormat = ((sprᯊ)aboveCell).ᜁ() as sprᯖ;
            if (aboveCellFormat.ᜍ())
            {
                // The above cell's lsg() value is scaled the same way, moving Y down and reducing
                // height by the rounded amount.
                float verticalSpacing = NumericHelper.Round(aboveCellFormat.lsg() * 0.65f);

                result = new RectangleF(new PointF(result.X, NumericHelper.Round(result.Y + verticalSpacing)),
                    new SizeF(result.Width, NumericHelper.Round(result.Height - verticalSpacing)));
            }
        }

        return result;
    }

    #endregion
}
