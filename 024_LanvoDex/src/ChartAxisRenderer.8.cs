/*
 * Draws the depth axis of a rotated 3D cartesian chart: the walls, the floor, depth gridlines,
 * tick marks and category labels. Each item is placed by translating front-plane points by a
 * per-category step (uig, uih), which SetDirection derives from two layout angles and caps by
 * height. The margin fields ugl, ugm, ugn and ugo are grown by the full depth span and by the
 * widest label, and ShrinkHorizontalMargins undoes that growth before the step is recomputed.
 * DepthTransform and CachedLabelWidth are computed once and then reused.
 */
using System;

using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartAxisRenderer : CartesianChartRenderer
{
    internal ChartAxisRenderer(ChartContext2 context, ChartBounds bounds, ChartOptions options, RectangleF area, bool rotated) : base(context, bounds, options, area, rotated)
    {
        // Margins are raised to the depth-derived minimums only after the layout call, so the
        // depth span set by the current step is always reserved.
        Layout().aamc();
        EnsureMinimumMargins();
    }
    
    public override void DrawCornerLabels()
    {
        PointF floorStart, floorEnd, floorFarStart, floorFarEnd;
        PointF nearA, nearB, nearC, nearD, farA, farB, farC, farD;
        ChartPath backWall, sideWall, floor;

        // The four near corners pair the rgc and rgb values of both axes. Each far corner is the
        // same point shifted by the whole depth span.
        nearA = this.MapToPoint(ugp.umv().rgc(), ugq.umv().rgc());
        nearB = this.MapToPoint(ugp.umv().rgb(), ugq.umv().rgc());
        nearC = this.MapToPoint(ugp.umv().rgc(), ugq.umv().rgb());
        nearD = this.MapToPoint(ugp.umv().rgb(), ugq.umv().rgb());
        farA = DepthTransform().akwm(nearA);
        farB = DepthTransform().akwm(nearB);
        farC = DepthTransform().akwm(nearC);
        farD = DepthTransform().akwm(nearD);

        if (BackWallStyle() != null) {
            // The corners are passed in the order A, B, D, C, so the quad runs around the
            // perimeter rather than crossing its diagonal.
            backWall = DrawWall(farA, farB, farD, farC, BackWallStyle().akso(), BackWallStyle().aksn(), true);
            backWall.inn(BandBuilder.aolr(backWall.ino(), 100f));
        }

        if (SideWallStyle() != null) {
            // The side wall is the edge at axis ugp's rgc value, extruded from the front plane to
            // the back plane.
            sideWall = DrawWall(nearA, nearC, farC, farA, SideWallStyle().akso(), SideWallStyle().aksn(), true);
            sideWall.inn(BandBuilder.aolr(sideWall.ino(), 50f));
        }

        // Which axis supplies the rgf value for the floor edge depends on ugr. The other axis
        // spans from rgc to rgb.
        floorStart = ugr ? this.MapToPoint(ugp.umv().rgc(), ugq.umv().rgf()) : this.MapToPoint(ugp.umv().rgf(), ugq.umv().rgc());
        floorEnd = ugr ? this.MapToPoint(ugp.umv().rgb(), ugq.umv().rgf()) : this.MapToPoint(ugp.umv().rgf(), ugq.umv().rgb());
        floorFarStart = DepthTransform().akwm(floorStart);
        floorFarEnd = DepthTransform().akwm(floorEnd);

        if (FloorStyle() != null) {
            floor = DrawWall(floorStart, floorEnd, floorFarEnd, floorFarStart, FloorStyle().akso(), FloorStyle().aksn(), true);
            floor.inn(BandBuilder.aolr(floor.ino(), 75f));
        }
    }
    
    public override RectangleF ComputeBounds()
    {
        float x, y, w, h;
        // With a negative horizontal step the depth runs left, so x moves left by the span. For
        // example, uig -2 and 5 categories give x = ugl - 10 and w = ugy() + 10.
        x = uig < 0f ? ugl + uig * Categories() : ugl;
        y = uih > 0f ? ugn - uih * Categories() : ugn;
        w = ugy() + Math.Abs(uig) * Categories();
        h = ugz() + Math.Abs(uih) * Categories();
        return new RectangleF(x, y, w, h);
    }
    
    internal ShapeStyle CreateOffsetTransform(int index, int gap)
    {
        // 1 + gap / 100f keeps the fraction: gap 150 gives 2.5, gap 50 gives 1.5. The depth step is
        // divided by that, then offset by gap/200 of it plus one whole step per index.
        float dx = uig / (1 + gap / 100f) * (gap / 200f) + uig * index;
        float dy = uih / (1 + gap / 100f) * (gap / 200f) + uih * index;
        // Every translation built in this class negates uih, so a positive vertical step moves
        // points toward smaller screen y.
        ShapeStyle transform = new ShapeStyle(); transform.akwm(dx, -dy);
        return transform;
    }
    
    internal ShapeStyle CreateScaleTransform(int gap)
    {
        // Same divisor as the offset transform, so only a gap of 0 leaves the step unscaled.
        float dx = uig / (1 + gap / 100f);
        float dy = uih / (1 + gap / 100f);
        ShapeStyle transform = new ShapeStyle(); transform.akwm(dx, -dy);
        return transform;
    }
    
    protected override void UpdateHorizontalExtent()
    {
        // The horizontal margins grow only after the new step is set, so the growth uses the
        // current uig.
        base.UpdateHorizontalExtent();
        UpdateScale();
        ExpandHorizontalMargins();
    }
    
    protected override void UpdateVerticalExtent()
    {
        base.UpdateVerticalExtent();
        // The previous horizontal growth is removed with the old uig before UpdateScale changes
        // it, then added back with the new value. Without this, margins would grow on each call.
        ShrinkHorizontalMargins();
        UpdateScale();
        ExpandHorizontalMargins();
        ExpandVerticalMargins();
    }
    
    protected override BandSet BuildPrimaryTicks()
    {
        BandSet bands = base.BuildPrimaryTicks();
		
		if (LeadingMargin() < 0 && ugp.uls() == AxisPosition.Bottom)
		{
			 bands.inf();
		}

		if (ugp.uls() == AxisPosition.Top)
		{
			// For a top axis, the bands get a new transform that is handed the depth translation,
			// which shifts them onto the back plane.
			bands.aigf(new ShapeStyle()); bands.__nd4735e3a265e16eee03f5971().akwo(DepthTransform());
		}
        
        return bands;
    }
    
    protected override BandSet BuildSecondaryTicks()
    {
        BandSet bands = base.BuildSecondaryTicks();
		// From 180 degrees on, the left axis is the one moved to the back plane; below that, the
		// right axis is moved.
		if (TrailingMargin() >= 180 ? ugq.uls() == AxisPosition.Left : ugq.uls() == AxisPosition.Right)
		{
			bands.aigf(new ShapeStyle()); bands.__nd4735e3a265e16eee03f5971().akwo(DepthTransform());
		}
        return bands;
    }
    
    protected override void DrawAxisLine(ChartAxis axis, PointF start, PointF end, bool alongX, bool major)
    {
        ChartLabel line; AxisTick[] ticks;

        ticks = major ? axis.umv().rfy() : axis.umv().rfz();
        line = major ? axis.umf() : axis.umi();

        for (int i = 0; i < ticks.Length; i++) {
            AxisTick tick = ticks[i];
            // The tick value is mapped for both coordinates. Only the X or the Y of the result is
            // used, depending on alongX.
            PointF point = this.MapToPoint(tick.wgs(), tick.wgs());

            PointF near = alongX ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF far = alongX ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            PointF nearBack = DepthTransform().akwm(near);
            PointF farBack = DepthTransform().akwm(far);

            // From 180 degrees of rotation on, the back-to-front leg is drawn at the near end,
            // mirroring the usual near-to-back-to-far order.
            if (axis.umx() && TrailingMargin() >= 180) {
                __n4e07408562bedb8b60ce05c1(new PointF[] { nearBack, farBack, far }, line, major);
            } else {
                __n4e07408562bedb8b60ce05c1(new PointF[] { near, nearBack, farBack }, line, major);
            }
        }
    }
    
    protected override void DrawTickMarks()
    {
        // A negative leading angle, a missing axis, or umb set all mean no depth ticks or labels
        // are drawn.
        if (LeadingMargin() < 0) return;

        if (Axis() == null) return;
        if (Axis().umb() == true) return;

        PointF first, last, left, right, position;

        first = this.MapToPoint(ugp.umv().rgc(), ugq.umv().rgf());
        last = this.MapToPoint(ugp.umv().rgb(), ugq.umv().rgf());

        // The floor edge's left and right ends are found by X. Below 180 degrees the walk starts
        // at the right end.
        left = first.X < last.X ? first : last;
        right = first.X > last.X ? first : last;
        position = IsRotationBelow180() ? right : left;

        ShapeStyle step = new ShapeStyle(); step.akwm(uig, -uih);

        // The loop runs Categories()+1 times, so ticks sit on every category boundary, both ends
        // included, and each label falls between two boundaries.
        for (int h = 0; h <= Categories(); h++)
        {
            PointF previous;
            float tickStart, tickEnd;

            if (Axis().umh() != TickMark.None)
            {
                tickStart = position.X;
                tickEnd = position.X;

                switch (Axis().umh()) {
                    case TickMark.Cross:
                        // Cross extends uni() both ways. Inside and Outside extend one side only,
                        // and the side flips at 180 degrees.
                        tickStart += ugq.uni();
                        tickEnd -= ugq.uni();
                        break;
                    case TickMark.Inside:
                        tickStart += IsRotationBelow180() ? -ugq.uni() : ugq.uni();
                        break;
                    case TickMark.Outside:
                        tickStart += IsRotationBelow180() ? ugq.uni() : -ugq.uni();
                        break;
                }

                __nd4735e3a265e16eee03f5971(new PointF(tickStart, position.Y), new PointF(tickEnd, position.Y), ugq.umo());
            }

            previous = position;
            position = step.akwm(position);
                    		
            if (h % LabelInterval() == 0)
            {
                // When umq().ahdl() is 0, the order is reversed. With 4 categories, h = 0 gives 3,
                // h = 3 gives 0 and h = 4 gives -1. DrawDepthLabel skips -1, just as it skips 4 in
                // the unreversed order.
                int index = (int)Axis().umq().ahdl() == 0 ? uhe.ito().Count - (h + 1) : h;
                DrawDepthLabel(index, previous, position);
            }
        }
    }
    
    protected override void __nd59eced1ded07f84c145592f()
    {
        double majorUnit, minorUnit;

        if (Axis() == null) return;
        if (Axis().umb() == true) return;

        // A NaN major unit falls back to 1 category, and a NaN minor unit falls back to half the
        // major unit. So with neither set, minor lines come every 0.5 categories.
        majorUnit = !double.IsNaN(Axis().uml()) ? Axis().uml() : 1;
        minorUnit = !double.IsNaN(Axis().umm()) ? Axis().umm() : majorUnit / 2;

        if (Axis().umi() != null)
        {
            // Minor lines are emitted before major ones, and both before the base class draws its
            // own gridlines.
            DrawDepthGridLines(Axis().umi(), minorUnit, false);
        }

        if (Axis().umf() != null)
        {
            DrawDepthGridLines(Axis().umf(), majorUnit, true);
        }

		base.__nd59eced1ded07f84c145592f();
    }
    
    void DrawDepthGridLines(ChartLabel line, double unit, bool major)
    {
        ShapeStyle step;
        PointF xStart, xEnd, yStart, yEnd;
        int count, g = 0;
        if (line == null) return;

        step = new ShapeStyle();
        step.akwm(uig * (float)unit, -uih * (float)unit);

        xStart = this.MapToPoint(ugp.umv().rgc(), ugq.umv().rgf());
        xEnd = this.MapToPoint(ugp.umv().rgb(), ugq.umv().rgf());

        yStart = this.MapToPoint(ugp.umv().rgf(), ugq.umv().rgc());
        yEnd = this.MapToPoint(ugp.umv().rgf(), ugq.umv().rgb());
		
        // The number of steps is truncated: 5 categories with unit 2 gives count 2, so lines are
        // drawn at depths 0, 2 and 4. Unit 0.5 gives 11 lines.
        count = (int)(Categories() / unit);
		
        for (; g <= count;)
        {
            // Each pass draws one line parallel to each front axis, then shifts both lines back by
            // one unit of depth.
            __nd4735e3a265e16eee03f5971(xStart, xEnd, line, major);
            __nd4735e3a265e16eee03f5971(yStart, yEnd, line, major);

            xStart = step.akwm(xStart);
            xEnd = step.akwm(xEnd);
            yStart = step.akwm(yStart);
            yEnd = step.akwm(yEnd);

            g++;
        }
    }
    
    protected virtual void UpdateScale()
    {
        float length, scale;

        length = ugr ? ugy() : ugz();
        // The length along the category direction is split by uhe.itu() before ChartMath.ainq
        // turns it into the step length.
        length = length / uhe.itu();
        scale = ChartMath.ainq(uhe, length, Layout().aaly());
        SetDirection(scale);
    }

    protected void SetDirection(float length)
    {
        float factor;

        // The value from TrailingMargin sets the horizontal share of the step, and the value from
        // LeadingMargin sets the vertical share. Each is the sine of the converted angle times the
        // length.
        uig = length * (float)Math.Sin(AngleConverter.ajgb(TrailingMargin()));
        uih = length * (float)Math.Sin(AngleConverter.ajgb(LeadingMargin()));

        // Both parts are scaled by the same factor, so the step keeps its direction. With a cap of
        // 10, uih 20 and uig 8 become 10 and 4. The factor is positive, so signs are kept.
        if (Math.Abs(MaxDepthStep()) < Math.Abs(uih))
        {
            factor = MaxDepthStep() / Math.Abs(uih);
            uih *= factor;
            uig *= factor;
        }
    }

    private void ExpandHorizontalMargins()
    {
        // The labels sit on the right below 180 degrees and on the left otherwise. Their width is
        // reserved on that side.
        float labelWidth = HasDepthLabels() ? CachedLabelWidth() : 0f;

        if (IsRotationBelow180())
        {
            ugm += labelWidth;
        }
        else
        {
            ugl += labelWidth;
        }

        // The depth span goes to the side the step points to: right for a positive uig, left
        // otherwise. ugl -= uig*n adds a positive amount when uig is negative.
        if (uig > 0f)
        {
            ugm += uig * Categories();
            return;
        }

        ugl -= uig * Categories();
    }

    private void ShrinkHorizontalMargins()
    {
        float labelWidth = HasDepthLabels() ? CachedLabelWidth() : 0f;

        if (IsRotationBelow180())
        {
            ugm -= labelWidth;
        }
        else
        {
            ugl -= labelWidth;
        }

        if (uig > 0f)
        {
            ugm -= uig * Categories();
            return;
        }

        ugl += uig * Categories();
    }

    private void ExpandVerticalMargins()
    {
        if (uih > 0f)
        {
            ugn += uih * Categories();
            return;
        }

        // A negative vertical step pushes depth downward, so ugo grows by the span instead of ugn.
        ugo -= uih * Categories();
    }

    private void EnsureMinimumMargins()
    {
        ugl = Math.Max(ugl, MinimumLeftMargin());
        ugm = Math.Max(ugm, MinimumRightMargin());
        ugn = Math.Max(ugn, MinimumTopMargin());
        ugo = Math.Max(ugo, MinimumBottomMargin());
    }

    private ChartPath DrawWall(PointF corner0, PointF corner1, PointF corner2, PointF corner3, ChartLabel fill, LabelStyle style, bool wallColors)
    {
        ChartPath path;

        // The wall is built from its four corners in the given order, and the finished path is
        // added to ugs.ahay() before it is returned.
        path = ChartPath.inn(new PointF[] {corner0,corner1,corner2,corner3}, true);

        if (wallColors)
        {
            // wallColors picks which color scheme from ugs.ahaz() fills the path. Every call in
            // this class passes true.
            ChartMath.ainq(path, fill, style, (ColorScheme)ugs.ahaz().ole(), 0);
        }
        else
        {
            ChartMath.ainq(path, fill, style, (ColorScheme)ugs.ahaz().olp(), 0);
        }
        ugs.ahay().ine((ChartDrawing)path);
        return path;
    }
    
    private void DrawDepthLabel(int index, PointF start, PointF end)
    {
        TextElement label;
        float offset;

        if (!HasDepthLabels()) return;
        // The index may fall outside the category range when reversed or stepped, and such labels
        // are skipped.
        if (index < 0 || index >= uhe.ito().Count )return;

        label = CreateLabel((CategoryItem)uhe.ito()[index]);

        // Below 180 degrees, text starts unj() right of the anchor. Otherwise it ends unj() left
        // of it, by also shifting back its own width.
        offset = IsRotationBelow180() ? Axis().unj() : -(label.amwl().Width + Axis().unj());

        PointF middle = new PointF(
	            (start.X + end.X) / 2f + offset,
	            (start.Y + end.Y) / 2f);
		
        PointF atStart = new PointF(start.X + offset,start.Y);
         PointF anchor;
         
        // The anchor is the midpoint of the category's depth span, or the span start when
        // IsInverted returns true. Here it always returns false.
        anchor = IsInverted() ? atStart : middle;

        ShapeStyle transform = label.amwk().__nd4735e3a265e16eee03f5971();
        float x = anchor.X;
        float y = anchor.Y;
        RectangleF size =  label.amwl();
        // Subtracting half the height centers the label vertically on the anchor.
        transform.akwm(x, y - size.Height / 2f);
        
        ugs.ahay().ine((ChartDrawing)label.amwk());
    }

    private float MaxLabelWidth()
    {
        float width = 0f;
        // Each label is built only to measure it. An empty category list gives 0.
        foreach (CategoryItem item in uhe.ito()) {
            TextElement label = CreateLabel(item);
            RectangleF size = label.amwl();
            width = Math.Max(width, size.Width);
        }

        return width;
    }

    private TextElement CreateLabel(CategoryItem item)
    {
        LabelText text = ChartMath.ainw(item.aqce());
        
        return TextElement.amwi(text, Axis().umt(), Axis().umo(), ugs.ahaz().oku().ojr(), ugs.ahaz().oku().oju(), ugs.ahbf(), ugs, (ColorScheme)ugs.ahaz().oky(), false);
    }

    internal float DirectionX()
    {
        return uig;
    }

    internal float DirectionY()
    {
        return uih;
    }

    internal ChartAxis Axis()
    {
        // The depth axis is found by the id stored under the AxIdZ attribute.
        return uhf.ahce().aqcn( (int)uhe.its().amxb(DmlChartAttrs.AxIdZ));
    }

    private ShapeStyle DepthTransform()
    {
        if (uif == null) {
            uif = new ShapeStyle();
            // The translation is the whole depth span: step times category count. It is built on
            // first use and not refreshed, so it holds whatever step was set at that moment.
            uif.akwm(uig * Categories(), -uih * Categories());
        }

        return uif;
    }

    protected virtual int Categories()
    {
        if (Axis() != null)
        {
            // Without a depth axis the span counts as a single step.
            return uhe.ito().Count;
        }

        return 1;
    }

    protected virtual bool IsInverted()
    {
        return false;
    }
    
    protected virtual int LeadingMargin()
    {
        return Layout().aama();
    }

    protected virtual int TrailingMargin()
    {
        return Layout().aamd();
    }
    
    protected LayoutOptions Layout()
    {
        return uhf.ahcf();
    }
    
    private float MaxDepthStep()
    {
        // The total depth height is held to three quarters of ugz(). For example, ugz() of 200 and
        // 5 categories cap each step at 30.
        return ugz() * 3f / 4f / Categories();
    }

    private float MinimumLeftMargin()
    {
        // When the step points left or is zero, the left margin must hold the whole depth span.
        // Otherwise only the uhb() minimum applies. The other three minimums mirror this.
        if (!(uig > 0f))
        {
            return System.Math.Abs(uig * Categories()); 
        }
        return uhb();
    }

    private float MinimumRightMargin()
    {
        if (!(uig < 0f))
        {
            return System.Math.Abs(uig * Categories());
        }
        return uhb();
    }

    private float MinimumTopMargin()
    {
        if (!(uih < 0f))
        {
            return System.Math.Abs(uih * Categories());
        }
        return uha();
    }

    private float MinimumBottomMargin()
    {
        if (!(uih > 0f))
        {
            return System.Math.Abs(uih * Categories());
        }
        return uha();
    }

    private AxisEdgeStyle FloorStyle()
    {
        return uhf.ahcb();
    }

    private AxisEdgeStyle BackWallStyle()
    {
        return uhf.ahca();
    }

    private AxisEdgeStyle SideWallStyle()
    {
        return uhf.ahcc();
    }

    private bool IsRotationBelow180()
    {
        return TrailingMargin() < 180;
    }

    private float CachedLabelWidth()
    {
        // uij records whether uii holds a measured width, so labels are measured only once.
        if (uij == false)
        {
            uii = MaxLabelWidth();
            uij = true;
        }
        return uii;
    }

    private bool HasDepthLabels() {
		if (LeadingMargin() < 0) return false;
		if (Axis() == null) return false;
		// Labels are hidden when ulp or umb is set on the axis, when the axis is missing, or when
		// the leading angle is negative.
		if (Axis().ulp()) return false;
		{
			return !Axis().umb();
		}
    }

    private int LabelInterval() {
        // The result is used as a modulus over the boundary index, so 1 labels every category and
        // 2 labels every other one.
        return ChartMath.ainq(uih, Axis().umt(), ugs);
    }
}
