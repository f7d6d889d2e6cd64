using System.Drawing;

internal class LayoutNode : ElementGroup
{
    private LayoutElement node;
    private RectangleF frame;

    internal LayoutNode(LayoutElement element)
    {
        node = element;
        node.AttachTo(this);
        frame = node.Bounds();
    }
    internal override void Draw(RenderContext2 context)
    {
        base.Draw(context);
        BrushPaint underline = BrushPaint.FromBounds(Bounds());
        underline.SetFill(new SolidFill(ArgbColor.Marker));
        context.Render(underline);
    }

    /// <summary>
    /// 属性 <c>Node</c>。
    /// </summary>
    internal LayoutElement Node() => node;

    /// <summary>
    /// 属性 <c>Bounds</c>。
    /// </summary>
    internal override RectangleF Bounds() => node.Bounds();

    /// <summary>
    /// 属性 <c>Origin</c>。
    /// </summary>
    internal override PointF Origin() => node.Bounds().Location;

    /// <summary>
    /// 属性 <c>Origin</c>。
    /// </summary>
    internal override void Origin(PointF value)
    {
    }

    /// <summary>
    /// 属性 <c>HasElements</c>。
    /// </summary>
    internal override bool HasElements() => false;

    /// <summary>
    /// 属性 <c>Frame</c>。
    /// </summary>
    internal RectangleF Frame() => frame;
    internal void Frame(RectangleF value)
    {
        frame = value;
    }
}
