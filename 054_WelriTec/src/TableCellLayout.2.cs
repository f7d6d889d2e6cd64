/*
 * Widens a table's page bounds to allow for cell spacing and borders, and clamps a text box
 * rectangle to the page size. AdjustTableBounds saves the widened rectangle in
 * boundsBeforeWrapping, writes it back to PageBounds, and then calls PositionVertically for
 * unsplit rows that use an absolute position.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal partial class TableCellLayout : LayoutBase
{
    private void AdjustTableBounds()
    {
        RectangleF size = PageBounds.Bounds();
        float cellspace = 0f;
        float left = 0f;
        float right = 0f;
        float top = 0f;
        float bottom = 0f;
        // With spacing 2 and 1-unit borders, the bounds move 0.5 left and 0.5 up and grow by 4 +
        // 0.5 + 0.5 = 5 each way; with no spacing they stay unchanged.
        if (m_table.TableFormat.CellSpacing > 0)
        {
            cellspace = m_table.TableFormat.CellSpacing * 2;
            left = m_table.TableFormat.Borders.Left.LineWidth / 2;
            right = m_table.TableFormat.Borders.Right.LineWidth / 2;
            top = m_table.TableFormat.Borders.Top.LineWidth / 2;
            bottom = m_table.TableFormat.Borders.Bottom.LineWidth / 2;
        }
        size.X -= left;
        size.Y -= top;
        size.Width += cellspace + left + right;
        size.Height += cellspace + top + bottom;
        m_table.boundsBeforeWrapping = size;
        PageBounds.Bounds(size);
        if (!this.GetTableRowLayoutInfo().IsSplitted
            && this.GetTableRowLayoutInfo().UseAbsolutePosition)
        {
            this.PositionVertically();
        }
    }

    /// <summary>
    /// Returns default(RectangleF) to signal no change when rect already fits; otherwise X is
    /// pinned into 0 to page width minus box width and Y likewise, using the box size from format
    /// rather than rect.
    /// </summary>
    private RectangleF ClampToPageBounds(TextBoxFormat format, RectangleF rect)
    {
        float x = rect.X;
        float y = rect.Y;
        SizeF pageSize = GetPageLayouter().GetPage().GetPageSetup().PageSize;
        float width = pageSize.Width;
        float height = pageSize.Height;

        if (rect.X < 0)
        {
            x = 0;
        }
        else if (rect.X + format.Width > width)
        {
            x = width - format.Width;
        }

        if (rect.Y + format.Height > height)
        {
            y = height - format.Height;
        }
        else if (rect.Y < 0)
        {
            y = 0;
        }

        if (x == rect.X && y == rect.Y)
        {
            return default(RectangleF);
        }
        return new RectangleF(x, y, rect.Width, rect.Height);
    }
}
