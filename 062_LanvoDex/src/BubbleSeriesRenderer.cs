/*
 * Renders a bubble chart group by mapping each point's x and y values to a plane position and its
 * size value to a diameter, then adding an ellipse and a centred data label for that point. Sizes
 * are scaled against the largest size value across all series, which is found once and cached.
 * Legend entries use rectangle shapes, built per label or per series.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BubbleSeriesRenderer : ChartPlotter
{
	private readonly BubbleChartGroup group;

	/// <summary>
	/// NaN marks the maximum as not yet computed. The getter fills it on first use and it is never
	/// recomputed afterwards.
	/// </summary>
	private float maxBubbleValue = float.NaN;

	public BubbleSeriesRenderer(sprᷯ chartGroup)
		: base(chartGroup)
	{
		group = (BubbleChartGroup)chartGroup;
	}

	private float MaxBubbleValue
	{
		get
		{
			if (float.IsNaN(maxBubbleValue))
			{
				ComputeMaxBubbleValue();
			}
			return maxBubbleValue;
		}
	}

	internal override void Plot(IChartPlane plane, ChartContext2 context)
	{
		PrimaryGroup().ᜀ(plane, context);
		foreach (ChartModel series in group.GetSeriesList())
		{
			spr᳑[] points = GetBubblePoints(series, (sprᬁ)plane);
			for (int i = 0; i < points.Length; i++)
			{
				spr᳑ point = points[i];
				// The box is centred on the mapped point, with each side equal to the diameter. A
				// point at (100, 60) with diameter 20 gives a box starting at (90, 50), 20 wide
				// and 20 high.
				float x = point.ᜀ().X - point.ᜁ() / 2f;
				System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, point.ᜀ().Y - point.ᜁ() / 2f, point.ᜁ(), point.ᜁ());
				sprḖ shape = CreateBubbleShape(series.Index(), series.Axes().ᜀ(i), bounds, context);
				context.CurrentState().Add((sprᯩ)shape);
				DataLabelLayout layout = DataLabelLayout.CreateCentered(i, series, (sprᷯ)group, context, point);
				AddElement(layout);
			}
		}
	}

	protected override void PlotValues(LegendLayout chart, ChartContext2 context)
	{
		// Only the first series decides the legend mode, so the list must hold at least one
		// series.
		ChartModel series = (ChartModel)group.GetSeriesList()[0];
		if (!series.Axes().ᜀ())
		{
			PlotSeries(chart, context);
			return;
		}
		string[] labels = ChartPlotter.BuildLabels((sprᷯ)group, series);
		for (int i = 0; i < labels.Length; i++)
		{
			DocumentNode shape = ShapeFactory.CreateRectangleShape(series.Index(), series.Axes().ᜀ(i), chart.LegendBounds, context);
			chart.AddEntries((sprᯩ)shape, labels[i]);
		}
	}

	protected override void PlotSeries(LegendLayout chart, ChartContext2 context)
	{
		foreach (ChartModel series in group.GetSeriesList())
		{
			DocumentNode shape = ShapeFactory.CreateRectangleShape(series.Index(), series.Options(), chart.LegendBounds, context);
			chart.AddEntries((sprᯩ)shape, series.Label());
		}
	}

	internal static sprḖ CreateBubbleShape(int index, DataLabelOptions options, System.Drawing.RectangleF bounds, ChartContext2 context)
	{
		sprḖ shape = new sprḖ();
		EllipseArc arc = new EllipseArc(bounds);
		PathFigure2 path = new PathFigure2();
		path.AddSegments(arc);
		shape.Add3((sprᯩ)path);
		sprᾫ.AppendElements(shape, options.Style(), (ThemedShapeBase)context.StyleResolver().fde(), index);
		return shape;
	}

	private spr᳑[] GetBubblePoints(ChartModel series, sprᬁ plane)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for (int i = 0; i < series.PointCount(); i++)
		{
			ChartValue xValue = series.PrimarySeries().ᜀ(i);
			ChartValue yValue = series.SecondarySeries().ᜀ(i);
			ChartValue sizeValue = series.MainSeries().ᜀ(i);
			// A point missing any of its three values is dropped, so the returned array can be
			// shorter than PointCount.
			if (xValue == null || yValue == null || sizeValue == null)
			{
				continue;
			}
			list.Add(new spr᳑(plane.ToPoint(xValue.Value(), yValue.Value()), CalculateBubbleSize(plane, sizeValue)));
		}
		spr᳑[] result = new spr᳑[list.Count];
		list.CopyTo(result, 0);
		return result;
	}

	internal float CalculateBubbleSize(sprᬁ plane, ChartValue value)
	{
		// The reference radius is an eighth of the smaller content side. With content 800 by 400,
		// num is 50. For a maximum of 100 and a value of 25, area mode gives sqrt(25*2500/100) =
		// 25 and width mode gives 12.5, so at scale 100 the diameters are 50 and 25.
		float num = System.Math.Min(plane.ContentWidth(), plane.ContentHeight()) / 8f;
		float radius = ((group.BubbleSizeBasis == SizeRepresents.Area) ? ((float)System.Math.Sqrt(value.Value() * (num * num) / MaxBubbleValue)) : (value.Value() * num / MaxBubbleValue));
		return 2f * radius * group.BubbleScale / 100f;
	}

	private void ComputeMaxBubbleValue()
	{
		// Starting at zero means negative size values never raise the maximum. Null values are
		// skipped.
		maxBubbleValue = 0f;
		foreach (ChartModel series in group.GetSeriesList())
		{
			for (int i = 0; i < series.PointCount(); i++)
			{
				ChartValue value = series.MainSeries().ᜀ(i);
				if (value != null)
				{
					maxBubbleValue = System.Math.Max(maxBubbleValue, value.Value());
				}
			}
		}
	}
}
