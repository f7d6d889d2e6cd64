using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;

internal class CartesianChartPlane : ChartPlaneBase
{
	/// <summary>
	/// Label sizes start empty so the first HorizontalLabelsSize or VerticalLabelsSize call
	/// measures them; flip is passed on to afkx unchanged.
	/// </summary>
	internal CartesianChartPlane(Axis chart, Axis firstSubChart, ChartLayout dims, RectangleF r, bool flip) :
		base(chart, firstSubChart, dims, r)
	{
		cachedSecondaryLabelsSize = SizeF.Empty;
		cachedPrimaryLabelsSize = SizeF.Empty;
		afkx(flip);
	}

    /// <summary>
    /// Gets the type of the chart plane.
    /// </summary>
    /// <value>The type of the chart plane.</value>
    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Gets the vertical scaling factor.
    /// </summary>
    /// <value>Vertical scaling factor which is computed using the vertical axis' length</value>
    private float VerticalScale()
    {
        // Pixels per axis unit: drawing height divided by the axis range from tkm. A zero range
        // gives an infinite or NaN scale, which ToPlane passes on to every point.
        return afkv() / afki.tkm();
    }

    /// <summary>
    /// Gets the horizontal scaling factor.
    /// </summary>
    /// <value>Horizontal scaling factor which is computed using the horizontal axis' length.</value>
    private float HorizontalScale()
    {
        return afku() / afkb.tkm();
    }

    /// <summary>
    /// Gets the actual offset of the horizontal axis;
    /// </summary>
    /// <value>the actual offset of the horizontal axis;</value>
    private float HorizontalAxisOffset()
    {
        float offset;
        // The offset counts from the end of the axis the crossing is measured from, tko normally
        // and privirel when tkt is set, so it stays a distance along the axis whichever way it runs.
        if (!afki.tkt())
        {
            offset = afki.tkp() - afki.tko();
        }
        else
        {
            offset = afki.privirel() - afki.tkp();
        }

        // Abs keeps the offset non-negative even when the crossing value lies on the far side of
        // the chosen end.
        return Math.Abs(offset);
    }

    /// <summary>
    /// Gets the length of the vertical axis that remains beyond the horizontal axis.
    /// </summary>
    private float HorizontalAxisRemainder()
    {
        return afki.tkm() - HorizontalAxisOffset();
    }

    /// <summary>
    /// Gets the actual offset of the vertical axis;
    /// </summary>
    /// <value>the actual offset of the vertical axis;</value>
    private float VerticalAxisOffset()
    {
        float offset;
        if (!afkb.tkt())
        {
            offset = afkb.tkp() - afkb.tko();
        }
        else
        {
            offset = afkb.privirel() - afkb.tkp();
        }

        return Math.Abs(offset);
    }

    /// <summary>
    /// Gets the length of the horizontal axis that remains beyond the vertical axis.
    /// </summary>
    private float VerticalAxisRemainder()
    {
        return afkb.tkm() - VerticalAxisOffset();
    }

    /// <summary>
    /// Gets a value indicating whether the axes' labels overlap.
    /// </summary>
    /// <value><c>true</c> if labels overlap; otherwise, <c>false</c>.</value>
    private bool LabelsOverlap()
    {
        // Labels count as overlapping when the widest horizontal label is wider than the room
        // between two drawn labels. Example: spacing 20 and interval 2 give 40 of room, so a 45
        // wide label overlaps.
        return HorizontalLabelsWidth() > HorizontalValueSpacing() * HorizontalLabelInterval();
    }

    /// <summary>
    /// Gets the width of the vertical axis' labels.
    /// </summary>
    /// <value>The width of the vertical axis' labels.</value>
    private float VerticalLabelsWidth()
    {
        return VerticalLabelsSize().Width;
    }

    /// <summary>
    /// Gets the width of the horizontal axis' labels.
    /// </summary>
    /// <value>The width of the horizontal axis' labels.</value>
    private float HorizontalLabelsWidth()
    {
        return HorizontalLabelsSize().Width;
    }

