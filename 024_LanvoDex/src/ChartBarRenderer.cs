/*
 * Draws bar or column chart shapes: Render picks a stacked or a clustered layout from the model's
 * grouping, then calls hho().irs with the same canvas and state. The clustered layout places every
 * series side by side in a group, with each bar starting at a shared origin. The stacked layout
 * uses one slot per category, where each series' bar starts where the previous series' bar ended
 * at that point index. Each layout sets barSize before calling DrawBar, because GetBarBounds reads
 * it.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class ChartBarRenderer : ChartElementBase
{
    public ChartBarRenderer(ChartHost host)
        : base(host)
    {
        // A host that is not a ChartModel2 throws InvalidCastException here.
        chart = (ChartModel2)host;
    }

    private BarDirection Direction
    {
        get
        {
            return chart.fnv();
        }
    }

	internal override void Render(ChartCanvas canvas, RenderState state)
	{
		Grouping grouping = chart.fny();
		// Standard, Clustered and any unlisted grouping value all use the clustered layout.
		switch (grouping)
		{
		case Grouping.Stacked:
		case Grouping.PercentStacked:
			RenderStacked(canvas, state);
			break;
		case Grouping.Standard:
		case Grouping.Clustered:
		default:
			RenderClustered(canvas, state);
			break;
		}
		hho().irs(canvas, state);
	}

	private void RenderClustered(ChartLayer layer, RenderState state)
	{
		// Sizes each bar so that fnl().Count series share one category slot.
		barSize = layer.abqa(chart.fnl().Count, chart.fnw());
		System.Drawing.PointF origin = layer.__n9400f1b21cb527d7fa3d3eab();
		for (int seriesIndex = 0; seriesIndex < chart.fnl().Count; seriesIndex++)
		{
			ChartSeries series = (ChartSeries)chart.fnl()[seriesIndex];
			for (int pointIndex = 0; pointIndex < series.absv(); pointIndex++)
			{
				DataValue xValue = series.abss().adxf(pointIndex);
				DataValue yValue = series.abst().adxf(pointIndex);
				System.Drawing.PointF point;
				// A missing x or y value gives a zero-length bar at the origin rather than
				// skipping the point.
				if (xValue == null || yValue == null)
				{
					point = origin;
				}
				else
				{
					point = layer.__n4ec9599fc203d176a301536c(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c());
				}
				System.Drawing.PointF barEnd = point;
				DrawBar(chart.fnl().Count, seriesIndex, pointIndex, origin, barEnd, series, state);
			}
		}
	}

	private void RenderStacked(ChartLayer layer, RenderState state)
	{
		// Stacked bars fill a whole slot, so the size is computed for one series and DrawBar gets
		// count 1 and index 0.
		barSize = layer.abqa(1, chart.fnw());
		System.Drawing.PointF[] baselines = CreateBaselines(chart, layer);
		foreach (ChartSeries series in chart.fnl())
		{
			for (int pointIndex = 0; pointIndex < series.absv(); pointIndex++)
			{
				DataValue xValue = series.abss().adxf(pointIndex);
				DataValue yValue = series.abst().adxf(pointIndex);
				// Needs series.absv() no greater than model.fnr(), or baselines[pointIndex] is out
				// of range.
				System.Drawing.PointF point = xValue != null && yValue != null ? layer.__n4ec9599fc203d176a301536c(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c()) : baselines[pointIndex];
				System.Drawing.PointF barEnd = point;
				DrawBar(1, 0, pointIndex, baselines[pointIndex], barEnd, series, state);
				// This bar's end becomes the start of the next series' bar at the same index; a
				// missing value leaves the baseline where it was.
				baselines[pointIndex] = point;
			}
		}
	}

	private static System.Drawing.PointF[] CreateBaselines(ChartModel2 model, ChartLayer layer)
	{
		// Makes one baseline per fnr() category, all at the point mapped from mhv() and 0.
		System.Drawing.PointF[] baselines = new System.Drawing.PointF[model.fnr()];
		System.Drawing.PointF start = layer.__n4ec9599fc203d176a301536c(model.__nd4735e3a265e16eee03f5971().mhv(), 0f);
		for (int i = 0; i < baselines.Length; i++)
		{
			baselines[i] = start;
		}
		return baselines;
	}

	private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, System.Drawing.PointF start, System.Drawing.PointF end, ChartSeries series, RenderState state)
	{
		System.Drawing.RectangleF bounds = GetBarBounds(seriesCount, seriesIndex, start, end);
		Panel panel = Panel.fik(bounds);
		LayoutHelper.wka(panel, series.abtc().kqq(pointIndex).pat(), (ChartPalette)state.vbj().iuk(), series.absm());
		state.vbi().fhz(panel);
		PointRenderInfo info = PointRenderInfo.abrs(pointIndex, series, chart, state, bounds, start, end);
		__n5feceb66ffc86f38d952786c(info);
	}

	private RectangleF GetBarBounds(int seriesCount, int seriesIndex, System.Drawing.PointF start, System.Drawing.PointF end)
	{
		float groupSize = barSize * (float)seriesCount;
		// When mia() is true, the series order within the group is reversed: with 3 series, series
		// 0 gets offset 2*barSize instead of 0.
		float offset = (chart.__nd4735e3a265e16eee03f5971().mia() ? (groupSize - barSize * (float)(seriesIndex + 1)) : (barSize * (float)seriesIndex));
		// Columns are centred on end.X. For example, barSize 10, 3 series and end.X 100 give
		// groupSize 30 and baseX 85, so series 1 starts at x 95.
		float baseX = ((Direction == BarDirection.Column) ? (end.X - groupSize / 2f) : start.X);
		float baseY = ((Direction == BarDirection.Bar) ? (end.Y + groupSize / 2f - barSize) : start.Y);
		float x = ((Direction == BarDirection.Column) ? (baseX + offset) : baseX);
		float y = ((Direction == BarDirection.Bar) ? (baseY - offset) : end.Y);
		float width = ((Direction == BarDirection.Column) ? barSize : (end.X - start.X));
		// For columns, height is start.Y - end.Y, so it is positive when the end lies above the
		// start on screen.
		float height = ((Direction == BarDirection.Bar) ? barSize : (start.Y - end.Y));
		return new RectangleF(x, y, width, height);
	}
}
