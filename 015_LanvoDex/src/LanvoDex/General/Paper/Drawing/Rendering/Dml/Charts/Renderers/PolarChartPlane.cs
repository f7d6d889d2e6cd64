/*
 * Lays out and draws a polar chart with polygonal rings: category values become angles around a
 * circle, with the whole category range spanning 360 degrees, and values become distances from the
 * center. ToPolarPoint is the one mapping used by MapPoint, the spokes, the axis labels and the
 * gridline polygons, so they all agree on where a value sits. MeasureBounds grows the margins to
 * fit category labels around the rim. ApplyMinimumMargins then centers the circle when neither
 * side needs more than an even share of the spare space.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Objects;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
    internal class PolarChartPlane : ChartPlane
    {
        internal PolarChartPlane(AxisDataSource categoryAxisSource, AxisDataSource valueAxisSource, ChartRenderContext renderContext, RectangleF area, bool swap) : base(categoryAxisSource, valueAxisSource, renderContext, area)
        {
            // The swap flag goes to Initialize; MapPoint later reads swapAxes to choose which
            // coordinate becomes the angle.
            Initialize(swap);
        }

        public override DmlChartPlaneType PlaneType()
        {
            return DmlChartPlaneType.Polar;
        }

        /// <summary>
        /// Half the smaller plot side, so the whole circle fits; a 300 by 200 plot gives a radius
        /// of 100.
        /// </summary>
        internal float Radius()
        {
            if (PlotWidth() > PlotHeight())
            {
                return PlotHeight() / 2f;
            }
            return PlotWidth() / 2f;
        }

        /// <summary>
        /// Spacing between value rings when the major elements are evenly spread: five elements
        /// over a radius of 100 give 25.
        /// </summary>
        private float TickSpacing()
        {
            return Radius() / (valueAxis.MajorElements().Length - 1);
        }

        /// <summary>
        /// Passes the ring spacing and value-axis text settings to CategoryIndexer;
        /// DrawSeriesLabels uses the result as a step, showing only every n-th value label.
        /// </summary>
        private int LabelInterval()
        {
            return CategoryIndexer.GetInterval(TickSpacing(), valueAxis.TextProperties(), context);
        }

        /// <summary>
        /// Pixels per value unit: a value range of 50 over a radius of 100 gives 2.
        /// </summary>
        private float RadiusPerUnit()
        {
            return Radius() / valueAxis.Range();
        }

        /// <summary>
        /// The category range spans one full turn; a range of 4 gives 90 degrees per unit.
        /// </summary>
        private float DegreesPerCategory()
        {
            return 360f / categoryAxis.Range();
        }

        /// <summary>
        /// Without swapping, y is the angle and x the radius; with swapAxes set the roles flip.
        /// </summary>
        public override PointF MapPoint(float x, float y)
        {
            float angleValue, radiusValue;
            if (!swapAxes)
            {
                angleValue = y;
            }
            else
            {
                angleValue = x;
            }

            if (!swapAxes)
            {
                radiusValue = x;
            }
            else
            {
                radiusValue = y;
            }
            return ToPolarPoint(angleValue, radiusValue);
        }

        private PointF ToPolarPoint(float angleValue, float radiusValue)
        {
            // Offsetting by the axis minimums puts the minimum category at angle zero and the
            // minimum value at the center.
            angleValue -= categoryAxis.Minimum();
            radiusValue -= valueAxis.Minimum();
            // At zero radius every angle lands on the center, so no sector is built.
            if (ColorMath.IsZero(radiusValue))
            {
                return Center();
            }

            // With category minimum 0 and range 4, value minimum 0 and range 50, and radius 100,
            // the point (1, 25) gives an angle of 90 degrees and a radius of 50 pixels.
            float angle = angleValue * DegreesPerCategory();
            float radius = radiusValue * RadiusPerUnit();
            PointF center = Center();
            RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
            // The sweep starts at -90 degrees, the top of the circle in y-down drawing
            // coordinates, so angle zero points straight up; DrawLabel and MeasureBounds treat
            // angles between 0 and 180 as the right-hand side.
            SectorGeometry sector = new SectorGeometry(circle, -90, angle);
            return sector.EndPoint();
        }

        /// <summary>
        /// Middle of the plot area, shifted by the left and top margins that MeasureBounds sets.
        /// </summary>
        public override PointF Center()
        {
            return new PointF(leftMargin + PlotWidth() / 2f, topMargin + PlotHeight() / 2f);
        }

        protected override void DrawDataPoints()
        {
            PointF center = Center();
            AxisElement[] categories = categoryAxis.MajorElements();

            // Draws one spoke from the center to the outermost ring for each major category and
            // passes that category to AddAxisLabel.
            for (int i = 0; i < categories.Length; i++)
            {
                AxisElement category = categories[i];
                PointF outer = ToPolarPoint(category.Value(), valueAxis.Maximum());

                DrawLine(center, outer, valueAxis.LineProperties());

                AddAxisLabel(category, false);
            }
        }

        protected override void DrawSeriesLabels()
        {
            for (int i = 0; i < valueAxis.MajorElements().Length; i++)
            {
                // With an interval of 2, value labels appear at indices 0, 2, 4 and so on.
                if (i % LabelInterval() == 0)
                {
                    AddAxisLabel(valueAxis.MajorElements()[i], true);
                }
            }
        }

        protected override void DrawLabel(AxisElement element, bool isValueAxis)
        {
            AxisDataSource axis;
            if (isValueAxis)
            {
                axis = valueAxis;
            }
            else
            {
                axis = categoryAxis;
            }

            float angleValue;
            if (isValueAxis)
            {
                // Value labels sit on the spoke at the category maximum, which after offsetting is
                // a full 360 degrees and so lands back at the top.
                angleValue = categoryAxis.Maximum();
            }
            else
            {
                angleValue = element.Value();
            }

            float radiusValue;
            if (isValueAxis)
            {
                radiusValue = element.Value();
            }
            else
            {
                radiusValue = valueAxis.Maximum();
            }

            PointF anchor = ToPolarPoint(angleValue, radiusValue);
            PointF position = anchor;

            var label = element.CreateLabel(context.TextMeasurer(), axis.TextProperties(), axis.LineProperties(), context);

            if (isValueAxis)
            {
                // The label is placed left of that spoke, its right edge labelOffset short of it,
                // and centered vertically on the ring.
                position = new PointF(anchor.X - (label.Bounds().Width + labelOffset), anchor.Y - label.Bounds().Height / 2f);
            }
            else
            {
                // Category labels go just outside the rim: centered above at 0 degrees, to the
                // right between 0 and 180, centered below at 180, to the left between 180 and 360.
                // Any other angle, such as exactly 360, matches no branch and keeps the label's
                // corner at the anchor.
                float angle = (element.Value() - categoryAxis.Minimum()) * DegreesPerCategory();
                if (angle == 0f)
                {
                    position = new PointF(anchor.X - label.Bounds().Width / 2f, anchor.Y - (label.Bounds().Height + labelSpacing));
                }
                else if (angle > 0f && angle < 180f)
                {
                    position = new PointF(anchor.X + labelSpacing, anchor.Y - label.Bounds().Height / 2f);
                }
                else if (angle == 180f)
                {
                    position = new PointF(anchor.X - label.Bounds().Width / 2f, anchor.Y + labelSpacing);
                }
                else if (angle > 180f && angle < 360f)
                {
                    position = new PointF(anchor.X - label.Bounds().Width - labelSpacing, anchor.Y - label.Bounds().Height / 2f);
                }
            }

            label.Shape().Transform().Translate(position.X, position.Y);
            context.Canvas().Add(label.Shape());
        }

        protected override void Flush()
        {
        }

        protected override void DrawOverlays()
        {
            // Minor rings are drawn first and major rings after them.
            if (valueAxis.MinorGridlines() != null)
            {
                DrawGridlines(false);
            }

            if (valueAxis.MajorGridlines() != null)
            {
                DrawGridlines(true);
            }
        }

        private void DrawGridlines(bool major)
        {
            AxisElement[] rings;
            if (major)
            {
                rings = valueAxis.MajorElements();
            }
            else
            {
                rings = valueAxis.MinorElements();
            }

            ChartLineFormat format;
            if (major)
            {
                format = valueAxis.MajorGridlines();
            }
            else
            {
                format = valueAxis.MinorGridlines();
            }

            for (int i = 0; i < rings.Length; i++)
            {
                AxisElement ring = rings[i];
                // Each ring is a polygon with one corner per major category rather than a true
                // circle, so four categories give a four-sided ring.
                PointF[] points = new PointF[categoryAxis.MajorElements().Length];

                for (int j = 0; j < categoryAxis.MajorElements().Length; j++)
                {
                    AxisElement category = categoryAxis.MajorElements()[j];
                    // The category gives the angle and the ring value the radius, whatever the
                    // swapAxes setting.
                    points[j] = ToPolarPoint(category.Value(), ring.Value());
                }

                DrawGridPolygon(points, format, major);
            }
        }

        protected override void MeasureBounds()
        {
            // Leaves room above the circle for one label line plus spacing.
            float top = labelHeight + labelSpacing;
            topMargin = top;

            AxisElement[] categories = categoryAxis.MajorElements();
            for (int i = 0; i < categories.Length; i++)
            {
                AxisElement category = categories[i];
                // Uses the same offset angle as ToPolarPoint, so the margins match where DrawLabel
                // puts each label.
                float angle = (category.Value() - categoryAxis.Minimum()) * DegreesPerCategory();
                double radians = ColorMath.ToRadians(angle);

                var label = category.CreateLabel(context.TextMeasurer(), categoryAxis.TextProperties(), categoryAxis.LineProperties(), context);
                RectangleF labelBounds = label.Bounds();

                float labelWidth = labelBounds.Width + labelSpacing;

                if (angle == 0f || angle == 180f)
                {
                    // At the top and bottom the label is centered on its spoke, so only the part
                    // of its half-width beyond the radius can spill to either side.
                    leftMargin = Math.Max(leftMargin, labelWidth / 2f - Radius());
                    rightMargin = Math.Max(rightMargin, labelWidth / 2f - Radius());
                }

                // A side label starts R times |sin| from the vertical center line, so this is how
                // far it reaches past the circle's edge: radius 100 at 30 degrees with a 70 wide
                // label gives 70 - 50 = 20, while at 90 degrees the full width counts.
                float overhang = labelWidth - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());

                if (angle > 0f && angle < 180f)
                {
                    rightMargin = Math.Max(rightMargin, overhang);
                }
                else if (angle > 180f && angle < 360f)
                {
                    leftMargin = Math.Max(leftMargin, overhang);
                }

                // At 180 degrees the cosine is -1 and the result equals top, room for one label
                // below the circle; near the top it is negative and Math.Max ignores it.
                float bottom = top - (Radius() + (float)Math.Cos(radians) * Radius());
                bottomMargin = Math.Max(bottomMargin, bottom);
            }

            ApplyMinimumMargins();
        }

        private void ApplyMinimumMargins()
        {
            // Spare space per side if the circle were centered: a bounds width of 300 and radius
            // 100 give 50, and likewise for height below.
            float horizontal = (bounds.Width - Radius() * 2f) / 2f;
            float vertical = (bounds.Height - Radius() * 2f) / 2f;

            // Both sides are set to the even share only when both fit within it, which centers the
            // circle; if either needs more, both keep their measured values. The vertical check
            // works the same way.
            if (leftMargin < horizontal && rightMargin < horizontal)
            {
                leftMargin = horizontal;
                rightMargin = horizontal;
            }

            if (topMargin < vertical && bottomMargin < vertical)
            {
                topMargin = vertical;
                bottomMargin = vertical;
            }
        }
    }
}