    /// <summary>
    /// Gets the height of the horizontal axis' labels.
    /// </summary>
    /// <value>The height of the horizontal axis' labels.</value>
    private float HorizontalLabelsHeight()
    {
        // Overlapping horizontal labels are drawn turned by 45 degrees, so their height is the
        // rotated extent and not the plain text height.
        if (!LabelsOverlap())
        {
            return HorizontalLabelsSize().Height;
        }

        // Example: a 40 by 10 label rotated has an extent of about 28.3 + 7.1 = 35.4.
        return GetRotatedExtent(HorizontalLabelsSize());
    }

    /// <summary>
    /// Gets the distance between two neighboring values on the vertical axis.
    /// </summary>
    private float VerticalValueSpacing()
    {
        // n values make n - 1 gaps. With a single value the divisor is zero and the float division
        // gives infinity.
        return afkv() / (afki.tkk().Length - 1);
    }

    private int VerticalLabelInterval()
    {
        // Gives the step between drawn vertical labels. DrawPrimaryTicks uses it as a modulus, so
        // it must be at least 1.
        return MathHelper.agwi(VerticalValueSpacing(), afki.tkf(), afkd);
    }

    /// <summary>
    /// Gets the distance between two neighboring values on the horizontal axis.
    /// </summary>
    private float HorizontalValueSpacing()
    {
        return afku() / (afkb.tkk().Length - 1);
    }

    private int HorizontalLabelInterval()
    {
        // Gives the step between drawn horizontal labels. It is both the modulus in
        // DrawSecondaryTicks and a factor in LabelsOverlap.
        return MathHelper.agwi(HorizontalValueSpacing(), afkb.tkf(), afkd);
    }

    /// <summary>
    /// Gets the horizontal translation.
    /// </summary>
    /// <value>Horizontal translation.</value>
    private float HorizontalShift()
    {
        // When tkj is set, values sit in the middle of their slot, half a spacing in from the
        // tick.
        if (!afkb.tkj())
        {
            return 0f;
        }

        return HorizontalValueSpacing() / 2f;
    }

    /// <summary>
    /// Gets the vertical translation.
    /// </summary>
    /// <value>Vertical translation.</value>
    private float VerticalShift()
    {
        // Same half-slot centring as HorizontalShift, applied along the vertical axis.
        if (!afki.tkj())
        {
            return 0f;
        }

        return VerticalValueSpacing() / 2f;
    }

    /// <summary>
    /// Gets the size of the horizontal axis' labels.
    /// </summary>
    /// <value>The size of the horizontal axis' labels.</value>
    private SizeF HorizontalLabelsSize()
    {
        // The measurement is done once and reused. A result that is truly empty, with no labels or
        // all zero sizes, counts as not cached and is measured again on every call.
        if (cachedSecondaryLabelsSize.IsEmpty)
        {
            cachedSecondaryLabelsSize = MeasureLabels(afkb.tkk(), afkb);
        }

        return cachedSecondaryLabelsSize;
    }

    /// <summary>
    /// Gets the size of the vertical axis' labels.
    /// </summary>
    /// <value>The size of the vertical axis' labels.</value>
    private SizeF VerticalLabelsSize()
    {
        if (cachedPrimaryLabelsSize.IsEmpty)
        {
            cachedPrimaryLabelsSize = MeasureLabels(afki.tkk(), afki);
        }

        return cachedPrimaryLabelsSize;
    }

    /// <summary>
    /// Gets the position of the crosspoint of both axes.
    /// </summary>
    /// <value>Position of the crosspoint of both axes</value>
    public override PointF OriginPoint()
    {
        // The crossing point is where each axis's tkp value sits on the other axis.
        return ToPlane(afkb.tkp(), afki.tkp());
    }

    /// <summary>
    /// Converts the chart values to the actual the X and Y co-ordinates in the chart plane.
    /// </summary>
    /// <param name="x">Position of the data point on horizontal axis.</param>
    /// <param name="y">Position of the data point on vertical axis.</param>
    /// <returns>Chart values converted to the actual the X and Y co-ordinates in the chart plane</returns>
    public override PointF __n4e07408562bedb8b60ce05c1(float x, float y)
    {
        // When afkj is clear, x and y are swapped before mapping, so the same series draws with
        // its axes exchanged.
        PointF point = afkj ? ToPlane(x, y) : ToPlane(y, x);
        // Plane y grows downward, so the vertical shift is subtracted to move the point up.
        return new PointF(point.X + HorizontalShift(), point.Y - VerticalShift());
    }

