/*
 * Lays out one chart and renders its parts inside a named group of the chart host. Four edge gaps
 * start at zero and grow as the padding, chart title, legend and axis titles each reserve space.
 * ContentArea is recomputed from the gaps on every read, so each element sees only the room
 * earlier ones left. The plot layout is built last from what remains, then plot, legend, chart
 * title, axis titles and user shapes are drawn in that order.
 */
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayout2
{
	/// <summary>
	/// Holds axis title layouts, horizontal ones first and vertical ones after, and is flushed
	/// after the chart title.
	/// </summary>
	private readonly ArrayList m_groupRenderers;
	private readonly ContainerElement m_chart;
	private readonly ChartRenderContext m_context;

	/// <summary>
	/// Space reserved at the right edge; like the other three gaps it starts at zero and only
	/// grows.
	/// </summary>
	private float m_rightGap;
	private ChartTitleLayout m_title;
	private float m_leftGap;
	private LegendLayout m_legend;
	private ChartLayout m_plotLayout;
	private float m_bottomGap;
	private float m_topGap;

	private ChartLayout2(ContainerElement chart, ChartRenderContext context)
	{
		m_groupRenderers = new ArrayList();
		m_chart = chart;
		m_context = context;
	}

	private float ContentWidth
	{
		// A 400-wide plot with left and right gaps of 4 and 24 gives a width of 372.
		get { return m_context.PlotSize.Width - (m_leftGap + m_rightGap); }
	}

	private float ContentHeight
	{
		get { return m_context.PlotSize.Height - (m_topGap + m_bottomGap); }
	}

	internal static PathElement2 Build(ContainerElement chart, ChartRenderContext context)
	{
		ChartLayout2 chartLayout = new ChartLayout2(chart, context);
		chartLayout.Render();
		// Returns the shape that is current after Render has popped the series element pushed in
		// BuildRenderers.
		return context.CurrentShape;
	}

	private void Render()
	{
		m_context.DataSource.ChartHost.BeginGroup(m_chart.ElementName);

		// Runs before any gap is reserved, so the background covers the whole plot size, and it is
		// added before the series element is pushed.
		PrepareBackground();
		BuildRenderers();

		m_plotLayout.Render();
		m_legend.BuildShapes();
		m_title.Flush();

		foreach (ChartTitleLayout axisTitle in m_groupRenderers)
		{
			axisTitle.Flush();
		}

		DrawUserShapes();
		PopSeries();

		m_context.DataSource.ChartHost.EndGroup();
	}

	private void BuildRenderers()
	{
		ChartSeriesElement series = new ChartSeriesElement();
		series.Parent = PathGeometry2.FromRect2(ContentArea);
		m_context.PushShape(series);
		// Padding is added only after the series element has taken the full area. A 400x300 plot
		// with padding 4 then gives (4,4,392,292).
		PlaceRenderers();
		m_title = CreateTitle((ITitleSettings)m_chart.Parent);
		m_legend = CreateLegend();
		CreateAxisTitles();
		// Created last so the plot area gets the room that the title, legend and axis titles left.
		m_plotLayout = new ChartLayout(m_chart.Parent.PlotArea, m_context, ContentArea);
	}

	private void PopSeries()
	{
		m_context.PopShape();
	}

	private void DrawUserShapes()
	{
		m_context.DataSource.ChartHost.BeginGroup(m_chart.Identifier);
		RenderContext3 renderContext = new RenderContext3(m_context.DataSource);
		// Every child is cast to UserShapeAnchor, so any other child type throws; each converted
		// shape is added to CurrentShape before PopSeries runs.
		foreach (UserShapeAnchor anchor in m_chart.Children)
		{
			m_context.CurrentShape.Add(anchor.GetShape().Accept(renderContext));
		}
		m_context.DataSource.ChartHost.EndGroup();
	}

	private ChartTitleLayout CreateTitle(ITitleSettings settings)
	{
		ChartTitleLayout title = new ChartTitleLayout(settings, m_context, ContentArea);
		if (title.IsVisible || !(title.Height > 0f))
		{
			return title;
		}

		// A top title of height 20 with padding 4 raises the top gap by 24; left and right titles
		// use their width instead.
		switch (title.Position)
		{
			case TitlePosition.Top:
				m_topGap += title.Height + m_context.StyleResolver.ElementPadding;
				break;
			case TitlePosition.Bottom:
				m_bottomGap += title.Height + m_context.StyleResolver.ElementPadding;
				break;
			case TitlePosition.Left:
				m_leftGap += title.Width + m_context.StyleResolver.ElementPadding;
				break;
			case TitlePosition.Right:
				m_rightGap += title.Width + m_context.StyleResolver.ElementPadding;
				break;
		}
		return title;
	}

	private void CreateAxisTitles()
	{
		ArrayList verticalAxes = new ArrayList();
		ArrayList horizontalAxes = new ArrayList();
		foreach (DictionaryEntry entry in m_chart.Parent.PlotArea.Axes)
		{
			ChartAxis axis = (ChartAxis)entry.Value;
			if (axis.IsVerticalAxis)
			{
				verticalAxes.Add(axis);
			}
			else
			{
				horizontalAxes.Add(axis);
			}
		}

		ArrayList verticalTitles = new ArrayList();
		foreach (ChartAxis verticalAxis in verticalAxes)
		{
			verticalTitles.Add(CreateTitle((ITitleSettings)verticalAxis));
		}

		// Records the gaps after the vertical titles so that offset measures only what the
		// horizontal titles added.
		float topGap = m_topGap;
		float bottomGap = m_bottomGap;
		foreach (ChartAxis horizontalAxis in horizontalAxes)
		{
			m_groupRenderers.Add(CreateTitle((ITitleSettings)horizontalAxis));
		}

		// Top growth minus bottom growth: horizontal titles adding 10 at the bottom and nothing on
		// top give an offset of -10 for each vertical title.
		float offset = m_topGap - topGap - (m_bottomGap - bottomGap);
		foreach (ChartTitleLayout verticalTitle in verticalTitles)
		{
			verticalTitle.SetLocation(0f, offset);
			m_groupRenderers.Add(verticalTitle);
		}
	}

	private LegendLayout CreateLegend()
	{
		LegendLayout legend = new LegendLayout(m_chart, m_context, ContentArea);
		// An overlay legend reserves no space.
		if (legend.IsOverlay)
		{
			return legend;
		}

		switch (legend.Position)
		{
			case LegendPosition.None:
				break;
			// Top and bottom reserve ContentHeight plus padding, left and right reserve
			// MaxEntryWidth plus padding, and TopRight counts as right.
			case LegendPosition.Bottom:
				m_bottomGap += legend.ContentHeight + m_context.StyleResolver.ElementPadding;
				break;
			case LegendPosition.Left:
				m_leftGap += legend.MaxEntryWidth + m_context.StyleResolver.ElementPadding;
				break;
			case LegendPosition.Right:
			case LegendPosition.TopRight:
				m_rightGap += legend.MaxEntryWidth + m_context.StyleResolver.ElementPadding;
				break;
			case LegendPosition.Top:
				m_topGap += legend.ContentHeight + m_context.StyleResolver.ElementPadding;
				break;
		}
		return legend;
	}

	private void PrepareBackground()
	{
		PathGeometry2 background = PathGeometry2.FromRect2(ContentArea);
		TextLayoutHelper.AddSeriesItems(background, m_chart.Options, (ShapeStyleBase)m_context.StyleResolver.DefaultStyle, 0);
		m_context.CurrentShape.Add((PathElement2)background);
	}

	private RectangleF ContentArea
	{
		get
		{
			return new RectangleF(m_leftGap, m_topGap, this.ContentWidth, this.ContentHeight);
		}
	}

	private void PlaceRenderers()
	{
		m_rightGap += m_context.StyleResolver.ElementPadding;
		m_topGap += m_context.StyleResolver.ElementPadding;
		m_leftGap += m_context.StyleResolver.ElementPadding;
		m_bottomGap += m_context.StyleResolver.ElementPadding;
	}
}
