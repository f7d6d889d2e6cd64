/*
 * Maps axis values to pixel positions on a rectangular chart plane, then uses that mapping to draw
 * grid lines, axis lines, tick marks, axis labels and an optional data table, and to size the
 * plane's four margins. ValueToPlanePoint is the shared core that every drawing method goes
 * through, so the margins luq and lus and the scales from ᜯ() and lvd() must be settled by the
 * layout pass ᜋ before anything is drawn. ᜋ mutates the margin fields luq, lur, lus and luu, the
 * category label width lvg, the data table lvj and possibly the category label rotation. The lux
 * flag decides whether ᜁ swaps its inputs, which step GetBarWidth divides and where the data table
 * goes.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;


namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    /// <summary>
    /// The margin fields luq (left), lur (right), lus (top) and luu (bottom) are written by the
    /// layout methods and read by ValueToPlanePoint and ᜥ; lvf caches the largest value label size.
    /// </summary>
    internal class DmlChartPlaneLayoutCalculatorOfCartesian : acy
    {
        /// <summary>
        /// Returns the point where the lines drawn by ᜇ and ᜈ meet, since each places its line at
        /// the other axis's ᜄ() value.
        /// </summary>
        public override PointF ᜫ()
        {
            return this.ValueToPlanePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜄ());
        }

        /// <summary>
        /// When lux is false the two inputs are swapped, so ry is placed along the x scale. The
        /// result then moves right by CategoryOffset and up by ValueOffset so data points sit in
        /// the middle of their slots; for example, with CategoryStep 40 and luv.ᜨ() true, X moves
        /// 20 px right.
        /// </summary>
        public override PointF ᜁ(float rx, float ry)
        {
            float x = lux ? rx : ry;
            float y = lux ? ry : rx;

            PointF pt = this.ValueToPlanePoint(x, y);
            return new PointF(pt.X + this.CategoryOffset, pt.Y - this.ValueOffset);
        }

        /// <summary>
        /// Values are made relative to each axis's ᜋ() value, scaled to pixels, then moved by the
        /// left and top margins. Example: ᜯ() 400, luv range 10, start 0, rx 2.5 gives 100 px, or
        /// 400 - 100 = 300 px when luv.ᜣ() reverses it; lvd() 300, luw range 100, ry 25 gives y =
        /// 300 - 75 = 225 because screen y grows downward, or 75 when luw.ᜣ().
        /// </summary>
        protected PointF ValueToPlanePoint(float rx, float ry)
        {
            rx -= luv.ᜬ().ᜋ();
            ry -= luw.ᜬ().ᜋ();

            float x = luv.ᜣ() ? ᜯ() - rx * this.ScaleX : rx * this.ScaleX;
            x += luq;

            float y = luw.ᜣ() ? ry * this.ScaleY : lvd() - ry * this.ScaleY;
            y += lus;

            return new PointF(x, y);
        }

        /// <summary>
        /// Draws lines across the full luw extent at each luv grid position: pt1 and pt2 supply
        /// only the Y span, and DrawGridLines takes X from each entry. The ᜧ() style uses the ᜊ()
        /// entries and the lyg() style uses the ᜇ() entries; each set is drawn only when its style
        /// is non-null.
        /// </summary>
        protected override void ᜌ()
        {
            PointF pt1;
            PointF pt2;

            pt1 = this.ValueToPlanePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜋ());
            pt2 = this.ValueToPlanePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜈ());

            if (luv.ᜧ() != null)
            {
                this.DrawGridLines(luv, pt1, pt2, true, false);
            }
            if (luv.lyg() != null)
            {
                this.DrawGridLines(luv, pt1, pt2, true, true);
            }
        }

        /// <summary>
        /// Mirror of ᜌ: lines span the full luv extent at each luw grid position, with pt1 and pt2
        /// supplying only the X span.
        /// </summary>
        protected override void ᜊ()
        {
            PointF pt1;
            PointF pt2;

            pt1 = this.ValueToPlanePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜄ());
            pt2 = this.ValueToPlanePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜄ());

            if (luw.ᜧ() != null)
            {
                this.DrawGridLines(luw, pt1, pt2, false, false);
            }
            if (luw.lyg() != null)
            {
                this.DrawGridLines(luw, pt1, pt2, false, true);
            }
        }

        /// <summary>
        /// An empty entry array draws nothing; every entry draws one line with the same style.
        /// </summary>
        protected virtual void DrawGridLines(ade axis, PointF beginPoint, PointF endPoint, bool isCategory, bool isMinor)
        {
            sprᣵ[] infos;
            anr lineStyle;
            sprᣵ info;
            PointF pt, pt1, pt2;

            infos = isMinor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
            lineStyle = isMinor ? axis.lyg() : axis.ᜧ();

            for (int ix = 0; ix < infos.Length; ix++)
            {
                info = infos[ix];
                // Both coordinates get the same value, but only one component of the result is
                // kept: X when isCategory, Y otherwise, so the other component is irrelevant.
                pt = this.ValueToPlanePoint(info.ᜀ(), info.ᜀ());

                pt1 = isCategory ? new PointF(pt.X, beginPoint.Y) : new PointF(beginPoint.X, pt.Y);
                pt2 = isCategory ? new PointF(pt.X, endPoint.Y) : new PointF(endPoint.X, pt.Y);

                this.ᜀ(pt1, pt2, lineStyle, isMinor);
            }
        }

        protected override bkl ᜇ()
        {
            sprᣵ refLabel;
            PointF beginPt, endPt;
            PointF ptLabel;
            bkl group;

            int ix;
            float y1, y2;

            beginPt = this.ValueToPlanePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜄ());
            endPt = this.ValueToPlanePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜄ());

            // luy.ᜀ(group) here and luy.ᜂ() at the end bracket everything drawn for this axis, and
            // the bracketed group is what the method returns.
            group = new bkl();
            luy.ᜀ(group);

            this.ᜀ(beginPt, endPt, luv.ᜅ());

            // Indices count all entries, including those skipped by ᜃ(), so tick spacing and
            // CategoryLabelInterval both step over hidden entries too.
            for (ix = 0; ix < luv.ᜬ().ᜇ().Length; ix++)
            {
                refLabel = luv.ᜬ().ᜇ()[ix];

                if (!refLabel.ᜃ())
                {
                    continue;
                }

                ptLabel = this.ValueToPlanePoint(refLabel.ᜀ(), luw.ᜬ().ᜄ());

                if (luv.lyh() != TickMark.None)
                {
                    // Ticks start on the axis line and are lengthened by ᜑ(); with Outside, a
                    // Bottom position and ᜑ() of 5, the tick runs from y to y + 5, below the line
                    // in screen coordinates.
                    y1 = ptLabel.Y;
                    y2 = ptLabel.Y;

                    switch (luv.lyh())
                    {
                        case TickMark.Cross:
                            y1 += luv.ᜑ();
                            y2 -= luv.ᜑ();
                            break;
                        case TickMark.Inside:
                            y1 += luv.ᜍ() == AxisPosition.Top ? luv.ᜑ() : -luv.ᜑ();
                            break;
                        case TickMark.Outside:
                            y1 += luv.ᜍ() == AxisPosition.Bottom ? luv.ᜑ() : -luv.ᜑ();
                            break;
                        case TickMark.None:
                        default:
                            break;
                    }

                    // The ᜁ() == 0 test comes before the modulo, so a zero spacing draws every
                    // tick instead of dividing by zero; with ᜁ() of 2 ticks appear at indexes 0,
                    // 2, 4.
                    if (ix == 0 || luv.ᜁ() == 0 || ix % luv.ᜁ() == 0)
                    {
                        this.ᜀ(new PointF(ptLabel.X, y1), new PointF(ptLabel.X, y2), luv.ᜅ());
                    }
                }

                // When a data table exists and lux is set, category labels are not drawn by this
                // loop.
                if (lvj != null && lux)
                {
                    continue;
                }

                // Example: with an interval of 3, labels are drawn at indexes 0, 3 and 6.
                if (ix % this.CategoryLabelInterval != 0)
                {
                    continue;
                }

                this.ᜁ(refLabel, false);
            }

            luy.ᜂ();

            return group;
        }

        /// <summary>
        /// Same sequence as ᜇ for luw: a vertical axis line at luv's ᜄ() value, horizontal ticks,
        /// then labels. Unlike ᜇ, a tick is drawn for every entry that passes ᜃ(), with no ᜁ()
        /// spacing.
        /// </summary>
        protected override bkl ᜈ()
        {
            sprᣵ refLabel;
            PointF beginPt, endPt;
            PointF ptLabel;
            bkl group;

            int ix;
            float x1, x2;

            beginPt = this.ValueToPlanePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜋ());
            endPt = this.ValueToPlanePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜈ());

            group = new bkl();
            luy.ᜀ(group);

            this.ᜀ(beginPt, endPt, luw.ᜅ());

            for (ix = 0; ix < luw.ᜬ().ᜇ().Length; ix++)
            {
                refLabel = luw.ᜬ().ᜇ()[ix];

                if (!refLabel.ᜃ())
                {
                    continue;
                }

                ptLabel = this.ValueToPlanePoint(luv.ᜬ().ᜄ(), refLabel.ᜀ());

                if (luw.lyh() != TickMark.None)
                {
                    x1 = ptLabel.X;
                    x2 = ptLabel.X;

                    switch (luw.lyh())
                    {
                        case TickMark.Cross:
                            x1 += luw.ᜑ();
                            x2 -= luw.ᜑ();
                            break;
                        case TickMark.Inside:
                            // Inside ticks point right (positive x) for a Left position and left
                            // otherwise; Outside ticks point right for a Right position.
                            x1 += luw.ᜍ() == AxisPosition.Left ? luw.ᜑ() : -luw.ᜑ();
                            break;
                        case TickMark.Outside:
                            x1 += luw.ᜍ() == AxisPosition.Right ? luw.ᜑ() : -luw.ᜑ();
                            break;
                        case TickMark.None:
                        default:
                            break;
                    }

                    this.ᜀ(new PointF(x1, ptLabel.Y), new PointF(x2, ptLabel.Y), luw.ᜅ());
                }

                if (ix % this.ValueLabelInterval != 0)
                {
                    continue;
                }

                this.ᜁ(refLabel, true);
            }

            luy.ᜂ();

            return group;
        }

        /// <summary>
        /// The anchor uses the label's own value on its axis and the other axis's ᜬ().ᜆ() value.
        /// Value labels wrap at LabelAvailableWidth and category labels at lvg, the width chosen by
        /// FitCategoryLabels. The text is moved by setting its transform offset and is then added
        /// to luy.ᜅ().
        /// </summary>
        protected override void ᜀ(sprᣵ refLabel, bool isValueAxis)
        {
            float x, y;
            float width;
            ade refLine;
            PointF ptLabel;
            PointF ptText;
            bus text;

            x = isValueAxis ? luv.ᜬ().ᜆ() : refLabel.ᜀ();
            y = isValueAxis ? refLabel.ᜀ() : luw.ᜬ().ᜆ();
            refLine = isValueAxis ? luw : luv;

            ptLabel = this.ValueToPlanePoint(x, y);

            width = isValueAxis ? this.LabelAvailableWidth : lvg;
            text = refLabel.ᜀ(width, refLine.lym(), refLine.ᜅ(), luy);

            ptText = isValueAxis
                ? this.GetValueLabelPosition(refLine, text, ptLabel)
                : this.GetCategoryLabelPosition(refLine, text, ptLabel);

            text.ᜃ().ᜀ().ᜀ(ptText.X, ptText.Y);
            luy.ᜅ().ᜁ((sprᮜ)text.ᜃ());
        }

        /// <summary>
        /// Returns at once when LayoutDataTable created no table. Left and right margins are passed
        /// to the table only when lux is set; otherwise it gets zeros.
        /// </summary>
        protected override void ᜥ()
        {
            float left, right;
            float xText, yText;
            bkl group;

            if (lvj == null)
            {
                return;
            }

            left = lux ? luq : 0f;
            right = lux ? lur : 0f;

            group = lvj.ᜁ(left, right);

            // With lva the table starts at the bottom margin's top edge; otherwise it is placed
            // its own ᜅ() height above the bottom of luz.
            yText = lva ? luz.Height - luu : luz.Height - lvj.ᜅ();
            xText = luq - lvj.ᜆ();

            // Without lva and lux the table starts at the left edge, x = 0.
            if (!lva && !lux)
            {
                xText = 0f;
            }

            group.ᜀ(new bpt());
            group.ᜀ().ᜀ(xText, yText);
            luy.ᜅ().ᜁ((sprᮜ)group);
        }

        /// <summary>
        /// Centers the text vertically on the tick, including the ValueOffset shift that ᜁ applies
        /// to data. When refLine.ᜮ() the text sits to the left: with width 30 and gap luw.ᜆ() of 4,
        /// x moves 34 px left; otherwise it moves 4 px right.
        /// </summary>
        private PointF GetValueLabelPosition(ade refLine, bus text, PointF ptLabel)
        {
            float x = ptLabel.X;
            float y = ptLabel.Y;

            y += -this.ValueOffset - text.ᜂ().Height / 2f;
            x += refLine.ᜮ() ? -(text.ᜂ().Width + luw.ᜆ()) : luw.ᜆ();

            return new PointF(x, y);
        }

        private PointF GetCategoryLabelPosition(ade refLine, bus text, PointF ptLabel)
        {
            float x = ptLabel.X;
            float y = ptLabel.Y;
            double angle;
            double rotation;
            float textWidth;
            float delta;

            // Text goes below the anchor by the gap when refLine.ᜮ(), otherwise above it by its
            // height plus the gap.
            y += refLine.ᜮ() ? luv.ᜆ() : -(text.ᜂ().Height + luv.ᜆ());

            angle = luv.lym().ᜁ().ᜃ().ᜂ();
            rotation = luv.lym().ᜁ().ᜃ().ᜃ();
            textWidth = sprᡭ.ᜀ(luv.lym(), luy, false);
            // angle is compared against ±90 below, while rotation goes to Math.Sin, which takes
            // radians. Example: laid-out width 60 and rotation π/6 give delta = 30 × 0.5 = 15.
            delta = (float)(textWidth / 2f * Math.Sin(rotation));

            // For a positive tilt the text's left edge is placed at the slot center when below the
            // axis and its right edge when above it; negative tilts are the reverse. Any other
            // angle centers the text on the slot.
            if (angle > 0d && angle < 90d)
            {
                x += refLine.ᜮ()
                    ? this.CategoryOffset + delta
                    : this.CategoryOffset - text.ᜂ().Width + delta;
            }
            else if (angle < 0d && angle > -90d)
            {
                x += refLine.ᜮ()
                    ? this.CategoryOffset - text.ᜂ().Width + delta
                    : this.CategoryOffset + delta;
            }
            else
            {
                x += this.CategoryOffset - text.ᜂ().Width / 2f;
            }

            return new PointF(x, y);
        }

        /// <summary>
        /// The category or value step is split among the series plus the gap, minus the overlap
        /// shared by neighbors. Example: step 60, 3 series, gap 150, overlap 0 gives 60 / 4.5 ≈
        /// 13.3; with overlap 100 it gives 60 / (4.5 - 2) = 24.
        /// </summary>
        internal float GetBarWidth(int seriesCount, int gapWidth, int overlap)
        {
            float step = lux ? this.CategoryStep : this.ValueStep;
            return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
        }

        /// <summary>
        /// Order matters: category fitting reads the left and right margins set by the value axis,
        /// the data table reads and may replace luq and luu, crossing adjustment rescales the
        /// results, and minimums are applied last.
        /// </summary>
        protected override void ᜋ()
        {
            this.CalculateValueAxisMargins();
            this.CalculateCategoryAxisMargins();
            this.LayoutDataTable();
            this.AdjustMarginsForCrossing();
            this.EnsureMinimumMargins();
        }

        /// <summary>
        /// When an axis's ᜏ() is set, the one margin on the side chosen by its ᜮ() is rescaled by
        /// the share of the other axis's range on that side of the crossing value.
        /// </summary>
        private void AdjustMarginsForCrossing()
        {
            if (luv.ᜏ())
            {
                if (luv.ᜮ())
                {
                    luu = ScaleMargin(luu, luz.Height, this.ValueAxisNearSpan, luw.ᜬ().ᜅ(), lve());
                }
                else
                {
                    lus = ScaleMargin(lus, luz.Height, this.ValueAxisFarSpan, luw.ᜬ().ᜅ(), lve());
                }
            }

            if (luw.ᜏ())
            {
                if (luw.ᜮ())
                {
                    luq = ScaleMargin(luq, luz.Width, this.CategoryAxisNearSpan, luv.ᜬ().ᜅ(), this.GetLabelOverhang(true));
                }
                else
                {
                    lur = ScaleMargin(lur, luz.Width, this.CategoryAxisFarSpan, luv.ᜬ().ᜅ(), this.GetLabelOverhang(false));
                }
            }
        }

        private void EnsureMinimumMargins()
        {
            this.EnsureMinimumHorizontalMargins();
            this.EnsureMinimumVerticalMargins();
        }

        private void EnsureMinimumHorizontalMargins()
        {
            luq = Math.Max(luq, ᜰ());
            lur = Math.Max(lur, ᜰ());
        }

        private void EnsureMinimumVerticalMargins()
        {
            lus = Math.Max(lus, lve());
            luu = Math.Max(luu, lve());
        }

        /// <summary>
        /// If the margin's share of the plane extent does not exceed the span's share of the range,
        /// the margin drops to the minimum; otherwise it shrinks by that share. Example: 60 of 400
        /// is 0.15; span 2 of 10 is 0.2, so it returns the minimum; span 1 of 10 gives 0.9 × 60 =
        /// 54.
        /// </summary>
        private static float ScaleMargin(float margin, float extent, float span, float range, float minimum)
        {
            float marginRatio = margin / extent;
            float spanRatio = span / range;

            if (marginRatio <= spanRatio)
            {
                return minimum;
            }

            return (1f - spanRatio) * margin;
        }

        /// <summary>
        /// Unless luw.lyd() or luw.ᜀ() is set, the widest value label plus the gap luw.ᜆ() is
        /// reserved on the side chosen by luw.ᜮ(), with ᜰ() on the other side. Minimums are applied
        /// in both cases.
        /// </summary>
        protected virtual void CalculateValueAxisMargins()
        {
            float width;

            if (!luw.lyd() && !luw.ᜀ())
            {
                width = this.MaxValueLabelWidth + luw.ᜆ();

                luq = luw.ᜮ() ? width : ᜰ();
                lur = luw.ᜮ() ? ᜰ() : width;
            }

            this.EnsureMinimumHorizontalMargins();
        }

        protected virtual void CalculateCategoryAxisMargins()
        {
            SizeF size;
            float height;

            if (luv.lyd())
            {
                return;
            }
            if (luv.ᜀ())
            {
                return;
            }

            // Must run before measuring, because it sets lvg and may change the rotation that the
            // measurement uses.
            this.FitCategoryLabels();

            size = this.MeasureCategoryLabels(lvg);
            height = size.Height + luv.ᜆ();

            // When luv.ᜮ() the label height goes to the bottom margin and the top gets lve();
            // otherwise the reverse.
            lus = luv.ᜮ() ? lve() : height;
            luu = luv.ᜮ() ? height : lve();
        }

        /// <summary>
        /// Creates lvj only when lvi.ᜈ().ᜂ() is non-null. With lux, the table can widen the left
        /// margin and it replaces both vertical margins, discarding the category label height
        /// computed earlier. Without lux, the table height plus the gap is added below.
        /// </summary>
        private void LayoutDataTable()
        {
            ade refLine;
            float left, right;

            if (lvi.ᜈ().ᜂ() == null)
            {
                return;
            }

            refLine = lux ? luv : luw;
            lvj = new sprℭ(lvi.ᜈ(), refLine, luy, luz, lva);

            if (lux)
            {
                luq = Math.Max(luq, lvj.ᜆ());
            }

            left = lux ? luq : 0f;
            right = lux ? lur : 0f;
            lvj.ᜂ(left, right);

            if (lux)
            {
                lus = lve();
                luu = lvj.ᜅ();
                return;
            }

            luu += lvj.ᜅ() + luv.ᜆ();
        }

        /// <summary>
        /// Tries, in order: labels at full width, labels wrapped to the slot width, a -45 degree
        /// rotation, then -90 degrees. The first that fits wins, and the chosen rotation is written
        /// into luv.lym(), where later label placement and overhang read it.
        /// </summary>
        private void FitCategoryLabels()
        {
            float slotWidth;
            float space;
            float diagonal;
            float left, right;
            float rotatedWidth;
            SizeF size;
            SizeF wrappedSize;

            lvg = ᜯ();

            // When sprℌ.ᜀ rejects the current angle, the rotation is left alone and only the wrap
            // width is capped by the smaller plane dimension.
            if (!sprℌ.ᜀ(luv.lym().ᜁ().ᜃ().ᜂ()))
            {
                lvg = Math.Min(ᜯ(), lvd());
                return;
            }

            slotWidth = this.GetCategorySlotWidth();
            size = this.MeasureCategoryLabels(lvg);

            if (size.Width <= slotWidth)
            {
                this.ExpandMarginsForOverhang();
                return;
            }

            lvg = slotWidth;
            wrappedSize = this.MeasureCategoryLabels(lvg);

            if (wrappedSize.Width <= slotWidth)
            {
                this.ExpandMarginsForOverhang();
                return;
            }

            lvg = ᜯ();

            if (lva)
            {
                space = luv.ᜮ() ? luy.ᜃ().Height - luz.Bottom : luz.Top;
                // sqrt(w² / 2) is w / √2, the height of a w-wide label turned 45 degrees; for w =
                // 100 that is about 70.7, and rotation is skipped if less room is available.
                diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));

                if (space < diagonal)
                {
                    return;
                }
            }

            if (size.Width >= slotWidth)
            {
                luv.lym().ᜁ().ᜀ(new bzn(bre.ᜁ(-45d)));
            }

            // Margins are saved so that, if -45 degrees still does not fit, the widening made for
            // it is undone before switching to -90 degrees.
            left = luq;
            right = lur;

            this.ExpandMarginsForOverhang();

            slotWidth = this.GetCategorySlotWidth();
            rotatedWidth = sprᡭ.ᜀ(luv.lym(), luy, false);

            if (rotatedWidth >= slotWidth)
            {
                luv.lym().ᜁ().ᜀ(new bzn(bre.ᜁ(-90d)));
                luq = left;
                lur = right;
            }
        }

        /// <summary>
        /// Widens the margins to cover the overhang, then measures again and repeats until neither
        /// margin is smaller than the latest overhang. Margins only grow here.
        /// </summary>
        private void ExpandMarginsForOverhang()
        {
            float left = this.GetLabelOverhang(true);
            float right = this.GetLabelOverhang(false);

            while (luq < left || lur < right)
            {
                luq = Math.Max(luq, left);
                lur = Math.Max(lur, right);

                left = this.GetLabelOverhang(true);
                right = this.GetLabelOverhang(false);
            }
        }

        /// <summary>
        /// Example: 13 ticks with interval 3 give round(4.33) = 4 slots, so 400 px yields 100 px
        /// slots; interval 1 gives 12 slots of about 33.3 px. With lva the slot is based on
        /// luz.Width instead of ᜯ().
        /// </summary>
        private float GetCategorySlotWidth()
        {
            int count;

            if (this.CategoryLabelInterval > 1)
            {
                count = (int)Math.Round((double)luv.ᜬ().ᜌ() / (double)this.CategoryLabelInterval);
            }
            else
            {
                count = luv.ᜬ().ᜌ() - 1;
            }

            if (lva)
            {
                return luz.Width / count;
            }

            return ᜯ() / count;
        }

        /// <summary>
        /// Width and height maxima are taken separately, so they may come from different labels; an
        /// empty array gives 0 × 0.
        /// </summary>
        private SizeF MeasureCategoryLabels(float width)
        {
            float maxWidth = 0f;
            float maxHeight = 0f;
            sprᣵ[] labels = luv.ᜬ().ᜇ();

            for (int ix = 0; ix < labels.Length; ix++)
            {
                bus text = labels[ix].ᜀ(width, luv.lym(), luv.ᜅ(), luy);

                maxWidth = Math.Max(text.ᜂ().Width, maxWidth);
                maxHeight = Math.Max(text.ᜂ().Height, maxHeight);
            }

            return new SizeF(maxWidth, maxHeight);
        }

        /// <summary>
        /// Returns how far the outermost label sticks out past the plane on the given side. On the
        /// left side this is the first label, or the last when luv.ᜣ() reverses the axis. Tilted
        /// labels overhang only one side, chosen by the tilt sign and luv.ᜮ(). With ᜨ() the
        /// half-slot offset absorbs part of it: width 80 and CategoryStep 50 give 55. Unrotated
        /// labels overhang by half their width, or not at all with ᜨ().
        /// </summary>
        private float GetLabelOverhang(bool leftSide)
        {
            bool fromStart;
            SizeF size;
            double angle;

            if (luv.lyd())
            {
                return 0f;
            }
            if (luv.ᜀ())
            {
                return 0f;
            }

            fromStart = leftSide ? !luv.ᜣ() : luv.ᜣ();
            size = this.MeasureEdgeLabel(fromStart);
            angle = luv.lym().ᜁ().ᜃ().ᜂ();

            if (angle > 0d && angle < 90d)
            {
                if (leftSide == luv.ᜮ())
                {
                    return 0f;
                }

                return luv.ᜨ() ? size.Width - this.CategoryStep / 2f : size.Width;
            }

            if (angle < 0d && angle > -90d)
            {
                if (leftSide != luv.ᜮ())
                {
                    return 0f;
                }

                return luv.ᜨ() ? size.Width - this.CategoryStep / 2f : size.Width;
            }

            return luv.ᜨ() ? 0f : size.Width / 2f;
        }

        /// <summary>
        /// Steps inward from the chosen end past entries whose ᜉ() is 0, then lays out the label
        /// found at the current width lvg.
        /// </summary>
        private SizeF MeasureEdgeLabel(bool fromStart)
        {
            int ix = fromStart ? 0 : luv.ᜬ().ᜇ().Length - 1;
            sprᣵ refLabel = luv.ᜬ().ᜇ()[ix];

            if (fromStart)
            {
                while (refLabel.ᜉ() == 0 && ix < luv.ᜬ().ᜇ().Length)
                {
                    refLabel = luv.ᜬ().ᜇ()[ix++];
                }
            }
            else
            {
                while (refLabel.ᜉ() == 0 && ix >= 0)
                {
                    refLabel = luv.ᜬ().ᜇ()[ix--];
                }
            }

            bus text = refLabel.ᜀ(lvg, luv.lym(), luv.ᜅ(), luy);
            return text.ᜂ().Size;
        }

        /// <summary>
        /// Same as MeasureCategoryLabels, but for any axis and with the width limit of value
        /// labels.
        /// </summary>
        private SizeF MeasureLabels(sprᣵ[] labels, ade refLine)
        {
            float maxWidth = 0f;
            float maxHeight = 0f;

            for (int ix = 0; ix < labels.Length; ix++)
            {
                bus text = labels[ix].ᜀ(this.LabelAvailableWidth, refLine.lym(), refLine.ᜅ(), luy);

                maxWidth = Math.Max(maxWidth, text.ᜂ().Width);
                maxHeight = Math.Max(maxHeight, text.ᜂ().Height);
            }

            return new SizeF(maxWidth, maxHeight);
        }

        public override DmlChartPlaneType ᜟ()
        {
            return DmlChartPlaneType.Cartesian;
        }

        /// <summary>
        /// Without lva, luy.ᜈ() is the limit; with lva, it is the room between the outer area and
        /// luz on the side where the value labels sit.
        /// </summary>
        private float LabelAvailableWidth
        {
            get
            {
                if (!lva)
                {
                    return luy.ᜈ();
                }

                if (luw.ᜮ())
                {
                    return luz.Left + ᜰ();
                }

                return luy.ᜃ().Width - luz.Right;
            }
        }

        /// <summary>
        /// Pixels per value unit: 300 px over a range of 100 gives 3.
        /// </summary>
        private float ScaleY
        {
            get { return lvd() / luw.ᜬ().ᜅ(); }
        }

        private float ScaleX
        {
            get { return ᜯ() / luv.ᜬ().ᜅ(); }
        }

        /// <summary>
        /// Distance from the crossing value ᜄ() to the end on the near side; with a 0..10 axis, ᜄ()
        /// 4 and no reversal, near is 4 and far is 6.
        /// </summary>
        private float ValueAxisNearSpan
        {
            get
            {
                float span = luw.ᜣ()
                    ? luw.ᜬ().ᜈ() - luw.ᜬ().ᜄ()
                    : luw.ᜬ().ᜄ() - luw.ᜬ().ᜋ();

                return Math.Abs(span);
            }
        }

        private float ValueAxisFarSpan
        {
            get { return luw.ᜬ().ᜅ() - this.ValueAxisNearSpan; }
        }

        private float CategoryAxisNearSpan
        {
            get
            {
                float span = luv.ᜣ()
                    ? luv.ᜬ().ᜈ() - luv.ᜬ().ᜄ()
                    : luv.ᜬ().ᜄ() - luv.ᜬ().ᜋ();

                return Math.Abs(span);
            }
        }

        private float CategoryAxisFarSpan
        {
            get { return luv.ᜬ().ᜅ() - this.CategoryAxisNearSpan; }
        }

        private float MaxValueLabelWidth
        {
            get { return this.MaxValueLabelSize.Width; }
        }

        /// <summary>
        /// n entries leave n - 1 gaps; 6 entries over 300 px give 60.
        /// </summary>
        private float ValueStep
        {
            get { return lvd() / (luw.ᜬ().ᜇ().Length - 1); }
        }

        private float ValueTickSpacing
        {
            get { return lvd() / (luw.ᜬ().ᜌ() - 1); }
        }

        private int ValueLabelInterval
        {
            get { return sprᡭ.ᜀ(this.ValueTickSpacing, luw.lym(), luy); }
        }

        protected float CategoryStep
        {
            get { return ᜯ() / (luv.ᜬ().ᜇ().Length - 1); }
        }

        private float CategoryTickSpacing
        {
            get { return ᜯ() / (luv.ᜬ().ᜌ() - 1); }
        }

        /// <summary>
        /// A positive luv.ᜯ() is used as it is; otherwise sprᡭ.ᜀ derives the interval from the tick
        /// spacing and the label style.
        /// </summary>
        private int CategoryLabelInterval
        {
            get
            {
                if (luv.ᜯ() <= 0)
                {
                    return sprᡭ.ᜀ(this.CategoryTickSpacing, luv.lym(), luy);
                }

                return luv.ᜯ();
            }
        }

        private float CategoryOffset
        {
            get
            {
                if (!luv.ᜨ())
                {
                    return 0f;
                }

                return this.CategoryStep / 2f;
            }
        }

        private float ValueOffset
        {
            get
            {
                if (luw.ᜨ())
                {
                    return this.ValueStep / 2f;
                }

                return 0f;
            }
        }

        /// <summary>
        /// Computed on the first read and kept in lvf; nothing in this class resets it. A 0 × 0
        /// result counts as empty, so it is measured again on each read.
        /// </summary>
        private SizeF MaxValueLabelSize
        {
            get
            {
                if (lvf.IsEmpty)
                {
                    lvf = this.MeasureLabels(luw.ᜬ().ᜇ(), luw);
                }

                return lvf;
            }
        }
    }
}
