/// <summary>
/// Lays out a TextShape's text inside an area and returns the built page object with its rotations
/// applied. Draw must come first: it stores the shape, derives the text bounds and a ColumnLayout,
/// and has the StyleTreeBuilder build from a TextShapeCommand with this object acting as the
/// router. Render then takes the built page and appends the vertical-text and shape rotations to
/// its transform.
/// </summary>
internal class TextShapeRenderer : IRouter {
    private readonly StyleTreeBuilder builder;
    private readonly DrawingContext context;
    private System.Drawing.RectangleF bounds;
    private TextShape shape;
    private ColumnLayout columns;
    public TextShapeRenderer(DrawingContext drawingContext) {
        context = drawingContext;
        builder = new StyleTreeBuilder();
    }
    /// <summary>
    /// Vertical, EastAsianVertical, MongolianVertical and Vertical270 all count as rotated.
    /// </summary>
    private bool IsRotated() {
        if (!IsVertical()) {
            return IsVertical270();
        }
        return true;
    }
    private bool IsVertical() {
        if (shape.aiei().acxo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical) {
            return true;
        }
        if (shape.aiei().acxo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical) {
            return true;
        }
        return shape.aiei().acxo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
    }
    private bool IsVertical270() {
        return shape.aiei().acxo() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
    }
    public void Draw(TextShape textShape, System.Drawing.RectangleF area) {
        Draw(textShape, area, false);
    }
    public void Draw(TextShape textShape, System.Drawing.RectangleF area, bool flag) {
        shape = textShape;
        bounds = GetTextBounds(area);
        columns = new ColumnLayout(textShape.aiei().acwx(), textShape.aiei().acxf(), bounds);
        IDrawCommand command = new TextShapeCommand(textShape, context);
        builder.Build(command, this, flag);
    }
    public IElement Render() {
        PageObject page = builder.ToStyleList();
        ApplyRotation(page);
        return page;
    }
    private System.Drawing.RectangleF GetTextBounds(System.Drawing.RectangleF area) {
        System.Drawing.RectangleF result = shape.aiei().acxc().qxr(area);
        if (IsRotated()) {
            // Rotated text is laid out with width and height swapped, so a 100 by 40 area becomes
            // a 40 by 100 box.
            result = new System.Drawing.RectangleF(result.X, result.Y, result.Height, result.Width);
        }
        return result;
    }
    private void ApplyRotation(PageObject page) {
        // A missing transform is replaced with a new matrix, so the rotation steps below have
        // something to append to.
        if (TransformMatrix.akpq(page.GetTarget(), (TransformMatrix)null)) {
            page.SetTarget(new TransformMatrix());
        }
        if (IsRotated()) {
            float angle, offsetX, offsetY;
            // Vertical text turns 90° about the top-left corner of the bounds and shifts by the
            // bounds height along x. Vertical270 turns -90° and shifts by the bounds width along
            // y.
            if (IsVertical()) {
                angle = 90f;
                offsetX = bounds.Height;
                offsetY = 0f;
            } else {
                angle = -90f;
                offsetX = 0f;
                offsetY = bounds.Width;
            }
            page.GetTarget().akpo(angle, new System.Drawing.PointF(bounds.X, bounds.Y), System.Drawing.Drawing2D.MatrixOrder.Append);
            page.GetTarget().akpo(offsetX, offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        // A non-zero shape rotation is appended last and turns about the centre of the bounds.
        if (shape.aiei().acxh().aods() != 0d) {
            page.GetTarget().akpo((float)shape.aiei().acxh().aods(), new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f), System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }
    ContextHost IRouter.__n5feceb66ffc86f38d952786c() {
        return new LineLayouter();
    }
    /// <summary>
    /// Returns the layout from the most recent Draw; it is null before the first Draw.
    /// </summary>
    ColumnBase IRouter.Target() {
        return columns;
    }
}
