/*
 * Draws a whole chart view in a fixed order: background series, plot area, gridlines, per-type
 * data rows, point markers, point labels, the collected rows, axes, data labels, scroller labels,
 * an optional printed sheet, and finally the legend or entries. Series groups are split into a
 * primary and a secondary side by layout mode, and each side gets its own count, positions and
 * crossing value, which later steps pick from per group. Layout calls only collect rows into four
 * lists, which are drawn together after the markers and point labels. The canvas text hint is
 * captured once and restored after each stretch that forces anti-aliasing.
 */
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver
{
	/// <summary>
	/// Runs the whole render in one call; the view's series list, axes, title box, legend and plot
	/// area are read many times and must stay unchanged while it runs.
	/// </summary>
	internal static void RenderLayout(ChartView view)
	{
		// A locked view skips arranging and keeps whatever bounds it already had.
		if (!view.IsLocked)
		{
			ArrangeLayout(view);
		}
		// Taken before anything switches the canvas to AntiAlias, so each later switch can put the
		// caller's hint back.
		System.Drawing.Text.TextRenderingHint savedHint = view.GetCanvas().TextRenderingHint();
		ChartRenderer4.RenderSeries(view);
		Canvas canvas = view.GetCanvas();
		ElementList series = view.GetDataSeries();
		// These returns come after RenderSeries, so an empty chart, or one whose largest point
		// count is zero, still gets that drawing but nothing else.
		if (view.GetDataSeries().Count == 0)
		{
			return;
		}
		if (GetLargestCount(view.GetDataSeries().InnerElements()) == 0)
		{
			return;
		}

		// Any layout mode other than Primary counts as secondary, so every group lands in exactly
		// one of the two lists.
		ElementList primary = new ElementList(view);
		ElementList secondary = new ElementList(view);
		foreach (ChartSeriesGroup group in series)
		{
			if (group.GetLayoutMode() != AxisKind.Primary)
			{
				secondary.AttachElement(group);
			}
			else
			{
				primary.AttachElement(group);
			}
		}

		ChartSeriesGroup primaryGroup = primary.ElementAt(0);
		// Without a secondary group this default Line group still answers the kind and type checks
		// below, so the secondary side is treated as a plain line side.
		ChartSeriesGroup secondaryGroup = new ChartSeriesGroup(view, null, PatternKind2.Line);
		if (secondary.Count > 0)
		{
			secondaryGroup = (ChartSeriesGroup)secondary.GetItem(0);
		}
		// These flags pick header bands over category axes further down, and are passed inverted
		// for scatter and bubble X positions.
		bool primaryFlag = IsNavigationKey(primaryGroup.GetKind());
		bool secondaryFlag = IsNavigationKey(secondaryGroup.GetKind());
		int primaryCount = GetLargestCount(primary.InnerElements());
		int secondaryCount = GetLargestCount(secondary.InnerElements());
		// When the plot area reports valid bounds, the per-type layout loop below does not run, so
		// no rows are built; markers, labels and axes are still drawn.
		bool skipSeries = view.GetPlotArea().HasValidBounds();

		// Pie kinds are tested through NextToken here, while the legend step further down tests
		// GetKind.
		if (primaryGroup.NextToken() == PatternKind2.Pie || primaryGroup.NextToken() == PatternKind2.PieExploded)
		{
			view.GetPlotArea().Layout();
		}
		else
		{
			RoundedPainter.PaintRoundedBorder(canvas, view.GetPlotArea());
		}

		// Rectangle is a struct, so this is a snapshot taken after Layout or the border paint;
		// later code also reads currentBounds directly.
		Rectangle plotBounds = view.GetPlotArea().currentBounds;
		// The title box is paired with the primary side and the legend with the secondary side; X
		// values use the horizontal extent of the plot and Y values the vertical extent.
		float primaryX = InterpolateValue(view.GetTitleBox(), plotBounds.X, plotBounds.Width, primaryFlag);
		double primaryCross = view.GetTitleBox().ZoomLevel();
		float secondaryX = InterpolateValue(view.GetLegend(), plotBounds.X, plotBounds.Width, secondaryFlag);
		double secondaryCross = view.GetLegend().ZoomLevel();
		float primaryY = InterpolateValue(view.GetTitleBox(), plotBounds.Y, plotBounds.Height, primaryFlag);
		float secondaryY = InterpolateValue(view.GetLegend(), plotBounds.Y, plotBounds.Height, secondaryFlag);
		// Axis positions also take the side's group list, unlike the value positions above.
		float primaryAxisY = InterpolateAxisPosition(view.GetXAxis(), plotBounds.Y, plotBounds.Height, primaryFlag, primary);
		float secondaryAxisY = InterpolateAxisPosition(view.GetYAxis(), plotBounds.Y, plotBounds.Height, secondaryFlag, secondary);

		float primaryAxisX;
		// Scatter and bubble groups place X by value with the flag inverted, instead of by
		// category position.
		if (primaryGroup.GetKind() == PatternKind2.Scatter || primaryGroup.GetKind() == PatternKind2.Bubble)
		{
			primaryAxisX = InterpolateValue(view.GetXAxis(), plotBounds.X, plotBounds.Width, !primaryFlag);
		}
		else
		{
			primaryAxisX = InterpolateAxisPosition(view.GetXAxis(), plotBounds.X, plotBounds.Width, primaryFlag, primary);
		}
		float secondaryAxisX;
		if (secondaryGroup.GetKind() == PatternKind2.Scatter || secondaryGroup.GetKind() == PatternKind2.Bubble)
		{
			secondaryAxisX = InterpolateValue(view.GetYAxis(), plotBounds.X, plotBounds.Width, !secondaryFlag);
		}
		else
		{
			secondaryAxisX = InterpolateAxisPosition(view.GetYAxis(), plotBounds.X, plotBounds.Width, secondaryFlag, secondary);
		}

		// Logical-type groups get radial labels sized by the largest point count instead of
		// gridlines; otherwise both axis objects of the side draw gridlines.
		if (primaryGroup.IsLogicalType())
		{
			CellRenderer3.DrawRadialLabels(canvas, view.GetTitleBox(), plotBounds, primaryCount);
		}
		else
		{
			CellRenderer3.DrawGridLines(canvas, view.GetXAxis(), plotBounds, primaryFlag, primaryGroup);
			CellRenderer3.DrawGridLines(canvas, view.GetTitleBox(), plotBounds, primaryFlag, primaryGroup);
		}
		if (secondaryGroup.IsLogicalType())
		{
			CellRenderer3.DrawRadialLabels(canvas, view.GetLegend(), plotBounds, secondaryCount);
		}
		else
		{
			CellRenderer3.DrawGridLines(canvas, view.GetYAxis(), plotBounds, secondaryFlag, secondaryGroup);
			CellRenderer3.DrawGridLines(canvas, view.GetLegend(), plotBounds, secondaryFlag, secondaryGroup);
		}

		// Every series overlay, point overlay and entry renderer gets the current plot width and
		// height as fallback sizes before any of them is drawn.
		for (int index = 0; index < series.Count; index++)
		{
			PageOverlay overlay = series.ElementAt(index).GetOverlay();
			overlay.GetDocument().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
			overlay.GetDocument().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			for (int point = 0; point < series.GetItem(index).PointsRef().Count; point++)
			{
				PageOverlay pointOverlay = series.ElementAt(index).GetPoints().GetItem(point).GetOverlay();
				pointOverlay.GetDocument().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
				pointOverlay.GetDocument().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			}
			for (int viewIndex = 0; viewIndex < series.ElementAt(index).GetEntries().Count; viewIndex++)
			{
				PageView pageView = series.ElementAt(index).GetEntries().GetEntry(viewIndex);
				pageView.GetRenderer().GetDocument().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
				pageView.GetRenderer().GetDocument().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			}
		}

		// These carry the chosen side's values into each layout call and are reassigned for every
		// group.
		int count = 0;
		float position = 0f;
		float size = 0f;
		double cross = 0d;
		// The sorted copy drives all later series loops, so its order is the drawing order.
		IList sorted = series.SortedCopy();
		// Rows are only collected here and drawn after the markers and point labels, so they paint
		// over them.
		ArrayList lineRows = new ArrayList();
		ArrayList labelRows = new ArrayList();
		ArrayList barRows = new ArrayList();
		ArrayList radialRows = new ArrayList();
		bool pieDrawn = false;
		for (int index = 0; index < sorted.Count && !skipSeries; index++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)sorted[index];
			if (group.GetLayoutMode() != AxisKind.Primary)
			{
				count = secondaryCount;
				position = secondaryX;
				cross = secondaryCross;
				size = secondaryY;
			}
			else
			{
				count = primaryCount;
				position = primaryX;
				cross = primaryCross;
				size = primaryY;
			}
			// Once the view is initialized, position, cross and size follow whether ActiveAxis is
			// the title box rather than the group's layout mode; count still follows the layout
			// mode.
			if (view.IsInitialized)
			{
				if (!ReferenceEquals(view.GetTitleBox(), view.ActiveAxis))
				{
					position = secondaryX;
					cross = secondaryCross;
					size = secondaryY;
				}
				else
				{
					position = primaryX;
					cross = primaryCross;
					size = primaryY;
				}
			}

			// The first matching branch wins. Stacked and 100% variants take no crossing value,
			// and the stacked areas, stacked bars and stacked columns also take no size or
			// position. A group that matches no branch adds nothing.
			if (group.IsAnyType(new PatternKind2[] { PatternKind2.Line }))
			{
				lineRows.AddRange(LabelLayout.BuildLabelRows(canvas, group, plotBounds, size, cross, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.LineStacked }))
			{
				lineRows.AddRange(LabelLayout.BuildStackedBarLabels(canvas, group, plotBounds, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.LineStacked100 }))
			{
				lineRows.AddRange(LabelLayout.LayoutBars(canvas, group, plotBounds, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.Area, PatternKind2.Area3D }))
			{
				labelRows.AddRange(LabelLayout.LayoutLabels(canvas, group, plotBounds, size, cross, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.AreaStacked, PatternKind2.AreaStacked3D }))
			{
				labelRows.AddRange(LabelLayout.BuildLayout(canvas, group, plotBounds, size, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.AreaStacked100, PatternKind2.AreaStacked100_3D }))
			{
				labelRows.AddRange(LabelLayout.RenderSeries(canvas, group, plotBounds, size, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.Bar }))
			{
				barRows.AddRange(BarChartRenderer.LayoutAxisRows(canvas, view, group, plotBounds, position, cross, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.BarStacked }))
			{
				barRows.AddRange(BarChartRenderer.LayoutHorizontalBars(canvas, view, group, plotBounds, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.BarStacked100 }))
			{
				barRows.AddRange(BarChartRenderer.LayoutBars(canvas, view, group, plotBounds, count));
			}
			else if (group.IsAnyBaseType(new PatternKind2[] { PatternKind2.Bubble }))
			{
				labelRows.AddRange(SeriesLayout.ComputeLabels(canvas, group, plotBounds, size, cross, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.Column }))
			{
				labelRows.AddRange(ChartLayout3.LayoutPoints(canvas, view, group, plotBounds, size, cross, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.ColumnStacked }))
			{
				labelRows.AddRange(ChartLayout3.ComputeStackedPoints(canvas, view, group, plotBounds, size, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.ColumnStacked100 }))
			{
				labelRows.AddRange(ChartLayout3.LayoutSeries(canvas, view, group, plotBounds, size, count));
			}
			else if (group.IsAnyBaseType(new PatternKind2[] { PatternKind2.Pie, PatternKind2.Doughnut }) && !pieDrawn)
			{
				// The pie is drawn straight onto the canvas instead of going into a row list.
				PieChartRenderer2.RenderNode(canvas, plotBounds, group);
				pieDrawn = true;
			}
			else if (group.IsLogicalType())
			{
				radialRows.AddRange(RadialPlotter.LayoutRadialPoints(canvas, group, plotBounds, count));
			}
			else if (group.IsAnyType(new PatternKind2[] { PatternKind2.Scatter, PatternKind2.ScatterLine }))
			{
				labelRows.AddRange(ChartRenderer2.PlotSeries(canvas, group, plotBounds, size, cross, count));
			}
		}

		// Markers for the fill and secondary series are drawn even when the layout loop was
		// skipped.
		for (int index = 0; index < sorted.Count; index++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)sorted[index];
			DrawingUtils.DrawSeriesPoints(canvas, group.GetFillSeries(), group.GetKind(), plotBounds);
			DrawingUtils.DrawSeriesPoints(canvas, group.GetSecondarySeries(), group.GetKind(), plotBounds);
		}

		// Here the side is chosen by layout mode alone, ignoring ActiveAxis; count is not needed.
		for (int index = 0; index < sorted.Count; index++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)sorted[index];
			if (group.GetLayoutMode() != AxisKind.Primary)
			{
				position = secondaryX;
				cross = secondaryCross;
				size = secondaryY;
			}
			else
			{
				position = primaryX;
				cross = primaryCross;
				size = primaryY;
			}
			if (group.GetEntries().Count > 0)
			{
				// Bar kinds are labelled along the horizontal position; every other kind uses the
				// vertical size.
				if (group.GetKind() == PatternKind2.Bar || group.GetKind() == PatternKind2.BarStacked || group.GetKind() == PatternKind2.BarStacked100)
				{
					ChartRenderer4.DrawPointLabels(canvas, group, plotBounds, position, cross);
				}
				else
				{
					ChartRenderer4.DrawVerticalLabels(canvas, group, plotBounds, size, cross);
				}
			}
		}

		LabelLayout.DrawRows(canvas, view, lineRows);
		LabelLayout.DrawLabels(canvas, view, labelRows);
		BarChartRenderer.RenderRows(canvas, view, plotBounds, barRows);
		RadialPlotter.DrawPlotSegments(canvas, view, radialRows);
		if (view.GetSeriesFactory().HasLabel())
		{
			ElementRenderer.RenderElement(view, view.GetSeriesFactory());
		}
		// Axis text is drawn anti-aliased when the chart area's text flow is transparent; the same
		// test restores the saved hint afterwards.
		if (view.GetChartArea().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
		}

		// A logical primary group gets a radial axis. Otherwise a visible X axis is drawn as a
		// header band at primaryX when the flag is set, as a percent item at primaryY for percent
		// types, or as a category axis at primaryY, each with the title box's fitted scale.
		if (primaryGroup.IsLogicalType())
		{
			CellRenderer3.LayoutRadial(canvas, primary, view.GetXAxis(), plotBounds);
		}
		else if (view.GetXAxis().IsVisible())
		{
			if (primaryFlag)
			{
				CellRenderer3.DrawHeaderBand(canvas, view.GetXAxis(), view.GetTitleBox().FitToPage(), primaryX, plotBounds, primaryCount);
			}
			else if (primaryGroup.IsPercentType())
			{
				CellRenderer3.LayoutItem(canvas, view.GetXAxis(), view.GetTitleBox().FitToPage(), primaryY, plotBounds, primaryGroup);
			}
			else
			{
				CellRenderer3.DrawCategoryAxis(canvas, view.GetXAxis(), view.GetTitleBox().FitToPage(), primaryY, plotBounds, primaryCount, primaryFlag);
			}
		}

		// The Y axis follows the same three-way choice with the secondary group, the legend's
		// fitted scale and the secondary positions.
		if (secondaryGroup.IsLogicalType())
		{
			CellRenderer3.LayoutRadial(canvas, secondary, view.GetYAxis(), plotBounds);
		}
		else if (view.GetYAxis().IsVisible())
		{
			if (secondaryFlag)
			{
				CellRenderer3.DrawHeaderBand(canvas, view.GetYAxis(), view.GetLegend().FitToPage(), secondaryX, plotBounds, secondaryCount);
			}
			else if (secondaryGroup.IsPercentType())
			{
				CellRenderer3.LayoutItem(canvas, view.GetYAxis(), view.GetLegend().FitToPage(), secondaryY, plotBounds, secondaryGroup);
			}
			else
			{
				CellRenderer3.DrawCategoryAxis(canvas, view.GetYAxis(), view.GetLegend().FitToPage(), secondaryY, plotBounds, secondaryCount, secondaryFlag);
			}
		}

		// The title box labels use the X axis's fitted scale and the axis positions computed from
		// InterpolateAxisPosition.
		if (view.GetTitleBox().IsVisible())
		{
			if (primaryFlag)
			{
				CellRenderer3.DrawAxisLabels(canvas, view.GetTitleBox(), view.GetXAxis().FitToPage(), primaryAxisY, plotBounds, primaryGroup);
			}
			else if (primaryGroup.IsLogicalType())
			{
				CellRenderer3.DrawRadarSeries(canvas, primary, view.GetTitleBox(), plotBounds);
			}
			else
			{
				CellRenderer3.DrawSeriesLabels(canvas, view.GetTitleBox(), view.GetXAxis().FitToPage(), primaryAxisX, plotBounds, primaryGroup);
			}
		}

		if (view.GetLegend().IsVisible())
		{
			if (secondaryFlag)
			{
				CellRenderer3.DrawAxisLabels(canvas, view.GetLegend(), view.GetYAxis().FitToPage(), secondaryAxisY, plotBounds, secondaryGroup);
			}
			else if (secondaryGroup.IsLogicalType())
			{
				CellRenderer3.DrawRadarSeries(canvas, secondary, view.GetLegend(), plotBounds);
			}
			else
			{
				CellRenderer3.DrawSeriesLabels(canvas, view.GetLegend(), view.GetXAxis().FitToPage(), secondaryAxisX, plotBounds, secondaryGroup);
			}
		}

		if (view.GetChartArea().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(savedHint);
		}

		// Data labels come after the axes, so they paint over them.
		for (int index = 0; index < sorted.Count; index++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)sorted[index];
			ChartRenderer4.RenderDataLabels(canvas, group);
		}

		// The Y axis and legend scrollers are drawn only when a secondary group exists; each
		// scroller gets the current plot size first.
		if (view.GetXAxis().Scroller().HasLabel())
		{
			view.GetXAxis().Scroller().GetRenderer().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			view.GetXAxis().Scroller().GetRenderer().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
			ElementRenderer.RenderElement(view, view.GetXAxis().Scroller());
		}
		if (view.GetTitleBox().Scroller().HasLabel())
		{
			view.GetTitleBox().Scroller().GetRenderer().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			view.GetTitleBox().Scroller().GetRenderer().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
			ElementRenderer.RenderElement(view, view.GetTitleBox().Scroller());
		}
		if (view.GetYAxis().Scroller().HasLabel() && secondary.Count > 0)
		{
			view.GetYAxis().Scroller().GetRenderer().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			view.GetYAxis().Scroller().GetRenderer().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
			ElementRenderer.RenderElement(view, view.GetYAxis().Scroller());
		}
		if (view.GetLegend().Scroller().HasLabel() && secondary.Count > 0)
		{
			view.GetLegend().Scroller().GetRenderer().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			view.GetLegend().Scroller().GetRenderer().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
			ElementRenderer.RenderElement(view, view.GetLegend().Scroller());
		}

		// When printing, the sheet spans the plot width. Unless the X axis or chart type keeps it
		// vertical, it starts at the plot's bottom edge; otherwise its Y is left as it was.
		if (view.IsPrinting())
		{
			if (view.GetChartArea().GetTextFlow().IsTransparent)
			{
				view.GetCanvas().SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
			}
			bool keepVertical = CanEvaluateCell(view.GetXAxis()) || IsNumericCategory(view.GetChartType());
			if (!keepVertical)
			{
				view.GetRenderOptions().bounds.X = view.GetPlotArea().currentBounds.X;
				view.GetRenderOptions().bounds.Y = view.GetPlotArea().currentBounds.Bottom;
				view.GetRenderOptions().bounds.Width = view.GetPlotArea().currentBounds.Width;
			}
			else
			{
				view.GetRenderOptions().bounds.X = view.GetPlotArea().currentBounds.X;
				view.GetRenderOptions().bounds.Width = view.GetPlotArea().currentBounds.Width;
			}
			SheetPrinter.DrawWorksheet(canvas, view.GetRenderOptions(), primaryFlag);
			if (view.GetChartArea().GetTextFlow().IsTransparent)
			{
				view.GetCanvas().SetTextRenderingHint(savedHint);
			}
		}

		// Read before the grid check, and used only by the legend choice below.
		bool showCategories = view.GetChartBorder().isSimpleLayout;
		// A hidden grid ends the render here with no legend or entries; any hint change above has
		// already been undone.
		if (!view.IsGridVisible())
		{
			return;
		}
		// Anti-aliasing here needs both the chart area and the border's text flow to be
		// transparent.
		if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetChartBorder().Metrics().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
		}

		// Entries are drawn unless there is no secondary group and the primary group is a pie or
		// doughnut or the border uses the simple layout; for example, a single pie group with no
		// secondary gets text items instead.
		if (secondary.Count != 0
			|| !(primaryGroup.GetKind() == PatternKind2.Pie || primaryGroup.GetKind() == PatternKind2.Doughnut || showCategories))
		{
			SheetLayout2.DrawEntries(canvas, view.GetChartBorder(), primaryFlag, primaryGroup);
		}
		else
		{
			ChartSeriesGroup legendGroup = primaryGroup;
			// For doughnuts the group with the most points wins, scanning from index 1; ties keep
			// the earlier group, so counts 4, 6, 6 pick index 1.
			if (primaryGroup.NextToken() == PatternKind2.Doughnut || primaryGroup.NextToken() == PatternKind2.DoughnutExploded)
			{
				for (int index = 1; index < view.GetDataSeries().Count; index++)
				{
					if (view.GetDataSeries().GetItem(index).PointsRef() != null
						&& legendGroup.GetPoints() != null
						&& view.GetDataSeries().GetItem(index).PointsRef().Count > legendGroup.GetPoints().Count)
					{
						legendGroup = view.GetDataSeries().ElementAt(index);
					}
				}
			}
			SheetLayout2.DrawTextItems(canvas, view.GetChartBorder(), legendGroup);
		}

		// Uses the same two-part test as the switch above, so the hint is restored only when it
		// was changed.
		if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetChartBorder().Metrics().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(savedHint);
		}
	}
}
