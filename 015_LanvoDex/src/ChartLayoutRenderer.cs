/*
 * Lays out and draws one chart group inside its autoshape bounds. Each chart model gets a canvas:
 * one per axis pair, or one shared canvas for charts without axes. The largest margin any canvas
 * needs on each side is collected and then given to every canvas. The plot rectangle, which is the
 * bounds minus those margins, is drawn with the group's shape properties. Each chart is then
 * rendered against its canvas. The margins must be measured before PlotBounds, Width or Height are
 * read.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayoutRenderer
{		
	private readonly RenderContext2 _dmlGraphics;
	private readonly ChartGroup _renderContext;
	private readonly RectangleF _drawingBounds;
	private readonly Hashtable _chartRenderManagers = new Hashtable();
	/// <summary>
	/// Margins start at zero and only grow through Math.Max in MeasureMargins, so each one ends as
	/// the largest value any canvas asked for.
	/// </summary>
	private float x = 0.0f;
	private float y = 0.0f;
	private float fromright = 0.0f;
	private float frombottom = 0.0f;
	internal ChartLayoutRenderer(ChartGroup renderContext, RenderContext2 dmlGraphics, RectangleF autoshapeBounds)
	{
		_drawingBounds = AxisMath.CalculateAutoshapeBounds(autoshapeBounds, renderContext.DrawingFrame, dmlGraphics);
		_dmlGraphics = dmlGraphics;
		_renderContext = renderContext;
	}
	/// <summary>
	/// Bounds width minus both horizontal margins. For example, a width of 400 with x 30 and
	/// fromright 20 gives 350.
	/// </summary>
	private float Width
	{
		get
		{
			return _drawingBounds.Width - (x + fromright);
		}
	}

	private float Height
	{
		get
		{
			return _drawingBounds.Height - (y + frombottom);
		}
	}
	/// <summary>
	/// With no drawing frame the layout counts as not inner.
	/// </summary>
	private bool IsInner
	{
		get
		{
            if (_renderContext.DrawingFrame != null)
            {
				return _renderContext.DrawingFrame.Target == LayoutTarget.Inner;
            }
			return false;
		}
	}
	internal void Draw()
	{
		var drawing = new DrawingElement();
		_dmlGraphics.ApplyTransform(drawing);
		// Measuring must come first, because RenderAutoshapeBounds reads PlotBounds, which depends
		// on the margins found here.
		MeasureChartDescriptors();
		RenderAutoshapeBounds();
		RenderChartRenderManagers();
		drawing.Next(new TransformMatrix());
            
		drawing.Source.Translate(_drawingBounds.X, _drawingBounds.Y);
		_dmlGraphics.RestorePreviousTransform();

	}

	private void RenderAutoshapeBounds()
	{
		var autoshapeBounds = PlotBounds();
		var autoshape = GraphicsPath2.FromRectangle(autoshapeBounds);
		AxisMath.CalculateAutoshapeBounds(autoshape, _renderContext.ShapeProperties, (ChartSeriesBase)_dmlGraphics.Element.GetOwnTreeParent(), 1);
		_dmlGraphics.Drawing.Add(autoshape);
	}

	private void MeasureChartDescriptors()
	{
		_renderContext.PrepareCharts(_drawingBounds, _dmlGraphics);
		foreach (ChartModel drawing in _renderContext.Charts)
		{
			var chart = GetOrAddChartManager(drawing);
			MeasureMargins(chart);
		}
		// Only runs after every chart has been measured, so all canvases get the same final
		// margins and their plot areas line up.
		foreach (DictionaryEntry entry in _chartRenderManagers)
		{
			var chart = (ChartCanvas)entry.Value;
			chart.SetMargins(x, fromright, y, frombottom);
		}

	}
	private void MeasureMargins(ChartCanvas chart)
	{
		x = Math.Max(x, chart.GetXFromLeft());
		fromright = Math.Max(fromright, chart.GetXFromRight());
		y = Math.Max(y, chart.GetYFromTop());
		frombottom = Math.Max(frombottom, chart.GetYFromBottom());
	}
	private ChartCanvas GetOrAddChartManager(ChartModel drawing)
	{
        // Charts on the same axis pair share one cached canvas. All charts without axes share the
        // single canvas stored under key 0.
        if (drawing.HasAxes)
        {

			var chartRef = (IOwnerRef)drawing;
			var dataId = chartRef.Owner;
			var layoutId = chartRef.PairedAxis;
			long refKey = GetRefKey(dataId, layoutId);
			if (_chartRenderManagers[refKey] == null)
			{
				// Radar charts get a polar canvas and every other axis chart gets a cartesian one.
				// The choice is made only when the key is first created.
				if (drawing.ChartType == DmlChartType.RadarChart)
				{
					_chartRenderManagers[refKey] = new PolarPlaneRenderer(dataId, layoutId, _dmlGraphics, _drawingBounds, IsInner);
				}
				else
				{
					_chartRenderManagers[refKey] = new CartesianPlaneRenderer(dataId, layoutId, _dmlGraphics, _drawingBounds, IsInner);
				}
			}
			return (ChartCanvas)_chartRenderManagers[refKey];
        }
        else
        {
			long textId = 0;
            if (_chartRenderManagers[textId] == null)
            {
				_chartRenderManagers[textId] = new DataPoint(_drawingBounds.Size, IsInner);
            }
			return (ChartCanvas)_chartRenderManagers[textId];
        }
	}
	/// <summary>
	/// Packs the two axis ids into one key, with the first id in the high 32 bits. For example, ids
	/// 1 and 2 give 4294967298, while 2 and 1 give a different key, so the order matters.
	/// </summary>
	private static long GetRefKey(ChartAxis dataId, ChartAxis layoutId)
	{
		long dataKey = dataId.AxisId;
		long layoutKey = layoutId.AxisId;
		return (dataKey << 32) + layoutKey;
	}
	private void RenderChartRenderManagers()
	{
        foreach (ChartModel descriptor in _renderContext.Charts)
		{
			Render(descriptor);
		}
	}
	private void Render(ChartModel descriptor)
	{
		// Render runs after measuring, so this returns the canvas already cached for the chart
		// rather than creating one.
		var chartManager = GetOrAddChartManager(descriptor);
		// Additional data is measured before drawing and reset afterwards, so it does not carry
		// over to the next chart on a shared canvas.
		chartManager.MeasureAdditionalData();
		var drawing = new DrawingElement();
		drawing.Fill(GraphicsPath2.FromRectangle(chartManager.GetClipBounds()));
		// A drawing element holding the canvas's clip-bounds rectangle wraps only the first
		// RenderDescriptor call. The second overload runs after the transform is restored.
		_dmlGraphics.ApplyTransform(drawing);
		descriptor.RenderDescriptor(chartManager, _dmlGraphics);
		_dmlGraphics.RestorePreviousTransform();
		descriptor.RenderDescriptor(_dmlGraphics);
		chartManager.ResetAdditionalData();
	}
	internal RectangleF PlotBounds()
	{
		return new RectangleF(x, y, Width, Height);
	}
}
