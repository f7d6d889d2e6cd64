/*
 * Lays out a chart's series axis, with two cases depending on whether the chart type is
 * Surface3DChart. For surface charts, the interval is the plot length divided by the depth count,
 * labels use the base angle, and HasOffset is true. Otherwise the start offset is zero, the axis
 * length is split evenly across one slot per series, and labels are drawn at 90.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Concrete;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Effect;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Formatting;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Structure;

using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class SeriesAxisRenderer : AxisRendererBase
	{
        internal SeriesAxisRenderer(ChartData A_0, AxisModel A_1, PlotArea A_2, RectangleF A_3, bool A_4) : base(A_0, A_1, A_2, A_3, A_4)
        {
        }

        protected override void CalculateLayout()
        {
            if (IsSurfaceChart())
            {
                // Returns early and leaves startOffset untouched in the surface case.
                SetInterval(GetPlotLength() / chartModel.GetDepthCount());

                return;
            }

            startOffset = 0;
            // An axis length of 300 with 3 series gives an interval of 100.
            interval = GetAxisLength() / GetCategoryCount();
        }

        protected override int GetLabelAngle()
        {
            return (IsSurfaceChart()) ? base.GetLabelAngle() : 90;
        }

        protected override int GetCategoryCount()
        {
            // A surface chart counts one fewer category than it has series, so 4 series give 3
            // categories.
            return (IsSurfaceChart()) ? chartModel.Series().Count - 1 : chartModel.Series().Count;
        }

        protected override bool HasOffset()
        {
            return (IsSurfaceChart());
        }

        private bool IsSurfaceChart()
        {
            return chartModel.ChartType() == DmlChartType.Surface3DChart;
        }

        internal Orientation GetOrientation()
        {
            return axisModel.Scaling().Orientation();
        }

        internal AxisLabel[] GetLabels()
        {
            return axisModel.TickLabels().Items();
        }
	}
