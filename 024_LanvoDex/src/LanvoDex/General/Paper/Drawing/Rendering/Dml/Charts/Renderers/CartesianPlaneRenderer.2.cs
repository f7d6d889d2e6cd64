/*
 * Lays out and draws a Cartesian chart plane, with aflp as the horizontal axis and aflw as the
 * vertical one. ToPixels turns axis values into plot pixels; every drawing method goes through it.
 * LayoutElements sets the four margins (afme, afmg, afmh, afmc) from measured tick-label sizes.
 * The draw overrides then place axis lines, tick marks, gridlines and labels. Label sizes are
 * measured once and cached. Primary labels turn by -45 degrees when the widest one is wider than
 * the spacing between the labels that are shown.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    internal class CartesianPlaneRenderer : ChartRendererBase
    {
        /// <summary>
        /// Cached maximum label width and height for aflp; SizeF.Empty means not yet measured.
        /// </summary>
        private SizeF primaryLabelSize;
        private SizeF secondaryLabelSize;

        internal CartesianPlaneRenderer(ChartAxis primaryAxis, ChartAxis secondaryAxis, PlaneContext context, RectangleF bounds, bool transposed)
            : base(primaryAxis, secondaryAxis, context, bounds)
        {
            primaryLabelSize = SizeF.Empty;
            secondaryLabelSize = SizeF.Empty;
            afml(transposed);
        }

        public override DmlChartPlaneType GetPlaneType()
        {
            return DmlChartPlaneType.Cartesian;
        }

        /// <summary>
        /// Pixels per unit of aflw's tmc() span; with a 300-pixel afmj() over a span of 100, the
        /// scale is 3.
        /// </summary>
        private float yScale
        {
            get { return afmj() / aflw.tmc(); }
        }

        private float xScale
        {
            get { return afmi() / aflp.tmc(); }
        }

        /// <summary>
        /// Distance in axis units from the start of aflw's range to its tmf() value. It is measured
        /// from tmd() when the axis is flipped and from tme() otherwise. For example, tme 0 and tmf
        /// 20 give 20, and with a tmc() of 100, yEnd is 80.
        /// </summary>
        private float yStart
        {
            get
            {
                float res;
                if (aflw.tmj())
                    res = aflw.tmd() - aflw.tmf();
                else
                    res = aflw.tmf() - aflw.tme();
                return Math.Abs(res);
            }
        }

        private float yEnd
        {
            get { return aflw.tmc() - yStart; }
        }

        private float xStart
        {
            get
            {
                float res;
                if (aflp.tmj())
                    res = aflp.tmd() - aflp.tmf();
                else
                    res = aflp.tmf() - aflp.tme();
                return Math.Abs(res);
            }
        }

        private float xEnd
        {
            get { return aflp.tmc() - xStart; }
        }

        /// <summary>
        /// True when the widest label does not fit the spacing between shown labels. With a step of
        /// 30 and a frequency of 2, a 70-pixel label turns.
        /// </summary>
        private bool rotateXLabels
        {
            get { return xLabelWidth > xMajorStep * xMajorFrequency; }
        }

        private float yLabelWidth
        {
            get { return yLabelSize.Width; }
        }

        private float xLabelWidth
        {
            get { return xLabelSize.Width; }
        }

        /// <summary>
        /// The vertical room that primary labels need: their height when upright, or the height of
        /// the turned box when rotated.
        /// </summary>
        private float xLabelRoom
        {
            get
            {
                if (!rotateXLabels)
                    return xLabelSize.Height;

                return GetRotatedExtent(xLabelSize);
            }
        }

        /// <summary>
        /// Pixel distance between neighbouring major ticks; five ticks across 400 pixels give 100.
        /// </summary>
        private float yMajorStep
        {
            get { return afmj() / (aflw.tma().Length - 1); }
        }

        private int yMajorFrequency
        {
            get { return SliceStyleApplier.agxy(yMajorStep, aflw.tlv(), aflr); }
        }

        private float xMajorStep
        {
            get { return afmi() / (aflp.tma().Length - 1); }
        }

        private int xMajorFrequency
        {
            get { return SliceStyleApplier.agxy(xMajorStep, aflp.tlv(), aflr); }
        }

        /// <summary>
        /// Half a step when aflp.tlz() is set, so that points and labels sit midway between ticks
        /// rather than on them.
        /// </summary>
        private float xHalfStep
        {
            get
            {
                if (!aflp.tlz())
                    return 0.0f;
                return xMajorStep / 2.0f;
            }
        }

        private float yHalfStep
        {
            get
            {
                if (!aflw.tlz())
                    return 0.0f;

                return yMajorStep / 2.0f;
            }
        }

        private SizeF xLabelSize
        {
            get
            {
                // IsEmpty is also true when every label measures zero, and in that case the labels
                // are measured again on each access.
                if (primaryLabelSize.IsEmpty)
                    primaryLabelSize = MeasureLabels(aflp.tma(), aflp);

                return primaryLabelSize;
            }
        }

        private SizeF yLabelSize
        {
            get
            {
                if (secondaryLabelSize.IsEmpty)
                    secondaryLabelSize = MeasureLabels(aflw.tma(), aflw);

                return secondaryLabelSize;
            }
        }

        public override PointF GetOriginPoint()
        {
            return ToPixels(aflp.tmf(), aflw.tmf());
        }

        /// <summary>
        /// Swaps the two values when aflx is set. It then shifts the pixel right and up by the
        /// half-steps, which centres the point within its category.
        /// </summary>
        public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
        {
            float x = aflx ? first : second;
            float y = aflx ? second : first;

            PointF originPixels = ToPixels(x, y);

            return new PointF(originPixels.X + xHalfStep, originPixels.Y - yHalfStep);
        }

        /// <summary>
        /// Makes the values relative to tme(), scales them, and mirrors each axis when tmj() is
        /// set. Y is measured downward from the plot top, so an unflipped value with afmj 300,
        /// scale 3 and y 20 lands at 240. Adding afmh gives the final Y.
        /// </summary>
        private PointF ToPixels(float x, float y)
        {
            x -= aflp.tme();
            y -= aflw.tme();

            float pixelX;
            if (aflp.tmj())
                pixelX = afmi() - x * xScale;
            else
                pixelX = x * xScale;
            pixelX += afme;

            float pixelY;
            if (aflw.tmj())
                pixelY = y * yScale;
            else
                pixelY = afmj() - y * yScale;
            pixelY += afmh;

            return new PointF(pixelX, pixelY);
        }

        /// <summary>
        /// Draws the gridlines that cross the horizontal axis. Each one spans the full vertical
        /// range at the aflp.tmf() position. The tli() pass runs before the tlg() pass.
        /// </summary>
        protected override void LayoutPrimaryLabels()
        {
            PointF baseTempY = ToPixels(aflp.tmf(), aflw.tme());
            PointF toTempY = ToPixels(aflp.tmf(), aflw.tmd());

            if (aflp.tli() != null)
                DrawGridlines(aflp, baseTempY, toTempY, true, false);

            if (aflp.tlg() != null)
                DrawGridlines(aflp, baseTempY, toTempY, true, true);
        }

        protected override void __n4e07408562bedb8b60ce05c1()
        {
            PointF baseTempY = ToPixels(aflp.tme(), aflw.tmf());
            PointF toTempY = ToPixels(aflp.tmd(), aflw.tmf());

            if (aflw.tli() != null)
                DrawGridlines(aflw, baseTempY, toTempY, false, false);

            if (aflw.tlg() != null)
                DrawGridlines(aflw, baseTempY, toTempY, false, true);
        }

        private void DrawGridlines(
            ChartAxis axis,
            PointF start,
            PointF end,
            bool vertical,
            bool major
            )
        {
            // The major pass draws at the tma() ticks with the tlg() style. The minor pass uses
            // tmb() and tli().
            DataPoint2[] source = major ? axis.tma() : axis.tmb();
            LabelStyle style = major ? axis.tlg() : axis.tli();

            for (int index = 0; index < source.Length; index++)
            {
                DataPoint2 point = source[index];
                // The same value fills both coordinates because only one of them is kept. X is
                // used for vertical lines and Y otherwise, and the other coordinate comes from
                // start or end.
                PointF position = ToPixels(point.__n5feceb66ffc86f38d952786c(), point.__n5feceb66ffc86f38d952786c());

                PointF from;
                if (vertical)
                    from = new PointF(position.X, start.Y);
                else
                    from = new PointF(start.X, position.Y);

                PointF to;
                if (vertical)
                    to = new PointF(position.X, end.Y);
                else
                    to = new PointF(end.X, position.Y);

                __nd4735e3a265e16eee03f5971(from, to, style, major);
            }
        }

        /// <summary>
        /// Draws the horizontal axis line where aflw's tmf() value lies. It adds one tick of length
        /// aflq per tma() entry, pointing up when the axis is at the top and down otherwise.
        /// </summary>
        protected override void anyv()
        {
            PointF lineStart = ToPixels(aflp.tme(), aflw.tmf());
            PointF lineEnd = ToPixels(aflp.tmd(), aflw.tmf());
            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, aflp.tlr());

            for (int index = 0; index < aflp.tma().Length; index++)
            {
                DataPoint2 tick = aflp.tma()[index];
                PointF tickBase = ToPixels(tick.__n5feceb66ffc86f38d952786c(), aflw.tmf());

                float tickEndY;
                if (aflp.tkt() == AxisPosition.Top)
                    tickEndY = tickBase.Y - aflq;
                else
                    tickEndY = tickBase.Y + aflq;

                PointF tickEnd = new PointF(tickBase.X, tickEndY);
                __nd4735e3a265e16eee03f5971(tickEnd, tickBase, aflp.tlr());

                // Labels only every xMajorFrequency-th tick, starting with the first, so crowded
                // labels are thinned out.
                if (index % xMajorFrequency == 0)
                    afmk(tick, false);
            }
        }

        protected override void DrawSecondaryTicks()
        {
            PointF lineStart = ToPixels(aflp.tmf(), aflw.tme());
            PointF lineEnd = ToPixels(aflp.tmf(), aflw.tmd());
            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, aflw.tlr());

            for (int index = 0; index < aflw.tma().Length; index++)
            {
                DataPoint2 tick = aflw.tma()[index];
                PointF tickBase = ToPixels(aflp.tmf(), tick.__n5feceb66ffc86f38d952786c());

                float tickEndX;
                if (aflw.tkt() == AxisPosition.Left)
                    tickEndX = tickBase.X - afly;
                else
                    tickEndX = tickBase.X + afly;

                PointF tickEnd = new PointF(tickEndX, tickBase.Y);
                __nd4735e3a265e16eee03f5971(tickEnd, tickBase, aflw.tlr());

                if (index % yMajorFrequency == 0)
                    afmk(tick, true);
            }
        }

        /// <summary>
        /// Places one tick label. Secondary labels are centred vertically on the tick and sit left
        /// of it by their width plus aflt, or right of it by aflt, depending on tmh(). Primary
        /// labels sit afls below or above the axis line.
        /// </summary>
        protected override void anyv(DataPoint2 point, bool secondary)
        {
            float x = secondary ? aflp.tmg() : point.__n5feceb66ffc86f38d952786c();
            float y = secondary ? point.__n5feceb66ffc86f38d952786c() : aflw.tmg();
            ChartAxis axis = secondary ? aflw : aflp;

            PointF anchor = ToPixels(x, y);
            TextBlock text = point.__n5feceb66ffc86f38d952786c(aflr.afnj(), axis.tlv(), axis.tlr(), aflr);
            float top = anchor.Y;
            float left = anchor.X;

            if (secondary)
            {
                top += -yHalfStep - text.albe().Height / 2f;

                if (axis.tmh())
                    left += -(text.albe().Width + aflt);
                else
                    left += aflt;
            }
            else
            {
                if (axis.tmh())
                    top += afls;
                else
                    top += -(text.albe().Height + afls);

                // Upright labels are centred. Rotated ones are right-aligned or left-aligned at
                // the half-step, so their near corner touches the tick.
                if (!rotateXLabels)
                    left += xHalfStep - text.albe().Width / 2f;
                else if (axis.tmh())
                    left += xHalfStep - text.albe().Width;
                else
                    left += xHalfStep;
            }

            PointF location = new PointF(left, top);
            text.albd().__nd4735e3a265e16eee03f5971().ajcl(location.X, location.Y);

            DataLabel label = new DataLabel();
            label.ifa((DrawingElement)text.albd());

            if (!secondary && rotateXLabels)
            {
                // The pivot is the label corner nearest the axis: the top-right corner when tmh()
                // is set, otherwise the bottom-left corner.
                float pivotX = axis.tmh() ? location.X + text.albe().Width : location.X;
                float pivotY = axis.tmh() ? location.Y : location.Y + text.albe().Height;

                label.agqu(new PointOffset());
                label.__nd4735e3a265e16eee03f5971().ajcl(-45f, new PointF(pivotX, pivotY));
            }

            aflr.afnc().ifa((DrawingElement)label);
        }

        /// <summary>
        /// Width for one of count items sharing a major step, with gap given in percent of an item.
        /// A step of 100, count 3 and gap 150 give 100 / 4.5, about 22.2.
        /// </summary>
        internal float anyv(int count, int gap)
        {
            float step;

            if (aflx)
                step = xMajorStep;
            else
                step = yMajorStep;

            return step / (count + gap / 100f);
        }

        /// <summary>
        /// Horizontal margins are set first, then vertical ones. FitAxisMargins then corrects both
        /// sets for axes that cross inside the plot and applies the minimums.
        /// </summary>
        protected override void LayoutElements()
        {
            LayoutSecondaryMargins();
            LayoutPrimaryMargins();
            FitAxisMargins();
        }

        private void FitAxisMargins()
        {
            if (aflp.tmi())
            {
                if (aflp.tmh())
                    afmc = FitMargin(afmc, aflz.Height, yStart, aflw.tmc(), aflv);
                else
                    afmh = FitMargin(afmh, aflz.Height, yEnd, aflw.tmc(), aflv);
            }

            if (aflw.tmi())
            {
                if (aflw.tmh())
                    afme = FitMargin(afme, aflz.Width, xStart, aflp.tmc(), GetLabelOverflow(true));
                else
                    afmg = FitMargin(afmg, aflz.Width, xEnd, aflp.tmc(), GetLabelOverflow(false));
            }

            ClampMargins();
        }

        private void ClampMargins()
        {
            afme = Math.Max(afme, aflu);
            afmg = Math.Max(afmg, aflu);
            afmh = Math.Max(afmh, aflv);
            afmc = Math.Max(afmc, aflv);
        }

        /// <summary>
        /// Shrinks the margin when it takes a larger share of size than part does of range. Margin
        /// 100, size 400, part 20 and range 100 give 0.25 &gt; 0.2, so (1 - 0.2) * 100 = 80. A
        /// margin of 40 gives 0.1 and returns fallback.
        /// </summary>
        private static float FitMargin(float margin, float size, float part, float range, float fallback)
        {
            float num = margin / size;
            float ty0 = part / range;

            if (!(num <= ty0))
                return (1f - ty0) * margin;

            return fallback;
        }

        private void LayoutPrimaryMargins()
        {
            // Leaves the margins unchanged when either flag is set; otherwise label room plus afls
            // goes on the side that tmh() picks.
            if (aflp.tlb() || aflp.tks())
                return;

            float room = xLabelRoom + afls;
            afmh = aflp.tmh() ? aflv : room;
            afmc = aflp.tmh() ? room : aflv;
        }

        private void LayoutSecondaryMargins()
        {
            if (!aflw.tlb() && !aflw.tks())
            {
                float room = yLabelWidth + aflt;
                afme = aflw.tmh() ? room : aflu;
                afmg = aflw.tmh() ? aflu : room;
            }

            // Both margins must also be wide enough for the first and last primary labels, which
            // can stick out past the plot edge.
            float leading = GetLabelOverflow(true);
            float trailing = GetLabelOverflow(false);

            // Margins only grow. The overflows are recomputed after each widening, and the loop
            // stops once both margins cover the latest values.
            while (afme < leading || afmg < trailing)
            {
                afme = Math.Max(afme, leading);
                afmg = Math.Max(afmg, trailing);
                leading = GetLabelOverflow(true);
                trailing = GetLabelOverflow(false);
            }
        }

        private float GetLabelOverflow(bool leading)
        {
            if (aflp.tlb())
                return 0.0f;

            if (aflp.tks())
                return 0.0f;

            // With a flipped axis, the leading edge shows the last tick instead of the first.
            bool fromStart = leading ? !aflp.tmj() : aflp.tmj();
            SizeF size = MeasureEdgeLabel(fromStart);

            if (rotateXLabels)
            {
                float extent = GetRotatedExtent(size);

                // A rotated label only reaches past the edge on the side its turn points to; the
                // other side needs no room.
                if (aflp.tmh() != leading)
                    return 0.0f;

                if (aflp.tlz())
                    return extent - xMajorStep / 2f;

                return extent;
            }

            // Labels centred between ticks do not reach past the edge. Labels on ticks stick out
            // by half their width.
            if (aflp.tlz())
                return 0.0f;

            return size.Width / 2.0f;
        }

        private SizeF MeasureEdgeLabel(bool fromStart)
        {
            DataPoint2[] ticks = aflp.tma();
            int cnt = fromStart ? 0 : ticks.Length - 1;
            DataPoint2 tick = ticks[cnt];

            if (fromStart)
            {
                // Moves inward past ticks whose vdz() is 0, so the label actually drawn at the
                // edge is the one measured.
                while (tick.vdz() == 0 && cnt < ticks.Length)
                    tick = ticks[cnt++];
            }
            else
            {
                while (tick.vdz() == 0 && cnt >= 0)
                    tick = ticks[cnt--];
            }

            TextBlock text = tick.__n5feceb66ffc86f38d952786c(aflr.afnj(), aflp.tlv(), aflp.tlr(), aflr);
            return text.albe().Size;
        }

        /// <summary>
        /// Takes the widest width and the tallest height separately, so the result may be larger
        /// than any single label.
        /// </summary>
        private SizeF MeasureLabels(DataPoint2[] tick, ChartAxis axis)
        {
            float width = 0.0f;
            float height = 0.0f;

            for (int item = 0; item < tick.Length; item++)
            {
                TextBlock result = tick[item].__n5feceb66ffc86f38d952786c(aflr.afnj(), axis.tlv(), axis.tlr(), aflr);
                width = Math.Max(width, result.albe().Width);
                height = Math.Max(height, result.albe().Height);
            }

            return new SizeF(width, height);
        }

        /// <summary>
        /// Extent of a box turned by 45 degrees, (w + h) / √2. For example, 40 by 10 gives 28.28 +
        /// 7.07, about 35.36.
        /// </summary>
        private static float GetRotatedExtent(SizeF size)
        {
            float num1 = (float)Math.Sqrt(size.Width * size.Width / 2.0f);
            float num2 = (float)Math.Sqrt(size.Height * size.Height / 2.0f);

            return num1 + num2;
        }
    }
}
