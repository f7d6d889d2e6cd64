using System.Collections;
using System.Drawing;

internal class LineLayout : PageBase2
{
    private double height;

    private double y;

    internal bool Wrapped;

    private double usedWidth;

    private double width;

    private double x;

    private readonly ArrayList items = new ArrayList();

    /// <summary>
    /// The location of the cell
    /// </summary>
    public RectangleF Bounds
    {
        get
        {
            // Values are narrowed from double to float, so very large or very precise positions
            // lose precision.
            return new RectangleF((float)this.X, (float)this.Y, (float)this.Width, (float)this.Height);
        }
        set
        {
            this.X = (double)value.X;
            this.Y = (double)value.Y;
            this.Width = value.Width;
            this.Height = (double)value.Height;
        }
    }

    public double UsedWidth
    {
        get
        {
            return this.usedWidth;
        }
    }

    /// <summary>
    /// Arranges without stacking, so the item's offset is always zero.
    /// </summary>
    public void Arrange(LayoutItem A_0, LayoutContext A_1)
    {
        this.ArrangeItem(A_0, A_1, false);
    }
    /// <summary>
    /// Measures the item, records its vertical offset, then adds its measured width to the used
    /// width. Items are kept in the order they are arranged.
    /// </summary>
    public void ArrangeItem(LayoutItem A_0, LayoutContext A_1, bool A_2)
    {
        MeasuredSize measuredSize = A_1.Measure(A_0.Element);
        LineBox lineBox = A_0 as LineBox;
        // An offset is computed only when stacking is requested and the item is a LineBox with
        // content items remaining past its start index. Every other item gets an offset of zero.
        if (A_2 && lineBox != null && lineBox.Content != null && lineBox.Content.Items != null && lineBox.Content.Items.Count > lineBox.Content.StartIndex)
        {
            A_0.Offset = this.y + measuredSize.Height;
        }
        else
        {
            A_0.Offset = 0.0;
        }
        this.usedWidth += measuredSize.Width;
        this.items.Add(A_0);
    }
    /// <summary>
    /// Check whether the line can take the layout item
    /// </summary>
    /// <param name="A_0">The layout item to be inspected</param>
    public bool CanFit(LayoutItem A_0, LayoutContext A_1)
    {
        // An empty line always accepts the first item, so each line takes at least one item even
        // when that item is too large.
        if (this.items.Count == 0)
        {
            return true;
        }
        MeasuredSize measuredSize = A_1.Measure(A_0.Element);
        return measuredSize.MinWidth + this.usedWidth <= this.width;
    }
    /// <summary>
    /// Increment the width of the column
    /// </summary>
    public void AddWidth(double A_0)
    {
        this.usedWidth += A_0;
    }
    /// <summary>
    /// Add spacing to the used width of the column
    /// </summary>
    public void AddSpacing(double A_0)
    {
        this.usedWidth += A_0;
    }
    /// <summary>
    /// Remove the layout item from the line
    /// </summary>
    /// <param name="A_0">The layout item to be removed</param>
    public void Remove(LayoutItem A_0)
    {
        // Remove the layout item from the line
        items.Remove(A_0);
    }

    /// <summary>
    /// Moves the line to a new Y and shifts every item's offset by the same amount. For example,
    /// moving from Y 40 to Y 100 adds 60 to each offset.
    /// </summary>
    public void ShiftItems(double A_0)
    {
        // Calculate the delta value
        double delta = A_0 - this.Y;

        // Update the Y of the cell
        this.Y = A_0;

        // Update the offset of the layout items
        foreach (LayoutItem layoutItem in this.items)
        {
            // The offsets hold absolute positions, so they must follow the line's Y to keep items
            // in place.
            layoutItem.Offset += delta;
        }
    }
    /// <summary>
    /// The height of the cell
    /// </summary>
    public double Height
    {
        get { return this.height; }
        set { this.height = value; }
    }

    /// <summary>
    /// The width of the cell
    /// </summary>
    public double Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    /// <summary>
    /// The X of the cell
    /// </summary>
    public double X
    {
        get { return this.x; }
        set { this.x = value; }
    }

    /// <summary>
    /// The Y of the cell
    /// </summary>
    public double Y
    {
        get { return this.y; }
        set { this.y = value; }
    }
}
