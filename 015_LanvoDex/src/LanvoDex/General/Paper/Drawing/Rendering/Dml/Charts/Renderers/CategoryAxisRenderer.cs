/*
 * Lays out and draws a chart plane whose horizontal and vertical axes are both category axes.
 * GetCoord turns axis values into canvas points using the current margins, and the grid, tick and
 * label drawing all go through it. LayoutElements sets the four margins in order: Y labels first,
 * then X labels, then the reduction used when an axis crosses inside the plot. Label sizes are
 * measured lazily and cached in mXAxisSize and mYAxisSize. The -45 degree rotation of X labels
 * changes the X band height, the label overhang and the label placement.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    internal class CategoryAxisRenderer : PlaneRenderer
    {
        /// <summary>
        /// Cached maximum label size per axis; SizeF.Empty means not measured yet, so a size with
        /// zero width and height is measured again on each read.
        /// </summary>
        private SizeF mXAxisSize;
        private SizeF mYAxisSize;

        /// <summary>
        /// columnLayout is passed to SetOrientation; OffsetPoint later uses mIsColumnLayout to
        /// decide which value goes on which axis.
        /// </summary>
        internal CategoryAxisRenderer(AxisDataSource xAxis, AxisDataSource yAxis, ChartRenderer renderer, RectangleF rect, bool columnLayout) : base(xAxis, yAxis, renderer, rect)
        {
            mXAxisSize = SizeF.Empty;
            mYAxisSize = SizeF.Empty;
            SetOrientation(columnLayout);
        }

        public override DmlChartPlaneType GetPlaneType
        {
            get { return DmlChartPlaneType.Cartesian; }
        }

        /// <summary>
        /// Pixels per axis unit; for example, a content width of 300 over a range of 3 gives 100.
        /// </summary>
        private float XF
        {
            get { return GetContentWidth() / mX.GetRange(); }
        }

        private float YF
        {
            get { return GetContentHeight() / mY.GetRange(); }
        }

        /// <summary>
        /// Distance in axis units from the axis start to the crossing value, measured from the
        /// maximum when the axis is reversed; for example, min 0, max 4 and cross 1 give 1 when not
        /// reversed.
        /// </summary>
        private float XA
        {
            get
            {
                float val;
                if (mX.IsReversed())
                    val = mX.GetMaximum() - mX.GetCrossValue();
                else
                    val = mX.GetCrossValue() - mX.GetMinimum();

                return Math.Abs(val);
            }
        }

        /// <summary>
        /// The rest of the range beyond the cross, so XA + XB always equals the range.
        /// </summary>
        private float XB
        {
            get { return mX.GetRange() - XA; }
        }

        private float YA
        {
            get
            {
                float val;
                if (mY.IsReversed())
                    val = mY.GetMaximum() - mY.GetCrossValue();
                else
                    val = mY.GetCrossValue() - mY.GetMinimum();

                return Math.Abs(val);
            }
        }

        private float YB
        {
            get { return mY.GetRange() - YA; }
        }

        /// <summary>
        /// Labels rotate when the widest X label is wider than the gap between drawn labels; for
        /// example, a step of 50 with an interval of 2 leaves 100, so a 120-wide label rotates.
        /// </summary>
        private bool LabelsRotated
        {
            get { return MaxXLabelWidth > XStep * XLabelInterval; }
        }

        private float MaxYLabelWidth
        {
            get { return SizeY.Width; }
        }

        private float MaxXLabelWidth
        {
            get { return SizeX.Width; }
        }

        /// <summary>
        /// A rotated label is measured by its diagonal extent from CalculateDataOffset instead of
        /// by its height.
        /// </summary>
        private float XLabelBandHeight
        {
            get
            {
                if (!LabelsRotated)
                    return SizeX.Height;
                return CalculateDataOffset(SizeX);
            }
        }

        private float YStep
        {
            // Fewer than two keep the divisor at one.
            get { return GetContentHeight() / Math.Max(mY.GetCategories().Length - 1, 1); }
        }

        private int YLabelInterval
        {
            get { return CategoryIndexer.GetInterval(YStep, mY.GetTextFormat(), mRenderer); }
        }

        private float XStep
        {
            get { return GetContentWidth() / Math.Max(mX.GetCategories().Length - 1, 1); }
        }

        private int XLabelInterval
        {
            get { return CategoryIndexer.GetInterval(XStep, mX.GetTextFormat(), mRenderer); }
        }

        /// <summary>
        /// When values sit between categories, each point moves half a step so it lands in the
        /// middle of its band instead of on a tick.
        /// </summary>
        private float TopOffset
        {
            get
            {
                if (!mY.IsBetweenCategories())
                    return 0f;
                return YStep / 2f;
            }
        }

        private float RightOffset
        {
            get
            {
                if (!mX.IsBetweenCategories())
                    return 0f;
                return XStep / 2f;
            }
        }

        private SizeF SizeY
        {
            get
            {
                if (mYAxisSize.IsEmpty)
                    mYAxisSize = GetSize(mY.GetCategories(), mY);
                return mYAxisSize;
            }
        }

        private SizeF SizeX
        {
            get
            {
                if (mXAxisSize.IsEmpty)
                    mXAxisSize = GetSize(mX.GetCategories(), mX);
                return mXAxisSize;
            }
        }

        public override PointF GetOriginPoint()
        {
            return GetCoord(mX.GetCrossValue(), mY.GetCrossValue());
        }

        /// <summary>
        /// In column layout valX goes on the horizontal axis; otherwise the two values swap for bar
        /// layout. The Y shift is subtracted because canvas Y grows downward.
        /// </summary>
        public override PointF OffsetPoint(float valX, float valY)
        {
            var needed = GetCoord(mIsColumnLayout ? valX : valY, mIsColumnLayout ? valY : valX);
    		return new PointF(needed.X + RightOffset, needed.Y - TopOffset);
        }

        /// <summary>
        /// Values are taken relative to the axis minimum and scaled. Y is flipped unless reversed,
        /// because the canvas origin is top-left. Example: min 0, XF 100, x 2 and left margin 40
        /// give cx 240.
        /// </summary>
        private PointF GetCoord(float x, float y)
        {
            x -= mX.GetMinimum();
            y -= mY.GetMinimum();

            float cx;
            if (mX.IsReversed())
                cx = GetContentWidth() - x * XF;
            else
                cx = x * XF;
            cx += mLeftMargin;

            float cy;
            if (mY.IsReversed())
                cy = y * YF;
            else
                cy = GetContentHeight() - y * YF;
            cy += mTopMargin;

            return new PointF(cx, cy);
        }

        /// <summary>
        /// Vertical grid lines for X categories, spanning the full Y range at the X crossing value.
        /// </summary>
        protected override void DrawFirstGridLines()
        {
            var start = GetCoord(mX.GetCrossValue(), mY.GetMinimum());
            var end = GetCoord(mX.GetCrossValue(), mY.GetMaximum());

            if (mX.GetMajorGridLines() != null)
                DrawGridLines(mX, start, end, true, false);
            if (mX.GetMinorGridLines() != null)
                DrawGridLines(mX, start, end, true, true);
        }

        protected override void DrawSecondGridLines()
        {
            var start = GetCoord(mX.GetMinimum(), mY.GetCrossValue());
            var end = GetCoord(mX.GetMaximum(), mY.GetCrossValue());

            if (mY.GetMajorGridLines() != null)
                DrawGridLines(mY, start, end, false, false);
            if (mY.GetMinorGridLines() != null)
                DrawGridLines(mY, start, end, false, true);
        }

        /// <summary>
        /// Major lines use the axis's major elements and minor lines use every category. The
        /// element value is passed for both coordinates because only the X of a vertical line or
        /// the Y of a horizontal line is read.
        /// </summary>
        private void DrawGridLines(AxisDataSource axis, PointF start, PointF end, bool vertical, bool minor)
        {
            var elements = minor ? axis.GetCategories() : axis.GetMajorElements();
            var format = minor ? axis.GetMinorGridLines() : axis.GetMajorGridLines();

            for (int i = 0; i < elements.Length; i++)
            {
                var element = elements[i];
                var position = GetCoord(element.GetValue(), element.GetValue());

                var lineStart = vertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
                var lineEnd = vertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);

                DrawGridLine(lineStart, lineEnd, format, minor);
            }
        }

        /// <summary>
        /// Draws the X axis line at the Y crossing value, then one tick per category and a label on
        /// each XLabelInterval-th category, starting at index 0.
        /// </summary>
        protected override void DrawCategoryTicks()
        {
            var start = GetCoord(mX.GetMinimum(), mY.GetCrossValue());
            var end = GetCoord(mX.GetMaximum(), mY.GetCrossValue());
            DrawLine(start, end, mX.GetLineFormat());

            for (int i = 0; i < mX.GetCategories().Length; i++)
            {
                var element = mX.GetCategories()[i];
                var tickStart = GetCoord(element.GetValue(), mY.GetCrossValue());

                // Ticks point up when the axis is placed at the top and down otherwise.
                float y = mX.GetPosition() == AxisPosition.Top ? tickStart.Y - mXTickLength : tickStart.Y + mXTickLength;
                var tickEnd = new PointF(tickStart.X, y);
                DrawLine(tickEnd, tickStart, mX.GetLineFormat());

                if (i % XLabelInterval == 0)
                    DrawLabel(element, false);
            }
        }

        /// <summary>
        /// Mirror of DrawCategoryTicks for the Y axis: ticks point left when the axis is at the
        /// left, and every YLabelInterval-th category is labelled.
        /// </summary>
        protected override void DrawOrthoCategoryTicks()
        {
            var start = GetCoord(mX.GetCrossValue(), mY.GetMinimum());
            var end = GetCoord(mX.GetCrossValue(), mY.GetMaximum());
            DrawLine(start, end, mY.GetLineFormat());

            for (int i = 0; i < mY.GetCategories().Length; i++)
            {
                var element = mY.GetCategories()[i];
                var tickStart = GetCoord(mX.GetCrossValue(), element.GetValue());

                float x = mY.GetPosition() == AxisPosition.Left ? tickStart.X - mYTickLength : tickStart.X + mYTickLength;
                var tickEnd = new PointF(x, tickStart.Y);
                DrawLine(tickEnd, tickStart, mY.GetLineFormat());

                if (i % YLabelInterval == 0)
                    DrawLabel(element, true);
            }
        }

        /// <summary>
        /// A label is anchored at its category value on its own axis and at the label anchor value
        /// on the other axis, then moved from that point.
        /// </summary>
        protected override void DrawAxisLabel(AxisElement element, bool vertical)
        {
            float valX = !vertical ? element.GetValue() : mX.GetLabelAnchorValue();
            float valY = vertical ? element.GetValue() : mY.GetLabelAnchorValue();
            var axis = vertical ? mY : mX;

            var point = GetCoord(valX, valY);
            var label = element.CreateLabel(mRenderer.GetMeasurer(), axis.GetTextFormat(), axis.GetLineFormat(), mRenderer);

            float top = point.Y;
            float left = point.X;
            if (!vertical)
            {
                // Low labels sit one gap below the point; others sit fully above it, a label
                // height plus the gap.
                top += axis.IsLabelLow() ? mLabelGapY : -(label.GetBounds().Height + mLabelGapY);

                // Unrotated labels are centred on the band centre. A rotated low label ends at the
                // centre with its right edge, so its pivot corner lies on it.
                if (!LabelsRotated)
                    left += RightOffset - label.GetBounds().Width / 2f;
                else
                    left += axis.IsLabelLow() ? RightOffset - label.GetBounds().Width : RightOffset;
            }
            else
            {
                // Y labels are centred vertically on the band and placed to the left of the point
                // when low, to the right otherwise.
                top += -TopOffset - label.GetBounds().Height / 2f;
                left += axis.IsLabelLow() ? -(label.GetBounds().Width + mLabelGapX) : mLabelGapX;
            }

            var location = new PointF(left, top);
            label.GetGraphic().GetTransform().Translate(location.X, location.Y);

            var command = new GraphicsCommand();
            command.Add(label.GetGraphic());

            if (!vertical && LabelsRotated)
            {
                // The rotation pivot is the corner nearest the axis: top-right for low labels,
                // bottom-left otherwise.
                float centerX = axis.IsLabelLow() ? location.X + label.GetBounds().Width : location.X;
                float centerY = axis.IsLabelLow() ? location.Y : location.Y + label.GetBounds().Height;

                command.SetTransform(new RotateTransform());
                command.GetTransform().RotateAt(-45f, new PointF(centerX, centerY));
            }

            mRenderer.GetCanvas().Add(command);
        }

        /// <summary>
        /// Divides the category step along the category direction by divider plus a percentage; for
        /// example, a step of 60, divider 2 and percent 50 give 60 / 2.5 = 24.
        /// </summary>
        internal float ComputeTickRatio(int divider, int percent)
        {
            return (mIsColumnLayout ? XStep : YStep) / (divider + percent / 100f);
        }

        /// <summary>
        /// Order matters: the Y pass sets the left and right margins, the X pass overwrites top and
        /// bottom, and the data offset then scales the margins already set.
        /// </summary>
        protected override void LayoutElements()
        {
            ApplyYAxisOffset();

            ApplyXAxisOffset();

            ApplyDataOffset();
        }

        /// <summary>
        /// When an axis crosses inside the plot, its labels can use plot space on their side of the
        /// cross, so that side's margin is reduced with ScaleMargin. For example, low X labels use
        /// YA, the span below the cross.
        /// </summary>
        private void ApplyDataOffset()
        {
            if (mX.CrossesInside())
            {
                if (mX.IsLabelLow())
                    mBottomMargin = ScaleMargin(mBottomMargin, mBounds.Height, YA, mY.GetRange(), MinYOffset);
                else
                    mTopMargin = ScaleMargin(mTopMargin, mBounds.Height, YB, mY.GetRange(), MinYOffset);
            }

            if (mY.CrossesInside())
            {
                if (mY.IsLabelLow())
                    mLeftMargin = ScaleMargin(mLeftMargin, mBounds.Width, XA, mX.GetRange(), GetLabelOverhang(true));
                else
                    mRightMargin = ScaleMargin(mRightMargin, mBounds.Width, XB, mX.GetRange(), GetLabelOverhang(false));
            }

            ApplyConstraints();
        }

        /// <summary>
        /// Every margin ends at least at its minimum offset, whatever the earlier passes produced.
        /// </summary>
        private void ApplyConstraints()
        {
            mLeftMargin = Math.Max(mLeftMargin, MinXOffset);
            mRightMargin = Math.Max(mRightMargin, MinXOffset);
            mTopMargin = Math.Max(mTopMargin, MinYOffset);
            mBottomMargin = Math.Max(mBottomMargin, MinYOffset);
        }

        /// <summary>
        /// If the margin's share of the total is no more than the span's share of the range, the
        /// margin drops to the minimum. Example: 40/400 = 0.1 against 1/4 = 0.25 gives the minimum.
        /// Otherwise 80/400 = 0.2 against 0.5/5 = 0.1 gives 0.9 * 80 = 72.
        /// </summary>
        private static float ScaleMargin(float margin, float total, float span, float range, float minimum)
        {
            float marginRatio = margin / total;
            float spanRatio = span / range;
            if (marginRatio <= spanRatio)
                return minimum;

            return (1f - spanRatio) * margin;
        }

        /// <summary>
        /// A deleted or unlabelled X axis leaves the top and bottom margins unchanged.
        /// </summary>
        private void ApplyXAxisOffset()
        {
            if (mX.IsDeleted() || mX.HasNoLabels())
                return;

            float height = XLabelBandHeight + mLabelGapY;
            mTopMargin = mX.IsLabelLow() ? MinYOffset : height;
            mBottomMargin = mX.IsLabelLow() ? height : MinYOffset;
        }

        /// <summary>
        /// The Y label column plus its gap goes left when low and right otherwise; the other side
        /// gets the minimum.
        /// </summary>
        private void ApplyYAxisOffset()
        {
            if (!mY.IsDeleted() && !mY.HasNoLabels())
            {
                float width = MaxYLabelWidth + mLabelGapX;
                mLeftMargin = mY.IsLabelLow() ? width : MinXOffset;
                mRightMargin = mY.IsLabelLow() ? MinXOffset : width;
            }

            // The margins grow until they cover how far the first and last X labels stick out. The
            // overhang is read again each pass because it depends on XStep and LabelsRotated,
            // which can change as the margins grow; the margins only ever increase.
            float start = GetLabelOverhang(true);
            float end = GetLabelOverhang(false);
            while (mLeftMargin < start || mRightMargin < end)
            {
                mLeftMargin = Math.Max(mLeftMargin, start);
                mRightMargin = Math.Max(mRightMargin, end);
                start = GetLabelOverhang(true);
                end = GetLabelOverhang(false);
            }
        }

        /// <summary>
        /// start selects the left edge; on a reversed axis the left edge shows the last category.
        /// </summary>
        private float GetLabelOverhang(bool start)
        {
            if (mX.IsDeleted() || mX.HasNoLabels())
                return 0f;

            bool fromStart = start ? !mX.IsReversed() : mX.IsReversed();
            var size = GetSize(fromStart);

            // An unrotated label centred on an end tick sticks out by half its width. It does not
            // stick out when values sit between categories, because the label is centred half a
            // step inside.
            if (!LabelsRotated)
                return mX.IsBetweenCategories() ? 0f : size.Width / 2f;

            // A rotated label leans only toward its pivot side, so only the left edge for low
            // labels, or the right edge otherwise, gets the diagonal overhang, reduced by half a
            // step when values sit between categories.
            float diagonal = CalculateDataOffset(size);
            if (mX.IsLabelLow() != start)
                return 0f;

            return mX.IsBetweenCategories() ? diagonal - XStep / 2f : diagonal;
        }

        /// <summary>
        /// Measures the first or last category label, moving inward past elements whose kind is
        /// None.
        /// </summary>
        private SizeF GetSize(bool fromStart)
        {
            var categories = mX.GetCategories();
            int index = fromStart ? 0 : categories.Length - 1;
            var element = categories[index];

            if (fromStart)
            {
                while (element.GetKind() == AxisElementKind.None && index < categories.Length)
                    element = categories[index++];
            }
            else
            {
                while (element.GetKind() == AxisElementKind.None && index >= 0)
                    element = categories[index--];
            }

            var container = element.CreateLabel(mRenderer.GetMeasurer(), mX.GetTextFormat(), mX.GetLineFormat(), mRenderer);
            var size = container.GetBounds().Size;

            return size;
        }

        /// <summary>
        /// Maximum width and maximum height are tracked separately, so they may come from different
        /// labels.
        /// </summary>
        private SizeF GetSize(AxisElement[] labels, AxisDataSource axis)
        {
            float maxw = 0f;
            float maxh = 0f;

            for (int i = 0; i < labels.Length; i++)
            {
                var l2 = labels[i].CreateLabel(mRenderer.GetMeasurer(), axis.GetTextFormat(), axis.GetLineFormat(), mRenderer);
                maxw = Math.Max(maxw, l2.GetBounds().Width);
                maxh = Math.Max(maxh, l2.GetBounds().Height);
            }

            return new SizeF(maxw, maxh);
        }

        /// <summary>
        /// Extent of a box rotated by 45 degrees: w/√2 + h/√2. For example, 100 by 20 gives about
        /// 70.7 + 14.1 = 84.9.
        /// </summary>
        private static float CalculateDataOffset(SizeF sz)
        {
            var hop = (float)Math.Sqrt((sz.Width * sz.Width) / 2f);
            var vop = (float) Math.Sqrt((sz.Height * sz.Height) / 2f);

            return hop + vop;
        }
    }
}
