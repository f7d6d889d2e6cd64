using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Drawing2D = System.Drawing.Drawing2D;

/// <summary>
/// Defines an object used to draw lines and curves.
/// </summary>
internal partial class PenSettings
{
    #region Fields
    private readonly LineStyle m_info = new LineStyle();
    /// <summary>
    /// Pen color.
    /// </summary>
    public Color Tint;
    /// <summary>
    /// Pen kind.
    /// </summary>
    public PenType PenKind;
    /// <summary>
    /// Pen brush.
    /// </summary>
    private PsBrush m_brush;
    /// <summary>
    /// Width of the pen.
    /// </summary>
    private float m_width = 1f;
    #endregion

    #region Constructor
    public PenSettings() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="PenSettings"/> class with the specified <see cref="ArgbColor"/> and a <see cref="Width"/> of 1.
    /// </summary>
    /// <param name="item">The <see cref="ArgbColor"/> to use to create the new <see cref="PenSettings"/>.</param>
    public PenSettings(ArgbColor item)
        : this(item, 1f)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="PenSettings"/> class with the specified <see cref="Color"/> and a <see cref="Width"/> of 1.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> of the new <see cref="PenSettings"/>.</param>
    public PenSettings(Color color)
        : this(color, 1f)
    {
    }
    public PenSettings(Color color, float width) : this()
    {
        StrokeColor = color;
        m_brush = new SolidPaintBrush(ArgbColor.FromColor(color));
        Width = width;
        StartCap = LineCap.Flat;
        EndCap = LineCap.Flat;
        DashCapStyle = DashCap.Flat;
        LineJoin = LineJoin.Miter;
        DashStyle = DashStyle.Solid;
        MiterLimit = 1;
        PenKind = PenType.SolidColor;
        DashOffset = 0.0f;
    }

    public PenSettings(Brush brush, float width)
    {
        m_brush = new SolidPaintBrush(ArgbColor.FromColor(((SolidBrush)brush).Color));
        Width = width;
        StartCap = LineCap.Flat;
        EndCap = LineCap.Flat;
        DashCapStyle = DashCap.Flat;
        LineJoin = LineJoin.Miter;
        DashStyle = DashStyle.Solid;
        DashPattern = null;
        MiterLimit = 1;
        PenKind = PenType.SolidColor;
        DashOffset = 0;
    }
    public PenSettings(ArgbColor item, float width)
        : this(new SolidPaintBrush(item), width)
    {
        StrokeColor = item.ToColor();
    }

    public PenSettings(PsBrush brush)
        : this(brush, 1f)
    {
    }
    public PenSettings(PsBrush brush, float width)
    {

        if (brush == null) { throw new ArgumentNullException("brush"); }
        Brush = brush;
        m_width = width;
    }
    #endregion

    internal static Pen ToPen(PenSettings item)
    {
        Pen pen = null;
        switch (item.PenKind)
        {
            case PenType.SolidColor:
                pen = new Pen(item.StrokeColor);
                break;
            default:
                pen = new Pen(((SolidPaintBrush)item.Brush).Pattern().ToColor());
                break;
        }
        pen.Width = item.Width;
        pen.StartCap = item.StartCap;
        pen.EndCap = item.EndCap;
        pen.DashCap = item.DashCapStyle;
        pen.DashOffset = item.DashOffset;
        pen.DashStyle = item.DashStyle;
        if (item.DashStyle != Drawing2D.DashStyle.Solid)
        {
            pen.DashPattern = item.DashPattern;
        }
        return pen;
    }
    #region Properties

    /// <summary>
    /// Gets or sets the alignment for objects drawn with this <see cref="PenSettings"/>.
    /// </summary>
    public Drawing2D.PenAlignment Alignment
    {
        get { return m_penAlignment; }
        set { m_penAlignment = value; }
    } private Drawing2D.PenAlignment m_penAlignment;
    /// <summary>
    /// Gets or sets the width of this <see cref="PenSettings"/>.
    /// </summary>
    /// <returns>The width, in units, of this <see cref="PenSettings"/>.</returns>
    public float Width
    {
        get { return m_width; }
        set { m_width = value; }
    }
    #region Start and End Caps
    /// <summary>
    /// Gets or sets the cap style to use at the beginning of lines drawn with this <see cref="PenSettings"/>.
    /// </summary>
    /// <returns>The <see cref="Drawing2D.LineCap"/> of this <see cref="PenSettings"/>.</returns>
    public Drawing2D.LineCap StartCap
    {
        get { return m_startCap; }
        set { m_startCap = value; }
    } private Drawing2D.LineCap m_startCap;
    /// <summary>
    /// Gets or sets the cap style to use at the end of lines drawn with this <see cref="PenSettings"/>.
    /// </summary>
    /// <returns>The <see cref="Drawing2D.LineCap"/> of this <see cref="PenSettings"/>.</returns>
    public Drawing2D.LineCap EndCap
    {
        get { return m_endCap; }
        set { m_endCap = value; }
    } private Drawing2D.LineCap m_endCap;
    #endregion

    #region Line Cap & Join

