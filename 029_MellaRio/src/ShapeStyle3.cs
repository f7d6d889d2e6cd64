/*
 * Holds one shape's line and fill style, with arrow-end settings, as paired methods: an overload
 * with no argument reads the field, and one with an argument sets it. Dash kind starts solid,
 * border colour black and fill colour white, while the other fields keep their type defaults until
 * set. IsActive is the only member that does more than return its field.
 */
using System.Drawing;

internal partial class ShapeStyle3
{
    /// <summary>
    /// The shape this style belongs to, passed in at construction.
    /// </summary>
    private Shape shape;
    private bool isActive;
    private PivotFieldKind fill;
    private Pen2 outline;
    private float borderWidth;
    private ArrowHead offset;
    private Anchor target;
    private ArrowShapeKind effect;
    private ArrowHead origin;
    private Anchor source;
    private ArrowShapeKind mask;
    private DashStyleKind kind = DashStyleKind.Solid;
    private Color borderColor = Color.Black;
    private Color fillColor = Color.White;

    internal ShapeStyle3(Shape shape)
    {
        this.shape = shape;
    }

    /// <summary>
    /// DiamondShape6.RenderContent trims its text box by half the border width only when this
    /// returns false.
    /// </summary>
    public bool IsActive()
    {
        // An empty border colour together with Outline equal to Pen2.None makes this true whatever
        // value was last set through IsActive(bool).
        if (ColorHelper.IsEmptyColor(borderColor) && Outline() == Pen2.None)
        {
            return true;
        }
        return isActive;
    }

    public void IsActive(bool value)
    {
        isActive = value;
    }

    public PivotFieldKind Fill()
    {
        return fill;
    }

    public void Fill(PivotFieldKind value)
    {
        fill = value;
    }

    public Color BorderColor()
    {
        return borderColor;
    }

    public void BorderColor(Color value)
    {
        borderColor = value;
    }

    public Color FillColor()
    {
        return fillColor;
    }

    public void FillColor(Color value)
    {
        fillColor = value;
    }

    public DashStyleKind Kind()
    {
        return kind;
    }

    public void Kind(DashStyleKind value)
    {
        kind = value;
    }

    public Pen2 Outline()
    {
        return outline;
    }

    public void Outline(Pen2 value)
    {
        outline = value;
    }

    /// <summary>
    /// DiamondShape6 halves this value to trim its text box, so it is read as a full line width.
    /// </summary>
    public float BorderWidth()
    {
        return borderWidth;
    }

    public void BorderWidth(float value)
    {
        borderWidth = value;
    }

    public ArrowHead Offset()
    {
        return offset;
    }

    public void Offset(ArrowHead value)
    {
        offset = value;
    }

    public Anchor Target()
    {
        return target;
    }

    public void Target(Anchor value)
    {
        target = value;
    }

    public ArrowShapeKind Effect()
    {
        return effect;
    }

    public void Effect(ArrowShapeKind value)
    {
        effect = value;
    }

    public ArrowHead Origin()
    {
        return origin;
    }

    public void Origin(ArrowHead value)
    {
        origin = value;
    }

    public Anchor Source()
    {
        return source;
    }

    public void Source(Anchor value)
    {
        source = value;
    }

    public ArrowShapeKind Mask()
    {
        return mask;
    }

    public void Mask(ArrowShapeKind value)
    {
        mask = value;
    }
}
