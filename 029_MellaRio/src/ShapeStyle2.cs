/*
 * Holds drawing settings for one shape: visibility, colours, pen mode, layout, a scale value and
 * several style slots. Every accessor except the IsVisible getter reads or writes its field
 * directly. Defaults are a solid pen, a black fore colour and a white back colour.
 */
using System.Drawing;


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

    /// <summary>
    /// Only the owner is set here, so the enum fields start at their zero values and the object
    /// fields stay null until set.
    /// </summary>
    internal ShapeStyle2(ShapeStyle5 shape)
    {
        owner = shape;
    }

    public bool IsVisible
    {
        // Returns true whatever flag is stored when Layout is None and ColorHelper treats the fore
        // colour as empty. Otherwise it returns the value last set, so a false set earlier can be
        // overridden by these two conditions.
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
    /// Scale() and Scale(float) are overloads of one name: the form without a parameter reads and
    /// the one-argument form writes. The same pattern holds for every pair below.
    /// </summary>
    public float Scale()
    {
            return scale;
        }

    public void Scale(float value)
    {
            scale = value;
        }

    public StateKind Fill()
    {
            return fill;
        }

    public void Fill(StateKind value)
    {
            fill = value;
        }

    public AlignmentMode Border()
    {
            return border;
        }

    public void Border(AlignmentMode value)
    {
            border = value;
        }

    public ArrowStyle2 Style()
    {
            return style;
        }

    public void Style(ArrowStyle2 value)
    {
            style = value;
        }

    public StateKind Highlight()
    {
            return highlight;
        }

    public void Highlight(StateKind value)
    {
            highlight = value;
        }

    public AlignmentMode Frame()
    {
            return frame;
        }

    public void Frame(AlignmentMode value)
    {
            frame = value;
        }

    public ArrowStyle2 Shadow()
    {
            return shadow;
        }

    public void Shadow(ArrowStyle2 value)
    {
            shadow = value;
        }
}
