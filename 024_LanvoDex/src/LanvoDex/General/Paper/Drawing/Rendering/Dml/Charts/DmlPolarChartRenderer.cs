/*
 * Lays out a polar chart plane. Category values become angles spread evenly over 360 degrees and
 * measured from the top, and value-axis values become distances from the plot center.
 * GetPolarPoint does that mapping, and every layout step uses it. Spokes run from the center to
 * the maximum radius. Each gridline ring joins one point per category. Labels sit beside their
 * mapped points. MeasureMargins grows the margins to fit the category labels around the circle,
 * then CenterPlot centers the circle when the plot bounds leave spare room.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
    internal class DmlPolarChartRenderer : DmlChartRenderer
    {
        internal DmlPolarChartRenderer(DmlChartAxis categoryAxis, DmlChartAxis valueAxis, DmlChartCanvas planeArea, RectangleF bounds, bool performLayout)
            : base(categoryAxis, valueAxis, planeArea, bounds)
        {
            Initialize(performLayout);
        }

        public override DmlChartPlaneType PlaneType
        {
            get { return DmlChartPlaneType.Polar; }
        }

        #region Properties

        internal float OuterRadius
        {
            // The circle fits the smaller side: a 300 by 200 plot gives a radius of 100.
            get { return Math.Min(Width, Height) / 2; }
        }

        private float LayerStep
        {
            // Splits the radius among the gaps between value-axis categories: five categories
            // leave four gaps, so a radius of 100 gives 25.
            get { return OuterRadius / (ValueAxis.Categories.Length - 1); }
        }

        private int LayerStepInterval
        {
            get { return DmlMath.PixelsToCoords(LayerStep, ValueAxis.TextProperties, DmlPlaneArea); }
        }

        private float AngleStep
        {
            // Serves as the pixels-per-value-unit scale along the radius in GetPolarPoint.
            get { return OuterRadius / ValueAxis.CategoryCount; }
        }

        private float CategoriesAngle
        {
            // Degrees per category unit: four categories give 90.
            get { return 360F / CategoryAxis.CategoryCount; }
        }

        public override PointF Location
        {
            // The circle center, shifted by the left and top margins.
            get { return new PointF(_marginLeft + Width / 2, _marginTop + Height / 2); }
        }

        #endregion

        public override PointF GetPointByValue(float x, float y)
        {
            // With swapped axes, x supplies the angle and y the radius.
            float angleValue = _swapAxes ? x : y;
            float radiusValue = _swapAxes ? y : x;
            return GetPolarPoint(angleValue, radiusValue);
        }

        private PointF GetPolarPoint(float angleValue, float radiusValue)
        {
            angleValue -= CategoryAxis.Minimum;
            radiusValue -= ValueAxis.Minimum;
            // A zero radius maps straight to the center, so no zero-size arc rectangle is built.
            if (DmlGeometry.IsZero(radiusValue))
            {
                return Location;
            }

            // The values are already shifted by the axis minimums, so the first category sits at
            // angle 0 and the value minimum at the center.
            float angle = angleValue * CategoriesAngle;
            float radius = radiusValue * AngleStep;
            PointF center = Location;
            RectangleF rect = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
            // The arc starts at -90 degrees, the top of the circle in y-down coordinates, and its
            // end point is the mapped position.
            DmlPositionArc arc = new DmlPositionArc(rect, -90d, angle);
            return arc.GetEndPoint();
        }

        #region Automated methods

        protected override void LayoutCategories()
        {
            var center = Location;
            foreach (DmlChartAxisCategory category in CategoryAxis.Categories)
            {
                // Each spoke reaches the value maximum, which is the outer circle.
                PointF location = GetPolarPoint(category.Value, ValueAxis.Maximum);
                DrawAxisLine(center, location, ValueAxis.ShapeProperties);
                DrawCategoryOrItemText(category, false);
            }
        }

        protected override void LayoutGridLines()
        {
            if (ValueAxis.MinorGridlines != null)
            {
                DrawGridLines(false);
            }
            if (ValueAxis.MajorGridlines != null)
            {
                DrawGridLines(true);
            }
        }

        protected override void LayoutItems()
        {
            int itemCount = 0;
            while (itemCount < ValueAxis.Categories.Length)
            {
                // Draws only every LayerStepInterval-th value label: an interval of 2 draws
                // indices 0, 2 and 4.
                if (itemCount % LayerStepInterval == 0)
                {
                    DrawCategoryOrItemText(ValueAxis.Categories[itemCount], true);
                }
                itemCount++;
            }
        }

        protected override void LayoutLabel(DmlChartAxisCategory category, bool isValue)
        {
            DmlChartAxis axis = isValue ? ValueAxis : CategoryAxis;
            // Value labels line up along the spoke at the category maximum, and category labels
            // sit on the outer circle.
            float angleValue = isValue ? CategoryAxis.Maximum : category.Value;
            float radiusValue = isValue ? category.Value : ValueAxis.Maximum;
            PointF location = GetPolarPoint(angleValue, radiusValue);
            PointF position = location;
            DmlChartLabel label = category.CreateLabel(DmlPlaneArea.Scale, axis.TextProperties, axis.ShapeProperties, DmlPlaneArea);

            if (isValue)
            {
                // Value labels go left of their point, centered vertically, with _labelIndent as
                // the gap.
                position = new PointF(location.X - (label.Bounds.Width + _labelIndent), location.Y - label.Bounds.Height / 2f);
            }
            else
            {
                float angle = (category.Value - CategoryAxis.Minimum) * CategoriesAngle;
                // The angle picks the side: exactly 0 puts the label above, 0 to 180 to the right,
                // exactly 180 below, and 180 to 360 to the left. Any other angle leaves the label
                // at the point itself.
                if (angle == 0f)
                {
                    position = new PointF(location.X - label.Bounds.Width / 2f, location.Y - (label.Bounds.Height + _labelSpacing));
                }
                else if (angle > 0f && angle < 180f)
                {
                    position = new PointF(location.X + _labelSpacing, location.Y - label.Bounds.Height / 2f);
                }
                else if (angle == 180f)
                {
                    position = new PointF(location.X - label.Bounds.Width / 2f, location.Y + _labelSpacing);
                }
                else if (angle > 180f && angle < 360f)
                {
                    position = new PointF(location.X - label.Bounds.Width - _labelSpacing, location.Y - label.Bounds.Height / 2f);
                }
            }

            label.Element.Transform.Translate(position.X, position.Y);
            DmlPlaneArea.Elements.Add(label.Element);
        }

        protected override void LayoutTickMarks()
        {
        }

        private void DrawGridLines(bool major)
        {
            // Each item becomes one ring, at that item's value as the radius.
            DmlChartAxisCategory[] items = major ? ValueAxis.Categories : ValueAxis.MinorCategories;
            DmlChartAxisGridlines gridlines = major ? ValueAxis.MajorGridlines : ValueAxis.MinorGridlines;
            foreach (DmlChartAxisCategory item in items)
            {
                // There is one vertex per category, so each ring is a polygon through the spokes,
                // not a circle.
                PointF[] pts = new PointF[CategoryAxis.Categories.Length];
                for (int pointCount = 0; pointCount < CategoryAxis.Categories.Length; pointCount++)
                {
                    DmlChartAxisCategory cat = CategoryAxis.Categories[pointCount];
                    pts[pointCount] = GetPolarPoint(cat.Value, item.Value);
                }
                DrawGridLine(pts, gridlines, major);
            }
        }

        #endregion

        #region Layout

        protected override void MeasureMargins()
        {
            // The top margin is fixed, while the other margins only grow through Math.Max.
            float top = _topOffset + _labelSpacing;
            _marginTop = top;
            foreach (DmlChartAxisCategory category in CategoryAxis.Categories)
            {
                float angle = (category.Value - CategoryAxis.Minimum) * CategoriesAngle;
                double radians = DmlGeometry.DegreesToRadians(angle);
                DmlChartLabel label = category.CreateLabel(DmlPlaneArea.Scale, CategoryAxis.TextProperties, CategoryAxis.ShapeProperties, DmlPlaneArea);
                float labelWidth = label.Bounds.Width + _labelSpacing;

                if (angle == 0f || angle == 180f)
                {
                    _marginLeft = Math.Max(_marginLeft, labelWidth / 2f - OuterRadius);
                    _marginRight = Math.Max(_marginRight, labelWidth / 2f - OuterRadius);
                }

                // |sin| times R is the point's horizontal distance from the center, so R minus
                // that is the room left to the square's edge. At 90 degrees the room is 0, and the
                // whole label width, spacing included, overflows.
                float overflow = labelWidth - (OuterRadius - (float)Math.Abs(Math.Sin(radians)) * OuterRadius);
                if (angle > 0f && angle < 180f)
                {
                    _marginRight = Math.Max(_marginRight, overflow);
                }
                else if (angle > 180f && angle < 360f)
                {
                    _marginLeft = Math.Max(_marginLeft, overflow);
                }

                // At 180 degrees the cosine is -1, giving bottom = top. At 0 degrees it gives top
                // minus 2R.
                float bottom = top - (OuterRadius + (float)Math.Cos(radians) * OuterRadius);
                _marginBottom = Math.Max(_marginBottom, bottom);
            }
            // Runs after the margins are measured, so it only widens margins that are below the
            // centering amount.
            CenterPlot();
        }

        private void CenterPlot()
        {
            // Half of the unused width: a plot 500 wide with radius 100 gives 150 per side.
            float horizontal = (_plotBounds.Width - OuterRadius * 2f) / 2f;
            float vertical = (_plotBounds.Height - OuterRadius * 2f) / 2f;

            // Both sides must fit before centering, so a label that needs a wider margin keeps its
            // measured value.
            if (_marginLeft < horizontal && _marginRight < horizontal)
            {
                _marginLeft = horizontal;
                _marginRight = horizontal;
            }

            if (_marginTop < vertical && _marginBottom < vertical)
            {
                _marginTop = vertical;
                _marginBottom = vertical;
            }
        }

        #endregion
    }
}
