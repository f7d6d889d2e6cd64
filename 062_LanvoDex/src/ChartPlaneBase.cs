/*
 * Maps pairs of series values to points on a plane spanned by two axes, and adds line and path
 * shapes to the chart context's current state. The constructor orders the axes and derives spacing
 * and offsets for each one. LayoutPrimary and LayoutSecondary each run their subclass steps at
 * most once. SetBounds can only grow the margins, and GetPlotBounds turns them into the inner plot
 * rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal abstract class ChartPlaneBase : IChartPlane {
    #region Члены сущности
    protected readonly sprṌ PrimaryAxis;
    protected readonly float PrimaryQuarterSize;
    protected readonly ChartContext2 Context;
    protected readonly float PrimaryOffset;
    protected readonly float SecondaryOffset;
    protected readonly float SecondaryHalfSize;
    protected readonly float PrimaryHalfSize;
    protected readonly sprṌ SecondaryAxis;
    protected readonly bool SwapAxes;
    protected readonly float SecondaryQuarterSize;
    protected readonly RectangleF Bounds;

    protected float PrimarySize;

    /// <summary>
    /// Set after the first LayoutPrimary run, so repeated calls, including through
    /// IChartPlane.Reset, do nothing; transformDone does the same for LayoutSecondary.
    /// </summary>
    private bool layoutDone;
    protected float BottomEdge;
    private bool transformDone;
    protected float LeftEdge;
    protected float SecondarySize;
    protected float RightEdge;
    protected float TopEdge;
    #endregion

    #region Конструктор
    /// <summary>
    /// Базовый конструктор класса.
    /// </summary>
    internal ChartPlaneBase(sprṌ first, sprṌ second, ChartContext2 context, RectangleF bounds) {
        // first.ᜈ() must equal second.ᜢ(), otherwise construction throws ArgumentException before
        // any field is set.
        if(first.ᜈ() != second.ᜢ())
            throw new ArgumentException();

        Context = context;
        // When second.ᜑ() is true, first becomes the primary axis; otherwise the two are swapped
        // and second is primary.
        SwapAxes = second.ᜑ();
        PrimaryAxis = SwapAxes ? first : second;
        SecondaryAxis = SwapAxes ? second : first;
        Bounds = bounds;

        PrimarySize = sprᾫ.GetLineSpacing(PrimaryAxis.grr(), Context, false);
        SecondarySize = sprᾫ.GetLineSpacing(SecondaryAxis.grr(), Context, false);

        PrimaryQuarterSize = PrimarySize / 4;
        SecondaryQuarterSize = SecondarySize / 4;
        SecondaryHalfSize = SecondarySize / 2;
        PrimaryHalfSize = PrimarySize / 2;

        // Quarter of the spacing plus a share of it scaled by ᜤ()/200: spacing 20 with ᜤ() of 100
        // gives 5 + 20 × 0.5 = 15.
        PrimaryOffset = PrimaryQuarterSize + PrimarySize * (PrimaryAxis.ᜤ() / 200f);
        SecondaryOffset = SecondaryQuarterSize + SecondarySize * (SecondaryAxis.ᜤ() / 200f);
    }
    #endregion
    #region Свойства

    internal float InnerWidth() { return Bounds.Width - (LeftMargin() + RightMargin()); }
    internal float InnerHeight() { return Bounds.Height - (TopMargin() + BottomMargin()); }
    #endregion

    #region Методы

    public PointF[] PointsFor(sprᬅ chart) {
        ArrayList points = new ArrayList();

        // Indices where either series has no value are skipped, so the result can be shorter than
        // PointCount() but keeps index order.
        for(int index = 0; index < chart.PointCount(); index++) {
            ChartValue primary = chart.PrimarySeries().ᜀ(index);
            ChartValue secondary = chart.SecondarySeries().ᜀ(index);
            if(primary != null && secondary != null)
                points.Add(PointAt(primary.Value(), secondary.Value()));
        }

        PointF[] result = new PointF[points.Count];
        points.CopyTo(result);

        return result;
    }

    public void LayoutPrimary() {
        if(layoutDone)
            return;

        // An axis whose grk() is true gets no step here: Left() follows the primary axis and
        // Reset() the secondary one.
        if(!PrimaryAxis.grk())
            Left();
        if(!SecondaryAxis.grk())
            Reset();

        layoutDone = true;
    }

    void IChartPlane.Reset() {
        this.LayoutPrimary();
    }

    public void LayoutSecondary() {
        if(transformDone)
            return;

        if(!PrimaryAxis.grk())
            Height();
        if(!SecondaryAxis.grk())
            Top();

        transformDone = true;
    }

    void IChartPlane.Refresh() {
        this.LayoutSecondary();
    }

    public void SetBounds(float left, float right, float top, float bottom) {
        // Each edge keeps the largest value asked for so far, so callers can only widen a margin;
        // with LeftEdge at 10, a call with 5 leaves it at 10.
        LeftEdge = Math.Max(LeftEdge, left);
        RightEdge = Math.Max(RightEdge, right);
        TopEdge = Math.Max(TopEdge, top);
        BottomEdge = Math.Max(BottomEdge, bottom);
    }

    /// <summary>
    /// The origin is the raw left and top margins, not shifted by Bounds.X or Bounds.Y; the size is
    /// Bounds minus both margins, e.g. width 400 − (30 + 20) = 350.
    /// </summary>
    public virtual RectangleF GetPlotBounds() {
        return new RectangleF(
            LeftEdge,
            TopEdge,
            InnerWidth(),
            InnerHeight()
        );
    }

    RectangleF IChartPlane.GetPlotBounds() {
        return this.GetPlotBounds();
    }
    #region Свойства

    public float LeftMargin() { return LeftEdge; }

    float IChartPlane.Left() {
        return this.LeftMargin();
    }

    public float RightMargin() { return RightEdge; }

    float IChartPlane.Top() {
        return this.RightMargin();
    }

    public float TopMargin() { return TopEdge; }

    float IChartPlane.Width() {
        return this.TopMargin();
    }

    public float BottomMargin() { return BottomEdge; }

    float IChartPlane.Height() {
        return this.BottomMargin();
    }
    #endregion

    public abstract PointF PointAt(float primary, float secondary);

    public abstract PointF Center();

    #region Свойства

    public abstract DmlChartPlaneType PlaneType();
    #endregion

    #region Подметоды

    protected abstract void Left();

    protected abstract void Reset();

    protected abstract void DrawPoint(ChartValue value, bool secondary);

    protected abstract void Height();

    protected abstract void Top();

    protected abstract void Width();
    #endregion
    #endregion

    #region Вспомогательные методы

    /// <summary>
    /// Nothing is drawn when the chosen axis reports ᜄ(), or when the value's text fails
    /// sprᾘ.IsNotNullOrEmpty.
    /// </summary>
    protected void ApplyPoint(ChartValue value, bool secondary) {
        sprṌ axis = secondary ? SecondaryAxis : PrimaryAxis;
        if(axis.ᜄ())
            return;

        if(sprᾘ.IsNotNullOrEmpty(value.Text()))
            DrawPoint(value, secondary);
    }

    protected void ClampMargins(bool clamp) {
        // Width() runs first, whether or not clamp is set.
        Width();

        if(clamp) {
            // Each margin is reduced by the room already outside Bounds within the plot size, with
            // a floor of 0: LeftEdge 50 with Bounds.X 30 gives 20, and RightEdge 120 with plot
            // width 1000 and Bounds.Right 900 gives 20.
            LeftEdge = LeftEdge > Bounds.X ? LeftEdge - Bounds.X : 0;
            TopEdge = TopEdge > Bounds.Y ? TopEdge - Bounds.Y : 0;
            RightEdge = RightEdge > Context.PlotSize().Width - Bounds.Right ? RightEdge - (Context.PlotSize().Width - Bounds.Right) : 0;
            BottomEdge = BottomEdge > Context.PlotSize().Height - Bounds.Bottom ? BottomEdge - (Context.PlotSize().Height - Bounds.Bottom) : 0;
        }
    }

    protected void DrawLine(PointF start, PointF end, sprᱝ style) {
        sprḖ line = sprḖ.FromLine(start, end);
        line.Style(sprᾫ.GetOrCreateElement(style, (ThemedShapeBase)Context.StyleResolver().ᜁ(), 0));
        // The shape goes under whichever node is on top of the context's stack, so a caller must
        // PushState its target node first.
        Context.CurrentState().ᜁ(line);
    }

    protected void DrawLineSegment(PointF start, PointF end, sprᱝ style, bool major) {
        DrawPolyline(new PointF[]{start, end}, style, major);
    }

    protected void DrawPolyline(PointF[] points, sprᱝ style, bool major) {
        DrawPath(points, style, major);
    }

    private void DrawPath(PointF[] points, sprᱝ style, bool major) {
        // Major lines take the resolver's ᜂ() shape as their style base, and other lines take its
        // ᜄ() shape.
        ThemedShapeBase shape = major ? Context.StyleResolver().ᜂ() : Context.StyleResolver().ᜄ();
        sprḖ path = sprḖ.FromPoints(points, false);
        path.Style(sprᾫ.GetOrCreateElement(style, shape, 0));
        Context.CurrentState().ᜁ(path);
    }
    #endregion
}
