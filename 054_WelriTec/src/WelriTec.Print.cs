/*
 * Draws table, cell and paragraph decoration for a renderer: border lines, a single black vertical
 * line, outline rectangles, and cell and paragraph background fills. Every line drawn here goes
 * through the same switch: when byr() is true the pen and end points go to ᜍ().ᜀ, otherwise to
 * ᜐ().DrawLine. The four-sided border overloads expand a Borders set into one call per edge, and
 * the single-edge overloads decide whether that edge is drawn at all. Cell drawing first shrinks
 * the widget rectangle by insets, then fills it, then paints paragraph back colors on top.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using WelriTec;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

internal partial class spr᪼ : RendererBase, IDisposable
{
    /// <summary>
    /// Two borders count as equal only when type, color and line width all match; any other Border
    /// property is not compared.
    /// </summary>
    private bool ᜀ(Border border, Border other)
    {
        bool result;
        if (border.BorderType != other.BorderType)
        {
            result = false;
        }
        else
        {
            if (!(border.Color == other.Color))
            {
                result = false;
            }
            else
            {
                if (border.LineWidth != other.LineWidth)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a y coordinate that starts at the widget's top. Past that point, only paragraphs
    /// with no borders, or whose layout info reports gat() as true, can move it.
    /// </summary>
    private float ᜁ(spr᪃ widget)
    {
        float result = widget.dpv().Top;
        bool flag = widget.dpy() is WelriTec.Documents.Paragraph;
        if (!flag)
        {
            return result;
        }
        bool flag2 = (widget.dpy() as WelriTec.Documents.Paragraph).Format.Borders.NoBorder || (widget.dpy().GetLayoutInfo() as ns).gat();
        if (!flag2)
        {
            return result;
        }
        spr᪃ parent = widget;
        widget = widget.ᜈ().ᜀ(0);
        // A leading first child whose dpt() matches the BookmarkStart.b string, and whose width
        // does not test positive under t.ᜀ with tolerance 0.005, pushes the result down to that
        // child's bottom.
        bool flag3 = widget.dpt() == BookmarkStart.b("MeTj", 10) && !(t.ᜀ((double)widget.dpv().Width, 0.0, 0.005) > 0);
        if (flag3)
        {
            result = widget.dpv().Bottom;
            int count = parent.ᜈ().Count;
            // Later siblings that match the second string keep advancing the result to their
            // bottoms. The first one that does not match becomes the widget scanned below; if none
            // breaks the loop, the first child stays the widget.
            for (int i = 1; i < count; i++)
            {
                spr᪃ sibling = parent.ᜈ().ᜀ(i);
                bool flag4 = sibling.dpt() == BookmarkStart.b("Me>7", 10) && !(t.ᜀ((double)widget.dpv().Width, 0.0, 0.005) > 0);
                if (!flag4)
                {
                    widget = sibling;
                    break;
                }
                result = sibling.dpv().Bottom;
            }
        }
        bool flag5 = widget.ᜈ().Count > 0 && widget.ᜈ().ᜀ(0).dpy() is sprᩝ;
        if (flag5)
        {
            result = widget.ᜈ().ᜀ(0).dpv().Y;
        }
        int count2 = widget.ᜈ().Count;
        for (int j = 0; j < count2; j++)
        {
            sprᯍ item = widget.ᜈ().ᜀ(j).dpy();
            // Text runs, symbols, segments cut from a text run and inline pictures pull the result
            // up to the smallest top among them. For example, tops of 120 and 118 against a start
            // of 125 give 118.
            bool flag6 = item is WelriTec.Fields.TextRange
                || item is Symbol
                || (item is TextSegment && (item as TextSegment).Source is WelriTec.Fields.TextRange)
                || (item is DocPicture && (item as DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline);
            if (flag6)
            {
                result = Math.Min(result, widget.ᜈ().ᜀ(j).dpv().Top);
            }
            else
            {
                // A later non-text child can still overwrite the minimum, so the final value
                // depends on child order.
                bool flag7 = widget.dpt() == BookmarkStart.b("Me>7", 10) && widget.dpv().Width <= 0f;
                if (flag7)
                {
                    result = widget.dpv().Bottom;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Draws each side along the widget's rectangle edges, in the order left, top, right, bottom;
    /// the overload below does the same for a given rectangle.
    /// </summary>
    private void ᜀ(WelriTec.Documents.Borders borders, spr᪃ widget)
    {
        RectangleF rectangleF = widget.dpv();
        this.ᜀ(borders.Left, new PointF(rectangleF.Left, rectangleF.Top), new PointF(rectangleF.Left, rectangleF.Bottom));
        this.ᜀ(borders.Top, new PointF(rectangleF.Left, rectangleF.Top), new PointF(rectangleF.Right, rectangleF.Top));
        this.ᜀ(borders.Right, new PointF(rectangleF.Right, rectangleF.Top), new PointF(rectangleF.Right, rectangleF.Bottom));
        this.ᜀ(borders.Bottom, new PointF(rectangleF.Left, rectangleF.Bottom), new PointF(rectangleF.Right, rectangleF.Bottom));
    }

    private void ᜀ(WelriTec.Documents.Borders borders, RectangleF bounds)
    {
        this.ᜀ(borders.Left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
        this.ᜀ(borders.Top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
        this.ᜀ(borders.Right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
        this.ᜀ(borders.Bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
    }

    /// <summary>
    /// Draws a 1-pixel black line down the widget's left edge, from its top-left corner to its
    /// bottom-left corner.
    /// </summary>
    internal void ᜍ(spr᪃ widget)
    {
        Color black = Color.Black;
        PointF location = widget.dpv().Location;
        PointF value = new PointF(widget.dpv().X, widget.dpv().Bottom);
        bool flag = this.byr();
        if (flag)
        {
            this.ᜍ().ᜀ(new Pen(black, 1f), location, value);
        }
        else
        {
            this.ᜐ().DrawLine(new Pen(black, 1f), location, value);
        }
    }

    private void ᜀ(Border border, PointF start, PointF end)
    {
        // Cleared borders are never drawn. A None border is skipped when it has a none style or a
        // line width of zero or less.
        bool flag = border.BorderType == WelriTec.Documents.BorderStyle.Cleared;
        if (!flag)
        {
            bool flag2 = border.BorderType == WelriTec.Documents.BorderStyle.None && (border.HasNoneStyle || !(border.LineWidth > 0f));
            if (!flag2)
            {
                Pen pen = this.ᜀ(border);
                bool flag3 = this.byr();
                if (flag3)
                {
                    this.ᜍ().ᜀ(pen, start, end);
                }
                else
                {
                    this.ᜐ().DrawLine(pen, start, end);
                }
            }
        }
    }

    /// <summary>
    /// Same as the overload above, but the pen color is replaced. Here a None border is skipped
    /// only for a none style, so a zero-width None border still reaches the draw call.
    /// </summary>
    private void ᜀ(Border border, PointF start, PointF end, Color color)
    {
        bool flag = border.BorderType == WelriTec.Documents.BorderStyle.Cleared;
        if (!flag)
        {
            bool flag2 = border.BorderType == WelriTec.Documents.BorderStyle.None && border.HasNoneStyle;
            if (!flag2)
            {
                Pen pen = this.ᜀ(border);
                pen.Color = color;
                bool flag3 = this.byr();
                if (flag3)
                {
                    this.ᜍ().ᜀ(pen, start, end);
                }
                else
                {
                    this.ᜐ().DrawLine(pen, start, end);
                }
            }
        }
    }

    internal void ᜂ(Color color, RectangleF bounds)
    {
        Pen pen = new Pen(color);
        try
        {
            // Rectangle.Ceiling rounds each component up, so bounds of (10.2, 5.7, 3.1, 4.0)
            // become (11, 6, 4, 4). The pen is disposed in the finally block even if drawing
            // throws.
            this.ᜐ().DrawRectangle(pen, Rectangle.Ceiling(bounds));
        }
        finally
        {
            IDisposable disposable = pen;
            bool flag = disposable != null;
            if (flag)
            {
                disposable.Dispose();
            }
        }
    }

    internal virtual void ᜀ(WelriTec.Table table, spr᪃ widget)
    {
        // Any spacing above -1, including 0, draws the table's own borders around the widget.
        bool flag = table.TableFormat.CellSpacingEx > -1f;
        if (flag)
        {
            this.ᜀ(table.TableFormat.Borders, widget);
        }
        // The first and last child widgets' layout info get ᜏ(true) and ᜋ(true). With a single
        // child, both calls go to the same object.
        bool flag2 = widget.ᜈ().Count > 0;
        if (flag2)
        {
            (widget.ᜈ().ᜀ(0).dpy().GetLayoutInfo() as nt).ᜏ(true);
            (widget.ᜈ().ᜀ(widget.ᜈ().Count - 1).dpy().GetLayoutInfo() as nt).ᜋ(true);
        }
    }

    internal virtual void ᜀ(WelriTec.TableRow row, spr᪃ widget)
    {
    }

    internal virtual void ᜀ(WelriTec.TableCell cell, spr᪃ widget)
    {
        bool flag = cell == null;
        if (flag)
        {
            throw new ArgumentNullException("cell");
        }
        bool flag2 = widget == null;
        if (flag2)
        {
            throw new ArgumentNullException("cell");
        }
        RectangleF rectangleF = widget.dpv();
        bool flag3 = widget.dpt() == BookmarkStart.b("Me>7", 5) && rectangleF.Width > 0f;
        if (flag3)
        {
            // Trims the width so the right edge lands at widget.ᜍ(). For example, X 10 and width
            // 100 with ᜍ() at 105 give width 95.
            rectangleF.Width -= rectangleF.Right - widget.ᜍ();
        }
        float num2 = 0f;
        // Positive cell spacing is doubled and subtracted from each inset. For example, spacing 3
        // and a top value of 8 leave a top inset of 2.
        bool flag5 = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f;
        if (flag5)
        {
            num2 = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        float num3 = (float)(widget.dpy().GetLayoutInfo().ᜡ().ᜆ() - num2);
        float num4 = (float)(widget.dpy().GetLayoutInfo().ᜡ().ᜃ() - num2);
        float num5 = (float)(widget.dpy().GetLayoutInfo().ᜡ().ᜅ() - num2);
        float num6 = (float)(widget.dpy().GetLayoutInfo().ᜡ().ᜇ() - num2);
        rectangleF.X += num5;
        rectangleF.Y += num3;
        rectangleF.Width -= num5 + num6;
        rectangleF.Height -= num3 + num4;
        // RectangleF.IsEmpty is true for zero or negative width or height; in that case Bounds
        // stays unchanged and no fill is drawn.
        bool flag4 = !rectangleF.IsEmpty;
        if (flag4)
        {
            cell.Bounds = rectangleF;
            // Fill priority is the text-box fill first, then the cell texture, then a back color.
            // The back color is used only when it is set and has nonzero alpha.
            bool flag6 = cell.OwnerRow.OwnerTable.IsTextBox
                && cell.OwnerRow.OwnerTable.TextBoxFormat.FillEfects.ShapeType == WelriTec.Fields.Shape.ShapeType.TextBox
                && cell.OwnerRow.OwnerTable.TextBoxFormat.FillEfects.Type != FillFormatType.None;
            if (flag6)
            {
                TextBoxFormat textBoxFormat = cell.OwnerRow.OwnerTable.TextBoxFormat;
                this.ᜂ(textBoxFormat.FillEfects, rectangleF);
            }
            else
            {
                bool flag7 = cell.TextureStyle != TextureStyle.TextureNone;
                if (flag7)
                {
                    this.ᜁ(cell.CellFormat.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, rectangleF);
                }
                else
                {
                    Color backColor = default(Color);
                    bool flag8 = !cell.CellFormat.BackColor.IsEmpty;
                    if (flag8)
                    {
                        backColor = cell.CellFormat.BackColor;
                    }
                    bool flag9 = !backColor.IsEmpty && backColor.A != 0;
                    if (flag9)
                    {
                        this.ᜀ(backColor, rectangleF, cell);
                    }
                }
            }
        }
        bool flag10 = widget.ᜈ().Count > 0;
        if (flag10)
        {
            // Only the paragraphs under the widget's first child are checked, and those without a
            // back color are skipped.
            for (int i = 0; i < widget.ᜈ().ᜀ(0).ᜈ().Count; i++)
            {
                WelriTec.Documents.Paragraph paragraph = widget.ᜈ().ᜀ(0).ᜈ()
                                                          .ᜀ(i)
                                                          .dpy() as WelriTec.Documents.Paragraph;
                bool flag11 = paragraph == null || paragraph.Format.BackColor.IsEmpty;
                if (!flag11)
                {
                    RectangleF r = RectangleF.Empty;
                    bool flag12 = paragraph.Format.IsFrame;
                    if (flag12)
                    {
                        r = widget.ᜈ().ᜀ(0).ᜈ()
                               .ᜀ(i)
                               .dpv();
                    }
                    else
                    {
                        // Non-frame paragraphs get a band with the widget's full width, starting
                        // 0.5 right of its X, so the band ends 0.5 past the widget's right edge.
                        // The band takes its Y and height from the paragraph's own rectangle.
                        RectangleF rectangleF1 = widget.dpv();
                        float num = rectangleF1.X + 0.5f;
                        RectangleF rectangleF2 = widget.ᜈ().ᜀ(0).ᜈ()
                                                  .ᜀ(i)
                                                  .dpv();
                        float y = rectangleF2.Y;
                        RectangleF rectangleF3 = widget.dpv();
                        float width = rectangleF3.Width;
                        RectangleF rectangleF4 = widget.ᜈ().ᜀ(0).ᜈ()
                                                  .ᜀ(i)
                                                  .dpv();
                        r = new RectangleF(num, y, width, rectangleF4.Height);
                    }
                    this.ᜀ(paragraph.Format.BackColor, r);
                }
            }
        }
    }

    /// <summary>
    /// Shrinks bounds using the neighbouring cells' layout. The cell to the left is in the same
    /// row; the cell above is at the same index and is used only if the row above has that many
    /// cells.
    /// </summary>
    private RectangleF ᜀ(TableCell cell, RectangleF bounds)
    {
        RectangleF result = bounds;
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        TableCell previousCell = null;
        TableCell cellAbove = null;
        WelriTec.Table ownerTable = cell.OwnerRow.OwnerTable;
        bool flag = ownerTable != null && cellIndex > 0;
        if (flag)
        {
            previousCell = ownerTable.Rows[rowIndex].Cells[cellIndex - 1];
        }
        bool flag2 = ownerTable != null && rowIndex > 0;
        if (flag2)
        {
            TableRow tableRow = ownerTable.Rows[rowIndex - 1];
            bool flag3 = cellIndex < tableRow.Cells.Count;
            if (flag3)
            {
                cellAbove = ownerTable.Rows[rowIndex - 1].Cells[cellIndex];
            }
        }
        bool flag4 = previousCell != null;
        if (flag4)
        {
            CellLayout sprᯙ = ((LayoutElement2)previousCell).GetLayoutInfo() as CellLayout;
            bool flag5 = sprᯙ.IsBordersResolved;
            if (flag5)
            {
                // When the left neighbour's borders are resolved, 65% of its bottom padding is
                // moved from the width into X. For example, padding 10 gives 6.5 before
                // NumericHelper.Round.
                float num = NumericHelper.Round(sprᯙ.PaddingBottom * 0.65f);
                result = new RectangleF(new PointF(NumericHelper.Round(result.X + num), result.Y), new SizeF(NumericHelper.Round(result.Width - num), result.Height));
            }
        }
        bool flag6 = cellAbove != null;
        if (flag6)
        {
            CellLayout sprᯙ2 = ((LayoutElement2)cellAbove).GetLayoutInfo() as CellLayout;
            bool flag7 = sprᯙ2.IsHorizontalMergeContinue;
            if (flag7)
            {
                // When the cell above continues a horizontal merge, 65% of its right padding is
                // moved from the height into Y in the same way.
                float num2 = NumericHelper.Round(sprᯙ2.PaddingRight * 0.65f);
                result = new RectangleF(new PointF(result.X, NumericHelper.Round(result.Y + num2)), new SizeF(result.Width, NumericHelper.Round(result.Height - num2)));
            }
        }
        return result;
    }
}
