/*
 * Adapts a LayoutNode into a layout element whose bounds and location are read live from the node,
 * and whose rendering adds a black rectangle outline of those bounds after the base rendering. The
 * constructor makes the wrapper the node's owner and snapshots its starting bounds in
 * InitialBounds.
 */
using System.Drawing;

/// <summary>
/// Wraps a layout node and draws its bounds when rendered.
/// </summary>
internal class LayoutElementWrapper : LayoutElementBase
{
    private LayoutNode node;
    private RectangleF initialBounds;

    /// <summary>
    /// Wraps a layout node.
    /// </summary>
    /// <param name="node">The wrapped node.</param>
    internal LayoutElementWrapper(LayoutNode node)
    {
        this.node = node;
        this.node.Owner = this;
        initialBounds = this.node.Bounds();
    }

    internal override void Render(PageCanvas canvas)
    {
        base.Render(canvas);
        ShapePath path = ShapePath.FromRectangleFigure(Bounds);
        path.Owner = new PenSettings(Color2.Black);
        canvas.AddElement(path);
    }

    internal LayoutNode Node
    {
        get { return node; }
    }

    internal override RectangleF Bounds
    {
        get { return node.Bounds(); }
    }

    internal override PointF Location
    {
        get { return node.Bounds().Location; }
        // Assignments are ignored; position always comes from the wrapped node.
        set { }
    }

    internal override bool IsFixed
    {
        get { return false; }
    }

    internal RectangleF InitialBounds
    {
        get { return initialBounds; }
        set { initialBounds = value; }
    }
}
