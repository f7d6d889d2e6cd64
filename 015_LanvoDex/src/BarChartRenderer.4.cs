/*
 * Draws a bar chart's series as rectangles on a cartesian layout, either side by side or stacked.
 * Render picks the mode, and both modes pass each point to DrawBar. DrawBar gets the rectangle
 * from GetBarBounds, paints and adds it, then queues a label. The barWidth field is set by each
 * mode before any bar is drawn, and GetBarBounds reads it, so it must not be called on its own
 * first.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal class BarChartRenderer : ChartRenderer
{
	private readonly sprṾ chart;

	private float barWidth;

	private BarDirection Direction
	{
		get
		{
			return this.chart.ᜈ();
		}
	}

	public BarChartRenderer(sprṊ chart) : base(chart)
	{
		this.chart = (sprṾ)chart;
	}

	internal override void Render(sprᴠ axisLayout, sprᤣ context)
	{
		Grouping grouping = this.chart.ᜇ();
		// Stacked and PercentStacked go to RenderStacked; Clustered, Standard and any other value
		// are drawn clustered. Both casts throw if the layout is not a CartesianAxisLayout.
		switch (grouping)
		{
			case Grouping.PercentStacked:
			case Grouping.Stacked:
			{
				this.RenderStacked((CartesianAxisLayout)axisLayout, context);
				break;
			}
			case Grouping.Clustered:
			case Grouping.Standard:
			default:
			{
				this.RenderClustered((CartesianAxisLayout)axisLayout, context);
				break;
			}
		}
		this.ᜅ().ᜀ(axisLayout, context);
	}

	private void RenderClustered(CartesianAxisLayout layout, sprᤣ context)
	{
		// Each category slot is split among all series, so the bar width depends on the series
		// count.
		this.barWidth = layout.ᜀ(this.chart.ᜎ().Count, this.chart.ᜆ());
		PointF origin = layout.ᜍ();
		for (int i = 0; i < this.chart.ᜎ().Count; i++)
		{
			PlaneGeometry series = (PlaneGeometry)this.chart.ᜎ()[i];
			for (int j = 0; j < series.ᜉ(); j++)
			{
				AxisScale category = series.ᜎ().ᜀ(j);
				AxisScale value = series.ᜌ().ᜀ(j);
				PointF valuePoint;
				// A missing category or value puts both ends of the bar at the origin, so the bar
				// has zero length.
				if (category == null || value == null)
				{
					valuePoint = origin;
				}
				else
				{
					valuePoint = layout.ᜌ(category.ᜀ(), value.ᜀ());
				}
				this.DrawBar(this.chart.ᜎ().Count, i, j, origin, valuePoint, series, context);
			}
		}
	}

	private void RenderStacked(CartesianAxisLayout layout, sprᤣ context)
	{
		// Stacked bars share one slot, so the width is computed as if there were a single series.
		this.barWidth = layout.ᜀ(1, this.chart.ᜆ());
		PointF[] basePoints = BarChartRenderer.CreateBasePoints(this.chart, layout);
		foreach (PlaneGeometry series in this.chart.ᜎ())
		{
			for (int i = 0; i < series.ᜉ(); i++)
			{
				AxisScale category = series.ᜎ().ᜀ(i);
				AxisScale value = series.ᜌ().ᜀ(i);
				PointF valuePoint = category != null && value != null ? layout.ᜌ(category.ᜀ(), value.ᜀ()) : basePoints[i];
				this.DrawBar(1, 0, i, basePoints[i], valuePoint, series, context);
				// The next series starts where this bar ended. For example, a bar from y=100 to
				// y=80 is followed by one from y=80 to its own value point. A missing point keeps
				// the base unchanged.
				basePoints[i] = valuePoint;
			}
		}
	}

	private static PointF[] CreateBasePoints(sprṾ chart, CartesianAxisLayout layout)
	{
		// One base per category, so chart.fme() must be at least each series' point count. All
		// bases start at the point mapped for value 0.
		PointF[] basePoints = new PointF[chart.fme()];
		PointF origin = layout.ᜌ(chart.ᜄ().ᜋ(), 0f);
		for (int i = 0; i < basePoints.Length; i++)
		{
			basePoints[i] = origin;
		}
		return basePoints;
	}

	private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, PointF basePoint, PointF valuePoint, PlaneGeometry series, sprᤣ context)
	{
		RectangleF rectangleF = this.GetBarBounds(seriesCount, seriesIndex, basePoint, valuePoint);
		BrushedPath path = BrushedPath.ᜂ(rectangleF);
		// The fill is chosen per point through series.ᜅ()[pointIndex], so pointIndex must be valid
		// there too.
		BarPainter.ᜀ(path, series.ᜅ()[pointIndex].ᜃ(), (Color2)context.ᜃ().hqf(), series.ᜊ());
		context.ᜄ().ᜁ(path);
		sprₛ label = sprₛ.ᜀ(pointIndex, series, this.chart, context, rectangleF, basePoint, valuePoint);
		this.ᜀ(label);
	}

	private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF basePoint, PointF valuePoint)
	{
		// With barWidth 10 and 3 series, groupWidth is 30. Series 1 normally gets offset 10; when
		// chart.ᜄ().jta() is true the order is reversed and it gets 30 - 20 = 10, while series 0
		// gets 20.
		float groupWidth = this.barWidth * (float)seriesCount;
		float offset;
		if (this.chart.ᜄ().jta())
		{
			offset = groupWidth - this.barWidth * (float)(seriesIndex + 1);
		}
		else
		{
			offset = this.barWidth * (float)seriesIndex;
		}
		float left;
		if (this.Direction == BarDirection.Column)
		{
			left = valuePoint.X - groupWidth / 2f;
		}
		else
		{
			left = basePoint.X;
		}
		float top;
		if (this.Direction == BarDirection.Bar)
		{
			// For horizontal bars with value Y 100, groupWidth 30 and barWidth 10, top is 105.
			// Offset 0 spans 105–115 and offset 20 spans 85–95.
			top = valuePoint.Y + groupWidth / 2f - this.barWidth;
		}
		else
		{
			top = basePoint.Y;
		}
		float x;
		if (this.Direction == BarDirection.Column)
		{
			x = left + offset;
		}
		else
		{
			x = left;
		}
		float y;
		if (this.Direction == BarDirection.Bar)
		{
			y = top - offset;
		}
		else
		{
			y = valuePoint.Y;
		}
		float width;
		if (this.Direction == BarDirection.Column)
		{
			width = this.barWidth;
		}
		else
		{
			width = valuePoint.X - basePoint.X;
		}
		float height;
		if (this.Direction == BarDirection.Bar)
		{
			height = this.barWidth;
		}
		else
		{
			// This is negative when the value point lies below the base, and it is not normalized
			// here.
			height = basePoint.Y - valuePoint.Y;
		}
		return new RectangleF(x, y, width, height);
	}
}
