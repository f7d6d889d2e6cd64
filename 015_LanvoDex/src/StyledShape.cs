/*
 * Shape with a square footprint: Bounds is a Width-by-Width rectangle whose corner is Location,
 * and Accept hands the shape to a visitor. The style is fixed at construction and defaults to
 * Color2.Default, while Width and IsFilled can change later.
 */
using System.Drawing;

internal class StyledShape : ShapeBase
{
    #region class ctor

    public StyledShape(PointF location, string text, float width) : this(location, text, width, Color2.Default) { }

    public StyledShape(PointF location, string text, float width, Color2 style) : base(location, text)
    {
        // Bounds reads Width on each call, so a later Width change resizes the bounds.
        Width(width);
        this.style = style;
    }

    #endregion

    #region properties

    [System.Runtime.CompilerServices.SpecialName]
    public override RectangleF Bounds()
    {
        return new RectangleF(Location(), new SizeF(Width(),Width()));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFilled()
    {
        return isFilled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsFilled(bool value)
    {
        isFilled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Width()
    {
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(float value)
    {
        width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color2 Style(){
        return style;
    }

    #endregion

    #region override functions

    public override void Accept(IShapeVisitor2 visitor)
    {
        // Overload resolution picks the visitor's Visit overload for StyledShape, since this has
        // that static type here.
        visitor.Visit(this);
    }

    #endregion

    /// <summary>
    /// Starts unfilled; only IsFilled(bool) changes it.
    /// </summary>
    private bool isFilled = false;
    private float width;

    private readonly Color2 style;
}
