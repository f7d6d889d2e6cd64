/*
 * Renders the chart's series as circles. For each data point, every value index whose label,
 * bubble-size and value entries are all present becomes an anchor: the plane positions it from the
 * first two entries, and the third sets its diameter. Each anchor yields a circle path in the
 * current render state plus a label layout. Diameters are scaled against the largest value across
 * all series, computed on first use and cached. The legend has one entry per category when the
 * first data point's renderer pvs() is true, otherwise one per series.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SurfaceSeriesRenderer : ChartSeriesBuilder
{
	/// <summary>
	/// The chart itself, cast through object to BubbleChartSeries, so a chart of any other type
	/// fails at run time when the renderer is constructed.
	/// </summary>
	private readonly BubbleChartSeries series;

	/// <summary>
	/// NaN marks the maximum as not yet computed; MaxBubbleValue fills it on first use.
	/// </summary>
	private float maxBubbleValue = float.NaN;

	public SurfaceSeriesRenderer(DmlChartBase chart)
		: base(chart)
	{
		series = (BubbleChartSeries)(object)chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float MaxBubbleValue()
	{
		if (float.IsNaN(maxBubbleValue))
		{
			ComputeMaxBubbleValue();
		}
		return maxBubbleValue;
	}

	internal override void RenderPlot(IPlaneLayout plane, ChartRenderContext context)
	{
		// DataTable.Render runs before any bubble is added for this plane.
		DataTable.Render(plane, context);
		foreach (DataPoint dataPoint in series.GetSeriesList())
		{
			Anchor[] array = GetAnchors(dataPoint, (CartesianPlaneRenderer)plane);
			for (int i = 0; i < array.Length; i++)
			{
				Anchor anchor = array[i];
				PointF pointF = anchor.Origin;
				RectangleF bounds = new RectangleF(pointF.X - anchor.Scale / 2f, pointF.Y - anchor.Scale / 2f, anchor.Scale, anchor.Scale);
				PathGeometry2 bubble = CreateBubbleShape(dataPoint.GetIndex(), dataPoint.GetRenderer().pvs(i), bounds, context);
				context.CurrentState().hvi(bubble);
				LabelLayout label = LabelLayout.CreateFromMarker(i, dataPoint, series, context, anchor);
				this.AddLabelLayout(label);
			}
		}
	}

	protected override void AddCategoryEntries(LegendLayout legend, ChartRenderContext context)
	{
		// The first data point's renderer decides whether the legend lists categories or series.
		DataPoint dataPoint = (DataPoint)series.GetSeriesList()[0];
		if (!dataPoint.GetRenderer().pvs())
		{
			AddSeries(legend, context);
			return;
		}
		string[] labels = ChartSeriesBuilder.GetCategoryLabels(series, dataPoint);
		for (int i = 0; i < labels.Length; i++)
		{
			ChartSeriesElement entry = ShapeFactory2.CreateSizedRectangle(dataPoint.GetIndex(), dataPoint.GetRenderer().pvs(i), legend.LegendBounds, context);
			legend.AddEntries(entry, labels[i]);
		}
	}

	protected override void AddSeries(LegendLayout legend, ChartRenderContext context)
	{
		foreach (DataPoint dataPoint in series.GetSeriesList())
		{
			ChartSeriesElement entry = ShapeFactory2.CreateSizedRectangle(dataPoint.GetIndex(), dataPoint.GetOptions(), legend.LegendBounds, context);
			legend.AddEntries(entry, dataPoint.BuildLabel());
		}
	}

	static internal PathGeometry2 CreateBubbleShape(int index, ParseState2 state, RectangleF bounds, ChartRenderContext context)
	{
		PathGeometry2 geometry = new PathGeometry2();
		ArcBezierBuilder arcBuilder = new ArcBezierBuilder(bounds);
		PathBuilder4 path = new PathBuilder4();
		path.AddElements(arcBuilder);
		geometry.hvi(path);
		TextLayoutHelper.AddSeriesItems(geometry, state.GetOrCreateElementConfig(), context.StyleResolver().nix(), index);
		return geometry;
	}

	private Anchor[] GetAnchors(DataPoint dataPoint, CartesianPlaneRenderer plane)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < dataPoint.GetValueCount(); i++)
		{
			DataPoint2 xValue = dataPoint.GetLabels().aoaf(i);
			DataPoint2 yValue = dataPoint.GetBubbleSizes().aoaf(i);
			DataPoint2 sizeValue = dataPoint.GetValues().aoaf(i);
			if (xValue == null)
			{
				continue;
			}
			if (yValue == null)
			{
				continue;
			}
			if (sizeValue == null)
			{
				continue;
			}
			// The position comes from the label and bubble-size entries, and the diameter from the
			// value entry.
			arrayList.Add(new Anchor(plane.ToPoint(xValue.Value, yValue.Value), GetBubbleDiameter(plane, sizeValue)));
		}
		Anchor[] array = new Anchor[arrayList.Count];
		arrayList.CopyTo(array, 0);
		return array;
	}

	internal float GetBubbleDiameter(CartesianPlaneRenderer plane, DataPoint2 value)
	{
		// Example: content of 800 by 400 gives maxSize 50; with a maximum of 100, a value of 25 in
		// mode 0 gives size sqrt(25*2500/100) = 25, and BubbleScale 100 gives a diameter of 50.
		float maxSize = Math.Min(plane.ContentWidth(), plane.ContentHeight()) / 8f;
		float size;
		// A non-positive maximum yields zero-size bubbles and avoids dividing by it; otherwise
		// mode 0 scales bubble area with the value, while other modes scale the radius linearly.
		if (MaxBubbleValue() <= 0f)
		{
			size = 0f;
		}
		else if (series.SizeRepresents() == 0)
		{
			size = (float)Math.Sqrt(value.Value * (maxSize * maxSize) / MaxBubbleValue());
		}
		else
		{
			size = value.Value * maxSize / MaxBubbleValue();
		}
		// size acts as a radius, so it is doubled and then scaled by BubbleScale as a percentage.
		return 2f * size * series.BubbleScale() / 100f;
	}

	private void ComputeMaxBubbleValue()
	{
		// Starting at 0 means negative values never become the maximum; with no positive values
		// the maximum stays 0.
		maxBubbleValue = 0f;
		foreach (DataPoint dataPoint in series.GetSeriesList())
		{
			for (int i = 0; i < dataPoint.GetValueCount(); i++)
			{
				DataPoint2 value = dataPoint.GetValues().aoaf(i);
				if (value != null)
				{
					maxBubbleValue = Math.Max(maxBubbleValue, value.Value);
				}
			}
		}
	}
}
