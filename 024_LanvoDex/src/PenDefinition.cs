/*
 * Holds the settings of a line-drawing pen (colour or brush, width, caps, join, dash style and
 * pattern, miter limit, alignment and compound array) and turns them into a System.Drawing.Pen
 * through the static CreatePen. The constructors start either from a colour or from a brush. A
 * colour fills both BrushColor and a ColorFill brush. A BrushBase leaves the colour empty and
 * keeps the field defaults. The Color getter prefers BrushColor and otherwise reads the colour
 * back out of a ColorFill brush. DashStyle and DashPattern keep each other in step: a preset style
 * loads a shared pattern array, and assigning a pattern switches the style to Custom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PenDefinition
{
    public PenDefinition()
    {
    }

    public PenDefinition(ColorValue2 color) : this(color, 1f)
    {
    }

    public PenDefinition(System.Drawing.Color color) : this(color, 1f)
    {
    }

    public PenDefinition(System.Drawing.Color color, float width)
    {
        // Assigning Color already sets BrushColor and a ColorFill brush; the next line then
        // replaces that brush with one built the same way.
        this.Color = color;
        this.Brush = new ColorFill(ColorValue2.ᜀ(color));
        this.Width = width;
        this.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
        this.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
        this.DashCapStyle = System.Drawing.Drawing2D.DashCap.Flat;
        this.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
        this.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        // These colour constructors use a miter limit of 1, while the BrushBase constructors keep
        // the field default of 10.
        this.MiterLimit = 1f;
        this.Kind = System.Drawing.Drawing2D.PenType.SolidColor;
        this.DashOffset = 0f;
    }

    /// <summary>
    /// Only a SolidBrush is accepted: the cast on the next line throws InvalidCastException for any
    /// other brush type, and NullReferenceException for null. BrushColor stays empty, so the Color
    /// getter falls back to the ColorFill.
    /// </summary>
    public PenDefinition(System.Drawing.Brush brush, float width)
    {
        this.Brush = new ColorFill(ColorValue2.ᜀ(((System.Drawing.SolidBrush)brush).Color));
        this.Width = width;
        this.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
        this.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
        this.DashCapStyle = System.Drawing.Drawing2D.DashCap.Flat;
        this.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
        this.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        this.DashPattern = (float[])null;
        this.MiterLimit = 1f;
        this.Kind = System.Drawing.Drawing2D.PenType.SolidColor;
        this.DashOffset = 0f;
    }

    /// <summary>
    /// Chains to the BrushBase constructor with a ColorFill, then assigns Color, which sets
    /// BrushColor and replaces that brush with a new ColorFill built from the converted colour.
    /// </summary>
    public PenDefinition(ColorValue2 color, float width) : this(new ColorFill(color), width)
    {
        this.Color = color.ᜉ();
    }

    public PenDefinition(BrushBase brush) : this(brush, 1f)
    {
    }

    /// <summary>
    /// Sets only the brush and width; every other setting keeps its field initializer (Solid dash,
    /// Flat caps, Miter join, miter limit 10), and BrushColor stays empty.
    /// </summary>
    public PenDefinition(BrushBase brush, float width)
    {
        if (brush == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("୤ୱ୯万ostructures>>\u0002\u0004\u0007", 15));
        }
        this.Brush = brush;
        this.width = width;
    }

    /// <summary>
    /// Builds a new Pen on each call; the Pen is IDisposable and is not kept here. For SolidColor
    /// the Color property supplies the colour, otherwise the brush's colour, and the brush must
    /// then be a ColorFill or the cast throws. Alignment, LineJoin, MiterLimit and CompoundArray
    /// are not copied, so the Pen keeps its own defaults for them.
    /// </summary>
    internal static System.Drawing.Pen CreatePen(PenDefinition definition)
    {
        System.Drawing.Pen pen;
        if (definition.Kind != System.Drawing.Drawing2D.PenType.SolidColor)
        {
            pen = new System.Drawing.Pen(((ColorFill)definition.Brush).ᜀ().ᜉ());
        }
        else
        {
            pen = new System.Drawing.Pen(definition.Color);
        }
        pen.Width = definition.Width;
        pen.StartCap = definition.StartCap;
        pen.EndCap = definition.EndCap;
        pen.DashCap = definition.DashCapStyle;
        pen.DashOffset = definition.DashOffset;
        pen.DashStyle = definition.DashStyle;
        // A Solid style carries the empty pattern array, which is not handed to the Pen. GDI+
        // reads pattern entries as multiples of the pen width, so Dash {3, 1} at width 2 draws a
        // 6-unit dash and a 2-unit gap.
        if (definition.DashStyle != System.Drawing.Drawing2D.DashStyle.Solid)
        {
            pen.DashPattern = definition.DashPattern;
        }
        return pen;
    }

    public System.Drawing.Drawing2D.PenAlignment Alignment
    {
        get
        {
            return this.alignment;
        }
        set
        {
            this.alignment = value;
        }
    }

    public float Width
    {
        get
        {
            return this.width;
        }
        set
        {
            this.width = value;
        }
    }

    public System.Drawing.Drawing2D.LineCap StartCap
    {
        get
        {
            return this.startCap;
        }
        set
        {
            this.startCap = value;
        }
    }

    public System.Drawing.Drawing2D.LineCap EndCap
    {
        get
        {
            return this.endCap;
        }
        set
        {
            this.endCap = value;
        }
    }

    public System.Drawing.Drawing2D.LineJoin LineJoin
    {
        get
        {
            return this.lineJoin;
        }
        set
        {
            this.lineJoin = value;
        }
    }

    public System.Drawing.Color Color
    {
        get
        {
            // Resolution order: a non-empty BrushColor wins. Otherwise, if Brush is a ColorFill
            // whose colour's ᜈ() is false, that colour's ᜉ() is returned. In every other case the
            // empty BrushColor comes back.
            if (!this.BrushColor.IsEmpty)
            {
                return this.BrushColor;
            }
            if (!(this.Brush is ColorFill))
            {
                return this.BrushColor;
            }
            if (((ColorFill)this.Brush).ᜀ().ᜈ())
            {
                return this.BrushColor;
            }
            return ((ColorFill)this.Brush).ᜀ().ᜉ();
        }
        set
        {
            // Writes both the plain colour and a fresh ColorFill, replacing whatever brush was set
            // before.
            this.BrushColor = value;
            this.Brush = new ColorFill(ColorValue2.ᜀ(value));
        }
    }

    public BrushBase Brush
    {
        get
        {
            return this.brush;
        }
        set
        {
            this.brush = value;
        }
    }

    public float MiterLimit
    {
        get
        {
            return this.miterLimit;
        }
        set
        {
            this.miterLimit = value;
        }
    }

    public float DashOffset
    {
        get
        {
            return this.dashOffset;
        }
        set
        {
            this.dashOffset = value;
        }
    }

    public System.Drawing.Drawing2D.DashCap DashCapStyle
    {
        get
        {
            return this.dashCap;
        }
        set
        {
            this.dashCap = value;
        }
    }

    public System.Drawing.Drawing2D.DashStyle DashStyle
    {
        get
        {
            return this.dashStyle;
        }
        set
        {
            this.dashStyle = value;
            // Presets point dashPattern at shared static arrays, so every pen with the same preset
            // returns the same array instance and writing into it changes them all. Custom keeps
            // the pattern already present. A value outside these cases throws ArgumentException.
            switch (this.dashStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Solid:
                    this.dashPattern = PenDefinition.EmptyArray;
                    return;
                case System.Drawing.Drawing2D.DashStyle.Dash:
                    this.dashPattern = PenDefinition.DashArray;
                    return;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    this.dashPattern = PenDefinition.DotArray;
                    return;
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                    this.dashPattern = PenDefinition.DashDotArray;
                    return;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    this.dashPattern = PenDefinition.DashDotDotArray;
                    return;
                case System.Drawing.Drawing2D.DashStyle.Custom:
                    return;
                default:
                    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("୶୰୷٢", 3));
            }
        }
    }

    public float[] DashPattern
    {
        get
        {
            return this.dashPattern;
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("୹୭୻٥fb`cb-PQ.KT_orwlhެ퉄\\[ff}gߜțףɵɷɹɻɽˡ˟˝ˣˡϥϣρ\"$&(*.ۿݶܼݰި޼ݺݴݲݸݶك܂܆܄܂܎܌܊܈܆݂܀݆݄݂݀܎܌܊܈܆܄܂܀݊܈܆܄ݎ݌݈݆݄݂݊݀܎܌܊܈܏܍܋܉܇܅܃܁܏܍܋܉܇܅܃܁܏܍܋܉܇܅܃܁܏܍܋܉܇܅܃܁܏܍܋còźƸƶȴȲʰʮάΪҬҪҨҦҤҬҪҨҦҤҢҠҞҜҚݲݰݾݼݰݾ݂܀ݚݘݖMNPRTVFDJIKELJH'CF|~Він́῀ messag", 17));
            }
            // The array is stored without copying. The style field is set directly to Custom so
            // that the DashStyle setter does not swap the pattern back to a preset.
            this.dashPattern = value;
            this.dashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
        }
    }

    public float[] CompoundArray
    {
        get
        {
            return this.compoundArray;
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("୹୭୻٥df`cb-QO.OTbotpdf~hd輲룆pqy|䐟ꮧܝžƛȑҙ250smrsuw@BDFHJ", 19));
            }
            // Stored without copying; CreatePen does not read it.
            this.compoundArray = value;
        }
    }

    public PenDefinition Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares the brush, the dash and
        // compound arrays and the Metadata instance with the original.
        return (PenDefinition)base.MemberwiseClone();
    }

    internal void SetCaps(System.Drawing.Drawing2D.LineCap startCap, System.Drawing.Drawing2D.LineCap endCap, System.Drawing.Drawing2D.DashCap dashCap)
    {
        this.StartCap = startCap;
        this.EndCap = endCap;
        this.DashCapStyle = dashCap;
    }

    public Metadata GetMetadata()
    {
        return this.metadata;
    }

    /// <summary>
    /// Read first by the Color getter; Color.Empty means no plain colour has been set.
    /// </summary>
    public System.Drawing.Color BrushColor;

    /// <summary>
    /// Preset dash patterns in pen-width units, alternating on and off lengths: here a dash of 3
    /// and a gap of 1.
    /// </summary>
    private static readonly float[] DashArray = new float[]
    {
        3f,
        1f
    };

    private static readonly float[] DashDotArray = new float[]
    {
        3f,
        1f,
        1f,
        1f
    };

    private static readonly float[] DashDotDotArray = new float[]
    {
        3f,
        1f,
        1f,
        1f,
        1f,
        1f
    };

    private static readonly float[] DotArray = new float[]
    {
        1f,
        1f
    };

    /// <summary>
    /// Shared empty pattern used for Solid and as the starting dashPattern and compoundArray.
    /// </summary>
    private static readonly float[] EmptyArray = new float[0];

    private System.Drawing.Drawing2D.LineCap endCap = System.Drawing.Drawing2D.LineCap.Flat;

    private System.Drawing.Drawing2D.DashCap dashCap = System.Drawing.Drawing2D.DashCap.Flat;

    private System.Drawing.Drawing2D.LineJoin lineJoin = System.Drawing.Drawing2D.LineJoin.Miter;

    /// <summary>
    /// Chooses the colour source in CreatePen.
    /// </summary>
    public System.Drawing.Drawing2D.PenType Kind = System.Drawing.Drawing2D.PenType.SolidColor;

    private System.Drawing.Drawing2D.PenAlignment alignment = System.Drawing.Drawing2D.PenAlignment.Center;

    private BrushBase brush;

    /// <summary>
    /// Kept by the BrushBase constructors; the colour constructors set 1 instead.
    /// </summary>
    private float miterLimit = 10f;

    private float dashOffset;

    private readonly Metadata metadata = new Metadata();

    /// <summary>
    /// Left uninitialized, so it starts at DashStyle.Solid (value 0), which matches the empty
    /// starting dashPattern.
    /// </summary>
    private System.Drawing.Drawing2D.DashStyle dashStyle;

    private float[] dashPattern = PenDefinition.EmptyArray;

    private float[] compoundArray = PenDefinition.EmptyArray;

    private float width = 1f;

    private System.Drawing.Drawing2D.LineCap startCap = System.Drawing.Drawing2D.LineCap.Flat;
}
