using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class PenStyle {
    /// <summary>
    /// Gets color info.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Color
    /// </returns>
    public Color Tint;


    private readonly SegmentList segments = new SegmentList();


    private float[] compoundArray = solidValues;


    private float[] dashPattern = solidValues;


    private LineCap endCap;


    private LineCap startCap;


    private LineJoin lineJoin;


    private float miterLimit = 10f;


    /// <summary>
    /// Gets the pen's style.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.PenType represents the style of the pen.
    /// </returns>
    public PenType PenKind = PenType.SolidColor;


    private PenAlignment alignment;


    private BrushBase2 paint;


    private float width = 1f;


    private float dashOffset;


    private DashCap dashCap;


    private DashStyle dashStyle;


    private static readonly float[] dashValues;


    private static readonly float[] dashDotValues;


    private static readonly float[] dashDotDotValues;


    private static readonly float[] dotValues;


    private static readonly float[] solidValues;


    public PenStyle() {
    }

    public PenStyle(ColorValue2 color) : this(color, 1f) {
    }

    public PenStyle(Color color) : this(color, 1f) {
    }

    public PenStyle(Color color, float width) {
        PenColor = color;
        Paint = new ColorSpaceInfo(ColorValue2.FromColor(color));
        Width = width;
        StartCap = LineCap.Flat;
        EndCap = LineCap.Flat;
        DashEnd = DashCap.Flat;
        CornerJoin = LineJoin.Miter;
        DashType = DashStyle.Solid;
        MiterLimit = 1f;
        PenKind = PenType.SolidColor;
        DashOffset = 0f;
    }

    public PenStyle(Brush brush, float width) {
        Paint = new ColorSpaceInfo(ColorValue2.FromColor(((SolidBrush)brush).Color));
        Width = width;
        StartCap = LineCap.Flat;
        EndCap = LineCap.Flat;
        DashEnd = DashCap.Flat;
        CornerJoin = LineJoin.Miter;
        DashType = DashStyle.Solid;
        MiterLimit = 1f;
        PenKind = PenType.SolidColor;
        DashOffset = 0f;
    }

    public PenStyle(ColorValue2 color, float width) : this(new ColorSpaceInfo(color), width) {
        PenColor = color.ToColor();
    }

    public PenStyle(BrushBase2 brush) : this(brush, 1f) {
    }

    public PenStyle(BrushBase2 brush, float width) {
        if (brush == null) {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }

        Paint = brush;
        this.width = width;
    }

    internal static Pen ToPen(PenStyle style) {
        Pen pen;
        if (style.PenKind != PenType.SolidColor) {
            pen = new Pen(((ColorSpaceInfo)style.Paint).GetColor().ToColor());
        } else {
            pen = new Pen(style.PenColor);
        }

        pen.Width = style.Width;
        pen.StartCap = style.StartCap;
        pen.EndCap = style.EndCap;
        pen.DashCap = style.DashEnd;
        pen.DashOffset = style.DashOffset;
        pen.DashStyle = style.DashType;

        if (style.DashType != DashStyle.Solid) {
            pen.DashPattern = style.DashPattern;
        }

        return pen;
    }

    /// <summary>
    /// Gets or sets alignment of PenAlignment.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.PenAlignment values.
    /// </returns>
    public PenAlignment Alignment {
        get {
            return alignment;
        }
        set {
            alignment = value;
        }
    }

    /// <summary>
    /// Gets or sets width of stroke.
    /// </summary>
    /// 
    /// <returns>
    /// System.Single value.
    /// </returns>
    public float Width {
        get {
            return width;
        }
        set {
            width = value;
        }
    }

    /// <summary>
    /// Gets or sets line cap style of start of stroke.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.LineCap value.
    /// </returns>
    public LineCap StartCap {
        get {
            return startCap;
        }
        set {
            startCap = value;
        }
    }

    /// <summary>
    /// Gets or sets line cap style of end of stroke.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.LineCap value.
    /// </returns>
    public LineCap EndCap {
        get {
            return endCap;
        }
        set {
            endCap = value;
        }
    }

    /// <summary>
    /// Gets or sets line join style.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.LineJoin value.
    /// </returns>
    public LineJoin CornerJoin {
        get {
            return lineJoin;
        }
        set {
            lineJoin = value;
        }
    }

    /// <summary>
    /// Gets or sets color of stroke.
    /// </summary>
    /// 
    /// <returns>
    /// Color of pen.
    /// </returns>
    public Color PenColor {
        get {
            if (!Tint.IsEmpty) {
                return Tint;
            }

            ColorSpaceInfo info = Paint as ColorSpaceInfo;
            if (info == null) {
                return Tint;
            }

            if (info.GetColor().IsEmpty()) {
                return Tint;
            }

            return info.GetColor().ToColor();
        }
        set {
            Tint = value;
            Paint = new ColorSpaceInfo(ColorValue2.FromColor(value));
        }
    }

    /// <summary>
    /// Gets or sets pen brush.
    /// </summary>
    public BrushBase2 Paint {
        get {
            return paint;
        }
        set {
            paint = value;
        }
    }

    /// <summary>
    /// Gets or sets miter limit.
    /// </summary>
    /// 
    /// <returns>
    /// System.Single value.
    /// </returns>
    public float MiterLimit {
        get {
            return miterLimit;
        }
        set {
            miterLimit = value;
        }
    }

    /// <summary>
    /// Gets or sets distance from the start of a line to the
    /// beginning of a dash pattern.
    /// </summary>
    /// 
    /// <returns>
    /// System.Single value.
    /// </returns>
    public float DashOffset {
        get {
            return dashOffset;
        }
        set {
            dashOffset = value;
        }
    }

    /// <summary>
    /// Gets or sets value that specifies how the ends of the dashes
    /// that make up the dash pattern are drawn.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.DashCap value.
    /// </returns>
    public DashCap DashEnd {
        get {
            return dashCap;
        }
        set {
            dashCap = value;
        }
    }

    /// <summary>
    /// Gets or sets value that specifies the style used for dashed lines.
    /// </summary>
    /// 
    /// <returns>
    /// System.Drawing.Drawing2D.DashStyle value.
    /// </returns>
    public DashStyle DashType {
        get {
            return dashStyle;
        }
        set {
            dashStyle = value;
            switch (dashStyle) {
                case DashStyle.Solid:
                    dashPattern = solidValues;
                    return;
                case DashStyle.Dash:
                    dashPattern = dashValues;
                    return;
                case DashStyle.Dot:
                    dashPattern = dotValues;
                    return;
                case DashStyle.DashDot:
                    dashPattern = dashDotValues;
                    return;
                case DashStyle.DashDotDot:
                    dashPattern = dashDotDotValues;
                    return;
                case DashStyle.Custom:
                    return;
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("", 8));
            }
        }
    }

    /// <summary>
    /// Gets or sets array of custom dashes and spaces.
    /// </summary>
    /// 
    /// <returns>
    /// Float array.
    /// </returns>
    public float[] DashPattern {
        get {
            return dashPattern;
        }
        set {
            if (value == null) {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
            }

            dashPattern = value;
            dashStyle = DashStyle.Custom;
        }
    }

    /// <summary>
    /// Gets or sets compound array of the pen.
    /// </summary>
    /// 
    /// <returns>
    /// Float array.
    /// </returns>
    public float[] CompoundArray {
        get {
            return compoundArray;
        }
        set {
            if (value == null) {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
            }

            compoundArray = value;
        }
    }

    /// <summary>
    /// Makes a copy of the pen.
    /// </summary>
    /// 
    /// <returns>
    /// The pen created from the copy operation.
    /// </returns>
    public PenStyle Clone() {
        return (PenStyle)MemberwiseClone();
    }

    /// <summary>
    /// Sets the StartCap property, the EndCap property, and
    /// the DashCap properties to a specified System.Drawing.Drawing2D.LineCap value.
    /// </summary>
    /// 
    /// <param name='startCap'>
    /// System.Drawing.Drawing2D.LineCap start value.
    /// </param>
    /// 
    /// <param name='endCap'>
    /// System.Drawing.Drawing2D.LineCap value.
    /// </param>
    /// 
    /// <param name='dashCap'>
    /// System.Drawing.Drawing2D.DashCap value.
    /// </param>
    internal void SetCaps(LineCap startCap, LineCap endCap, DashCap dashCap) {
        StartCap = startCap;
        EndCap = endCap;
        DashEnd = dashCap;
    }

    /// <summary>
    /// Gets the segment list of the pen.
    /// </summary>
    public SegmentList Segments() {
        return segments;
    }

    static PenStyle() {
        dashValues = new float[]{3, 1};
        dashDotValues = new float[]{3, 1, 1, 1};
        dashDotDotValues = new float[]{3, 1, 1, 1, 1, 1};
        dotValues = new float[]{1, 1};
        solidValues = new float[]{};
    }
}
