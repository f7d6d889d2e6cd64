/*
 * Lays out and positions the text of a drawing shape inside a rectangle. PaintShape must run
 * first: it stores the host, derives the layout bounds, builds a TextBlockLayout for them and
 * hands a render operation to the layout builder. BuildPath then takes the builder's resulting
 * node and appends the transforms that turn vertical text and apply the shape's own text rotation.
 * The builder reaches back to this object through ILayoutArea to get the text frame.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class ShapeTextRenderer : ILayoutArea
{
    private readonly LayoutBuilder layoutBuilder;
    private readonly RenderContext context;
    private RectangleF bounds;
    /// <summary>
    /// Set by each PaintShape call and read by every orientation check, so those checks work only
    /// after the first paint.
    /// </summary>
    private ObserverHost host;
    private TextBlockLayout textLayout;

    public ShapeTextRenderer(RenderContext context)
    {
        this.context = context;
        this.layoutBuilder = new LayoutBuilder();
    }
    private bool IsRotated()
    {
        if (this.IsVertical())
        {
            return true;
        }
        return this.IsVertical270();
    }
    /// <summary>
    /// These three vertical types get a +90 degree turn in ApplyTransform, while Vertical270 gets
    /// -90.
    /// </summary>
    private bool IsVertical()
    {
        return this.host.Settings().acwv() == DmlTextVerticalType.EastAsianVertical || this.host.Settings().acwv() == DmlTextVerticalType.Vertical || this.host.Settings().acwv() == DmlTextVerticalType.MongolianVertical;
    }
    private bool IsVertical270()
    {
        return this.host.Settings().acwv() == DmlTextVerticalType.Vertical270;
    }
    public void Paint(ObserverHost host, RectangleF area)
    {
        this.PaintShape(host, area, false);
    }
    /// <summary>
    /// The flag is passed to the layout builder unchanged; Paint always passes false.
    /// </summary>
    public void PaintShape(ObserverHost host, RectangleF area, bool flag)
    {
        this.host = host; this.bounds = this.AdjustBounds(area);
        this.textLayout = new TextBlockLayout(host.Settings().acwe(), host.Settings().acwm(), this.bounds);
        IRenderOperation renderer = new ShapeRenderOperation(host, this.context);
        this.layoutBuilder.aejb(renderer, this, flag);
    }
    public ChartElement BuildPath()
    {
        // Uses the bounds and host stored by the most recent PaintShape.
        GraphicItemNode result; this.ApplyTransform(result = this.layoutBuilder.aejb()); return result;
    }
    private RectangleF AdjustBounds(RectangleF area)
    {
        // Rotated text is laid out with width and height swapped, so a 50 by 200 area becomes 200
        // by 50 and lines run along the long side before ApplyTransform turns them.
        area = this.host.Settings().acwj().qxb(area);
        if (this.IsRotated())
        {
            area = new RectangleF(area.X, area.Y, area.Height, area.Width);
        }
        return area;
    }
    private void ApplyTransform(GraphicItemNode node)
    {
        float angle;
        float x;
        float y;
        // Makes sure the node has a matrix before the calls below append to it.
        if (TransformMatrix.akox(node.Transform(), null))
        {
            node.ahyq(new TransformMatrix());
        }
        if (this.IsRotated())
        {
            if (this.IsVertical())
            {
                angle = 90f;
                x = this.bounds.Height;
                y = 0f;
            }
            else
            {
                angle = -90f;
                x = 0f;
                y = this.bounds.Width;
            }
            // The rotation pivots on the top-left corner of the bounds. It is followed by a shift
            // of the bounds height along x for +90, or of the bounds width along y for -90, which
            // moves the turned block back over the area.
            node.Transform().akov(angle, new PointF(this.bounds.X, this.bounds.Y), MatrixOrder.Append);
            node.Transform().akov(x, y, MatrixOrder.Append);
        }
        // The shape's own rotation is appended last, around the centre of the bounds, so it turns
        // text that is already oriented.
        if (this.host.Settings().acwo().aocy() != 0.0)
        {
            node.Transform().akov((float)this.host.Settings().acwo().aocy(), new PointF(this.bounds.X + this.bounds.Width / 2f, this.bounds.Y + this.bounds.Height / 2f), MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Returns a new RenderState on every call.
    /// </summary>
    IListFilter ILayoutArea.__n5feceb66ffc86f38d952786c() { return new RenderState(); }
    /// <summary>
    /// Returns the layout built by the most recent PaintShape, or null before the first one.
    /// </summary>
    ITextFrame ILayoutArea.__n6b86b273ff34fce19d6b804e() { return this.textLayout; }
}
