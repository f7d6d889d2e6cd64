/*
 * Describes a drawing outline (fill, width, compound type, caps, alignment, dash and arrow
 * settings) and turns it into a PenSettings for rendering. CreatePen first resolves a fallback
 * outline from the layout's settings, takes the brush and width from this instance or, failing
 * that, from the fallback, then applies the compound pattern, caps and alignment through switch
 * methods that throw for unlisted enum values. Shared static tables supply the compound-line
 * arrays and the Dml-to-Ps cap mapping. Clone copies the settings into a new instance, cloning the
 * fill, dash and arrow objects where present.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal partial class OutlineStyle2 : ActionValue, IStyleable
{
    /// <summary>
    /// Each compound array is ascending from 0 to 1 with an even count of entries, and one of them
    /// is chosen by ApplyCompoundLine from CompoundLineType.
    /// </summary>
    private static readonly float[] doubleLineCompound;
    private static readonly float[] singleLineCompound;
    private static readonly float[] thickThinCompound;
    private static readonly float[] thinThickCompound;
    private static readonly float[] tripleLineCompound;

    /// <summary>
    /// Keyed by DmlLineEndingCapType; ApplyLineCaps reads the matching Ps cap type from it.
    /// </summary>
    private static readonly Hashtable capTypeMap;

    static OutlineStyle2()
    {
        doubleLineCompound = new float[] { 0.0f, 0.33333334f, 0.6666667f, 1.0f };
        
        singleLineCompound = new float[2] { 0.0f, 1.0f };
        
        thickThinCompound = new float[] { 0.0f, 0.6f, 0.8f, 1.0f };
        
        thinThickCompound = new float[] { 0.0f, 0.2f, 0.4f, 1f };
        
        tripleLineCompound = new float[] 
                        { 0.0f, 
                            0.16666667f, 0.33333334f, 
                            0.6666667f, 0.8333333f, 1 };

        capTypeMap = new Hashtable();

        // The flat array lists each Dml cap followed by the Ps cap of the same name, three pairs
        // in all.
        DictionaryHelper.Populate(  new object[]
                           { DmlLineEndingCapType.FlatLineCap, 
                                PsLineEndingCapType.FlatLineCap, 
                             DmlLineEndingCapType.RoundLineCap,
                                PsLineEndingCapType.RoundLineCap, 
                             DmlLineEndingCapType.SquareLineCap, 
                                PsLineEndingCapType.SquareLineCap }, 
                        capTypeMap, 
                        null );
    }


    #region Properties...


    public EffectBase StrokeFill
    {
        get
        {
            return (this.strokeFill);
        }

        set
        {
            this.strokeFill = value;
        }
    }

    public double Width
    {
        get
        {
            return (this.width);
        }

        set
        {
            this.width = value;
        }
    }


    public DmlCompoundLineType CompoundLineType
    {
        get
        {
            return (this.compoundLineType);
        }

        set
        {
            this.compoundLineType = value;
        }
    }

    public DmlLineEndingCapType LineEndingCap
    {
        get
        {
            return (this.lineEndingCap);
        }

        set
        {
            this.lineEndingCap = value;
        }
    }

    public DmlPenAlignment PenAlignment
    {
        get
        {
            return (this.penAlignment);
        }

        set
        {
            this.penAlignment = value;
        }
    }


    public DocumentHolder FillStyle
    {
        get
        {
            // Lazily creates a PenDashStyle so the getter never returns null; CreatePen and Clone
            // rely on this when they call into FillStyle without a check.
            if (this.fillStyle == null)
            {
                this.fillStyle = new PenDashStyle();
            }

            return (this.fillStyle);
        }
        
        set
        {
            this.fillStyle = value;
        }
    }

    public PlainElement DashPattern
    {
        get
        {
            return (this.dashPattern);
        }

        set
        {
            this.dashPattern = value;
        }
    }

    public ElementNode ArrowStyle
    {
        get
        {
            return (this.arrowStyle);
        }
        set
        {
            this.arrowStyle = value;
        }
    }


    #endregion
    #region IStyleable Members


    public void Apply(IColorScheme renderer)
    {
        // Without a stroke fill there is nothing to apply, so the call does nothing.
        if (this.StrokeFill != null)
        {
            this.StrokeFill.Apply(renderer);
        }
    }
    #endregion
    #region Pen Members

    public PenSettings CreatePen(ChartElementLayout presentationContext)
    {
        PenSettings gdiOutline = null;

        // The resolved outline is the fallback for brush and width; it may be null, which
        // GetStrokeBrush and GetStrokeWidth both handle.
        OutlineStyle2 compoundLineOutline = (OutlineStyle2) presentationContext.Settings.Resolve(presentationContext);

        PsBrush join = this.GetStrokeBrush(presentationContext, compoundLineOutline);

        // A transparent brush means no visible stroke, so no pen is built and the caller gets
        // null.
        if (join.IsTransparent())
        {
            return (null);
        }
        
        double strokeWidth = this.GetStrokeWidth(compoundLineOutline);

        // The pen gets the raw width; the transform below receives the same width converted from
        // EMUs to points.
        gdiOutline = new PenSettings(join, (float) strokeWidth);

        // Each of these three steps throws ArgumentOutOfRangeException for an enum value its
        // switch does not list, so CreatePen fails rather than returning a partly set pen.
        this.ApplyCompoundLine(gdiOutline);

        this.ApplyLineCaps(gdiOutline);

        this.ApplyAlignment(gdiOutline);

        this.FillStyle.SetDocument(gdiOutline);

        gdiOutline.Transform.SetWidth((float) UnitConverter.EmuToPointsExact(strokeWidth));

        // Arrow and dash settings are optional and are applied last, only when set.
        if (this.ArrowStyle != null)
        {
            this.ArrowStyle.ApplyTo(gdiOutline);
        }

        if (this.DashPattern != null)
        {
            this.DashPattern.ApplyTo(gdiOutline);
        }

        return (gdiOutline);
    }

    public ActionValue Clone()
    {
        OutlineStyle2 compoundLine = new OutlineStyle2();

        // Fill, dash and arrow are copied through their own Clone methods, and stay null on the
        // copy when null here.
        if (this.StrokeFill != null)
        {
            compoundLine.StrokeFill = this.StrokeFill.Clone();
        }
        
        compoundLine.Width = this.Width;

        if (this.DashPattern != null)
        {
            compoundLine.DashPattern = (PlainElement) this.DashPattern.Clone();
        }
        
        if (this.ArrowStyle != null)
        {
            compoundLine.ArrowStyle = (ElementNode) this.ArrowStyle.Clone();
        }

        compoundLine.PenAlignment = this.PenAlignment;
        compoundLine.LineEndingCap = this.LineEndingCap;
        compoundLine.CompoundLineType = this.CompoundLineType;
        // Reading FillStyle creates the default PenDashStyle on this instance if none exists yet,
        // so GetDocument is never called on null.
        compoundLine.FillStyle = this.FillStyle.GetDocument();

        return (compoundLine);
    }

    #endregion

    #region Methods...


    private void ApplyAlignment(PenSettings compoundLine)
    {
        // Only center and inset alignments are supported; any other value throws.
        switch (this.PenAlignment)
        {
            case DmlPenAlignment.CenterAlignment:
                compoundLine.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                break;
            case DmlPenAlignment.InsetAlignment:
                compoundLine.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                break;
            default:
                throw (new ArgumentOutOfRangeException());
        }
    }
    #endregion

    private EffectBase strokeFill;

    private double width;
    private DmlCompoundLineType compoundLineType;
    private DocumentHolder fillStyle;
    /// <summary>
    /// Caps default to flat; the other fields start at their type defaults.
    /// </summary>
    private DmlLineEndingCapType lineEndingCap = DmlLineEndingCapType.FlatLineCap;
    private DmlPenAlignment penAlignment;
    private PlainElement dashPattern;
    private ElementNode arrowStyle;

    #region Methods...


    private PsBrush GetStrokeBrush(ChartElementLayout presentationContext, OutlineStyle2 compoundLine)
    {
        EffectBase foreground;
        foreground = null;
        
        // Brush source order is this outline's fill, then the fallback's fill, then a new
        // EmptyStyle, so GetDefault always has a non-null effect to call.
        if (this.StrokeFill != null) 
        {
            foreground = this.StrokeFill;
        }
        else if ((compoundLine != null) && (compoundLine.StrokeFill != null))
        {
            foreground = (compoundLine.StrokeFill);
        }
        else
        {
            foreground = new EmptyStyle();
        }

        return (foreground.GetDefault(presentationContext));
    }

    private double GetStrokeWidth(OutlineStyle2 compoundLine)
    {
        double strokeWidth;

        strokeWidth = this.Width; 

        // A width of exactly 0 counts as unset and is replaced by the fallback's width, e.g. 0
        // here and 12700 on the fallback gives 12700; with no fallback, 0 is kept.
        if ((strokeWidth == 0) && (compoundLine != null))
        {
            strokeWidth = compoundLine.Width;
        }

        return (strokeWidth);
    }

    private void ApplyLineCaps(PenSettings compoundLine)
    {
        switch (this.LineEndingCap)
        {
            case DmlLineEndingCapType.FlatLineCap:
            {
                compoundLine.StartCap = LineCap.Flat;
                compoundLine.EndCap = LineCap.Flat;
                compoundLine.DashCapStyle = DashCap.Flat;
                break;
            }
            case DmlLineEndingCapType.RoundLineCap:
            {
                compoundLine.StartCap = LineCap.Round;
                compoundLine.EndCap = LineCap.Round;
                compoundLine.DashCapStyle = DashCap.Round;
                break;
            }
            case DmlLineEndingCapType.SquareLineCap:
            {
                compoundLine.StartCap = LineCap.Square;
                compoundLine.EndCap = LineCap.Square;
                // DashCap in System.Drawing.Drawing2D has no square member, so square line caps
                // use flat dash caps.
                compoundLine.DashCapStyle = DashCap.Flat;
                break;
            }
            default:
                throw (new ArgumentOutOfRangeException());
        }

        // The Ps cap type is looked up in capTypeMap by the same Dml value the switch has just
        // accepted.
        compoundLine.Transform.SetCapType((PsLineEndingCapType) DictionaryHelper.GetValue(capTypeMap, this.LineEndingCap));
    }

    private void ApplyCompoundLine(PenSettings compoundLine)
    {
        switch (this.CompoundLineType)
        {
            case DmlCompoundLineType.SingleLine:
            {
                compoundLine.CompoundArray = singleLineCompound;
                break;
            }
            case DmlCompoundLineType.DoubleLines:
            {
                compoundLine.CompoundArray = doubleLineCompound;
                break;
            }
            case DmlCompoundLineType.ThickThinDoubleLines:
            {
                compoundLine.CompoundArray = thickThinCompound;
                break;
            }
            case DmlCompoundLineType.ThinThickDoubleLines:
            {
                compoundLine.CompoundArray = thinThickCompound;
                break;
            }
            case DmlCompoundLineType.ThinThickThinTripleLines:
            {
                compoundLine.CompoundArray = tripleLineCompound;
                break;
            }
            // Any compound type outside these five throws.
            default:
                throw (new ArgumentOutOfRangeException());

        }
    }


    #endregion

}
