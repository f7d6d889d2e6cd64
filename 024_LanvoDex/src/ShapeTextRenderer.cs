/// <summary>
/// Lays out a shape's text in a ColumnLayout and turns it to match the shape's text direction.
/// Render saves the shape, works out the text bounds, builds the transform that GetFallback
/// returns, and binds a RenderCommand to the layout with this object as its font source.
/// BuildOutput then builds the cells and adds the rotations to their matrix. BuildOutput and
/// GetFallback read the state that the most recent Render stored, so Render must be called first.
/// </summary>
internal class ShapeTextRenderer : IFontSource
{
    private readonly ColumnLayout layout;
    private readonly IRenderHost host;
    private System.Drawing.RectangleF bounds;
    private ITextShape shape;
    private TextTransform2 transform;
    public ShapeTextRenderer(IRenderHost host)
    {
        this.host = host;
        layout = new ColumnLayout();
    }
    /// <summary>
    /// Covers every vertical type, including Vertical270. GetTextBounds uses it to decide whether
    /// to swap width and height.
    /// </summary>
    private bool IsRotatedText()
    {
        return this.IsVertical() || this.IsVertical270();
    }
    private bool IsVertical()
    {
        switch (shape.GetResolver().adok())
        {
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical:
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical:
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical:
            return true;
        default:
            return false;
        }
    }
    private bool IsVertical270()
    {
        return shape.GetResolver().adok() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
    }
    public void Render(ITextShape textShape, System.Drawing.RectangleF area)
    {
        this.Render(textShape, area, false);
    }
    public void Render(ITextShape textShape, System.Drawing.RectangleF area, bool flag)
    {
        // The shape must be stored before GetTextBounds runs, because that method and
        // IsRotatedText read the field rather than the parameter.
        shape = textShape;
        bounds = GetTextBounds(area);
        transform = new TextTransform2(textShape.GetResolver().adoy(), textShape.GetResolver().adpa(), bounds);
        IItemContainer items = new RenderCommand(textShape, host);
        layout.Bind(items, this, flag);
    }
    public TreeNode BuildOutput()
    {
        // Depends on shape and bounds from the last Render call.
        LayoutElement2 element = layout.BuildCells();
        this.ApplyTransform(element);
        return element;
    }
    private System.Drawing.RectangleF GetTextBounds(System.Drawing.RectangleF area)
    {
        System.Drawing.RectangleF result;
        result = shape.GetResolver().adop().rpo(area);
        // Rotated text is laid out along the rotated axis, so the dimensions are swapped at the
        // same origin. For example, a 100×40 rectangle becomes 40×100.
        if (this.IsRotatedText())
        {
            result = new System.Drawing.RectangleF(result.X, result.Y, result.Height, result.Width);
        }
        return result;
    }
    private void ApplyTransform(LayoutElement2 element)
    {
        float angle;
        float offsetX;
        float offsetY;
        // When alhg reports that the element's matrix matches null, a new TransformMatrix2 is
        // attached so the appends below have a target.
        if (TransformMatrix2.alhg(element.Page(), (TransformMatrix2)null))
        {
            element.SetParentElement(new TransformMatrix2());
        }
        // Rotates 90 degrees about the top-left corner of the bounds, then shifts along X by
        // bounds.Height. After the swap in GetTextBounds, that is the width of the area before
        // rotation.
        if (this.IsVertical())
        {
            angle = 90;
            offsetX = bounds.Height;
            offsetY = 0;
            element.Page().alhe(angle, new System.Drawing.PointF(bounds.X, bounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
            element.Page().alhe(offsetX, offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        // Mirrors the vertical case: rotates -90 degrees about the same corner, then shifts along
        // Y by bounds.Width.
        if (this.IsVertical270())
        {
            angle = -90;
            offsetX = 0;
            offsetY = bounds.Width;
            element.Page().alhe(angle, new System.Drawing.PointF(bounds.X, bounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
            element.Page().alhe(offsetX, offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        // The shape's own rotation is appended last, around the centre of the bounds. It comes
        // after any vertical turn and is skipped when it is exactly zero.
        if (shape.GetResolver().adou().aovl() != 0d)
        {
            element.Page().alhe((float)shape.GetResolver().adou().aovl(), new System.Drawing.PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2), System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }
    /// <summary>
    /// Through this interface, line breaking uses a plain LineBreaker rather than the
    /// LineBreakLayout that RectangleTextLayout returns.
    /// </summary>
    IListMerger IFontSource.__n5feceb66ffc86f38d952786c()
    {
        return new LineBreaker();
    }
    /// <summary>
    /// Returns the transform from the latest Render. It is null before the first call.
    /// </summary>
    Geometry IFontSource.GetFallback()
    {
        return transform;
    }
}
