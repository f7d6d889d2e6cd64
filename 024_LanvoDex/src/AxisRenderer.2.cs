/*
 * Draws the depth-extruded frame of a cartesian chart. It fills the walls and floor and draws the
 * depth ticks, category labels and grid lines. Each category adds one step of (lua, -lub) in plot
 * coordinates, and the full depth offset is that step times the category count. ScaleTo derives
 * lua and lub from a depth and two angles. The margin fields are then widened for the extrusion
 * and for the widest category label. ComputeInnerExtents and LayoutAxisLabels rescale between
 * removing and reapplying those margins. The layout and drawing methods all reuse the same step
 * and depth transform.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisRenderer
    : CartesianPlot
{
    internal AxisRenderer(bhk bhk, ft xpsPage, ChartScale plot, RectangleF rect, bool v)
        : base(bhk, xpsPage, plot, rect, v)
    {
        GetChartSettings().ᜂ();

        // Raises each of lsv, lsw, lsx and lsy to at least the extrusion that sticks out on that
        // side, using whatever lua and lub hold at this point.
        EnsureMinimumMargins();
    }

    public override void LayoutElements()
    {
        // Front-plane corners at the ᜋ and ᜈ extremes of both axes. Each is then copied by the
        // full depth transform to get the matching back-plane corner.
        PointF minMin = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜋ());
        PointF maxMin = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜋ());
        PointF minMax = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜈ());
        PointF maxMax = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜈ());

        PointF shiftedMinMin = GetDepthTransform().ᜀ(minMin);
        PointF shiftedMaxMin = GetDepthTransform().ᜀ(maxMin);
        PointF shiftedMinMax = GetDepthTransform().ᜀ(minMax);
        PointF shiftedMaxMax = GetDepthTransform().ᜀ(maxMax);

        if (GetBackWall() != null)
        {
            // The back wall uses only shifted corners, so it lies entirely on the far plane.
            sprᲤ backWall = FillQuad(shiftedMinMin, shiftedMaxMin, shiftedMaxMax, shiftedMinMax,
                GetBackWall().ᜀ(), GetBackWall().ᜂ(), true);
            backWall.ᜀ(sprᢶ.ᜀ(backWall.ᜈ(), 100f));
        }

        if (GetSideWall() != null)
        {
            // The side wall joins the front edge at lsz's ᜋ value to its shifted copy.
            sprᲤ sideWall = FillQuad(minMin, minMax, shiftedMinMax, shiftedMinMin,
                GetSideWall().ᜀ(), GetSideWall().ᜂ(), true);
            sideWall.ᜀ(sprᢶ.ᜀ(sideWall.ᜈ(), 50f));
        }

        PointF floorStart;
        // ltb picks the axis the floor runs along. With ltb set, the floor follows lsz at lta's ᜄ
        // value; otherwise it follows lta at lsz's ᜄ value.
        if (ltb)
        {
            floorStart = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜄ());
        }
        else
        {
            floorStart = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜋ());
        }

        PointF floorEnd;
        if (ltb)
        {
            floorEnd = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜄ());
        }
        else
        {
            floorEnd = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜈ());
        }

        PointF shiftedFloorStart = GetDepthTransform().ᜀ(floorStart);
        PointF shiftedFloorEnd = GetDepthTransform().ᜀ(floorEnd);

        if (GetFloor() != null)
        {
            // The floor quad runs from the front floor edge back to its depth-shifted copy.
            sprᲤ floor = FillQuad(floorStart, floorEnd, shiftedFloorEnd, shiftedFloorStart,
                GetFloor().ᜀ(), GetFloor().ᜂ(), true);
            floor.ᜀ(sprᢶ.ᜀ(floor.ᜈ(), 75f));
        }
    }

    public override RectangleF GetBounds()
    {
        float x;
        // A negative lua makes the extrusion reach left, so x moves left by its full length. For
        // example, lsv 50, lua -4 and 10 categories give x = 10, and the width grows by 40 either
        // way.
        if (lua < 0f)
        {
            x = lsv + lua * GetCategoryCount();
        }
        else
        {
            x = lsv;
        }

        float y;
        // Transforms negate lub, so a positive lub extrudes upward and y moves up by lub times the
        // count.
        if (lub > 0f)
        {
            y = lsx - lub * GetCategoryCount();
        }
        else
        {
            y = lsx;
        }

        float width = ᜯ() + Math.Abs(lua) * GetCategoryCount();
        float height = lth() + Math.Abs(lub) * GetCategoryCount();
        return new RectangleF(x, y, width, height);
    }

    internal Matrix2 ComputeOffsetPoint(int index, int depthPercent)
    {
        // depthPercent / 100f keeps the fraction, so depthPercent 150 gives a divisor of 2.5. With
        // lua = 10 the offset is 10 / 2.5 * 0.75 + 10 * index = 3 + 10 * index.
        float offsetX = lua / (1 + depthPercent / 100f) * (depthPercent / 200f) + lua * index;
        float offsetY = lub / (1 + depthPercent / 100f) * (depthPercent / 200f) + lub * index;
        Matrix2 matrix = new Matrix2();
        // Y is negated so a positive lub moves the point up the page, matching GetDepthTransform
        // and the tick step.
        matrix.ᜀ(offsetX, -offsetY);
        return matrix;
    }

    internal Matrix2 ComputeScaledPoint(int depthPercent)
    {
        // Same divisor as ComputeOffsetPoint: depthPercent 0 returns the full per-category step, and
        // 100 returns half of it.
        float offsetX = lua / (1 + depthPercent / 100f);
        float offsetY = lub / (1 + depthPercent / 100f);
        Matrix2 matrix = new Matrix2();
        matrix.ᜀ(offsetX, -offsetY);
        return matrix;
    }

    protected override void ComputeInnerExtents()
    {
        // The base extents must exist first, because UpdateScale reads ᜯ() and lth() to size the
        // depth.
        base.ComputeInnerExtents();
        UpdateScale();
        ApplyDepthMargins();
    }

    protected override void LayoutAxisLabels()
    {
        base.LayoutAxisLabels();
        // Removal has to run before UpdateScale, since it must subtract the amounts added with the
        // previous lua. After rescaling, the old lua is gone and the margins would drift.
        RemoveDepthMargins();
        UpdateScale();
        ApplyDepthMargins();
        // The vertical margin is added only here, once label layout is done, and is never removed.
        ApplyVerticalDepthMargin();
    }

    protected override ChartShapeGroup BuildPrimaryAxisShapes()
    {
        ChartShapeGroup shapes = base.BuildPrimaryAxisShapes();

        if (GetStartIndex() < 0 && lsz.ᜪ() == AxisPosition.Bottom)
        {
            shapes.ᜉ();
        }

        // An lsz axis at Top gets a new Matrix2 that is then passed the depth transform through ᜁ.
        if (lsz.ᜪ() == AxisPosition.Top)
        {
            shapes.ᜀ(new Matrix2());
            shapes.ᜀ().ᜁ(GetDepthTransform());
        }

        return shapes;
    }

    protected override ChartShapeGroup BuildSecondaryAxisShapes()
    {
        ChartShapeGroup shapes = base.BuildSecondaryAxisShapes();

        bool shift;
        // The side that receives the depth transform flips at 180 degrees. Below 180 a Right lta
        // axis is shifted; at 180 or above a Left one is.
        if (GetAngle() < 180)
        {
            shift = lta.ᜪ() == AxisPosition.Right;
        }
        else
        {
            shift = lta.ᜪ() == AxisPosition.Left;
        }

        if (shift)
        {
            shapes.ᜀ(new Matrix2());
            shapes.ᜀ().ᜁ(GetDepthTransform());
        }

        return shapes;
    }

    protected override void DrawGridSegment(AxisOwner axis,
        PointF start, PointF end, bool isVertical, bool isMajor)
    {
        ChartDataPoint[] points;
        // isMajor selects both the point list (ᜇ or ᜊ) and the line style collection (lwk or ᜧ).
        if (isMajor)
        {
            points = axis.ᜬ().ᜇ();
        }
        else
        {
            points = axis.ᜬ().ᜊ();
        }

        ChartSeriesCollection lines;
        if (isMajor)
        {
            lines = axis.lwk();
        }
        else
        {
            lines = axis.ᜧ();
        }

        for (int i = 0; i < points.Length; i++)
        {
            ChartDataPoint point = points[i];
            // Both coordinates get the same value. Only X is used for vertical lines and only Y
            // for horizontal ones, so the other result is ignored.
            PointF plotPoint = ConvertToPlot(point.ᜀ(), point.ᜀ());

            PointF lineStart;
            if (isVertical)
            {
                lineStart = new PointF(plotPoint.X, start.Y);
            }
            else
            {
                lineStart = new PointF(start.X, plotPoint.Y);
            }

            PointF lineEnd;
            if (isVertical)
            {
                lineEnd = new PointF(plotPoint.X, end.Y);
            }
            else
            {
                lineEnd = new PointF(end.X, plotPoint.Y);
            }

            PointF shiftedStart = GetDepthTransform().ᜀ(lineStart);
            PointF shiftedEnd = GetDepthTransform().ᜀ(lineEnd);

            // When the rotation reaches 180 degrees, the grid line on this axis is drawn on the far
            // side, ending at the front point instead of starting there.
            if (axis.ᜋ() && GetAngle() >= 180)
            {
                ᜁ(new PointF[] { shiftedStart, shiftedEnd, lineEnd }, lines, isMajor);
            }
            else
            {
                // A three-point line: from the front point back along the depth offset, then
                // across the back plane.
                ᜁ(new PointF[] { lineStart, shiftedStart, shiftedEnd }, lines, isMajor);
            }
        }
    }

    protected override void DrawTicks()
    {
        // A negative start index turns off all depth ticks and labels, which ShouldDrawLabels also
        // checks.
        if (GetStartIndex() < 0)
        {
            return;
        }

        if (GetOwnerAxis() == null || GetOwnerAxis().lwi())
        {
            return;
        }

        PointF first = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜄ());
        PointF second = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜄ());

        // When both X values are equal, left and right both end up as second.
        PointF left = first.X < second.X ? first : second;
        PointF right = first.X > second.X ? first : second;
        // Ticks walk from the right end below 180 degrees and from the left end otherwise.
        PointF position = IsRotationBelow180() ? right : left;

        Matrix2 step = new Matrix2();
        step.ᜀ(lua, -lub);

        // The loop runs count + 1 times, so the boundary after the last category also gets a tick.
        // Each pass moves position by one depth step.
        for (int i = 0; i <= GetCategoryCount(); i++)
        {
            if (GetOwnerAxis().lwl() != TickMark.None)
            {
                float startX = position.X;
                float endX = position.X;
                TickMark tickMark = GetOwnerAxis().lwl();
                switch (tickMark)
                {
                    case TickMark.Cross:
                        // Cross spans lta's ᜑ length on both sides. Inside and Outside extend to
                        // one side only, mirrored at 180 degrees.
                        startX += lta.ᜑ();
                        endX -= lta.ᜑ();
                        break;
                    case TickMark.Inside:
                        startX += IsRotationBelow180() ? -lta.ᜑ() : lta.ᜑ();
                        break;
                    case TickMark.Outside:
                        startX += IsRotationBelow180() ? lta.ᜑ() : -lta.ᜑ();
                        break;
                }

                ᜀ(new PointF(startX, position.Y), new PointF(endX, position.Y), lta.ᜅ());
            }

            PointF previous = position;
            position = step.ᜀ(position);

            // A label is drawn on every GetLabelInterval-th pass, between the position before and
            // after the step.
            if (i % GetLabelInterval() == 0)
            {
                int labelIndex;
                // When ᜁ is 0, categories are taken from the end. With 5 categories, pass 0 uses
                // index 4, and the final pass gives -1, which DrawCategoryLabel rejects.
                if ((int)GetOwnerAxis().ᜈ().ᜁ() == 0)
                {
                    labelIndex = ltl.ᜏ().Count - (i + 1);
                }
                else
                {
                    labelIndex = i;
                }

                DrawCategoryLabel(labelIndex, previous, position);
            }
        }
    }

    protected override void DrawGridLines()
    {
        if (GetOwnerAxis() == null || GetOwnerAxis().lwi())
        {
            return;
        }

        double majorUnit;
        // A NaN major unit defaults to one category, and a NaN minor unit to half the major. When
        // both are NaN, minor lines fall every 0.5 categories.
        if (double.IsNaN(GetOwnerAxis().ᜊ()))
        {
            majorUnit = 1d;
        }
        else
        {
            majorUnit = GetOwnerAxis().ᜊ();
        }

        double minorUnit;
        if (double.IsNaN(GetOwnerAxis().ᜟ()))
        {
            minorUnit = majorUnit / 2d;
        }
        else
        {
            minorUnit = GetOwnerAxis().ᜟ();
        }

        if (GetOwnerAxis().ᜧ() != null)
        {
            // Minor depth lines are emitted before major ones, and the base grid lines come last.
            DrawDepthGridLines(GetOwnerAxis().ᜧ(), minorUnit, false);
        }

        if (GetOwnerAxis().lwk() != null)
        {
            DrawDepthGridLines(GetOwnerAxis().lwk(), majorUnit, true);
        }

        base.DrawGridLines();
    }

    private void DrawDepthGridLines(ChartSeriesCollection lines, double unit, bool isMajor)
    {
        if (lines == null)
        {
            return;
        }

        Matrix2 step = new Matrix2();
        // One step here covers unit categories, so lines fall at multiples of unit along the
        // depth.
        step.ᜀ(lua * (float)unit, -lub * (float)unit);

        PointF floorStart = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜄ());
        PointF floorEnd = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜄ());
        PointF wallStart = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜋ());
        PointF wallEnd = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜈ());

        // The count is truncated. With 5 categories and unit 2, stepCount is 2 and lines sit at 0,
        // 2 and 4. With unit 0.5, stepCount is 10 and 11 lines are drawn on both the floor and the
        // wall.
        int stepCount = (int)(GetCategoryCount() / unit);
        for (int i = 0; i <= stepCount; i++)
        {
            ᜀ(floorStart, floorEnd, lines, isMajor);
            ᜀ(wallStart, wallEnd, lines, isMajor);
            floorStart = step.ᜀ(floorStart);
            floorEnd = step.ᜀ(floorEnd);
            wallStart = step.ᜀ(wallStart);
            wallEnd = step.ᜀ(wallEnd);
        }
    }

    protected virtual void UpdateScale()
    {
        float length;
        if (ltb)
        {
            length = ᜯ();
        }
        else
        {
            length = lth();
        }

        // ltb picks which axis length is split by ltl.hba() into a per-unit length. ChartMath.ᜀ
        // turns that into the depth passed to ScaleTo.
        float unitLength = length / ltl.hba();
        float depth = ChartMath.ᜀ(ltl, unitLength, GetChartSettings().ᜃ());
        ScaleTo(depth);
    }

    protected void ScaleTo(float depth)
    {
        // lua comes from GetAngle and lub from GetStartIndex, each through AngleMath.ᜅ and a sine.
        lua = depth * (float)Math.Sin(AngleMath.ᜅ(GetAngle()));
        lub = depth * (float)Math.Sin(AngleMath.ᜅ(GetStartIndex()));

        // lub is capped at GetMaxDepthStep, and lua is scaled by the same factor to keep the
        // direction. For example, lth() 400 with 10 categories caps the step at 30, so lub 60
        // gives factor 0.5 and halves both.
        if (Math.Abs(GetMaxDepthStep()) < Math.Abs(lub))
        {
            float factor = GetMaxDepthStep() / Math.Abs(lub);
            lub *= factor;
            lua *= factor;
        }
    }

    private void ApplyDepthMargins()
    {
        float labelWidth;
        if (ShouldDrawLabels())
        {
            labelWidth = GetCachedLabelWidth();
        }
        else
        {
            labelWidth = 0f;
        }

        // The label width goes to lsv at 180 degrees or above and to lsw below.
        if (!IsRotationBelow180())
        {
            lsv += labelWidth;
        }
        else
        {
            lsw += labelWidth;
        }

        // The extrusion goes to the side lua points to. With lua -3 and 10 categories, lsv grows
        // by 30, since subtracting a non-positive product adds.
        if (lua > 0f)
        {
            lsw += lua * GetCategoryCount();
            return;
        }

        lsv -= lua * GetCategoryCount();
    }

    private void RemoveDepthMargins()
    {
        // Mirrors ApplyDepthMargins term by term. It relies on the cached label width and an
        // unchanged lua to undo exactly what was added.
        float labelWidth;
        if (ShouldDrawLabels())
        {
            labelWidth = GetCachedLabelWidth();
        }
        else
        {
            labelWidth = 0f;
        }

        if (!IsRotationBelow180())
        {
            lsv -= labelWidth;
        }
        else
        {
            lsw -= labelWidth;
        }

        if (lua > 0f)
        {
            lsw -= lua * GetCategoryCount();
            return;
        }

        lsv += lua * GetCategoryCount();
    }

    private void ApplyVerticalDepthMargin()
    {
        // A positive lub reaches upward, so lsx grows; otherwise lsy grows by the absolute
        // extrusion.
        if (lub > 0f)
        {
            lsx += lub * GetCategoryCount();
            return;
        }

        lsy -= lub * GetCategoryCount();
    }

    private void EnsureMinimumMargins()
    {
        lsv = Math.Max(lsv, GetMinLeftMargin());
        lsw = Math.Max(lsw, GetMinRightMargin());
        lsx = Math.Max(lsx, GetMinTopMargin());
        lsy = Math.Max(lsy, GetMinBottomMargin());
    }

    private sprᲤ FillQuad(PointF first, PointF second, PointF third, PointF fourth,
        ChartSeriesCollection fill, sprᦗ outline, bool useWallStyle)
    {
        // The four points are passed in the order the callers give them, so each wall's corners
        // must be listed around its edge.
        sprᲤ shape = sprᲤ.ᜀ(new PointF[] { first, second, third, fourth }, true);

        if (useWallStyle)
        {
            // useWallStyle chooses between the ltc.ᜄ() styles ᜎ and jiz. Every caller in
            // LayoutElements passes true.
            ChartMath.ᜀ(shape, fill, outline, (fv)ltc.ᜄ().ᜎ(), 0);
        }
        else
        {
            ChartMath.ᜀ(shape, fill, outline, (fv)ltc.ᜄ().jiz(), 0);
        }

        // The finished shape is added to the ltc.ᜅ() layer.
        ltc.ᜅ().ᜁ((ChartLayer)shape);
        return shape;
    }

    private void DrawCategoryLabel(int index, PointF start, PointF end)
    {
        if (!ShouldDrawLabels())
        {
            return;
        }

        // Indices outside the category list are dropped, including the -1 or count values from the
        // extra tick pass.
        if (index < 0 || index >= ltl.ᜏ().Count)
        {
            return;
        }

        TextLabel label = CreateLabel((sprⅺ)ltl.ᜏ()[index]);

        float offset;
        // Below 180 degrees a label sits ᜆ to the right of its anchor. Otherwise it is moved left
        // by its own width plus that gap, so its right edge stops short of the anchor.
        if (IsRotationBelow180())
        {
            offset = GetOwnerAxis().ᜆ();
        }
        else
        {
            RectangleF labelSize = label.ᜂ();
            offset = -(labelSize.Width + GetOwnerAxis().ᜆ());
        }

        PointF position;
        // Reversed labels anchor at the step start instead of the midpoint of the step. The base
        // IsReversed always returns false.
        if (IsReversed())
        {
            position = new PointF(start.X + offset, start.Y);
        }
        else
        {
            position = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
        }

        Matrix2 transform = label.ᜃ().ᜀ();
        float x = position.X;
        float y = position.Y;
        RectangleF bounds = label.ᜂ();
        // Subtracting half the label height centres the label vertically on the anchor.
        transform.ᜀ(x, y - bounds.Height / 2f);
        ltc.ᜅ().ᜁ((ChartLayer)label.ᜃ());
    }

    private float GetMaxLabelWidth()
    {
        float maxWidth = 0f;
        // Builds and measures every category label, which costs a full label per category;
        // GetCachedLabelWidth keeps the result.
        foreach (sprⅺ category in ltl.ᜏ())
        {
            TextLabel label = CreateLabel(category);
            RectangleF bounds = label.ᜂ();
            maxWidth = Math.Max(maxWidth, bounds.Width);
        }

        return maxWidth;
    }

    private TextLabel CreateLabel(sprⅺ category)
    {
        bpy text = ChartMath.ᜃ(category.ᜇ());
        return TextLabel.ᜀ(text, GetOwnerAxis().lwq(), GetOwnerAxis().ᜅ(), ltc.ᜄ().ᜑ().ᜁ(), ltc.ᜄ().ᜑ().ᜀ(),
            ltc.ᜈ(), ltc, (fv)ltc.ᜄ().ᜊ(), false);
    }

    internal float GetDirectionX()
    {
        return lua;
    }

    internal float GetDirectionY()
    {
        return lub;
    }

    internal AxisOwner GetOwnerAxis()
    {
        // Looks up the axis by ltl's AxIdZ attribute in ltm.ᜈ(). Callers check for null, because
        // several paths run without one.
        return ltm.ᜈ().ᜀ((int)ltl.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }

    private Matrix2 GetDepthTransform()
    {
        // Built on first use from the current lua and lub and reused afterwards. It covers the
        // whole extrusion: the count times one step.
        if (Matrix2.ᜁ(ltz, (Matrix2)null))
        {
            ltz = new Matrix2();
            ltz.ᜀ(lua * GetCategoryCount(), -lub * GetCategoryCount());
        }

        return ltz;
    }

    protected virtual int GetCategoryCount()
    {
        // Without an owner axis the count is 1, so depth products still give one step.
        if (GetOwnerAxis() != null)
        {
            return ltl.ᜏ().Count;
        }

        return 1;
    }

    protected virtual bool IsReversed()
    {
        return false;
    }

    protected virtual int GetStartIndex()
    {
        return GetChartSettings().ᜄ();
    }

    protected virtual int GetAngle()
    {
        return GetChartSettings().ᜁ();
    }

    protected atm GetChartSettings()
    {
        return ltm.ᜄ();
    }

    private float GetMaxDepthStep()
    {
        // Three quarters of lth() spread over the categories is the largest step ScaleTo allows
        // for lub.
        return lth() * 3f / 4f / GetCategoryCount();
    }

    private float GetMinLeftMargin()
    {
        // On the side the extrusion reaches, the margin must hold its full length. On the other
        // side ᜰ() is used, and lti() plays the same role for the vertical margins below.
        if (!(lua > 0f))
        {
            return Math.Abs(lua * GetCategoryCount());
        }

        return ᜰ();
    }

    private float GetMinRightMargin()
    {
        if (!(lua < 0f))
        {
            return Math.Abs(lua * GetCategoryCount());
        }

        return ᜰ();
    }

    private float GetMinTopMargin()
    {
        if (!(lub < 0f))
        {
            return Math.Abs(lub * GetCategoryCount());
        }

        return lti();
    }

    private float GetMinBottomMargin()
    {
        if (!(lub > 0f))
        {
            return Math.Abs(lub * GetCategoryCount());
        }

        return lti();
    }

    private bpz GetFloor()
    {
        return ltm.ᜌ();
    }

    private bpz GetBackWall()
    {
        return ltm.ᜇ();
    }

    private bpz GetSideWall()
    {
        return ltm.ᜆ();
    }

    private bool IsRotationBelow180()
    {
        return GetAngle() < 180;
    }

    private float GetCachedLabelWidth()
    {
        // lud marks luc as filled. Measuring once keeps the widths added and removed by the margin
        // methods identical.
        if (!lud)
        {
            luc = GetMaxLabelWidth();
            lud = true;
        }

        return luc;
    }

    private bool ShouldDrawLabels()
    {
        // Labels are off when the start index is negative, when there is no owner axis, or when
        // the axis reports ᜀ or lwi as true.
        if (GetStartIndex() < 0)
        {
            return false;
        }

        if (GetOwnerAxis() == null)
        {
            return false;
        }

        if (GetOwnerAxis().ᜀ())
        {
            return false;
        }

        return !GetOwnerAxis().lwi();
    }

    private int GetLabelInterval()
    {
        // The interval depends on lub and the axis text settings, so it can change after ScaleTo
        // rescales.
        return ChartMath.ᜀ(lub, GetOwnerAxis().lwq(), ltc);
    }
}
