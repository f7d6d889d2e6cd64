/*
 * Shape placed at a point with text, a radius and a colour, which defaults to ArgbMinus16777216
 * when omitted. Its bounds are a square of side Radius with its top-left corner at the shape
 * position. Visitors are dispatched through Accept.
 */
using System.Drawing;
internal partial class RectangleShape : ShapeBase {
    public RectangleShape(System.Drawing.PointF location, string text, float radius) : this(location, text, radius, ArgbColor.ArgbMinus16777216) { }
    public RectangleShape(System.Drawing.PointF location, string text, float radius, ArgbColor color) : base(location, text) {
        Radius = radius;
        anchor = color;
    }
    public override System.Drawing.RectangleF Bounds {
        get { return new System.Drawing.RectangleF(GetPosition(), new System.Drawing.SizeF(Radius, Radius)); }
    }
    public bool IsVisible {
        get { return isVisible; }
        set { isVisible = value; }
    }
    public float Radius {
        get { return radius; }
        set { radius = value; }
    }
    public ArgbColor Anchor {
        get { return anchor; }
    }
    public override void Accept(Dispatcher visitor) {
        visitor.Visit(this);
    }
}
