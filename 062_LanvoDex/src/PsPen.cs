using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents an object used to draw lines and curves.
/// </summary>
internal class PsPen
{
	/// <summary>
	/// dash-cap style for a dashed line.
	/// </summary>
	private DashCap dashCap;

	public Color BaseColor;
	/// <summary>
	/// DashStyle for a dashed line.
	/// </summary>
	private DashStyle dashStyle;

	/// <summary>
	/// End cap style.
	/// </summary>
	private LineCap endCap;

	/// <summary>
	/// Line Join style.
	/// </summary>
	private LineJoin lineJoin;

	/// <summary>
	/// Start cap style.
	/// </summary>
	private LineCap startCap;

	/// <summary>
	/// Brush used to fill lines.
	/// </summary>
	private PsBrush brush;

	/// <summary>
	/// Miter limit
	/// </summary>
	private float miterLimit = 10.0f;

	/// <summary>
	/// Line Width
	/// </summary>
	private float width = 1.0f;

	/// <summary>
	/// Type of the pen.
	/// </summary>
	public PenType Kind = PenType.SolidColor;

	/// <summary>
	/// Pen's Alignment.
	/// </summary>
	private PenAlignment alignment;

	/// <summary>
	/// Dash Offset
	/// </summary>
	private float dashOffset;

	private readonly LineEnding lineEnding = new LineEnding();

