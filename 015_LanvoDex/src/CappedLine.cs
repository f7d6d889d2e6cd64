/*
 * Draws a stock-style chart in which bars span two point series and up to four line series sit
 * over them. Render has CollectSeries match the model's series to roles by name and turn each into
 * plane points. It then draws outline lines when both primary and secondary series exist, one bar
 * per index, and each found series with its data labels. RenderValues adds one label per model
 * series.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class CappedLine : ChartRendererBase
{
	private readonly StockChartModel stockModel;

	private float capWidth;

	private ChartSeries barEndSeries;

	private PointF[] barEndPoints;

	private ChartSeries primarySeries;

	private PointF[] primaryPoints;

	private ChartSeries secondarySeries;

	private PointF[] secondaryPoints;

	private ChartSeries barStartSeries;

	private PointF[] barStartPoints;

	public CappedLine(ChartModel model)
		: base(model)
	{
		// The (object) cast makes this throw InvalidCastException at run time when the model is
		// not a StockChartModel.
		stockModel = (StockChartModel)(object)model;
	}

	protected override ChartSeries PrimarySeries
	{
		get
		{
			return primarySeries;
		}
	}

	protected override ChartSeries SecondarySeries
	{
		get
		{
			return secondarySeries;
		}
	}

	internal override void Render(ChartCanvas canvas, ChartRenderContext context)
	{
		CategoryAxis.ngf(canvas, context);
		// The same rule holds for the canvas: only a CartesianPlaneRenderer works here.
		CartesianPlaneRenderer plane = (CartesianPlaneRenderer)(object)canvas;
		// This must run first, because it fills the series fields, their point arrays and
		// capWidth, which everything below reads.
		CollectSeries(plane);
		if (PrimarySeries != null && SecondarySeries != null)
		{
			if (stockModel.aguh())
			{
				__n4e07408562bedb8b60ce05c1(plane, context);
			}
			RenderLineOutlines(plane, context);
		}
		// DrawBar indexes both bar point arrays with i, so each array needs at least iba()
		// entries.
		for (int i = 0; i < stockModel.iba(); i++)
		{
			DrawBar(i, context);
		}
		DrawSeries(barStartPoints, barStartSeries, context);
		DrawSeries(barEndPoints, barEndSeries, context);
		DrawSeries(primaryPoints, primarySeries, context);
		DrawSeries(secondaryPoints, secondarySeries, context);
	}

	protected override void DrawLabels(ChartLabelHost host, ChartRenderContext context)
	{
		RenderValues(host, context);
	}

	protected override void RenderValues(ChartLabelHost host, ChartRenderContext context)
	{
		foreach (ChartSeries series in stockModel.iau())
		{
			DrawingElement label = LabelFactory.tyx(series.aljk(), series.alka().pqc(), host.alhu(), context);
			host.alie(label, series.alkb());
		}
	}

	private void DrawBar(int index, ChartRenderContext context)
	{
		if (barStartSeries == null || barEndSeries == null)
		{
			return;
		}
		DrawBar(barStartPoints[index], barEndPoints[index], capWidth, stockModel.aguj(), context);
	}

	internal static void DrawBar(PointF start, PointF end, float width, LayoutOptions options, ChartRenderContext context)
	{
		// Example: start (100, 50), end (100, 30) and width 10 give height -20 and a rectangle at
		// x 95, y 50. The negative height picks the njj fill and the PrimaryAxis outline; a
		// positive height picks niw and SecondaryAxis.
		float height = end.Y - start.Y;
		float x = start.X - width / 2f;
		float y = start.Y;
		RectangleF rectangle = new RectangleF(x, y, width, height);
		ChartSeriesBase fill = (height < 0f) ? context.StyleResolver().njj() : context.StyleResolver().niw();
		GdiObjectPair outline = new GdiObjectPair();
		// With no layout options, the outline stays a default GdiObjectPair.
		if (options != null)
		{
			outline = (height < 0f) ? options.PrimaryAxis : options.SecondaryAxis;
		}
		GraphicsPath2 path = GraphicsPath2.hvq(rectangle);
		AxisMath.afaa(path, outline, fill, 0);
		context.CurrentState().hvf(path);
	}

	private void DrawSeries(PointF[] points, ChartSeries series, ChartRenderContext context)
	{
		if (series == null)
		{
			return;
		}
		CurveRenderer.AddCurveToPage(points, context, series, false, false);
		CurveRenderer.__n5feceb66ffc86f38d952786c(points, context, series);
		DataLabelLayout[] labels = DataLabelLayout.CreateAll(series, stockModel, context, points);
		__n5feceb66ffc86f38d952786c(labels);
	}

	/// <summary>
	/// Names that match no role are skipped. The fields are never cleared here, so a role that is
	/// not found keeps whatever an earlier call stored.
	/// </summary>
	private void CollectSeries(CartesianPlaneRenderer plane)
	{
		foreach (ChartSeries series in stockModel.iau())
		{
			string name = series.alkb();
			if (name == null)
			{
				continue;
			}
			if (name == PdfNamedAction.b("入⼲得❁࢘☰", 1))
			{
				barStartSeries = series;
				barStartPoints = plane.__nef2d127de37b942baad06145(barStartSeries);
			}
			else if (name == PdfNamedAction.b("", 1))
			{
				primarySeries = series;
				primaryPoints = plane.__nef2d127de37b942baad06145(primarySeries);
			}
			else if (name == "Open")
			{
				secondarySeries = series;
				secondaryPoints = plane.__nef2d127de37b942baad06145(secondarySeries);
			}
			else if (name == PdfNamedAction.b("", 1))
			{
				barEndSeries = series;
				barEndPoints = plane.__nef2d127de37b942baad06145(barEndSeries);
			}
		}
		// The bar width is the plane's scaled span for one unit, using the layout's spacing, or 0
		// when the model has no layout options.
		capWidth = plane.ComputeScaledSpan(1, (stockModel.aguj() != null) ? stockModel.aguj().Spacing : 0);
	}
}
