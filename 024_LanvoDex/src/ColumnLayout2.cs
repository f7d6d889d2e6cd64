using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout ;
internal class ColumnLayout2 : ColumnBase
{
    private RectangleF rect;
    private readonly Column2[] columns;
    private int currentColumnIndex;
    public ColumnLayout2(int col, double gap, RectangleF rect)
    {
        this.rect = default(RectangleF);
        this.rect = rect;
        // A column count of zero is treated as one column, so the width division below never
        // divides by zero.
        if (col == 0)
        {
            col = 1;
        }
        // Gaps sit only between columns. For example, a width of 300, a gap of 10 and 3 columns
        // give (300 - 20) / 3 = 93.33 per column, at x offsets 0, 103.33 and 206.67.
        double columnWidth = (this.rect.Width - gap * (col - 1)) / col;
        this.columns = new Column2[col];
        for (int i = 0; i < col; i++)
        {
            Column2 column = new Column2();
            column.SetHeight((double)this.rect.Height);
            column.SetWidth(columnWidth);
            column.SetX(this.rect.X + (columnWidth + gap) * i);
            column.SetY((double)this.rect.Y);
            this.columns[i] = column;
        }
    }

    /// <summary>
    /// Lays the specified element into the area,
    /// moving on to the next columns if it cannot fit in the current one.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="renderer">Renderer.</param>
    /// <param name="paraBefore">Space before.</param>
    /// <param name="paraAftert">Space after.</param>
    /// <param name="indent">Alignment.</param>
    public void DrawText(LayoutBase2 element, RendererBase renderer, double paraBefore, double paraAftert, TextAlignment indent)
    {
        DrawText(element, renderer, paraBefore, paraAftert, indent, false);
    }

    /// <summary>
    /// Lays the specified element along the columns.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="renderer">Renderer.</param>
    /// <param name="paraBefore">Space before.</param>
    /// <param name="paraAftert">Space after.</param>
    /// <param name="indent">Alignment.</param>
    /// <param name="flag">Flag passed to the column layout.</param>
    public void DrawText(LayoutBase2 element, RendererBase renderer, double paraBefore, double paraAftert, TextAlignment indent, bool flag)
    {
        // Once every column has been used, the element is marked as not continued and nothing is
        // laid out.
        if (CurrentColumn == null)
        {
            element.SetContinued(false);
            return;
        }
        // When the element does not fit, the layout moves to the next column and tries again. The
        // retry passes on the caller's flag.
        if (!CurrentColumn.CanFit(element, renderer))
        {
            this.currentColumnIndex++;
            DrawText(element, renderer, paraBefore, paraAftert, indent, flag);
            return;
        }
        CurrentColumn.Layout(element, renderer, flag);
        element.SetContinued(true);
        DrawElementAlongInternal(element, CurrentColumn, indent, paraBefore, paraAftert);
    }

    private void DrawElementAlongInternal(LayoutBase2 element, Column2 column, TextAlignment indent, double paraBefore, double paraAftert)
    {
        // The horizontal bounds shrink by the space before on the left and the space after on the
        // right, within the column.
        element.SetBounds(indent, column.GetX() + paraBefore, column.GetX() + column.GetWidth() - paraAftert);
    }

    /// <summary>
    /// Sets the width of the current column.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void SetCurrentWidth(double amount)
    {
        if (CurrentColumn != null)
        {
            CurrentColumn.SetCurrentWidth(amount);
        }
    }

    /// <summary>
    /// Sets the height of the current column.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void SetCurrentHeight(double amount)
    {
        if (CurrentColumn != null)
        {
            CurrentColumn.SetHeight(amount);
        }
    }

    /// <summary>
    /// Aligns the columns vertically inside the area.
    /// </summary>
    /// <param name="align">Align.</param>
    public void AnchorColumns(TextAnchoringType align)
    {
        // Every column is shifted by the same amount, based on the tallest column's content. For
        // example, an area height of 200 with content of 120 gives an offset of 40 when centred
        // and 80 at the bottom. Content taller than the area gives a negative offset.
        double height = ColumnHeigth();
        double dH = 0d;
        switch (align)
        {
            case TextAnchoringType.Top:
                dH = 0d;
                break;

            case TextAnchoringType.Center:
                dH = (rect.Height - height) / 2d;
                break;

            case TextAnchoringType.Bottom:
                dH = rect.Height - height;
                break;
        }

        Column2[] columns = this.columns;
        for (int dex = 0; dex < columns.Length; dex++)
        {
            Column2 column = columns[dex];
            // The offset is absolute: the area top plus the shift. Calling this again therefore
            // replaces the earlier offset rather than adding to it.
            column.SetOffsetY(rect.Y + dH);
        }
    }

    /// <summary>
    /// Gets the height of the highest column.
    /// </summary>
    /// <returns>The height.</returns>
    private double ColumnHeigth()
    {
        Column2 column = null;
        double h = 0d;
        Column2[] columns = this.columns;
        int dex = 0;
        while (dex < columns.Length)
        {
            column = columns[dex];
            if (h < column.GetContentHeight())
                h = column.GetContentHeight();

            dex++;
        }
        return h;
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public double ColumnWidth
    {
        get
        {
            // The first column is used because all columns get the same width at construction. A
            // column count of zero becomes one, so index 0 exists.
            return this.columns[0].GetWidth();
        }
    }

    /// <summary>
    /// Gets the columns.
    /// </summary>
    /// <value>The columns.</value>
    public Column2[] Columns
    {
        get
        {
            return this.columns;
        }
    }

    private Column2 CurrentColumn
    {
        get
        {
            // Returns null once the index has moved past the last column, and callers check for
            // that.
            if (this.currentColumnIndex < this.columns.Length)
            {
                return this.columns[this.currentColumnIndex];
            }
            return null;
        }
    }
}
