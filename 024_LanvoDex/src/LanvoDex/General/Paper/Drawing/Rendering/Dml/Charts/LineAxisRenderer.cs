/*
 * Draws the depth dimension of a 3D cartesian chart: the back wall, side wall and floor planes,
 * the gridlines and tick marks that run front to back, and the per-point labels along that depth
 * axis. SetLength turns a depth length and the two layout rotations into a per-point step
 * (directionX, directionY), and nearly everything else multiplies that step by GetSeriesCount() to
 * reach the back plane. The margin hooks reserve room for that depth extent and for the widest
 * label before the plot is laid out. Render, UpdateRange and DrawTickMarks then map scale points
 * forward and push them back through DepthTransform or a repeated step matrix.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Interface;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Primitive;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shape;

using System;
using System.Drawing;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
    internal class LineAxisRenderer : CartesianPlaneRenderer
    {
        /// <summary>
        /// Horizontal offset for one depth step, derived in SetLength from the depth length and the
        /// sine of GetSize(); its sign decides whether depth extends to the right or the left.
        /// </summary>
        private float directionX;
        private float directionY;
        /// <summary>
        /// Cache of the widest depth label, filled on first use of MaxLabelWidth so that adding and
        /// removing label margins use the same width.
        /// </summary>
        private float maxLabelWidth;
        private bool maxLabelWidthMeasured;

        internal LineAxisRenderer(ChartHost rootGraphics, ChartData valAxisElement, PlotArea chart, RectangleF axisRect, bool isArea3d) : base(rootGraphics, valAxisElement, chart, axisRect, isArea3d)
        {
            // Prepare runs first so that the rotations and depth percent read through Layout are
            // ready before any margin is derived from them.
            Layout.Prepare();
            EnsureMinimumMargins();
        }

        public override void Render()
        {
            // The four front corners of the plot rectangle at the axis extremes; each is then
            // shifted by the full depth translation to get the matching back corner.
            PointF frontBottomLeft = base.ScalePoint(AxisX.Scale().Min(), AxisY.Scale().Min());
            PointF frontBottomRight = base.ScalePoint(AxisX.Scale().Max(), AxisY.Scale().Min());
            PointF frontTopLeft = base.ScalePoint(AxisX.Scale().Min(), AxisY.Scale().Max());
            PointF frontTopRight = base.ScalePoint(AxisX.Scale().Max(), AxisY.Scale().Max());
            PointF backBottomLeft = DepthTransform.Transform(frontBottomLeft);
            PointF backBottomRight = DepthTransform.Transform(frontBottomRight);
            PointF backTopLeft = DepthTransform.Transform(frontTopLeft);
            PointF backTopRight = DepthTransform.Transform(frontTopRight);

            if (BackWall != null)
            {
                // The back wall spans all four back corners; the side wall below joins the
                // minimum-X front edge to the matching back edge.
                BrushState wall = CreateWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft, BackWall.GetFormat(), BackWall.GetStyle(), true);
                // Each plane gets a lighting point built from its own path point count and a
                // different level, so the three planes shade differently.
                wall.AddLightingPoint(ShapeMath.CreateLightingPoint(wall.GetPathPointCount(), 100f));
            }
            if (SideWall != null)
            {
                BrushState wall = CreateWall(frontBottomLeft, frontTopLeft, backTopLeft, backBottomLeft, SideWall.GetFormat(), SideWall.GetStyle(), true);
                wall.AddLightingPoint(ShapeMath.CreateLightingPoint(wall.GetPathPointCount(), 50f));
            }

            // The floor lies on the crossing line rather than the minimum: for a horizontal plot
            // it runs along X at the Y crossing value, otherwise along Y at the X crossing value.
            PointF floorStart = isHorizontal
                ? base.ScalePoint(AxisX.Scale().Min(), AxisY.Scale().CrossesAt())
                : base.ScalePoint(AxisX.Scale().CrossesAt(), AxisY.Scale().Min());
            PointF floorEnd = isHorizontal
                ? base.ScalePoint(AxisX.Scale().Max(), AxisY.Scale().CrossesAt())
                : base.ScalePoint(AxisX.Scale().CrossesAt(), AxisY.Scale().Max());
            PointF backFloorStart = DepthTransform.Transform(floorStart);
            PointF backFloorEnd = DepthTransform.Transform(floorEnd);

            if (Floor != null)
            {
                BrushState floor = CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, Floor.GetFormat(), Floor.GetStyle(), true);
                floor.AddLightingPoint(ShapeMath.CreateLightingPoint(floor.GetPathPointCount(), 75f));
            }
        }

        public override RectangleF GetBounds()
        {
            // Widens the plot rectangle by the total depth extent. Example: directionX -4, 5
            // points, marginLeft 30 gives x 10 and a width 20 larger than the plot width.
            float x = directionX < 0f ? marginLeft + directionX * GetSeriesCount() : marginLeft;
            float y = directionY > 0f ? marginTop - directionY * GetSeriesCount() : marginTop;
            float width = PlotWidth() + Math.Abs(directionX) * GetSeriesCount();
            float height = PlotHeight() + Math.Abs(directionY) * GetSeriesCount();
            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Offset of item index inside a depth slot whose gap is gapPercent. Example: directionX
        /// 10, gap 150, index 2: 10 / 2.5 = 4, times 0.75 = 3, plus 20 gives 23.
        /// </summary>
        internal IMatrixReference ComputeOffsetScaled(int index, int gapPercent)
        {
            float x = directionX / (1 + gapPercent / 100f) * (gapPercent / 200f) + directionX * index;
            float y = directionY / (1 + gapPercent / 100f) * (gapPercent / 200f) + directionY * index;
            IMatrixReference transformMatrix = new IMatrixReference();
            // The vertical component is negated, the same sign convention DepthTransform and the
            // tick step use.
            transformMatrix.Translate(x, -y);
            return transformMatrix;
        }

        /// <summary>
        /// Width of one depth slot after removing the gap. Example: directionX 10 with gap 150
        /// gives 10 / 2.5 = 4.
        /// </summary>
        internal IMatrixReference ComputeOffset(int gapPercent)
        {
            float x = directionX / (1 + gapPercent / 100f);
            float y = directionY / (1 + gapPercent / 100f);
            IMatrixReference transformMatrix = new IMatrixReference();
            transformMatrix.Translate(x, -y);
            return transformMatrix;
        }

        protected override void MeasureHorizontalMargins()
        {
            // The scale is computed after the base margins so that PlotWidth or PlotHeight already
            // reflect them; depth margins are then added on top.
            base.MeasureHorizontalMargins();
            ApplyScale();
            AddDepthMargins();
        }

        protected override void MeasureTitleArea()
        {
            // Depth margins added earlier must be taken out before ApplyScale changes directionX,
            // otherwise the subtraction would not match what was added; MaxLabelWidth is cached,
            // so the label part matches too.
            base.MeasureTitleArea();
            RemoveDepthMargins();
            ApplyScale();
            AddDepthMargins();
            AddVerticalDepthMargin();
        }

        protected override ChartElement BuildXAxisTicks()
        {
            ChartElement result = base.BuildXAxisTicks();
            // A negative GetStartIndex() means no depth labels are shown (see ShowsDepthLabels),
            // and in that case a bottom X axis has its tick labels hidden.
            if (GetStartIndex() < 0 && AxisX.Position() == AxisPosition.Bottom)
            {
                result.Hide();
            }
            if (AxisX.Position() == AxisPosition.Top)
            {
                // A fresh matrix is used, so any transform the base set is replaced by the pure
                // depth translation, moving a top X axis onto the back plane.
                result.SetTransform(new IMatrixReference());
                result.GetTransform().Multiply(DepthTransform);
            }
            return result;
        }

        protected override ChartElement BuildYAxisTicks()
        {
            ChartElement result = base.BuildYAxisTicks();
            // In a front view (GetSize below 180) a right-hand Y axis sits at the back; past 180
            // the left-hand one does.
            bool onBackSide = GetSize() < 180
                ? AxisY.Position() == AxisPosition.Right
                : AxisY.Position() == AxisPosition.Left;
            if (onBackSide)
            {
                result.SetTransform(new IMatrixReference());
                result.GetTransform().Multiply(DepthTransform);
            }
            return result;
        }

        protected override void DrawAxisLine(AxisModel axis, PointF point1, PointF point2, bool vertical, bool major)
        {
            ChartSeries[] values = major ? axis.Scale().MajorValues() : axis.Scale().MinorValues();
            SeriesData lineFormat = major ? axis.MajorGridlines() : axis.MinorGridlines();
            for (int k = 0; k < values.Length; k++)
            {
                ChartSeries value = values[k];
                // The same value is passed for both coordinates, and only the X or Y component is
                // kept below depending on whether the line is vertical.
                PointF point = base.ScalePoint(value.Value(), value.Value());
                PointF start = vertical ? new PointF(point.X, point1.Y) : new PointF(point1.X, point.Y);
                PointF end = vertical ? new PointF(point.X, point2.Y) : new PointF(point2.X, point.Y);
                PointF backStart = DepthTransform.Transform(start);
                PointF backEnd = DepthTransform.Transform(end);
                // When the view is rotated to 180 degrees or more, the opposite axis shows its gridline
                // on the back edge instead of the front-to-back edge.
                if (axis.IsOpposite() && GetSize() >= 180)
                {
                    // The three points form an open path along the back edge then forward to the
                    // front.
                    DrawGridPolygon(new PointF[] { backStart, backEnd, end }, lineFormat, major);
                }
                else
                {
                    // The default path runs front to back and then along the back plane, giving an
                    // L-shaped gridline.
                    DrawGridPolygon(new PointF[] { start, backStart, backEnd }, lineFormat, major);
                }
            }
        }

        protected override void DrawTickMarks()
        {
            // No depth ticks are drawn when GetStartIndex is negative, the same rule
            // ShowsDepthLabels applies.
            if (GetStartIndex() < 0)
            {
                return;
            }
            if (Axis == null || Axis.IsDeleted())
            {
                return;
            }
            PointF first = base.ScalePoint(AxisX.Scale().Min(), AxisY.Scale().CrossesAt());
            PointF last = base.ScalePoint(AxisX.Scale().Max(), AxisY.Scale().CrossesAt());
            // In a front view ticks start from the rightmost end of the crossing line, otherwise
            // from the leftmost, so they sit on the visible side.
            PointF left = first.X < last.X ? first : last;
            PointF right = first.X > last.X ? first : last;
            PointF origin = IsFrontView ? right : left;

            IMatrixReference step = new IMatrixReference();
            step.Translate(directionX, -directionY);
            PointF current = origin;
            // The loop runs count + 1 times because ticks mark the boundaries between points;
            // labels go between consecutive boundaries.
            for (int k = 0; k <= GetSeriesCount(); k++)
            {
                if (Axis.MajorTickMark() != TickMark.None)
                {
                    float x1 = current.X;
                    float x2 = current.X;
                    switch (Axis.MajorTickMark())
                    {
                        case TickMark.Cross:
                            // Ticks are horizontal and use the Y axis tick length; Cross extends
                            // both ways, while Inside and Outside flip direction between front and
                            // back views.
                            x1 += AxisY.TickLength();
                            x2 -= AxisY.TickLength();
                            break;
                        case TickMark.Inside:
                            x1 += IsFrontView ? -AxisY.TickLength() : AxisY.TickLength();
                            break;
                        case TickMark.Outside:
                            x1 += IsFrontView ? AxisY.TickLength() : -AxisY.TickLength();
                            break;
                    }
                    DrawLine(new PointF(x1, current.Y), new PointF(x2, current.Y), AxisY.LineFormat());
                }
                PointF previous = current;
                current = step.Transform(current);
                if (k % LabelInterval == 0)
                {
                    // With MaxMin orientation the labels are reversed. Example: 5 points, k 0
                    // gives index 4. The last iteration yields index 5 (or -1 when reversed),
                    // which DrawTickLabel rejects by its range check.
                    int labelIndex = Axis.Scaling().Orientation() == Orientation.MaxMin
                        ? dataModel.Points().Count - (k + 1)
                        : k;
                    DrawTickLabel(labelIndex, previous, current);
                }
            }
        }

        protected override void UpdateRange()
        {
            if (Axis == null || Axis.IsDeleted())
            {
                return;
            }
            // A missing major unit defaults to one point per line and a missing minor unit to half
            // the major unit.
            double majorUnit = double.IsNaN(Axis.MajorUnit()) ? 1d : Axis.MajorUnit();
            double minorUnit = double.IsNaN(Axis.MinorUnit()) ? majorUnit / 2d : Axis.MinorUnit();
            if (Axis.MinorGridlines() != null)
            {
                // Minor lines are drawn before major lines so the major ones sit on top.
                DrawDepthGridlines(Axis.MinorGridlines(), minorUnit, false);
            }
            if (Axis.MajorGridlines() != null)
            {
                DrawDepthGridlines(Axis.MajorGridlines(), majorUnit, true);
            }
            base.UpdateRange();
        }

        private void DrawDepthGridlines(SeriesData lineFormat, double unit, bool major)
        {
            if (lineFormat == null)
            {
                return;
            }
            IMatrixReference step = new IMatrixReference();
            step.Translate(directionX * (float)unit, -directionY * (float)unit);
            PointF horizontalStart = base.ScalePoint(AxisX.Scale().Min(), AxisY.Scale().CrossesAt());
            PointF horizontalEnd = base.ScalePoint(AxisX.Scale().Max(), AxisY.Scale().CrossesAt());
            PointF verticalStart = base.ScalePoint(AxisX.Scale().CrossesAt(), AxisY.Scale().Min());
            PointF verticalEnd = base.ScalePoint(AxisX.Scale().CrossesAt(), AxisY.Scale().Max());
            // Number of steps across the depth. Example: 5 points with unit 0.5 gives 10, drawn at
            // 11 positions; unit 2 gives 2, drawn at depths 0, 2 and 4.
            int lineCount = (int)(GetSeriesCount() / unit);
            for (int k = 0; k <= lineCount; k++)
            {
                // Each depth position gets one line along the floor and one up the wall, both
                // advanced by the same step.
                DrawGridline(horizontalStart, horizontalEnd, lineFormat, major);
                DrawGridline(verticalStart, verticalEnd, lineFormat, major);
                horizontalStart = step.Transform(horizontalStart);
                horizontalEnd = step.Transform(horizontalEnd);
                verticalStart = step.Transform(verticalStart);
                verticalEnd = step.Transform(verticalEnd);
            }
        }

        protected virtual void ApplyScale()
        {
            float length = isHorizontal ? PlotWidth() : PlotHeight();
            // Dividing by at least 1 keeps the length usable when the unit count is zero. Example:
            // width 400 and 8 units gives 50 per unit.
            float unitLength = length / Math.Max(1, dataModel.UnitCount());
            float depth = ChartRenderHelper.ComputeDepth(dataModel, unitLength, Layout.DepthPercent());
            SetLength(depth);
        }

        protected void SetLength(float length)
        {
            // Each component scales the length by the sine of a rotation. Example: length 20,
            // GetSize 30 gives directionX 10; GetStartIndex 15 gives directionY about 5.18.
            directionX = length * (float)Math.Sin(AngleMath.ToRadians(GetSize()));
            directionY = length * (float)Math.Sin(AngleMath.ToRadians(GetStartIndex()));
            // The vertical step is capped at three quarters of the plot height spread over all
            // points, and both components shrink by the same ratio to keep the direction. Example:
            // height 200 over 50 points caps at 3, so 5.18 becomes 3 and 10 becomes about 5.8.
            if (Math.Abs(MaxDepthStep) < Math.Abs(directionY))
            {
                float ratio = MaxDepthStep / Math.Abs(directionY);
                directionY *= ratio;
                directionX *= ratio;
            }
        }

        private void AddDepthMargins()
        {
            // Label space goes on the side the labels are drawn: right in a front view, left
            // otherwise.
            float labelWidth = ShowsDepthLabels ? MaxLabelWidth : 0f;
            if (IsFrontView)
            {
                marginRight += labelWidth;
            }
            else
            {
                marginLeft += labelWidth;
            }
            if (directionX > 0f)
            {
                // The total depth extent is reserved on the side directionX points to; subtracting
                // a negative value on the left adds its size.
                marginRight += directionX * GetSeriesCount();
            }
            else
            {
                marginLeft -= directionX * GetSeriesCount();
            }
        }

        /// <summary>
        /// Exact inverse of AddDepthMargins; it is correct only while directionX and the label
        /// width still hold the values used when adding.
        /// </summary>
        private void RemoveDepthMargins()
        {
            float labelWidth = ShowsDepthLabels ? MaxLabelWidth : 0f;
            if (IsFrontView)
            {
                marginRight -= labelWidth;
            }
            else
            {
                marginLeft -= labelWidth;
            }
            if (directionX > 0f)
            {
                marginRight -= directionX * GetSeriesCount();
            }
            else
            {
                marginLeft += directionX * GetSeriesCount();
            }
        }

        private void AddVerticalDepthMargin()
        {
            // A positive vertical step pushes the back plane upward, so the top margin grows;
            // otherwise the bottom margin grows by the absolute extent.
            if (directionY > 0f)
            {
                marginTop += directionY * GetSeriesCount();
                return;
            }
            marginBottom -= directionY * GetSeriesCount();
        }

        private void EnsureMinimumMargins()
        {
            // Each side keeps at least the depth extent when depth points toward it, or the
            // default margin when it does not.
            marginLeft = Math.Max(marginLeft, LeftDepthMargin);
            marginRight = Math.Max(marginRight, RightDepthMargin);
            marginTop = Math.Max(marginTop, TopDepthMargin);
            marginBottom = Math.Max(marginBottom, BottomDepthMargin);
        }

        private BrushState CreateWall(PointF point1, PointF point2, PointF point3, PointF point4, SeriesData format, ShapeStyle2 style, bool isWall)
        {
            // The polygon is closed from the four corners in the given order, so callers pass them
            // around the perimeter.
            BrushState shape = BrushState.CreatePolygon(new PointF[] { point1, point2, point3, point4 }, true);
            if (isWall)
            {
                // The fill falls back to the host wall fill or default fill style alongside the
                // element's own format and style.
                ChartRenderHelper.ApplyFill(shape, format, style, (FillStyle)host.Styles().WallFill(), 0);
            }
            else
            {
                ChartRenderHelper.ApplyFill(shape, format, style, (FillStyle)host.Styles().DefaultFill(), 0);
            }
            host.Children().Add((Drawable)shape);
            return shape;
        }

        private void DrawTickLabel(int iTickLabelIndex, PointF point1, PointF point2)
        {
            if (!ShowsDepthLabels)
            {
                return;
            }
            if (iTickLabelIndex < 0 || iTickLabelIndex >= dataModel.Points().Count)
            {
                return;
            }
            DataLabel tickLabel = CreateTickLabel((DataPoint)dataModel.Points()[iTickLabelIndex]);
            // In a front view the label starts offset to the right of the tick; otherwise it is
            // shifted left by its own width plus the offset, so its right edge sits at the offset.
            float offset = IsFrontView
                ? Axis.LabelOffset()
                : -(tickLabel.GetBounds().Width + Axis.LabelOffset());
            PointF labelPoint;
            // A reversed renderer anchors the label at the first boundary; otherwise it is
            // centered between the two boundaries.
            if (IsReversed)
            {
                labelPoint = new PointF(point1.X + offset, point1.Y);
            }
            else
            {
                labelPoint = new PointF((point1.X + point2.X) / 2f + offset, (point1.Y + point2.Y) / 2f);
            }
            IMatrixReference labelMatrix = tickLabel.GetShape().Transform();
            float x = labelPoint.X;
            float y = labelPoint.Y;
            RectangleF bounds = tickLabel.GetBounds();
            // The Y translation subtracts half the label height so the label is vertically
            // centered on the anchor point.
            labelMatrix.Translate(x, y - bounds.Height / 2f);
            host.Children().Add((Drawable)tickLabel.GetShape());
        }

        private float MeasureMaxLabelWidth()
        {
            float maxWidth = 0f;
            // Every point builds a full label just to measure it, which is why the result is
            // cached by MaxLabelWidth.
            foreach (DataPoint point in dataModel.Points())
            {
                DataLabel label = CreateTickLabel(point);
                maxWidth = Math.Max(maxWidth, label.GetBounds().Width);
            }
            return maxWidth;
        }

        private DataLabel CreateTickLabel(DataPoint chartValue)
        {
            TextFormat textContent = ChartRenderHelper.CreateTextFormat(chartValue.Text());
            return DataLabel.Create(textContent, Axis.TextProperties(), Axis.TextSize(), host.Styles().TextDefaults().Primary(), host.Styles().TextDefaults().Secondary(), host.Root(), host, (FillStyle)host.Styles().LabelFill(), false);
        }

        internal float DirectionX
        {
            get { return directionX; }
        }

        internal float DirectionY
        {
            get { return directionY; }
        }

        internal AxisModel Axis
        {
            // The depth axis is looked up on each access by the id stored in the series attributes
            // under AxIdZ.
            get { return plotArea.Axes().FindById((int)dataModel.Attributes().Get(DmlChartAttrs.AxIdZ)); }
        }

        private IMatrixReference DepthTransform
        {
            get
            {
                // Built once on first use, so the translation reflects directionX and directionY
                // as they were at that moment.
                if (depthTransform == null)
                {
                    depthTransform = new IMatrixReference();
                    // Moves a front point back by the full depth: one step per point.
                    depthTransform.Translate(directionX * GetSeriesCount(), -directionY * GetSeriesCount());
                }
                return depthTransform;
            }
        }

        protected virtual int GetSeriesCount()
        {
            // With a depth axis the depth has one slot per data point; without one it is treated
            // as a single slot.
            if (Axis != null)
            {
                return dataModel.Points().Count;
            }
            return 1;
        }

        protected virtual bool IsReversed
        {
            get { return false; }
        }

        protected virtual int GetStartIndex()
        {
            return Layout.RotationX();
        }

        protected virtual int GetSize()
        {
            return Layout.RotationY();
        }

        protected ChartLayout Layout
        {
            get { return plotArea.GetLayout(); }
        }

        private float MaxDepthStep
        {
            // Three quarters of the plot height shared across all points. Example: height 200 with
            // 10 points gives 15.
            get { return PlotHeight() * 3f / 4f / GetSeriesCount(); }
        }

        private float LeftDepthMargin
        {
            get
            {
                // When depth points left or not at all, the left side needs the full depth extent;
                // otherwise the default margin is enough.
                if (!(directionX > 0f))
                {
                    return Math.Abs(directionX * GetSeriesCount());
                }
                return DefaultHorizontalMargin();
            }
        }

        private float RightDepthMargin
        {
            get
            {
                if (!(directionX < 0f))
                {
                    return Math.Abs(directionX * GetSeriesCount());
                }
                return DefaultHorizontalMargin();
            }
        }

        private float TopDepthMargin
        {
            get
            {
                if (!(directionY < 0f))
                {
                    return Math.Abs(directionY * GetSeriesCount());
                }
                return DefaultVerticalMargin();
            }
        }

        private float BottomDepthMargin
        {
            get
            {
                if (!(directionY > 0f))
                {
                    return Math.Abs(directionY * GetSeriesCount());
                }
                return DefaultVerticalMargin();
            }
        }

        private AxisStyle Floor
        {
            get { return plotArea.Floor(); }
        }

        private AxisStyle BackWall
        {
            get { return plotArea.BackWall(); }
        }

        private AxisStyle SideWall
        {
            get { return plotArea.SideWall(); }
        }

        /// <summary>
        /// GetSize values below 180 count as the front view; this choice flips tick, label and
        /// margin sides throughout.
        /// </summary>
        private bool IsFrontView
        {
            get { return GetSize() < 180; }
        }

        private float MaxLabelWidth
        {
            get
            {
                if (!maxLabelWidthMeasured)
                {
                    maxLabelWidth = MeasureMaxLabelWidth();
                    maxLabelWidthMeasured = true;
                }
                return maxLabelWidth;
            }
        }

        private bool ShowsDepthLabels
        {
            get
            {
                // Labels need a non-negative GetStartIndex and an axis that exists, does not hide
                // labels and is not deleted.
                if (GetStartIndex() < 0)
                {
                    return false;
                }
                if (Axis == null)
                {
                    return false;
                }
                if (Axis.HidesLabels())
                {
                    return false;
                }
                return !Axis.IsDeleted();
            }
        }

        private int LabelInterval
        {
            // The interval depends on the vertical step, so it only means something after
            // SetLength has run.
            get { return ChartRenderHelper.ComputeLabelInterval(directionY, Axis.TextProperties(), host); }
        }
    }
}
