using System.Drawing;

/// <summary>
/// Holds the outline and fill settings for one shape; defaults are a solid black border on a white
/// fill.
/// </summary>
internal partial class ShapeStyle3
{
    private Shape shape;
    private bool isActive;
    private PivotFieldKind fill;
    private Pen2 outline;
    private float borderWidth;
    private PaperSize2 offset;
    private Anchor target;
    private ArrowShapeKind effect;
    private PaperSize2 origin;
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
    /// When false, the diamond renderer shrinks its text box by half the border width on every side
    /// to keep text clear of the stroke.
    /// </summary>
    public bool IsActive
    {
        get
        {
            // An empty border colour with no outline pen counts as active whatever was assigned,
            // so the stored flag is ignored in that case.
            if (ColorHelper.IsEmptyColor(borderColor) && Outline == Pen2.None)
            {
                return true;
            }
            // Otherwise the value last set is returned, false until a setter runs.
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }

    public PivotFieldKind Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill = value;
        }
    }

    public Color BorderColor
    {
        get
        {
            return borderColor;
        }
        set
        {
            borderColor = value;
        }
    }

    public Color FillColor
    {
        get
        {
            return fillColor;
        }
        set
        {
            fillColor = value;
        }
    }

    public DashStyleKind Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }

    public Pen2 Outline
    {
        get
        {
            return outline;
        }
        set
        {
            outline = value;
        }
    }

    public float BorderWidth
    {
        get
        {
            return borderWidth;
        }
        set
        {
            borderWidth = value;
        }
    }

    public PaperSize2 Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }

    public Anchor Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public ArrowShapeKind Effect
    {
        get
        {
            return effect;
        }
        set
        {
            effect = value;
        }
    }

    public PaperSize2 Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
        }
    }

    public Anchor Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public ArrowShapeKind Mask
    {
        get
        {
            return mask;
        }
        set
        {
            mask = value;
        }
    }
}
