/*
 * Draws bar and column charts. RenderChart picks the stacked or the clustered layout from the
 * grouping, and both set the shared m_barWidth before walking each series' points.
 * RenderDatapointBar turns a baseline point and a value point into a rectangle, fills and draws
 * it, then records a BarDrawArgs on this renderer. GetRendering().Render runs only after every bar
 * has been added.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartRenderer : ChartRendererBase
{
	public BarChartRenderer(ChartContext chartContext)
		: base(chartContext)
	{
		m_group = (ChartModel)chartContext;
	}

	private BarDirection Direction
	{
		get { return m_group.GetBarDirection(); }
	}

	internal override void RenderChart(RenderContext context, DrawOptions options)
	{
        switch (m_group.GetGrouping())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                    // PercentStacked takes the same path as Stacked here.
                    RenderStackedBarOrPercentStackedBar((PlotArea)context, options);
                    break;
            case Grouping.Clustered:
            case Grouping.Standard:
            default:
                    RenderClusteredBar((PlotArea)context, options);
                    break;
        }
        GetRendering().Render(context, options);
	}

	private void RenderClusteredBar(PlotArea plotArea, DrawOptions options)
	{
		IList list = m_group.GetSeries();
		// The bar width is split across all series, so each series gets one slot inside every
		// category group.
		m_barWidth = plotArea.GetBarWidth(list.Count, m_group.GetGapWidth());
		// This point is the baseline of every clustered bar and also the fallback for a missing
		// value, so a missing value gives a bar with zero length.
		PointF point = plotArea.NewPointF();
		for (int i = 0; i < list.Count; i++)
		{
			ChartSeries chartSeries = (ChartSeries)list[i];
			for (int j = 0; j < chartSeries.GetPointCount(); j++)
			{
				DataPoint xValue = chartSeries.GetXValues().GetPoint(j);
				DataPoint value = chartSeries.GetValues().GetPoint(j);
				PointF pointF;
				if (xValue != null && value != null)
				{
					pointF = plotArea.NewPointF(xValue.GetValue(), value.GetValue());
				}
				else
				{
					pointF = point;
				}
				RenderDatapointBar(list.Count, i, j, point, pointF, chartSeries, options);
			}
		}
	}

	private void RenderStackedBarOrPercentStackedBar(PlotArea plotArea, DrawOptions options)
	{
		// Stacked bars fill the whole group slot, so they use a count of 1 and column index 0.
		m_barWidth = plotArea.GetBarWidth(1, m_group.GetGapWidth());
		// Each point index i reads array[i], so no series may have more points than there are
		// categories.
		PointF[] array = CreateBaselines(m_group, plotArea);
		foreach (ChartSeries item in m_group.GetSeries())
		{
			for (int i = 0; i < item.GetPointCount(); i++)
			{
				DataPoint xValue = item.GetXValues().GetPoint(i);
				DataPoint value = item.GetValues().GetPoint(i);
				PointF pointF = xValue != null && value != null ? plotArea.NewPointF(xValue.GetValue(), value.GetValue()) : array[i];
				RenderDatapointBar(1, 0, i, array[i], pointF, item, options);
				// The next series uses this point as its baseline; a missing value keeps the
				// previous baseline and draws a zero-length bar.
				array[i] = pointF;
			}
		}
	}

	private static PointF[] CreateBaselines(ChartModel group, PlotArea plotArea)
	{
		PointF[] array = new PointF[group.GetCategoryCount()];
		PointF point = plotArea.NewPointF(group.GetXAxis().GetMinimum(), 0f);
		for (int num = 0; num < array.Length; num++)
		{
			array[num] = point;
		}
		return array;
	}

	private void RenderDatapointBar(int count, int column_index, int row_index, PointF baseline, PointF vector, ChartSeries series, DrawOptions options)
	{
		// The same rectangle is used for drawing and for the recorded draw args.
		RectangleF point_rect_shadow = GetPointRectShadow(count, column_index, baseline, vector);
		ShapeGeometry shape = ShapeGeometry.Rectangle(point_rect_shadow);
		ShapeFormatter.Apply(shape, series.GetConfiguration().GetPoint(row_index).GetShapeProperties(), (FillFormat)options.GetStyle().GetFill(), series.GetOutlineFormat());
		options.GetSurface().Draw(shape);
		BarDrawArgs c = BarDrawArgs.Create(row_index, series, m_group, options, point_rect_shadow, baseline, vector);
		this.Add(c);
	}

	private RectangleF GetPointRectShadow(int count, int column_index, PointF baseline, PointF vector)
	{
		float groupWidth = m_barWidth * count;
		float offset;
		float left;
		float top;
		float x;
		float y;
		float width;
		float height;
		// A reversed axis mirrors the series order within the group. For example, with count 3 and
		// width 10, index 0 gets offset 20 instead of 0.
		if (m_group.GetXAxis().IsReversed())
		{
			offset = groupWidth - m_barWidth * (column_index + 1);
		}
		else
		{
			offset = m_barWidth * column_index;
		}
		// Example for a column with count 3, width 10, index 1: groupWidth is 30 and offset is 10,
		// so x = vector.X - 15 + 10 and width is 10.
		if (Direction == BarDirection.Column)
		{
			left = vector.X - groupWidth / 2f;
		}
		else
		{
			left = baseline.X;
		}
		if (Direction == BarDirection.Bar)
		{
			top = vector.Y + groupWidth / 2f - m_barWidth;
		}
		else
		{
			top = baseline.Y;
		}
		if (Direction == BarDirection.Column)
		{
			x = left + offset;
		}
		else
		{
			x = left;
		}
		if (Direction == BarDirection.Bar)
		{
			y = top - offset;
		}
		else
		{
			y = vector.Y;
		}
		if (Direction == BarDirection.Column)
		{
			width = m_barWidth;
		}
		else
		{
			width = vector.X - baseline.X;
		}
		if (Direction == BarDirection.Bar)
		{
			height = m_barWidth;
		}
		else
		{
			// The height is measured from the value point down to the baseline, so values below
			// the baseline give a negative height.
			height = baseline.Y - vector.Y;
		}
		return new RectangleF(x, y, width, height);
	}
}
