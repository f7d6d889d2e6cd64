using System.Drawing;


/// <summary>
/// Line settings for a ShapeStyle5. The renderers read IsVisible and Scale to decide on the outline
/// and the label inset.
/// </summary>
internal partial class ShapeStyle2
{
    private ShapeStyle5 owner;

    private bool isVisible;

    private FillPattern2 outline;

    private LayoutMode layout;

    private float scale;

    private StateKind fill;

    private AlignmentMode border;

    private ArrowStyle2 style;

    private StateKind highlight;

    private AlignmentMode frame;

    private ArrowStyle2 shadow;

    private PenStyleKind mode = PenStyleKind.Solid;

    private Color foreColor = Color.Black;

    private Color backColor = Color.White;

    internal ShapeStyle2(ShapeStyle5 shape)
    {
        owner = shape;
    }

    public bool IsVisible
    {
        // With no layout and an empty foreground color this reports true whatever was stored, so a
        // stored false is ignored in that case.
        get
        {
            if (Layout == LayoutMode.None && ColorHelper.IsEmptyColor(foreColor))
            {
                return true;
            }

            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    public FillPattern2 Outline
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

    public Color ForeColor
    {
        get
        {
            return foreColor;
        }
        set
        {
            foreColor = value;
        }
    }

    public Color BackColor
    {
        get
        {
            return backColor;
        }
        set
        {
            backColor = value;
        }
    }

    public PenStyleKind Mode
    {
        get
        {
            return mode;
        }
        set
        {
            mode = value;
        }
    }

    public LayoutMode Layout
    {
        get
        {
            return layout;
        }
        set
        {
            layout = value;
        }
    }

    /// <summary>
    /// Read as the line width: the callout label shrinks its box by half of it on each side.
    /// </summary>
    public float Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
        }
    }

    public StateKind Fill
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

    public AlignmentMode Border
    {
        get
        {
            return border;
        }
        set
        {
            border = value;
        }
    }

    public ArrowStyle2 Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    public StateKind Highlight
    {
        get
        {
            return highlight;
        }
        set
        {
            highlight = value;
        }
    }

    public AlignmentMode Frame
    {
        get
        {
            return frame;
        }
        set
        {
            frame = value;
        }
    }

    public ArrowStyle2 Shadow
    {
        get
        {
            return shadow;
        }
        set
        {
            shadow = value;
        }
    }
}