    /// <summary>
    /// Gets or sets a value that specifies how joins between lines are drawn when this <see cref="PenSettings"/> is used.
    /// </summary>
    /// <returns>The <see cref="Drawing2D.LineJoin"/> used for this <see cref="PenSettings"/>.</returns>
    public Drawing2D.LineJoin LineJoin
    {
        get { return m_lineJoin; }
        set { m_lineJoin = value; }
    } private Drawing2D.LineJoin m_lineJoin;
    #endregion
    /// <summary>
    /// Gets or sets the <see cref="PenSettings"/> color.
    /// </summary>
    /// <returns>The <see cref="Color"/> of this <see cref="PenSettings"/>.</returns>
    public Color StrokeColor
    {
        get
        {
            if (Tint.IsEmpty && Brush is SolidPaintBrush && !((SolidPaintBrush)Brush).Pattern().IsEmpty)
            {
                return ((SolidPaintBrush)Brush).Pattern().ToColor();
            }
            return Tint;
        }
        set
        {
            Tint = value;
            Brush = new SolidPaintBrush(ArgbColor.FromColor(value));
        }
    }

    /// <summary>
    /// Gets or sets a <see cref="PsBrush"/> object that determines attributes of this <see cref="PenSettings"/>.
    /// </summary>
    /// <returns>The <see cref="PsBrush"/> of this <see cref="PenSettings"/>.</returns>
    public PsBrush Brush
    {
        get { return m_brush; }
        set { m_brush = value; }
    }
    /// <summary>
    /// Get or Set the line Miter limit.
    /// </summary>
    public float MiterLimit
    {
        get { return m_miterLimit; }
        set { m_miterLimit = value; }
    } private float m_miterLimit = 10;
    /// <summary>
    /// Gets or sets the distance into the dash pattern where the dash begins.
    /// </summary>
    public float DashOffset
    {
        get { return m_dashOffset; }
        set { m_dashOffset = value; }
    } float m_dashOffset;

    /// <summary>
    /// Gets or sets the cap style used at the beginning or end of the dashes that make up dashed lines drawn with this <see cref="PenSettings"/> object.
    /// </summary>
    public Drawing2D.DashCap DashCapStyle
    {
        get { return m_dashCap; }
        set { m_dashCap = value; }
    } private Drawing2D.DashCap m_dashCap;
    /// <summary>
    /// Gets or sets the style used for dashed lines drawn with this <see cref="PenSettings"/> object.
    /// </summary>
    /// <returns>The <see cref="Drawing2D.DashStyle"/> of this <see cref="PenSettings"/>.</returns>
    public Drawing2D.DashStyle DashStyle
    {
        get { return m_dashStyle; }
        set
        {
            m_dashStyle = value;
            switch (m_dashStyle)
            {
                case Drawing2D.DashStyle.Solid:
                    m_dashPattern = m_empty_array;
                    break;
                case Drawing2D.DashStyle.Dash:
                    m_dashPattern = m_default_dash;
                    break;
                case Drawing2D.DashStyle.DashDot:
                    m_dashPattern = m_dash_dot_array;
                    break;
                case Drawing2D.DashStyle.DashDotDot:
                    m_dashPattern = m_dash_dot_dot_array;
                    break;
                case Drawing2D.DashStyle.Dot:
                    m_dashPattern = m_default_dot;
                    break;
                case Drawing2D.DashStyle.Custom:
                    break;
                default:
                    throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Gets or sets an array of custom dashes and spaces.
    /// </summary>
    /// <returns>An array of custom dashes and spaces.</returns>
    /// <exception cref="ArgumentNullException">The value of the <see cref="DashPattern"/> property is null.</exception>
    public float[] DashPattern
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_dashPattern = value;
            m_dashStyle = Drawing2D.DashStyle.Custom;
        }
        get { return m_dashPattern; }
    }

    /// <summary>
    /// Gets or sets the compound array of this <see cref="PenSettings"/>.
    /// </summary>
    /// <exception cref="ArgumentNullException">The value of the <see cref="CompoundArray"/> property is null.</exception>
    public float[] CompoundArray
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_compoundArray = value;
        }
        get { return m_compoundArray; }
    }
    #endregion
    /// <summary>
    /// Creates a shallow copy of this <see cref="PenSettings"/>.
    /// </summary>
    /// <returns>The copy.</returns>
    public PenSettings Clone()
    {
        return (PenSettings)MemberwiseClone();
    }
    #region Internal Method
    internal void SetCaps(Drawing2D.LineCap startCap, Drawing2D.LineCap endCap, Drawing2D.DashCap dashCap)
    {
        StartCap = startCap;
        EndCap = endCap;
        DashCapStyle = dashCap;
    }

    #endregion

    public LineStyle Transform
    {
        get { return m_info; }
    }

    private float[] m_compoundArray = m_empty_array;

    private float[] m_dashPattern = m_empty_array;

    static PenSettings()
    {
        m_default_dash = new float[] { 3, 1 };
        m_dash_dot_array = new float[] { 3, 1, 1, 1 };
        m_dash_dot_dot_array = new float[] { 3, 1, 1, 1, 1, 1 };
        m_default_dot = new float[] { 1, 1 };
        m_empty_array = new float[0];
    }

    private Drawing2D.DashStyle m_dashStyle;
    static readonly float[] m_default_dash;

    static readonly float[] m_dash_dot_array;

    static readonly float[] m_dash_dot_dot_array;

    static readonly float[] m_default_dot;

    static readonly float[] m_empty_array;
}
