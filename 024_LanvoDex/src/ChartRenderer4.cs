/*
 * Draws a chart's plot area and its groups into a layout node pushed on the render context. The
 * constructor reserves room for the title by computing inner bounds from the outer bounds. Render
 * lays out first, because the background bounds and each group's drawing depend on the margins
 * that LayoutPlots sets. Plot builders are cached by axis pairing, so groups that use the same
 * axes share one builder, and every builder gets the same margins. The node's marker transform is
 * translated by the inner bounds' origin.
 */
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Objects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Collections;
using System.Drawing;

internal class ChartRenderer4
{
	private readonly ChartRenderer2 chart;

	private readonly ChartContext2 context;

	private readonly ChartContext3 renderContext;

	private readonly RectangleF innerBounds;

	private readonly RectangleF outerBounds;

	/// <summary>
	/// The four margins start at zero and only ever grow, through ExpandMargins.
	/// </summary>
	private float left;

	private float right;

	private float top;

	private float bottom;

    /// <summary>
    /// Maps each GetPlotKey value to its IGeometryBuilder; GetPlot creates each entry on first use.
    /// </summary>
    private Hashtable plots = new Hashtable();
    internal ChartRenderer4(ChartContext2 context, ChartContext3 renderContext, RectangleF bounds)
	{
		this.context = context;
		chart = context.GetChart();
		outerBounds = bounds;
		innerBounds = NumberFormatter.ComputeInnerBounds(bounds, chart.Title(), renderContext);
		this.renderContext = renderContext;
	}

	internal void Render()
	{
		LayoutNode graphicsContainer = new LayoutNode();
		renderContext.PushNode(graphicsContainer);
		LayoutPlots();
		RenderBackground();
		RenderGroups();
		graphicsContainer.Marker(new TransformMatrix());
		graphicsContainer.Primary().Translate(innerBounds.X, innerBounds.Y);
		renderContext.PopNode();
	}

	private void RenderBackground()
	{
		FillStyle2 background;
		// A chart with an owner is treated as embedded and gets the embedded fill; otherwise it
		// gets the default fill.
		if (context.Owner() != null)
		{
			background = renderContext.Fills().EmbeddedFill();
		}
		else
		{
			background = renderContext.Fills().DefaultFill();
		}
		RectangleF rectangleF = GetPlotBounds();
		ChartPath plotArea = ChartPath.FromRectangle(rectangleF);
		NumberFormatter.RenderAxisGroups(plotArea, chart.LayoutInfo(), null, background, 1);
		// The background is added to the canvas only when its brush exists and is not empty.
		if (plotArea.Brush() != null && !plotArea.Brush().IsEmpty())
		{
			renderContext.Canvas().Add(plotArea);
		}
	}

	private void LayoutPlots()
	{
		chart.RenderChart(innerBounds, renderContext);
		foreach (ChartBase current in chart.Groups())
		{
			IGeometryBuilder plot = GetPlot(current);
			ExpandMargins(plot);
		}
		// This runs once every group has widened the margins, so all builders get the same final
		// margins and line up.
		foreach (DictionaryEntry dictionaryEntry in plots)
		{
			IGeometryBuilder plot2 = (IGeometryBuilder)dictionaryEntry.Value;
			plot2.AddRectangle(this.left, this.right, this.top, this.bottom);
		}
	}

	private void ExpandMargins(IGeometryBuilder plot)
	{
		this.left = Math.Max(this.left, plot.Left());
		this.right = Math.Max(this.right, plot.Right());
		this.top = Math.Max(this.top, plot.Width());
		this.bottom = Math.Max(this.bottom, plot.Height());
	}