	/// <summary>
	/// an array of custom pattern.
	/// </summary>
	private static readonly float[] DashArray = {3, 1};
	private static readonly float[] DashDotArray = {3, 1, 1, 1};
	private static readonly float[] DashDotDotArray = {3, 1, 1, 1, 1, 1};
	private static readonly float[] DotArray = {1, 1};
	private static readonly float[] EmptyArray = new float[]{};
	private float[] compoundArray = EmptyArray;
	private float[] dashPattern = EmptyArray;


	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	public PsPen()
	{

	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="color">color</param>
	public PsPen(ArgbColor color) : this(color, 1.0f)
	{

	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="color">color</param>
	public PsPen(Color color) : this(color, 1.0f)
	{

	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="color">color</param>
	/// <param name="width">pen width</param>
	public PsPen(Color color, float width)
	{
		this.BaseColor = color;
		Brush = new SolidBrush2(ArgbColor.FromColor(color));
		Width = width;
		StartCap = LineCap.Flat;
		EndCap = LineCap.Flat;
		DashEnd = DashCap.Flat;
		Join = LineJoin.Miter;
		Dashing = DashStyle.Solid;
		MiterLimit = 1;
		Kind = PenType.SolidColor;
		DashOffset = 0;
	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="brush">brush</param>
	/// <param name="width">pen width</param>
	public PsPen(Brush brush, float width)
	{
		Brush = new SolidBrush2(ArgbColor.FromColor(((SolidBrush)brush).Color));
		Width = width;
		StartCap = LineCap.Flat;
		EndCap = LineCap.Flat;
		DashEnd = DashCap.Flat;
		Join = LineJoin.Miter;
		Dashing = DashStyle.Solid;
		MiterLimit = 1;
		Kind = PenType.SolidColor;
		DashOffset = 0;
	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="color">color</param>
	/// <param name="width">pen width</param>
	public PsPen(ArgbColor color, float width) : this(new SolidBrush2(color), width)
	{
		this.BaseColor = color.ToColor();
	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="brush">brush</param>
	public PsPen(PsBrush brush) : this(brush, 1.0f)
	{

	}

	/// <summary>
	/// Init a new instance of PsPen
	/// </summary>
	/// <param name="brush">brush</param>
	/// <param name="width">pen width</param>
	public PsPen(PsBrush brush, float width)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("ၵನ", 6));
		}

		Brush = brush;
		this.width = width;
	}

	/// <summary>
	/// Converts this PsPen to System.Drawing.Pen
	/// </summary>
	/// <param name="pen">PsPen</param>
	/// <returns>System.Drawing.Pen</returns>
	internal static Pen CreatePen(PsPen pen)
	{
		Pen graphicPen;

		if (pen.Kind != PenType.SolidColor)
		{
			graphicPen = new Pen(((SolidBrush2) pen.Brush).CreateDefault().ToColor());
		}
		else
		{
			graphicPen = new Pen(pen.BaseColor);
		}

		//float point
		graphicPen.Width = pen.Width;
		//startcap
		graphicPen.StartCap = pen.StartCap;
		//endcap
		graphicPen.EndCap = pen.EndCap;
		//dashcap
		graphicPen.DashCap = pen.DashEnd;
		//dashoffset
		graphicPen.DashOffset = pen.DashOffset;
		//dashstyle
		graphicPen.DashStyle = pen.Dashing;

		//dashpattern
		if (pen.Dashing != DashStyle.Solid)
		{
			graphicPen.DashPattern = pen.DashPattern;
		}

		return graphicPen;
	}

    /// <summary>
    /// Gets or sets the pen alignment.
    /// </summary>
    public PenAlignment Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    /// <summary>
    /// Gets or sets the width of the PsPen.
    /// </summary>
    public float Width
    {
        get { return width; }
        set { width = value; }
    }

    /// <summary>
    /// Gets or sets the cap style used at the beginning of a line or curve drawn with the PsPen.
    /// </summary>
    public LineCap StartCap
    {
        get { return startCap; }
        set { startCap = value; }
    }

    /// <summary>
    /// Gets or sets the cap style used at the end of a line or curve drawn with the PsPen.
    /// </summary>
    public LineCap EndCap
    {
        get { return endCap; }
        set { endCap = value; }
    }

    /// <summary>
    /// Gets or sets the system.drawing.drawing2d.LineJoin
    /// </summary>
    public LineJoin Join
    {
        get { return lineJoin; }
        set { lineJoin = value; }
    }

    /// <summary>
    /// Gets or sets the brush this PsPen uses to fill lines.
    /// </summary>
    public PsBrush Brush
    {
        get { return brush; }
        set { brush = value; }
    }

    /// <summary>
    /// Gets or sets miter limit.
    /// </summary>
    public float MiterLimit
    {
        get { return miterLimit; }
        set { miterLimit = value; }
    }

    /// <summary>
    /// Gets or sets Dash offset.
    /// </summary>
    public float DashOffset
    {
        get { return dashOffset; }
        set { dashOffset = value; }
    }

    /// <summary>
    /// Gets or sets the cap style used at the ends of dashes.
    /// </summary>
    public DashCap DashEnd
    {
        get { return dashCap; }
        set { dashCap = value; }
    }

    /// <summary>
    /// Gets or sets the style used to dashed lines drawn.
    /// </summary>
    public DashStyle Dashing
    {
        get { return dashStyle; }
        set
        {
            switch (dashStyle = value)
            {
                case DashStyle.Solid:
                  dashPattern = EmptyArray;
                  break;
                case DashStyle.Custom:
                  break;
                case DashStyle.Dash:
                  dashPattern = DashArray;
                  break;
                case DashStyle.Dot:
                  dashPattern = DotArray;
                  break;
                case DashStyle.DashDot:
                  dashPattern = DashDotArray;
                  break;
                case DashStyle.DashDotDot:
                  dashPattern = DashDotDotArray;
                  break;
                default:
                  throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("Ⴖ᜕ࠝ᠞ᜟ䄠", 3));
            }
        }
    }

    /// <summary>
    /// Gets or sets user defined dash pattern
    /// </summary>
    public float[] DashPattern
    {
        get { return dashPattern; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("ᜡ಴ᠩᬲᠨ", 9));
            }
            dashPattern = value;
            dashStyle = DashStyle.Custom;
        }
    }

    /// <summary>
    /// Gets or sets the compound array.
    /// </summary>
    public float[] CompoundArray
    {
        get { return compoundArray; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("ᜡ಴ᠼ୯ࠡ䤠ᠤࠢᜧᰨᔩቪ᤭", 15));
            }
            compoundArray = value;
        }
    }

	/// <summary>
	/// Create a exact copy of this PsPen.
	/// </summary>
	/// <returns>the copy.</returns>
	public PsPen Clone()
	{
		return (PsPen) MemberwiseClone();
	}

	/// <summary>
	/// Set the Start, End and Dash cap style simutaneously.
	/// </summary>
	/// <param name="spanStart">start capstyle.</param>
	/// <param name="spanEnd">end capstyle.</param>
	/// <param name="dashEdge">dash capstyle.</param>
	internal void SetCaps(LineCap spanStart, LineCap spanEnd, DashCap dashEdge)
	{
		StartCap = spanStart;
		EndCap = spanEnd;
		DashEnd = dashEdge;
	}

	/// <summary>
	/// Gets the line ending settings.
	/// </summary>
	public LineEnding GetOptions()
	{
		return lineEnding;
	}
}