    /// <summary>
    /// Converts the chart co-ordinates to the plane co-ordinates.
    /// </summary>
    /// <param name="horizontalValue">Position of the data point on horizontal axis.</param>
    /// <param name="verticalValue">Position of the data point on vertical axis.</param>
    /// <returns>Chart co-ordinates converted to the plane co-ordinates</returns>
    private PointF ToPlane(float horizontalValue, float verticalValue)
    {
        // Values are made relative to each axis start tko before scaling.
        horizontalValue -= afkb.tko();
        verticalValue -= afki.tko();

        // A reversed horizontal axis (tkt) is measured back from the right end of the drawing
        // width.
        float x = afkb.tkt()
            ? afku() - horizontalValue * HorizontalScale()
            : horizontalValue * HorizontalScale();
        x += afkq;

        // Plane y grows downward, so a normal vertical axis is flipped from afkv. A reversed axis
        // (tkt) maps straight down from the top.
        float y = afki.tkt()
            ? verticalValue * VerticalScale()
            : afkv() - verticalValue * VerticalScale();
        y += afkt;

        return new PointF(x, y);
    }

    /// <summary>
    /// Draws the grid lines of the horizontal axis.
    /// </summary>
    protected override void DrawSecondaryAxis()
    {
        // Both ends lie at the crossing value tkp, so the segment spans the full vertical range.
        // Grid lines take only its Y values.
        PointF start = ToPlane(afkb.tkp(), afki.tko());
        PointF end = ToPlane(afkb.tkp(), afki.privirel());
        if (afkb.tjs() != null)
        {
            DrawGridLines(afkb, start, end, true, false);
        }

        if (afkb.tjq() != null)
        {
            DrawGridLines(afkb, start, end, true, true);
        }
    }

    /// <summary>
    /// Draws the grid lines of the vertical axis.
    /// </summary>
    protected override void __n4e07408562bedb8b60ce05c1()
    {
        PointF start = ToPlane(afkb.tko(), afki.tkp());
        PointF end = ToPlane(afkb.privirel(), afki.tkp());
        if (afki.tjs() != null)
        {
            DrawGridLines(afki, start, end, false, false);
        }

        if (afki.tjq() != null)
        {
            DrawGridLines(afki, start, end, false, true);
        }
    }

