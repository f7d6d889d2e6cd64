/*
 * Holds the settings of a drawn outline (fill block, width, compound line type, caps, pen
 * alignment, join style, dash effects, glow and brush) and turns them into a Pen2. The
 * pen-building method takes an outline from the context as a parent, whose fill and width are used
 * when this one has none. It then applies compound bands, caps, alignment, effects, brush and
 * glow, in that order. The parameterless method of the same name returns a new LineStyle2 filled
 * from these settings. The five static arrays are filled once by the static constructor and shared
 * by every instance.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class LineStyle2 : IEvaluator, IPageVisitor
{
    /// <summary>
    /// Each array holds ascending fractions of the line width, from 0 to 1, with an even count.
    /// Read in pairs, they mark solid bands: thickThinLines gives a 0–0.6 band, a gap, then a 0.8–1
    /// band.
    /// </summary>
    private static readonly float[] doubleLines;
    private static readonly float[] singleLine;
    private static readonly float[] thickThinLines;
    private static readonly float[] thinThickLines;
    private static readonly float[] thinThickThinLines;

    private ChartBlock paint;
    private double width;
    private DashSettings effects;
    private DmlCompoundLineType compoundLineType;
    private DmlPenAlignment penAlignment;
    private DmlLineJoinStyle lineJoinStyle;
    /// <summary>
    /// Starts at flat, so an outline that is never given a cap type draws flat ends.
    /// </summary>
    private DmlLineEndingCapType capType = DmlLineEndingCapType.FlatLineCap;
    private FixedPointValue decoration = new FixedPointValue();
    private CopyableShape glow;
    private LineBrush brush;

    public ChartBlock Paint()
    {
        return paint;
    }

    public void Paint(ChartBlock value)
    {
        paint = value;
    }

    public double Width()
    {
        return width;
    }

    public void Width(double value)
    {
        width = value;
    }

    public FixedPointValue Decoration()
    {
        return decoration;
    }
    public void Decoration(FixedPointValue value)
    {
        decoration = value;
    }

    public DmlCompoundLineType CompoundLineType()
    {
        return compoundLineType;
    }

    public void CompoundLineType(DmlCompoundLineType value)
    {
        compoundLineType = value;
    }

    public DmlLineEndingCapType CapType()
    {
        return capType;
    }

    public void CapType(DmlLineEndingCapType value)
    {
        capType = value;
    }

    public DmlPenAlignment PenAlignment()
    {
        return penAlignment;
    }

    public void PenAlignment(DmlPenAlignment value)
    {
        penAlignment = value;
    }

    /// <summary>
    /// Creates a DefaultLineEffectSet on first use, so this getter never returns null; the pen and
    /// copy methods call into its result without checking.
    /// </summary>
    public DashSettings Effects()
    {
        if (effects == null)
        {
            effects = new DefaultLineEffectSet();
        }

        return effects;
    }

    public void Effects(DashSettings value)
    {
        effects = value;
    }

    public CopyableShape Glow()
    {
        return glow;
    }

    public void Glow(CopyableShape value)
    {
        glow = value;
    }

    public DmlLineJoinStyle LineJoinStyle()
    {
        return lineJoinStyle;
    }

    public void LineJoinStyle(DmlLineJoinStyle value)
    {
        lineJoinStyle = value;
    }

    public LineBrush Brush()
    {
        return brush;
    }

    public void Brush(LineBrush value)
    {
        brush = value;
    }

    /// <summary>
    /// Passes the visit on to the fill block only when one is set.
    /// </summary>
    public void VisitPage(ActionNode node)
    {
        Paint()?.VisitPage(node);
    }

    public Pen2 __n5feceb66ffc86f38d952786c(ColorContext context)
    {
        // A null parent is allowed, because both ResolveFill and ResolveWidth check for it.
        var parentOutline = (LineStyle2)context.alay().atdk(context);
        var fill = ResolveFill(context, parentOutline);
        // An empty fill produces no pen at all, so callers must handle a null result.
        if (fill.IsEmpty())
        {
            return null;
        }

        var lineWidth = ResolveWidth(parentOutline);
        // The width is narrowed from double to float for the pen.
        var pen = new Pen2(fill, (float)lineWidth);
        ApplyCompoundLines(pen);
        ApplyLineCaps(pen);
        ApplyPenAlignment(pen);
        Effects().__nd4735e3a265e16eee03f5971(pen);
        pen.yzt().apbz((float)UnitConverter.alwq(lineWidth));

        // Brush and glow are optional and are applied last, only when set.
        if (Brush() != null)
        {
            Brush().__n4e07408562bedb8b60ce05c1(pen);
        }

        if (Glow() != null)
        {
            Glow().__n4e07408562bedb8b60ce05c1(pen);
        }

        return pen;
    }

    /// <summary>
    /// Paint and effects are copied through their own methods, and glow and brush are copied only
    /// when present. Enum values and the width are assigned directly.
    /// </summary>
    public IEvaluator __n5feceb66ffc86f38d952786c()
    {
        var copy = new LineStyle2();
        copy.Paint(Paint()?.__n8527a891e224136950ff32ca());
        copy.Width(Width());

        if (Glow() != null)
        {
            copy.Glow((CopyableShape)Glow().__n4e07408562bedb8b60ce05c1());
        }

        if (Brush() != null)
        {
            copy.Brush((LineBrush)Brush().__n4e07408562bedb8b60ce05c1());
        }

        copy.PenAlignment(PenAlignment());
        copy.CapType(CapType());
        copy.CompoundLineType(CompoundLineType());
        // Effects() is never null here, because the getter creates a default set when none was
        // assigned.
        copy.Effects(Effects().__nd4735e3a265e16eee03f5971());
        copy.LineJoinStyle(LineJoinStyle());

        return copy;
    }

    private void ApplyPenAlignment(Pen2 pen)
    {
        var alignment = PenAlignment();
        switch (alignment)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.CenterAlignment: pen.yzf(System.Drawing.Drawing2D.PenAlignment.Center); break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.InsetAlignment: pen.yzf(System.Drawing.Drawing2D.PenAlignment.Inset); break;
            // Only center and inset alignment are mapped; any other value throws.
            default: throw new ArgumentOutOfRangeException();
        }
    }

    private Brush2 ResolveFill(ColorContext context, LineStyle2 parentOutline)
    {
        var block = Paint();
        // This outline's own fill wins, and the parent's fill is used only when this one has none.
        if (block == null && parentOutline != null)
        {
            block = parentOutline.Paint();
        }

        if (block == null)
        {
            // With no fill on either outline, a new LabelFormat stands in as the fill block, so a
            // fill is always resolved.
            block = new LabelFormat();
        }

        return block.__ne629fa6598d732768f7c726b(context);
    }

    private double ResolveWidth(LineStyle2 parentOutline)
    {
        var result = Width();
        // A zero width means "inherit": with Width 0 and a parent width of 2.5, the pen is 2.5
        // wide. If the parent is also 0, the result stays 0.
        if (result == 0d && parentOutline != null)
        {
            result = parentOutline.Width();
        }

        return result;
    }

    private void ApplyLineCaps(Pen2 pen)
    {
        switch (CapType())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.RoundLineCap:
                pen.yzf(LineCap.Round);
                pen.yzi(LineCap.Round);
                // Both line-cap calls receive the same cap, and the dash cap follows it for round
                // ends.
                pen.yzf(System.Drawing.Drawing2D.DashCap.Round);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap:
                pen.yzf(LineCap.Flat);
                pen.yzi(LineCap.Flat);
                pen.yzf(System.Drawing.Drawing2D.DashCap.Flat);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.SquareLineCap:
                pen.yzf(LineCap.Square);
                pen.yzi(LineCap.Square);
                // Square ends use a flat dash cap, since System.Drawing's DashCap has no square
                // value.
                pen.yzf(System.Drawing.Drawing2D.DashCap.Flat);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The same cap choice is also passed on in its Ps form through ToPsCapType.
        pen.yzt().apbz(ToPsCapType(CapType()));
    }

    private static PsLineEndingCapType ToPsCapType(DmlLineEndingCapType capType)
    {
        // A one-to-one mapping; any unlisted value throws ArgumentOutOfRangeException.
        switch (capType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.RoundLineCap:
                return PsLineEndingCapType.RoundLineCap;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap:
                return PsLineEndingCapType.FlatLineCap;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.SquareLineCap:
                return PsLineEndingCapType.SquareLineCap;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ApplyCompoundLines(Pen2 pen)
    {
        var lineType = CompoundLineType();
        // Chooses one of the shared static arrays; an unknown line type throws rather than falling
        // back to a single line.
        switch (lineType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine:
                pen.yzf(singleLine);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.DoubleLines:
                pen.yzf(doubleLines);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThickThinDoubleLines:
                pen.yzf(thickThinLines);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickDoubleLines:
                pen.yzf(thinThickLines);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickThinTripleLines:
                pen.yzf(thinThickThinLines);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    static LineStyle2()
    {
        doubleLines = new[] { 0.0f, 1 / 3f, 2 / 3f, 1.0f };
        singleLine = new[] { 0.0f, 1.0f };
        thickThinLines = new[] { 0.0f, 0.6f, 0.8f, 1.0f };
        thinThickLines = new[] { 0.0f, 0.2f, 0.4f, 1.0f };
        // Triple lines: bands 0–1/6, 2/6–4/6 and 5/6–1, so the middle band is twice as thick as
        // the outer two.
        thinThickThinLines = new[] { 0.0f, 1 / 6f, 2 / 6f, 4 / 6f, 5 / 6f, 1.0f };
    }
}
