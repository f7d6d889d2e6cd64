/*
 * Three small layout and drawing types: a position filter that shifts a placement, a layout span
 * of the Space kind, and a path gradient brush that holds its geometry through paired get and set
 * methods.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OffsetPositionFilter : PositionFilter {
    public override Placement Apply(Placement placement) {
        PlacementCalculator calculator = new PlacementCalculator(placement);
        // Sets the calculator's wwg to its wwi plus flv().wim(), then builds the result from the
        // original placement's qnh() and the calculator's wwh().
        calculator.wwg(calculator.wwi() + flv().wim());
        return new(placement.qnh(), calculator.wwh());
    }

    /// <summary>
    /// The clone is a new instance created without arguments.
    /// </summary>
    protected override PositionFilter Clone() => new OffsetPositionFilter();
}

internal class SpaceLayoutSpan : LayoutSpan {
    [System.Runtime.CompilerServices.SpecialName]
    public override BasicLayoutSpanType GetSpanType() => BasicLayoutSpanType.Space;
}

internal partial class PsPathGradientBrush : PsBrush {
    public PsPathGradientBrush(PsGraphicsPath path, PointF centerPoint) : base(PsBrushType.PathGradient) {
        Path(path);
        CenterPoint(centerPoint);
        // The wrap mode defaults to Clamp; points, anchor and focus point are not set by this
        // constructor.
        ksu(WrapMode.Clamp);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PsGraphicsPath Path() => path;

    [System.Runtime.CompilerServices.SpecialName]
    public void Path(PsGraphicsPath value) => path = value;

    [System.Runtime.CompilerServices.SpecialName]
    public PointF CenterPoint() => centerPoint;

    [System.Runtime.CompilerServices.SpecialName]
    public void CenterPoint(PointF value) => centerPoint = value;

    [System.Runtime.CompilerServices.SpecialName]
    public Placement[] Points() => points;

    [System.Runtime.CompilerServices.SpecialName]
    public void Points(Placement[] value) => points = value;

    [System.Runtime.CompilerServices.SpecialName]
    public Placement Anchor() => anchor;

    [System.Runtime.CompilerServices.SpecialName]
    public void Anchor(Placement value) => anchor = value;

    [System.Runtime.CompilerServices.SpecialName]
    public PointF FocusPoint() => focusPoint;

    [System.Runtime.CompilerServices.SpecialName]
    public void FocusPoint(PointF value) => focusPoint = value;
}
