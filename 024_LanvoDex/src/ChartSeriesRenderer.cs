/*
 * Lays out a chart's axes and series groups before drawing. VisitSeries registers each axis by id
 * and AddGroup keeps each non-empty group, and both must run before Render. Render prepares every
 * axis first. For each visible group it then sizes the plot area, fits both axes to it and feeds
 * every series' categories, values and trendlines into the axis renderers. Last, LinkAxes clones
 * the primary vertical axis onto each secondary one, but only when there are two or more groups.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartSeriesRenderer
{
	private ChartDataSet
		data;

	private AxisCollection
		axes;

	private AxisGroup
		layout;

	private FrameInfo
		frameInfo;

	private ArrayList
		groups = new ArrayList();

	/// <summary>
	/// Despite its name, this map holds axes keyed by axis id, including the copies LinkAxis makes.
	/// </summary>
	private readonly AttributeMap
		seriesMap = new AttributeMap();

	internal ChartDataSet Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	internal AxisCollection Axes
	{
		get
		{
			return axes;
		}
		set
		{
			axes = value;
		}
	}

	internal AxisGroup Layout
	{
		get
		{
			if (layout == null)
			{
				layout = new AxisGroup();
			}
			return layout;
		}
	}

	internal ArrayList Groups
	{
		get
		{
			return groups;
		}
	}

	internal AttributeMap Series
	{
		get
		{
			return seriesMap;
		}
	}

	/// <summary>
	/// True only when there is exactly one group and that group itself has a single series.
	/// </summary>
	internal bool HasSingleGroup
	{
		get
		{
			if (Groups.Count == 1)
			{
				return ((ChartModel)Groups[0]).HasSingleSeries();
			}
			return false;
		}
	}

	internal bool HasSeries
	{
		get
		{
			return seriesMap.Count() > 0;
		}
	}

	internal ChartSeriesRenderer(FrameInfo frameInfo)
	{
		this.frameInfo = frameInfo;
	}

	internal void VisitSeries(ChartAxis axis)
	{
		axis.SetRenderer(this);
		seriesMap.Add(axis.Id(), axis);
	}

	internal void AddGroup(ChartModel group)
	{
		// A group with no series is dropped here and never gets this renderer.
		if (group.SeriesList().Count == 0)
		{
			return;
		}
		group.SetRenderer(this);
		groups.Add(group);
	}

	internal ChartAxis GetSeries(int index)
	{
		return (ChartAxis)seriesMap.GetAt(index);
	}

	private void PrepareAxes(RenderContext3 context)
	{
		foreach (ChartAxis axis in seriesMap.Values())
		{
			axis.Prepare(context);
		}
	}

	internal void Render(RectangleF bounds, RenderContext3 context)
	{
		PrepareAxes(context);
		foreach (ChartModel group in Groups)
		{
			if (!group.IsVisible())
			{
				continue;
			}
			// The cast goes through object, so every group in Groups must also be a
			// GroupSeriesView or this throws InvalidCastException.
			GroupSeriesView view = (GroupSeriesView)(object)group;
			RectangleF plotArea = GetPlotArea(group, bounds, context, view.ValueAxis().IsHorizontal());
			view.CategoryAxis().SetBounds(plotArea);
			view.ValueAxis().SetBounds(plotArea);
			foreach (ChartSeries series in group.SeriesList())
			{
				ApplyCategories(series.Categories(), view.CategoryAxis());
				// A series whose categories have no points still adds them when the category
				// renderer holds no points yet, so the axis gets some categories.
				if (series.Categories().Points() != null || !view.CategoryAxis().Renderer().HasPoints())
				{
					view.CategoryAxis().Renderer().AddSeries(series.Categories(), series.CategoryErrorBars(), series.PointCount());
				}
				view.ValueAxis().Renderer().AddSeries(series.Values(), series.ValueErrorBars(), series.PointCount());
				if (view.ValueAxis().LabelTemplate() != null)
				{
					for (int i = 0; i < series.PointCount(); i++)
					{
						ChartLabel label = (ChartLabel)series.Labels().GetAt(i);
						if (label != null)
						{
							label.SetFormat(view.ValueAxis().LabelTemplate().Format());
						}
					}
				}
				foreach (TrendlineSeries trendline in series.Trendlines())
				{
					// Trendline points carry no error bars. Actual points go to the category axis
					// and trend points to the value axis.
					view.CategoryAxis().Renderer().AddSeries(trendline.ActualPoints(), (ErrorBarCalculator)null, trendline.ActualPoints().Points().Index());
					view.ValueAxis().Renderer().AddSeries(trendline.TrendPoints(), (ErrorBarCalculator)null, trendline.TrendPoints().Points().Index());
				}
			}
			view.ValueAxis().SetPercentStacked(IsPercentStacked(group));
			ChartAxis depthAxis = view.ValueAxis();
			// Flags are OR-ed across groups, so once any group on a value axis is 3D or a surface
			// chart, the flag stays set.
			depthAxis.SetIs3D(depthAxis.Is3D() | group.Is3D());
			ChartAxis surfaceAxis = view.ValueAxis();
			surfaceAxis.SetIsSurface(surfaceAxis.IsSurface() | group.ChartType() == DmlChartType.SurfaceChart);
		}
		LinkAxes();
	}

	private void LinkAxes()
	{
		if (Groups.Count < 2)
		{
			return;
		}
		ArrayList secondaryAxes = new ArrayList();
		ChartAxis primaryAxis = null;
		// Horizontal axes are skipped. If several non-secondary vertical axes exist, the last one
		// enumerated becomes the primary.
		foreach (ChartAxis axis in Series.Values())
		{
			if (axis.IsHorizontal())
			{
				continue;
			}
			if (axis.IsSecondary())
			{
				secondaryAxes.Add(axis);
			}
			else
			{
				primaryAxis = axis;
			}
		}
		if (primaryAxis == null)
		{
			return;
		}
		foreach (ChartAxis secondaryAxis in secondaryAxes)
		{
			LinkAxis(primaryAxis, secondaryAxis);
		}
	}

	private void LinkAxis(ChartAxis primaryAxis, ChartAxis secondaryAxis)
	{
		if (primaryAxis == null)
		{
			return;
		}
		// Date axes on either side are never linked.
		if (primaryAxis.AxisType() == DmlChartAxisType.Date)
		{
			return;
		}
		if (secondaryAxis.AxisType() == DmlChartAxisType.Date)
		{
			return;
		}
		// The clone keeps the primary's scale and orientation but takes the secondary's id and
		// position, and is marked as a copy.
		ChartAxis linkedAxis = primaryAxis.Clone();
		linkedAxis.SetId(secondaryAxis.Id());
		linkedAxis.SetPosition(secondaryAxis.Position());
		linkedAxis.Scaling().SetOrientation(primaryAxis.Scaling().Orientation());
		linkedAxis.SetIsCopy(true);
		Series.Add(linkedAxis.Id(), linkedAxis);
	}

	internal RectangleF GetPlotArea(ChartModel group, RectangleF bounds, RenderContext3 context, bool horizontal)
	{
		if (group.ChartType() == DmlChartType.RadarChart)
		{
			// Radar charts get a square of two thirds of the shorter side, anchored at the top
			// left: 300×600 bounds give 200×200.
			float size = Math.Min(bounds.Width, bounds.Height) * 2f / 3f;
			return new RectangleF(bounds.X, bounds.Y, size, size);
		}
		if (!group.Is3D())
		{
			return bounds;
		}
		// Example: a height of 400 over 4 categories with line width 1 gives a category width of
		// 102. If the depth is 40 and the Y rotation is 30°, offsetX is 20.
		float length = horizontal ? bounds.Width : bounds.Height;
		float categoryWidth = length / group.CategoryCount();
		categoryWidth += 2f * context.Options().LineWidth;
		float depth = ChartGeometry.GetDepth(group, categoryWidth, frameInfo.View3D().DepthPercent());
		float offsetX = depth * (float)Math.Sin(MathUtil.ToRadians(frameInfo.View3D().RotationY()));
		float offsetY = depth * (float)Math.Sin(MathUtil.ToRadians(frameInfo.View3D().RotationX()));
		Grouping grouping = (Grouping)group.Attributes().Get(DmlChartAttrs.Grouping);
		// Each series adds its own depth step unless the group has a single depth or is a
		// clustered 3D bar. Surfaces use one fewer series, so 4 surface series at offset 10 give
		// 30.
		if (!ChartGeometry.HasSingleDepth(group) && (group.ChartType() != DmlChartType.Bar3DChart || grouping != Grouping.Clustered))
		{
			bool isSurface = group.ChartType() == DmlChartType.SurfaceChart || group.ChartType() == DmlChartType.Surface3DChart;
			int seriesCount = isSurface ? group.SeriesList().Count - 1 : group.SeriesList().Count;
			offsetX *= seriesCount;
			offsetY *= seriesCount;
		}
		// The plot area keeps its origin and shrinks by the absolute depth offsets.
		float height = bounds.Height - Math.Abs(offsetY);
		float width = bounds.Width - Math.Abs(offsetX);
		return new RectangleF(bounds.X, bounds.Y, width, height);
	}

	private void ApplyCategories(ChartSeriesBinding binding, ChartAxis axis)
	{
		if (axis.AxisType() != DmlChartAxisType.Category)
		{
			return;
		}
		// Only category axes whose points are numeric are converted. An auto axis whose first item
		// is text is left as is.
		if (binding.Points() == null || binding.Points().ValueType() != DmlChartValueType.Numeric)
		{
			return;
		}
		if (axis.IsAuto() && binding.GetItem(0).IsText())
		{
			return;
		}
		if (axis.SourcePageName() != null && !axis.SourcePageName().Equals(binding.Points().PageName()))
		{
			// The page name is set on the original list before copying, so the copy inherits it.
			binding.Points().SetPageName(axis.SourcePageName());
		}
		// The binding gets a new list holding the same items, and only that list is converted to
		// strings.
		binding.SetPoints(CopyPoints(binding.Points()));
		binding.Points().ConvertToString();
	}

	private DataPointList CopyPoints(DataPointList source)
	{
		DataPointList copy = new DataPointList(source.ValueType(), source.IsEnabled());
		copy.SetPageName(source.PageName());
		AttributeMap.ValueEnumerator enumerator = source.Values().GetValueEnumerator();
		ChartLabel label = null;
		while (enumerator.MoveNext())
		{
			label = enumerator.Current() as ChartLabel;
			if (label != null)
			{
				label.SetPageName(source.PageName());
			}
			// Every item must be a DataPoint2, since the cast throws otherwise. Labels also get
			// the source's page name.
			copy.AddItem((DataPoint2)enumerator.Current());
		}
		return copy;
	}

	private static bool IsPercentStacked(ChartModel group)
	{
		return (Grouping)group.Attributes().Get(DmlChartAttrs.Grouping) == Grouping.PercentStacked;
	}
}
