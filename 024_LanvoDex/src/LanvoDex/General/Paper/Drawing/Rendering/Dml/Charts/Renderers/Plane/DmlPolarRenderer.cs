/*
 * Lays out and draws a polar chart plane. Category positions become angles that start at an Arc's
 * -90 degree position, and value positions become distances from the plot center. Every drawn
 * point goes through polarDegree, which scales both inputs to the circle that fits the plot.
 * arrangeLayout widens the inherited margins x, right, y and bottom so the category labels fit
 * around that circle, then centers it. The grid, label and polygon methods then draw spokes, tick
 * labels and one ring polygon per value tick, reading both axes' ticks.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Formatting;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Shapes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Legend;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.Plane
{
    /// <summary>
    /// Polar plane renderer; axis supplies the angular (category) scale and vAxis the radial
    /// (value) scale.
    /// </summary>
    internal class DmlPolarRenderer : DmlPlaneRenderer
    {
        /// <summary>
        /// The radar flag is only handed to SetEnableCombination; this class does not read it
        /// again.
        /// </summary>
        internal DmlPolarRenderer (DmlChartAxis a, DmlChartAxis va, ShapeFactory sf, RectangleF registerRect, bool radar) : base (a, va, sf, registerRect)
        {
            SetEnableCombination (radar);
        }

        public override DmlChartPlaneType GetPlaneType()
        {
            return DmlChartPlaneType.Polar;
        }

        /// <summary>
        /// Half of the smaller plot side, so the circle fits both ways; a 200 by 100 plot gives 50.
        /// </summary>
        internal float GetPolarRadius()
        {
            if (!(GetWidth() > GetHeight()))
            {
                return GetWidth() / 2;
            }
            return GetHeight() / 2;
        }

        /// <summary>
        /// Screen distance between consecutive value ticks along a radius.
        /// </summary>
        private float GetPolarValueInterval()
        {
            return GetPolarRadius() / (vAxis.GetTicks().Length - 1);
        }

        /// <summary>
        /// Label step for the value axis; drawLabels draws only ticks whose index is a multiple of
        /// it.
        /// </summary>
        private int GetAstParam()
        {
            return ChartLayoutUtils.GetLabelStep (GetPolarValueInterval(), vAxis.GetTextProperties(), owner);
        }
        /// <summary>
        /// Pixels per value unit: with radius 100 and a value range of 50, each unit is 2 pixels.
        /// </summary>
        private float GetRadiusPerValue()
        {
            return GetPolarRadius() / vAxis.GetRange();
        }
        /// <summary>
        /// Degrees per category unit: a category range of 4 gives 90 degrees per unit.
        /// </summary>
        private float GetDegreePerPoint()
        {
            return 360f / axis.GetRange();
        }
		
        /// <summary>
        /// When categoryFirst is false the two arguments swap roles, so the first one becomes the
        /// radius and the second the angle.
        /// </summary>
        public override PointF GetPoint (float degree, float value)
        {
            float angel;
            float radius;
            if (categoryFirst) {
                angel = degree;
            } else {
                angel = value;
            }
            if (categoryFirst) {
                radius = value;
            } else {
                radius = degree;
            }
            return polarDegree (angel, radius);
        }

        /// <summary>
        /// Both inputs are first shifted by their axis minimum, so the minimum value sits at the
        /// center and the minimum category at the starting angle.
        /// </summary>
        private PointF polarDegree(float degree, float value)
        {
            degree -= axis.GetMinimum();
            value -= vAxis.GetMinimum();

            // When MathUtils.CompareDouble accepts the shifted value, the center is returned
            // directly and no zero-size arc is built.
            if (MathUtils.CompareDouble (value))
            {
                return GetAxisPoint();
            }

            // Example: category minimum 0, range 4, category 1 gives 90 degrees; value 25 with 2
            // pixels per unit gives radius 50.
            float angle = degree * GetDegreePerPoint();
            float radius = value * GetRadiusPerValue();

            PointF center = GetAxisPoint();
            // The point is the end of an arc on a square of side 2r around the center, starting at
            // -90 and sweeping the computed angle.
            RectangleF rt = new RectangleF (center.X - radius, center.Y - radius, radius * 2, radius * 2);

            Arc arc = new Arc (rt, -90, angle);
            return arc.GetEnd();
        }

        public override PointF GetAxisPoint()
        {
            return new PointF (x + GetWidth() / 2, y + GetHeight() / 2);
        }

        /// <summary>
        /// One spoke per category tick, from the center to the ring at the value maximum, plus that
        /// tick's mark.
        /// </summary>
        protected override void drawGrid()
        {
            PointF center = GetAxisPoint();

            DmlChartAxisTick[] aTicks = axis.GetTicks();
            for (int i = 0; i < aTicks.Length; i++)
            {
                DmlChartAxisTick atick = aTicks [i];
                PointF edge = polarDegree (atick.GetPoint(), vAxis.GetMaximum());
                valueGridPoints (center, edge, vAxis.GetShapeProperties());
                drawTickMark (atick, false);
            }
        }

        protected override void drawLabels()
        {
            for (int i = 0; i < vAxis.GetTicks().Length; i++)
            {
                if ((i % GetAstParam()) != 0)
                    continue;
                drawTickMark (vAxis.GetTicks() [i], true);
            }
        }

        /// <summary>
        /// value selects which axis this tick belongs to, and so which point is fixed and which
        /// comes from the tick.
        /// </summary>
        protected override void drawTickLabel (DmlChartAxisTick tick, bool value)
        {
            DmlChartAxis labelAxis;
            if (value)
            {
                labelAxis = vAxis;
            }
            else
            {
                labelAxis = axis;
            }

            float degree;
            if (value)
            {
                // Value labels are placed along the spoke at the category maximum.
                degree = axis.GetMaximum();
            }
            else
            {
                degree = tick.GetPoint();
            }

            float radius;
            if (value)
            {
                radius = tick.GetPoint();
            }
            else
            {
                radius = vAxis.GetMaximum();
            }

            PointF edge = polarDegree (degree, radius);
            PointF labelPoint = edge;
            DmlChartAxisLabel target = tick.CreateLabel (owner.GetShapeFactory(), labelAxis.GetTextProperties(), labelAxis.GetShapeProperties(), owner);

            if (value)
            {
                // Value label sits left of its ring point by its width plus category_overlap,
                // centered vertically.
                labelPoint = new PointF (edge.X - (target.GetBounds().Width + category_overlap), edge.Y - target.GetBounds().Height / 2);
            }
            else
            {
                // Category labels are pushed away from the circle by angle: above at 0, right for
                // 0 to 180, below at 180, left for 180 to 360. An angle of 360 matches no branch,
                // so that label stays at the edge point itself.
                float angle = (tick.GetPoint() - axis.GetMinimum()) * GetDegreePerPoint();
                if (angle == 0)
                {
                    labelPoint = new PointF (edge.X - target.GetBounds().Width / 2, edge.Y - (target.GetBounds().Height + value_overlap));
                }
                else if (0 < angle && angle < 180f)
                {
                    labelPoint = new PointF (edge.X + value_overlap, edge.Y - target.GetBounds().Height / 2);
                }
                else if (angle == 180f)
                {
                    labelPoint = new PointF (edge.X - target.GetBounds().Width / 2, edge.Y + value_overlap);
                }
                else if (180f < angle && angle < 360f)
                {
                    labelPoint = new PointF (edge.X - target.GetBounds().Width - value_overlap, edge.Y - target.GetBounds().Height / 2);
                }
            }

            // The label shape is moved to its computed corner before the owner's shape manager
            // takes it.
            target.GetShape().GetTransform().Translate (labelPoint.X, labelPoint.Y);
            owner.GetShapeManager().Add ((ShapeGroup)target.GetShape());
        }

        protected override void drawAxis()
        {
        }

        /// <summary>
        /// Minor polygons are added before major ones.
        /// </summary>
        protected override void drawGridLines()
        {
            if (vAxis.GetMinorGridLines() != null)
            {
                drawGridPolygons (false);
            }
            if (vAxis.GetMajorGridLines() != null)
            {
                drawGridPolygons (true);
            }
        }

        /// <summary>
        /// For every value tick, a polygon joins the points at that value on each category tick,
        /// giving concentric rings. GetPoint is used so the categoryFirst swap applies.
        /// </summary>
        private void drawGridPolygons (bool major)
        {
            DmlChartAxisTick[] ticks;
            if (major)
            {
                ticks = vAxis.GetTicks();
            }
            else
            {
                ticks = vAxis.GetMinorTicks();
            }

            DmlChartLineProperty lineProp;
            if (major)
            {
                lineProp = vAxis.GetMajorGridLines();
            }
            else
            {
                lineProp = vAxis.GetMinorGridLines();
            }

            for (int i = 0; i < ticks.Length; i++)
            {
                DmlChartAxisTick tick = ticks [i];
                PointF[] points = new PointF [axis.GetTicks().Length];
                for (int j = 0; j < axis.GetTicks().Length; j++)
                {
                    DmlChartAxisTick atick = axis.GetTicks() [j];
                    points [j] = GetPoint (atick.GetPoint(), tick.GetPoint());
                }
                drawPolygon (points, lineProp, major);
            }
        }

        /// <summary>
        /// y starts at top plus value_overlap; each category label can then only raise x, right or
        /// bottom through Math.Max, so the widest need on each side wins.
        /// </summary>
        protected override void arrangeLayout()
        {
            float start = top + value_overlap;
            y = start;

            DmlChartAxisTick[] axisTicks = axis.GetTicks();
            for (int i = 0; i < axisTicks.Length; i++)
            {
                DmlChartAxisTick tick = axisTicks [i];
                float degree = (tick.GetPoint() - axis.GetMinimum()) * GetDegreePerPoint();
                double radian = MathUtils.ConvertToRadian (degree);

                DmlChartAxisLabel tickLabel = tick.CreateLabel (owner.GetShapeFactory(), axis.GetTextProperties(), axis.GetShapeProperties(), owner);
                RectangleF target = tickLabel.GetBounds();
                float labelWidth = target.Width + value_overlap;

                if (degree == 0 || degree == 180f)
                {
                    // Labels at 0 or 180 are centered on the spoke, so each side needs half the
                    // label width beyond the radius.
                    x = Math.Max (x, labelWidth / 2 - GetPolarRadius());
                    right = Math.Max (right, labelWidth / 2 - GetPolarRadius());
                }

                // Overflow past the circle's bounding square on the side: label width minus the
                // gap between the edge point and that side. With radius 100 and width 40, 90
                // degrees gives 40 and 30 degrees gives -10, which adds no margin.
                float turningPoint = labelWidth - (GetPolarRadius() - (float)Math.Abs (Math.Sin (radian)) * GetPolarRadius());
                if (0 < degree && degree < 180f)
                {
                    right = Math.Max (right, turningPoint);
                }
                else if (180f < degree && degree < 360f)
                {
                    x = Math.Max (x, turningPoint);
                }

                // The cosine term makes the top label (angle 0) lower this value by twice the
                // radius.
                float topH = start - (GetPolarRadius() + (float)Math.Cos (radian) * GetPolarRadius());
                bottom = Math.Max (bottom, topH);
            }

            centerPlot();
        }

        /// <summary>
        /// horizontal and vertical are the margins that would center the circle inside maximum.
        /// Example: width 300 and radius 100 give 50, so x 10 and right 30 both become 50. When
        /// either margin already exceeds that, both are left unchanged.
        /// </summary>
        private void centerPlot()
        {
            float horizontal = (maximum.Width - GetPolarRadius() * 2) / 2;
            float vertical = (maximum.Height - GetPolarRadius() * 2) / 2;

            if (x < horizontal && right < horizontal)
            {
                x = horizontal;
                right = horizontal;
            }
            if (y < vertical && bottom < vertical)
            {
                y = vertical;
                bottom = vertical;
            }
        }
    }
}