	private IGeometryBuilder GetPlot(ChartBase group)
	{
		object key = GetPlotKey(group);
		IGeometryBuilder plot = (IGeometryBuilder)this.plots[key];
		if (plot == null)
		{
			DmlChartType dmlChartType = group.GetChartType();
			switch (dmlChartType)
			{
			case DmlChartType.RadarChart:
				// Radar groups get a polar plane. The cast requires the group to implement
				// IPositioned.
				plot = new PolarChartPlane((IPositioned)group, this.renderContext, this.innerBounds, this.IsInnerLayout);
				break;
			case DmlChartType.PieChart:
			case DmlChartType.Pie3DChart:
			case DmlChartType.DoughnutChart:
			case DmlChartType.OfPieChart:
			{
				// Pie-family plots also receive the full outer size, not only the inner bounds.
				RectangleF rectangleF = this.outerBounds;
				plot = new PieRenderer(this.context, this.renderContext, this.innerBounds, rectangleF.Size, this.IsInnerLayout);
				break;
			}
			case DmlChartType.SurfaceChart:
			case DmlChartType.Surface3DChart:
				plot = new SurfaceData(this.context, (IProvider)group, this.renderContext, this.innerBounds, this.IsInnerLayout);
				break;
			case DmlChartType.BarChart:
			case DmlChartType.Bar3DChart:
			case DmlChartType.ScatterChart:
			// Any other chart type also lands here. Three-dimensional groups get a CurveRenderer,
			// and the rest get a CartesianAxisRenderer.
			default:
				if (!group.IsThreeDimensional())
				{
					plot = new CartesianAxisRenderer(this.context, (IPositioned)group, this.renderContext, this.innerBounds, this.IsInnerLayout);
				}
				else
				{
					plot = new CurveRenderer(this.context, (IProvider)group, this.renderContext, this.innerBounds, this.IsInnerLayout);
				}
				break;
			}
			this.plots[key] = plot;
		}
		return plot;
	}

	private static long GetPlotKey(ChartBase group)
	{
		// Every group without axes maps to key 0, so all such groups share one builder.
		if (!group.HasAxes())
		{
			return 0L;
		}
		IPositioned positioned = (IPositioned)group;
		long num = positioned.Origin().GetId();
		long num2 = positioned.Destination().GetId();
		// The origin id goes in the high 32 bits and the destination id in the low bits, e.g. ids
		// 3 and 5 give 12884901888 + 5 = 12884901893.
		return (num << 32) + num2;
	}

	private void RenderGroups()
	{
		foreach (ChartBase current in chart.Groups())
		{
			RenderGroup(current);
		}
	}

	private void RenderGroup(ChartBase group)
	{
		IGeometryBuilder plot = GetPlot(group);
		plot.BeginFigure();
		plot.EndFigure();
		// The node carries a rectangle from the plot's path bounds only when those bounds are not
		// empty.
		LayoutNode node = new LayoutNode();
		RectangleF rectangleF = plot.PathBounds();
		if (!rectangleF.IsEmpty)
		{
			node.Sibling(ChartPath.FromRectangle(plot.PathBounds()));
		}
		this.renderContext.PushNode(node);
		group.Render(plot, this.renderContext);
		this.renderContext.PopNode();
		group.RenderOverlay(this.renderContext);
		// The path is cleared after drawing, so the next group that shares this cached builder
		// starts with an empty path.
		plot.ClearPath();
	}

	internal RectangleF GetPlotBounds()
	{
		// Embedded charts use the whole inner area and ignore the margins.
		if (this.context.Owner() != null)
		{
			return new RectangleF(0f, 0f, this.innerBounds.Width, this.innerBounds.Height);
		}
		return new RectangleF(this.left, this.top, this.PlotWidth, this.PlotHeight);
	}

	private float PlotWidth
	{
		get
		{
			// For example, an inner width of 400 with margins left 40 and right 10 leaves 350.
			return this.innerBounds.Width - (this.left + this.right);
		}
	}

	private float PlotHeight
	{
		get
		{
			return this.innerBounds.Height - (this.top + this.bottom);
		}
	}

	private bool IsInnerLayout
	{
		get
		{
			// With no title, the layout is never treated as inner.
			if (this.chart.Title() != null)
			{
				return this.chart.Title().GetLayoutTarget() == LayoutTarget.Inner;
			}
			return false;
		}
	}
}