    /// <summary>
    /// Draws the major or minor grid lines of an axis.
    /// </summary>
    /// <param name="axis">The axis whose grid lines are drawn.</param>
    /// <param name="start">The start of the axis line.</param>
    /// <param name="end">The end of the axis line.</param>
    /// <param name="isHorizontalAxis">if set to <c>true</c> the axis is the horizontal one.</param>
    /// <param name="major">if set to <c>true</c> the major grid lines are drawn; otherwise the minor ones.</param>
    private void DrawGridLines(Axis axis, PointF start, PointF end, bool isHorizontalAxis, bool major)
    {
        DataPoint2[] values = major ? axis.tkk() : axis.tkl();
        SeriesGroup gridLines = major ? axis.tjq() : axis.tjs();
        for (int i = 0; i < values.Length; i++)
        {
            DataPoint2 value = values[i];
            // The value is passed for both coordinates. Only the coordinate along this axis is
            // read, and the other comes from start and end.
            PointF point = ToPlane(value.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c());
            PointF lineStart = isHorizontalAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF lineEnd = isHorizontalAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, gridLines, major);
        }
    }

    /// <summary>
    /// Draws the horizontal axis line, its tick marks and its labels.
    /// </summary>
    protected override void DrawSecondaryTicks()
    {
        PointF start = ToPlane(afkb.tko(), afki.tkp());
        PointF end = ToPlane(afkb.privirel(), afki.tkp());
        __nd4735e3a265e16eee03f5971(start, end, afkb.tkb());
        for (int i = 0; i < afkb.tkk().Length; i++)
        {
            DataPoint2 value = afkb.tkk()[i];
            PointF point = ToPlane(value.__n5feceb66ffc86f38d952786c(), afki.tkp());
            // Ticks point away from the plot: up for a top axis, down otherwise.
            float tickY = afkb.tjd() == AxisPosition.Top ? point.Y - afkc : point.Y + afkc;
            __nd4735e3a265e16eee03f5971(new PointF(point.X, tickY), point, afkb.tkb());
            // Every tick is drawn, but only every interval-th value gets a label. Index 0 is
            // always labelled.
            if (i % HorizontalLabelInterval() == 0)
            {
                afkw(value, false);
            }
        }
    }

    /// <summary>
    /// Draws the vertical axis line, its tick marks and its labels.
    /// </summary>
    protected override void DrawPrimaryTicks()
    {
        PointF start = ToPlane(afkb.tkp(), afki.tko());
        PointF end = ToPlane(afkb.tkp(), afki.privirel());
        __nd4735e3a265e16eee03f5971(start, end, afki.tkb());
        for (int i = 0; i < afki.tkk().Length; i++)
        {
            DataPoint2 value = afki.tkk()[i];
            PointF point = ToPlane(afkb.tkp(), value.__n5feceb66ffc86f38d952786c());
            float tickX = afki.tjd() == AxisPosition.Left ? point.X - afkk : point.X + afkk;
            __nd4735e3a265e16eee03f5971(new PointF(tickX, point.Y), point, afki.tkb());
            if (i % VerticalLabelInterval() == 0)
            {
                afkw(value, true);
            }
        }
    }

    /// <summary>
    /// Draws the label of a value on one of the axes.
    /// </summary>
    /// <param name="value">The value whose label is drawn.</param>
    /// <param name="isVerticalAxis">if set to <c>true</c> the value belongs to the vertical axis.</param>
    protected override void DrawDataLabel(DataPoint2 value, bool isVerticalAxis)
    {
        // Labels sit at the tkq position of the other axis, which may not be the tkp crossing the
        // axis line is drawn at.
        float horizontalValue = isVerticalAxis ? afkb.tkq() : value.__n5feceb66ffc86f38d952786c();
        float verticalValue = isVerticalAxis ? value.__n5feceb66ffc86f38d952786c() : afki.tkq();
        Axis axis = isVerticalAxis ? afki : afkb;
        PointF point = ToPlane(horizontalValue, verticalValue);
        LabelLayout label = value.__n5feceb66ffc86f38d952786c(afkd.aflv(), axis.tkf(), axis.tkb(), afkd);
        float y = point.Y;
        float x = point.X;

        if (isVerticalAxis)
        {
            // The label is centred on the value, minus the vertical shift, because plane y grows
            // downward.
            y += -VerticalShift() - label.akzj().Height / 2f;
            // With tkr set the label goes to the left of its anchor, its own width plus gap afkf
            // away. Otherwise it goes the gap afkf to the right.
            x += axis.tkr() ? -(label.akzj().Width + afkf) : afkf;
        }
        else
        {
            y += axis.tkr() ? afke : -(label.akzj().Height + afke);
            if (!LabelsOverlap())
            {
                // Labels that fit are centred under their slot position.
                x += HorizontalShift() - label.akzj().Width / 2f;
            }
            else
            {
                // Rotated labels are anchored by one corner, the one that becomes the pivot below,
                // so the text turns away from the axis.
                x += axis.tkr() ? HorizontalShift() - label.akzj().Width : HorizontalShift();
            }
        }

        PointF location = new PointF(x, y);
        label.akzi().__nd4735e3a265e16eee03f5971().ajas(location.X, location.Y);
        SceneNode node = new SceneNode();
        node.icy((Shape)label.akzi());

        if (!isVerticalAxis && LabelsOverlap())
        {
            // The pivot is the label corner nearest the axis, so the -45 degree turn keeps that
            // corner at its tick.
            float pivotX = axis.tkr() ? location.X + label.akzj().Width : location.X;
            float pivotY = axis.tkr() ? location.Y : location.Y + label.akzj().Height;
            node.Accept(new LineStyle());
            node.Parent().ajas(-45f, new PointF(pivotX, pivotY));
        }

        afkd.aflo().icy((Shape)node);
    }

    /// <summary>
    /// Calculates the spacing of the values for a label interval and offset.
    /// </summary>
    /// <param name="labelInterval">The label interval of the axis.</param>
    /// <param name="offset">The offset of the axis.</param>
    /// <returns></returns>
    internal float ComputeRatio(int labelInterval, int offset)
    {
        float spacing = afkj ? HorizontalValueSpacing() : VerticalValueSpacing();
        // offset is a percentage added to the interval. Example: spacing 30, interval 2, offset 50
        // gives 30 / 2.5 = 12.
        return spacing / (labelInterval + offset / 100f);
    }

    /// <summary>
    /// Adjusts the plane co-ordinate system to make the diagram out to fill its bounds to the greatest extent possible.
    /// </summary>
    protected override void LayoutElements()
    {
        // Order matters. Horizontal distances depend only on label widths, vertical ones use the
        // overlap check, and the fitting step works on the results of both.
        AdjustHorizontalDistances();
        AdjustVerticalDistances();
        FitDistancesToBounds();
    }

    /// <summary>
    /// Adjusts the distance from each diagram to its corresponding bounds.
    /// </summary>
    private void FitDistancesToBounds()
    {
        if (afkb.tks())
        {
            if (afkb.tkr())
            {
                // With tkr set the horizontal labels lie on the other side, so the distance
                // changed is afko and it uses the offset part of the vertical axis. Otherwise afkt
                // is changed using the remainder beyond the crossing.
                afko = FitDistance(afko, afkl.Height, HorizontalAxisOffset(), afki.tkm(), afkh);
            }
            else
            {
                afkt = FitDistance(afkt, afkl.Height, HorizontalAxisRemainder(), afki.tkm(), afkh);
            }
        }

        if (afki.tks())
        {
            if (afki.tkr())
            {
                afkq = FitDistance(afkq, afkl.Width, VerticalAxisOffset(), afkb.tkm(), GetAxisDistance(true));
            }
            else
            {
                afks = FitDistance(afks, afkl.Width, VerticalAxisRemainder(), afkb.tkm(), GetAxisDistance(false));
            }
        }

        // Runs last, so fitting can never leave a distance below its afkg or afkh floor.
        EnsureMinimumDistances();
    }

    /// <summary>
    /// Ensures that the distances to the bounds are not below their minimums.
    /// </summary>
    private void EnsureMinimumDistances()
    {
        afkq = Math.Max(afkq, afkg);
        afks = Math.Max(afks, afkg);
        afkt = Math.Max(afkt, afkh);
        afko = Math.Max(afko, afkh);
    }

    /// <summary>
    /// Calculates the distance from the axis to its corresponding bounds.
    /// </summary>
    /// <param name="margin">The current distance to the bounds.</param>
    /// <param name="boundsLength">The dimension of the bounds the distance to is calculated.</param>
    /// <param name="offset">The offset of the axis.</param>
    /// <param name="axisLength">The length of the axis.</param>
    /// <param name="padding">The distance used when the current distance is sufficient.</param>
    /// <returns></returns>
    private static float FitDistance(float margin, float boundsLength, float offset, float axisLength, float padding)
    {
        // If the margin's share of the bounds is no larger than the axis offset's share, the
        // labels fit in the plot area and only padding is needed. Otherwise the margin shrinks by
        // the offset share. Example: margin 40, offset share 0.25 gives 30.
        float marginRatio = margin / boundsLength;
        float offsetRatio = offset / axisLength;
        if (marginRatio <= offsetRatio)
        {
            return padding;
        }

        return (1f - offsetRatio) * margin;
    }

    /// <summary>
    /// Adjusts the vertical distances to the bounds to fit the labels of the horizontal axis.
    /// </summary>
    private void AdjustVerticalDistances()
    {
        // Axes with tjl or tjc set reserve no room for labels here, and the stored distances are
        // kept.
        if (afkb.tjl() || afkb.tjc())
        {
            return;
        }

        float distance = HorizontalLabelsHeight() + afke;
        afkt = afkb.tkr() ? afkh : distance;
        afko = afkb.tkr() ? distance : afkh;
    }

    /// <summary>
    /// Adjusts the horizontal distances to the bounds to fit the labels of both axes.
    /// </summary>
    private void AdjustHorizontalDistances()
    {
        if (!afki.tjl() && !afki.tjc())
        {
            float distance = VerticalLabelsWidth() + afkf;
            afkq = afki.tkr() ? distance : afkg;
            afks = afki.tkr() ? afkg : distance;
        }

        float left = GetAxisDistance(true);
        float right = GetAxisDistance(false);
        // Widening the margins changes the drawing width and so the spacing, the overlap test and
        // the edge distances. The loop repeats until both margins hold what the labels need.
        // Margins only grow, so each pass ends at least as wide as before.
        while (afkq < left || afks < right)
        {
            afkq = Math.Max(afkq, left);
            afks = Math.Max(afks, right);
            left = GetAxisDistance(true);
            right = GetAxisDistance(false);
        }
    }

    /// <summary>
    /// Gets the distance the labels of the horizontal axis need beyond its left or right end.
    /// </summary>
    /// <param name="left">if set to <c>true</c> the distance is measured on the left.</param>
    /// <returns>The distance from the horizontal axis to the corresponding bounds.</returns>
    private float GetAxisDistance(bool left)
    {
        if (afkb.tjl() || afkb.tjc())
        {
            return 0f;
        }

        // The left edge shows the first label unless the axis is reversed (tkt), in which case it
        // shows the last.
        SizeF size = GetEdgeLabelSize(left ? !afkb.tkt() : afkb.tkt());
        if (!LabelsOverlap())
        {
            // Centred labels stick out half their width past the end, unless tkj already insets
            // values by half a slot.
            return afkb.tkj() ? 0f : size.Width / 2f;
        }

        float extent = GetRotatedExtent(size);
        // Rotated labels reach out on one side only, the side set by tkr.
        if (afkb.tkr() != left)
        {
            return 0f;
        }

        return afkb.tkj() ? extent - HorizontalValueSpacing() / 2f : extent;
    }

    /// <summary>
    /// Gets the size of the first or the last visible label of the horizontal axis.
    /// </summary>
    /// <param name="fromStart">if set to <c>true</c> the labels are searched from the start.</param>
    /// <returns>The size of the label.</returns>
    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        int index = fromStart ? 0 : afkb.tkk().Length - 1;
        DataPoint2 value = afkb.tkk()[index];
        if (fromStart)
        {
            // Labels whose vcj is 0 are skipped to find the first one that counts. If every vcj is
            // 0 the post-increment runs past the end, and the next read goes beyond the array.
            while (value.vcj() == 0 && index < afkb.tkk().Length)
            {
                value = afkb.tkk()[index++];
            }
        }
        else
        {
            while (value.vcj() == 0 && index >= 0)
            {
                value = afkb.tkk()[index--];
            }
        }

        LabelLayout label = value.__n5feceb66ffc86f38d952786c(afkd.aflv(), afkb.tkf(), afkb.tkb(), afkd);
        return label.akzj().Size;
    }

    /// <summary>
    /// Gets the size of the labels on a specific axis.
    /// </summary>
    /// <param name="labels">The labels.</param>
    /// <param name="scaling">The scaling of the axis.</param>
    /// <returns>The size of the labels on a specific axis.</returns>
    private SizeF MeasureLabels(DataPoint2[] labels, Axis scaling)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            // Each axis keeps the largest width and largest height over all its labels, which need
            // not come from the same label.
            LabelLayout label = labels[i].__n5feceb66ffc86f38d952786c(afkd.aflv(), scaling.tkf(), scaling.tkb(), afkd);
            width = Math.Max(width, label.akzj().Width);
            height = Math.Max(height, label.akzj().Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Gets the extent of a size rotated by 45 degrees.
    /// </summary>
    /// <param name="size">The original size.</param>
    /// <returns></returns>
    private static float GetRotatedExtent(SizeF size)
    {
        // A side s rotated by 45 degrees spans s / sqrt(2) on each axis, so the extent is (w + h)
        // / sqrt(2).
        float width = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float height = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return width + height;
    }

    private SizeF cachedSecondaryLabelsSize;

    private SizeF cachedPrimaryLabelsSize;
}
