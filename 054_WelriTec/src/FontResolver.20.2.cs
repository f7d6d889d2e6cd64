/*
 * Paints tables, text boxes and bordered paragraphs: border lines, vertical rules, outlines, cell
 * backgrounds and paragraph shading. Every line drawn goes to the canvas when UsesCanvas is true
 * and to the Graphics object otherwise, so both output targets get the same strokes.
 * DrawBordersForItem and DrawBordersInRect break a rectangle into four DrawBorderLine calls, and
 * DrawBorderLine decides per side whether anything is stroked. ApplyTableBorders draws the table's
 * own borders and flags the first and last child layouts as first and last. LayoutCellBackground
 * shrinks the cell box by paddings less cell spacing, stores the result in cell.Bounds and picks
 * one fill for it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Paint table&textbox
/// </summary>
internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Check if the border is the same.
    /// </summary>
    /// <param name="current">current border</param>
    /// <param name="last">last border</param>
    bool BordersEqual(Border current, Border last)
    {
        // Only type, color and width are compared; borders that differ in any other property still
        // count as equal.
        if (current.BorderType != last.BorderType)
        {
            return false;
        }

        if (current.Color != last.Color)
        {
            return false;
        }

        if (current.LineWidth != last.LineWidth)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Gets the vertical position used for the content of a bordered paragraph.
    /// </summary>
    float ComputeContentBottom(LayoutItem item)
    {
        // The item's top is the fallback result, returned unchanged when the owner is not a
        // paragraph.
        float bottom = item.Box.Top;
        Paragraph paragraph = item.Owner as Paragraph;
        if (paragraph == null)
        {
            return bottom;
        }
        // A paragraph that has borders keeps its top unless its layout info reports itself as a
        // container.
        if (!paragraph.Format.Borders.NoBorder && !(item.Owner.GetLayoutInfo() as BoxMetrics).IsContainer())
        {
            return bottom;
        }

        LayoutItem parent = item;
        // From here the search moves to the first child; the original item is kept as parent so
        // its siblings can be scanned.
        item = item.Children.GetAt(0);
        // Leading children with this label and a width within 0.005 of zero (or negative) are
        // skipped, and the result moves to the bottom of the last one skipped.
        if (item.Label == BookmarkStart.b("", 2) && FloatComparer.Compare((double)item.Box.Width, 0d, 0.005) <= 0)
        {
            bottom = item.Box.Bottom;
            int count = parent.Children.Count;
            for (int i = 1; i < count; i++)
            {
                LayoutItem next = parent.Children.GetAt(i);
                // The loop stops at the first sibling that breaks the skip rule and continues the
                // search from that sibling.
                if (next.Label != BookmarkStart.b("", 2) || FloatComparer.Compare((double)item.Box.Width, 0d, 0.005) > 0)
                {
                    item = next;
                    break;
                }
                bottom = next.Box.Bottom;
            }
        }

        // When content starts with a column layout, the result is that column's Y rather than the
        // bottom of any skipped items.
        if (item.Children.Count > 0 && item.Children.GetAt(0).Owner is ColumnLayoutInfo)
        {
            bottom = item.Children.GetAt(0).Box.Y;
        }

        int childCount = item.Children.Count;
        for (int i = 0; i < childCount; i++)
        {
            DocumentElement2 element = item.Children.GetAt(i).Owner;
            // Text runs, symbols, fields whose result range is a text range, and inline pictures
            // pull the result up to the highest top among them; floating pictures and other
            // content are ignored.
            if (element is TextRange
                || element is Symbol
                || (element is FieldResult && (element as FieldResult).GetResultRange() is TextRange)
                || (element is DocPicture && (element as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline))
            {
                // Example: a current result of 120 and child tops of 118 and 121 leave the result
                // at 118.
                bottom = Math.Min(bottom, item.Children.GetAt(i).Box.Top);
            }
            else if (item.Label == BookmarkStart.b("", 2) && item.Box.Width <= 0f)
            {
                bottom = item.Box.Bottom;
            }
        }
        return bottom;
    }
    /// <summary>
    /// Paint border of the rectangle.
    /// </summary>
    /// <param name="borders">Border to paint </param>
    /// <param name="item">The layout item whose rectangle is painted</param>
    void DrawBordersForItem(Borders borders, LayoutItem item)
    {
        // Same four strokes as DrawBordersInRect, taking the rectangle from the layout item's box.
        RectangleF rectangle = item.Box;

        //Paint left line
        this.DrawBorderLine(borders.Left, new PointF(rectangle.Left, rectangle.Top), new PointF(rectangle.Left, rectangle.Bottom));

        //Paint top line
        this.DrawBorderLine(borders.Top, new PointF(rectangle.Left, rectangle.Top), new PointF(rectangle.Right, rectangle.Top));

        //Paint right line
        this.DrawBorderLine(borders.Right, new PointF(rectangle.Right, rectangle.Top), new PointF(rectangle.Right, rectangle.Bottom));

        //Paint bottom line
        this.DrawBorderLine(borders.Bottom, new PointF(rectangle.Left, rectangle.Bottom), new PointF(rectangle.Right, rectangle.Bottom));
    }

    /// <summary>
    /// Paint border of the rectangle.
    /// </summary>
    /// <param name="borders">the border to paint </param>
    /// <param name="rectangle">the rectange to be painted with border </param>
    void DrawBordersInRect(Borders borders, RectangleF rectangle)
    {
        //Paint left line
        this.DrawBorderLine(borders.Left, new PointF(rectangle.Left, rectangle.Top), new PointF(rectangle.Left, rectangle.Bottom));

        //Paint top line
        this.DrawBorderLine(borders.Top, new PointF(rectangle.Left, rectangle.Top), new PointF(rectangle.Right, rectangle.Top));

        //Paint right line
        this.DrawBorderLine(borders.Right, new PointF(rectangle.Right, rectangle.Top), new PointF(rectangle.Right, rectangle.Bottom));

        //Paint bottom line
        this.DrawBorderLine(borders.Bottom, new PointF(rectangle.Left, rectangle.Bottom), new PointF(rectangle.Right, rectangle.Bottom));
    }
    /// <summary>
    /// Paint a vertical line along the left edge of the item.
    /// </summary>
    internal void DrawVerticalRule(LayoutItem item)
    {
        // The rule is always black and one unit wide, whatever borders the item has.
        Color color = Color.Black;
        PointF point11 = item.Box.Location;
        PointF point21 = new PointF(item.Box.X, item.Box.Bottom);
        if(this.UsesCanvas())
        {
            this.GetCanvas().DrawLine(new Pen(color, 1), point11, point21);
        }
        else
        {
            this.GetGraphics().DrawLine(new Pen(color, 1), point11, point21);
        }
    }

    /// <summary>
    /// paint a line use the border.
    /// </summary>
    void DrawBorderLine(Border border, PointF start, PointF end)
    {
        // A cleared border is never drawn.
        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }
        // A None border is skipped when it is flagged as having no style or its width is zero or
        // less; a None border with a positive width and no such flag is still stroked.
        if (border.BorderType == BorderStyle.None && (border.HasNoneStyle || border.LineWidth <= 0))
        {
            return;
        }
        // Line style, width and color all come from CreateBorderPen.
        Pen pen = CreateBorderPen(border);
        if (this.UsesCanvas())
        {
            this.GetCanvas().DrawLine(pen, start, end);
        }
        else
        {
            this.GetGraphics().DrawLine(pen, start, end);
        }
    }

    /// <summary>
    /// Paint the border by the specified color;
    /// </summary>
    void DrawColoredBorderLine(Border border, PointF start, PointF end, Color color)
    {
        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }
        // Unlike DrawBorderLine, a None border is skipped here only when it has no style; its
        // width is not checked.
        if (border.BorderType == BorderStyle.None && border.HasNoneStyle)
        {
            return;
        }
        Pen pen = CreateBorderPen(border);
        // The pen keeps the border's style and width, and only its color is replaced with the
        // given one.
        pen.Color = color;
        if (this.UsesCanvas())
        {
            this.GetCanvas().DrawLine(pen, start, end);
        }
        else
        {
            this.GetGraphics().DrawLine(pen, start, end);
        }
    }
    /// <summary>
    /// Draw the outline of a rectangle.
    /// </summary>
    /// <param name="color">Outline color</param>
    /// <param name="rectangle">Rectangle to outline</param>
    internal void DrawRectangleOutline(Color color, RectangleF rectangle)
    {
        using (Pen pen = new Pen(color))
        {
            // Rectangle.Ceiling rounds each coordinate up, so the outline lands on whole pixels
            // and may sit slightly outside a fractional rectangle.
            this.GetGraphics().DrawRectangle(pen, Rectangle.Ceiling(rectangle));
        }
    }
    /// <summary>
    /// Paint table borders and mark the first and last rows.
    /// </summary>
    internal virtual void ApplyTableBorders(Table table, LayoutItem item)
    {
        // Table-level borders are drawn only when CellSpacingEx is above -1.
        if (table.TableFormat.CellSpacingEx > -1f)
        {
            this.DrawBordersForItem(table.TableFormat.Borders, item);
        }
        // A table layout with no children gets no first or last flags.
        if (item.Children.Count <= 0)
        {
            return;
        }
        (item.Children.GetAt(0).Owner.GetLayoutInfo() as CellLayout).SetIsFirst(true);
        (item.Children.GetAt(item.Children.Count - 1).Owner.GetLayoutInfo() as CellLayout).SetIsLast(true);
    }
    /// <summary>
    /// Paint row-level decoration; nothing is painted by default.
    /// </summary>
    /// <param name="row">Specifyes the painted TableRow</param>
    /// <param name="layout">Specifyes the layouted employee representing this TableRow</param>
    internal virtual void ApplyRowBorders(TableRow row, LayoutItem layout)
    {
    }
    /// <summary>
    /// Painting the background of the cell.
    /// </summary>
    /// <param name="cell">Specifies the painted cell</param>
    /// <param name="layout">Cell layout employee</param>
    internal virtual void LayoutCellBackground(TableCell cell, LayoutItem layout)
    {
        if (cell == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 1));
        }
        if (layout == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 1));
        }

        RectangleF bounds = layout.Box;
        if (layout.Label == WelriTec.BookmarkStart.b("", 1) && bounds.Width > 0f)
        {
            // For this label the width is cut back to LeftEdge, e.g. X 10 and width 100 give Right
            // 110, and with LeftEdge 90 the width becomes 80.
            bounds.Width -= bounds.Right - layout.LeftEdge;
        }

        // With cell spacing, twice the spacing is subtracted from each padding, so the fill can
        // reach past the padding toward the gap; e.g. spacing 1.5 and top padding 5 give a top
        // inset of 2.
        float paintOffset = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f ? cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f : 0f;
        float top = (float)(layout.Owner.GetLayoutInfo().GetPaddings().GetTop() - paintOffset);
        float bottom = (float)(layout.Owner.GetLayoutInfo().GetPaddings().GetBottom() - paintOffset);
        float left = (float)(layout.Owner.GetLayoutInfo().GetPaddings().GetLeft() - paintOffset);
        float right = (float)(layout.Owner.GetLayoutInfo().GetPaddings().GetRight() - paintOffset);
        bounds = new RectangleF(bounds.X + left, bounds.Y + top, bounds.Width - left - right, bounds.Height - top - bottom);

        // An empty rectangle is neither stored in cell.Bounds nor filled, though paragraph shading
        // below is still painted.
        if (!bounds.IsEmpty)
        {
            cell.Bounds = bounds;
            Table table = cell.OwnerRow.OwnerTable;
            // One fill is chosen: text-box fill effects come first, then a hatch texture, then a
            // plain back color.
            if (table.IsTextBox
                && table.TextBoxFormat.FillEfects.ShapeType == ShapeType.TextBox
                && table.TextBoxFormat.FillEfects.Type != BackgroundType.NoBackground)
            {
                PaintBackground(table.TextBoxFormat.FillEfects, bounds);
            }
            else if (cell.TextureStyle != TextureStyle.TextureNone)
            {
                this.PaintHatchStyle(cell.CellFormat.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
            }
            else
            {
                Color backColor = cell.CellFormat.BackColor;
                // Empty or fully transparent back colors are not painted at all.
                if (!backColor.IsEmpty && backColor.A != 0)
                {
                    PaintCell(backColor, bounds, cell);
                }
            }
        }

        if (layout.Children.Count <= 0)
        {
            return;
        }
        // Only paragraphs directly under the cell's first child are scanned for their own
        // background color.
        for (int i = 0; i < layout.Children.GetAt(0).Children.Count; i++)
        {
            LayoutItem child = layout.Children.GetAt(0).Children.GetAt(i);
            Paragraph paragraph = child.Owner as Paragraph;
            if (paragraph == null || paragraph.Format.BackColor.IsEmpty)
            {
                continue;
            }
            RectangleF paragraphBounds;
            if (paragraph.Format.IsFrame)
            {
                paragraphBounds = child.Box;
            }
            else
            {
                // Non-frame paragraphs are shaded across the full cell width, shifted 0.5 right,
                // with the paragraph's own vertical extent; frame paragraphs use their own box.
                paragraphBounds = new RectangleF(layout.Box.X + 0.5f, child.Box.Y, layout.Box.Width, child.Box.Height);
            }
            FillRectangle(paragraph.Format.BackColor, paragraphBounds);
        }
    }

    /// <summary>
    /// Gets rectangle used for Shading 
    /// </summary>
    /// <param name="cell">Cell to shade</param>
    /// <param name="rect">Cell bounds</param>
    /// <returns>Rectangle for shading</returns>
    RectangleF GetCellBounds(TableCell cell, RectangleF rect)
    {
        RectangleF result = rect;
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        TableCell leftCell = null;
        TableCell upperCell = null;
        Table table = cell.OwnerRow.OwnerTable;

        if (table != null && cellIndex > 0)
        {
            // The left neighbour comes from the same row, one cell index lower.
            leftCell = table.Rows[rowIndex].Cells[cellIndex - 1];
        }
        if (table != null && rowIndex > 0)
        {
            TableRow upperRow = table.Rows[rowIndex - 1];
            // The upper neighbour is used only if the row above has a cell at the same index,
            // which guards rows with fewer cells.
            if (cellIndex < upperRow.Cells.Count)
            {
                upperCell = table.Rows[rowIndex - 1].Cells[cellIndex];
            }
        }

        if (leftCell != null)
        {
            CellBorderFormat leftFormat = ((DocumentElement2)leftCell).GetLayoutInfo() as CellBorderFormat;
            // The shading starts 0.65 of the neighbour's right border width in from the left; e.g.
            // width 2 gives 1.3, so X 10 becomes 11.3 and the width drops by 1.3.
            if (leftFormat.HasRightBorder())
            {
                float offset = FloatComparer.Normalize(leftFormat.GetRightBorderWidth() * 0.65f);
                result = new RectangleF(new PointF(FloatComparer.Normalize(result.X + offset), result.Y), new SizeF(FloatComparer.Normalize(result.Width - offset), result.Height));
            }
        }

        if (upperCell != null)
        {
            CellBorderFormat upperFormat = ((DocumentElement2)upperCell).GetLayoutInfo() as CellBorderFormat;
            // The top edge likewise moves down by 0.65 of the upper cell's bottom border width,
            // and the height shrinks by the same amount.
            if (upperFormat.HasBottomBorder())
            {
                float offset = FloatComparer.Normalize(upperFormat.GetBottomBorderWidth() * 0.65f);
                result = new RectangleF(new PointF(result.X, FloatComparer.Normalize(result.Y + offset)), new SizeF(result.Width, FloatComparer.Normalize(result.Height - offset)));
            }
        }
        return result;
    }
}
