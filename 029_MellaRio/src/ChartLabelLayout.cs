/*
 * Lays out a chart's plot rectangle, titles, axis labels and optional printed table, then draws
 * the chart. ArrangeLabels works on one Rectangle, bounds, that it shrinks step by step: outer
 * margin, chart title, border block, plot area, axis titles, printed table, depth labels, TitleBox
 * labels and XAxis labels. After most steps it calls ShapeRenderer2.RenderShape again, so later
 * measurements see the new geometry. RenderChart runs ArrangeLabels first, then picks a series
 * drawer by chart type, draws labels, titles, the table and the border, and switches the canvas
 * text hint around text drawing. BuildCorners computes a four-point box from ShadowSize and
 * GetLegendWidth, and GetRotatedCorners, GetEdgeCorners and GetAnchorPoint each pick points from
 * it by octant (ShadowSize / 45).
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct ChartLabelLayout
{
	/// <summary>
	/// Inset applied on every side of the view before any layout step; set once in the static
	/// constructor from AxisScaleSolver.EdgeMargin.
	/// </summary>
	private static int outerMargin;
	private static int controlGap;
	/// <summary>
	/// Pixel inset used around the plot and title placements; the static constructor sets it to 2.
	/// </summary>
	private static int padding;

	/// <summary>
	/// Computes every layout rectangle for the view and stores it on the view's elements; draws
	/// nothing itself. The order matters: each stage measures against the bounds left by the stages
	/// before it, so moving a stage changes how much room later ones get.
	/// </summary>
	internal static void ArrangeLabels(ChartView view)
	{
		Canvas canvas = view.GetCanvas();
		ElementList series = view.GetDataSeries();
		// With no series, or no series holding any elements, nothing is laid out; RenderChart
		// repeats both checks, so it also draws nothing in these cases.
		if (view.GetDataSeries().Count == 0)
		{
			return;
		}
		if (AxisScaleSolver.GetLargestCount(view.GetDataSeries().InnerElements()) == 0)
		{
			return;
		}
		if (view.PageListView().First().Count > 0)
		{
			view.GetDataSeries().isSorted = true;
		}
		if (view.PageListView().Last().Count > 0)
		{
			view.GetDataSeries().isLocked = true;
		}
		// The bucket and group lists from the first and last series must be stored before
		// ReadRecordTable, which reads them from the view.
		view.GetDataSeries().SetFirstBuckets(AxisScaleSolver.SplitByLevel(view.GetDataSeries().First()));
		view.GetDataSeries().SetSecondBuckets(AxisScaleSolver.SplitByLevel(view.GetDataSeries().Last()));
		view.GetDataSeries().SetFirstGroups(AxisScaleSolver.ListLevelNodes(view.GetDataSeries().First()));
		view.GetDataSeries().SetSecondGroups(AxisScaleSolver.ListLevelNodes(view.GetDataSeries().Last()));
		string error = AxisScaleSolver.ReadRecordTable(view);
		// A non-empty message stops layout with an ArgumentException. The flags and bucket lists
		// set above are left on the view when this happens.
		if (error != "")
		{
			throw new ArgumentException(error);
		}
		// Settings are normalized and the default scale applied before data labels and geometry
		// are measured, so those measurements see the final settings.
		NormalizePieSettings(view);
		AxisScaleSolver.ApplyPanelLayout(view);
		ApplyDefaultScale(view);
		DrawingUtils.LayoutDataLabels(view.GetXAxis(), view.GetTitleBox(), view.GetDataSeries(), view.GetDataSeries().ElementAt(0));
		bool isBar = AxisScaleSolver.IsNavigationKey(view.GetChartType());
		bool hasDepth = ShapeRenderer2.IsAngleKind(view);
		// For this chart family LegendWidth is kept within 0..44; for example 60 becomes 44 and -5
		// becomes 0.
		if (isBar)
		{
			if (view.GetLegendWidth() < 0)
			{
				view.set_LegendWidth(0);
			}
			if (view.GetLegendWidth() > 44)
			{
				view.set_LegendWidth(44);
			}
			if (view.ShadowSize() < 0)
			{
				view.SetRotation(0);
			}
			if (view.ShadowSize() > 44)
			{
				view.SetRotation(44);
			}
		}
		// Without depth, the data-labels title is cleared and hidden, so the later depth-title
		// steps find no label and skip.
		if (!hasDepth)
		{
			view.GetDataLabels().Scroller().SetLabel("");
			view.GetDataLabels().IsVisible(false);
		}
		int gap = AxisScaleSolver.ControlGap;
		// Starts from the view inset by outerMargin on each side. For example, a 400x300 view with
		// margin 10 gives (10,10,380,280). A negative height is raised to 0; the width is not
		// checked.
		Rectangle bounds = new Rectangle(outerMargin, outerMargin, view.Width - outerMargin * 2, view.get_Height() - outerMargin * 2);
		if (bounds.Height < 0)
		{
			bounds.Height = 0;
		}
		// The chart title may take up to 80% of the working area. It is centered horizontally and
		// placed at the top margin, and its height plus the gap is taken off the top. For example,
		// a 400-wide view and a 120x20 title give X=140, and bounds.Y grows by 20+gap.
		if (view.GetSeriesFactory().HasLabel())
		{
			SizeF maxTitleSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			Size chartTitleSize = ElementRenderer.MeasureText(canvas, view.GetSeriesFactory(), maxTitleSize);
			view.GetSeriesFactory().GetRenderer().initialBounds.X = (view.Width - chartTitleSize.Width) / 2;
			view.GetSeriesFactory().GetRenderer().initialBounds.Y = outerMargin;
			view.GetSeriesFactory().GetRenderer().initialBounds.Size = chartTitleSize;
			bounds.Y += chartTitleSize.Height + gap;
			bounds.Height -= chartTitleSize.Height + gap;
		}
		// isSimpleLayout is stored on the border so that RenderChart later makes the same choice
		// between DrawTextItems and DrawEntries.
		bool isSimple = SheetLayout2.IsSimpleFormula(view);
		view.GetChartBorder().isSimpleLayout = isSimple;
		AxisScaleSolver.ApplyFormatting(view);
		if (view.IsGridVisible())
		{
			// Chart types 48 and 45, or a simple layout, place the border from the first sorted
			// group. Otherwise the layout is built first and then positioned. Both paths take
			// bounds by ref and may shrink it.
			if (view.GetChartType() == (PatternKind2)48 || view.GetChartType() == (PatternKind2)45 || isSimple)
			{
				ChartSeriesGroup firstGroup = (ChartSeriesGroup)view.GetDataSeries().SortedCopy()[0];
				SheetLayout2.PositionItemInRect(canvas, view.GetChartBorder(), firstGroup, ref bounds);
			}
			else
			{
				AxisScaleSolver.BuildLayout(view);
				SheetLayout2.PositionCellContent(canvas, view.GetChartBorder(), ref bounds);
			}
		}
		ChartLabelLayout2.ApplyNumericInset(view, ref bounds);
		view.GetPlotArea().initialBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// An enabled plot area keeps the computed bounds. The selection rectangle is moved out by
		// LargeGap and scaled down by twice that gap as a share of the view size. For example,
		// inset 10, view width 400 and bounds width 300 give a width of round(300*0.95)=285.
		if (view.GetPlotArea().IsEnabled())
		{
			int inset = AxisScaleSolver.LargeGap;
			view.SetSelectionBounds(new Rectangle(bounds.X - inset, bounds.Y - inset, DrawingUtils.RoundHalfUp(bounds.Width * (1f - 2f * inset / view.Width)), DrawingUtils.RoundHalfUp(bounds.Height * (1f - 2f * inset / view.get_Height()))));
		}
		else
		{
			// Otherwise the plot area's own stored bounds are used. Left+width and line
			// count+height are capped at 4000 by moving the left and top edges.
			view.SetSelectionBounds(view.GetPlotArea().GetBounds());
			if (view.GetPlotArea().BoundsLeft() + view.GetPlotArea().BoundsWidth() > 4000)
			{
				view.GetPlotArea().BoundsLeft(4000 - view.GetPlotArea().BoundsWidth());
			}
			if (view.GetPlotArea().GetLineCount() + view.GetPlotArea().BoundsHeight() > 4000)
			{
				view.GetPlotArea().BoundsTop(4000 - view.GetPlotArea().BoundsHeight());
			}
			bounds.X = view.GetPlotArea().ComputeLeft();
			bounds.Y = view.GetPlotArea().ComputeTop();
			bounds.Width = view.GetPlotArea().ComputeWidth();
			bounds.Height = view.GetPlotArea().ComputeHeight();
			// The stored plot bounds are moved 5 pixels in and clipped so that 5 pixels stay free
			// at the right and bottom of the view.
			bounds.X += 5;
			bounds.Y += 5;
			if (bounds.Right + 5 > view.Width)
			{
				bounds.Width = view.Width - 5 - bounds.X;
			}
			if (bounds.Bottom + 5 > view.get_Height())
			{
				bounds.Height = view.get_Height() - 5 - bounds.Y;
			}
			if (view.GetChartType() == (PatternKind2)45 || view.GetChartType() == (PatternKind2)48)
			{
				ChartLabelLayout2.LayoutRotatedBounds(ref bounds, view, 0);
				int inset = AxisScaleSolver.LargeGap;
				view.SetSelectionBounds(new Rectangle(bounds.X - inset, bounds.Y - inset, DrawingUtils.RoundHalfUp(bounds.Width * (1f - 2f * inset / view.Width)), DrawingUtils.RoundHalfUp(bounds.Height * (1f - 2f * inset / view.get_Height()))));
			}
			view.GetPlotArea().initialBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
		// The view bounds and the plot area's initialBounds both take the rectangle as it stands
		// before any title, table or label trimming.
		view.SetBounds(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
		view.GetPlotArea().initialBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		double maxValue;
		double minValue;
		// The extent and the four TitleBox flags are read before the first column layout. The tick
		// rebuild further down restores the flags from these copies.
		bool hasExtent = AxisScaleSolver.TryGetExtent(series.InnerElements(), out maxValue, out minValue, view.GetTitleBox());
		bool fitToPage = view.GetTitleBox().PrintGridlines();
		bool showGrid = view.GetTitleBox().DraftQuality();
		bool zoom = view.GetTitleBox().CenterVertically();
		bool center = view.GetTitleBox().PrintComments();
		AxisScaleSolver.LayoutColumn(canvas, view.GetTitleBox(), minValue, maxValue, hasExtent, view.GetTitleBox().tickValues, view.GetChartType(), bounds, isBar, series.ElementAt(0));
		AxisScaleSolver.LayoutRegions(canvas, view.GetXAxis(), view.GetXAxis().tickValues, bounds, view.GetChartType(), series, isBar);
		if (hasDepth)
		{
			FillSeriesLabels(view);
		}
		// The padding is taken from every side, so with padding 2 the width and height each lose
		// 4.
		bounds.X += padding;
		bounds.Y += padding;
		bounds.Width -= 2 * padding;
		bounds.Height -= 2 * padding;
		ShapeRenderer2.RenderShape(view, bounds, isBar);
		CellRenderer3.ResetBorderStates(view);
		// Snapshot of the padded area. PlaceAxisTitle measures the left-side space against it,
		// while bounds keeps shrinking.
		Rectangle outer = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Each title step runs only while bounds still has area, and each may trim bounds further.
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetXAxis().Scroller().HasLabel() && view.GetXAxis().ShowGridlines())
		{
			PlaceAxisTitle(canvas, view.GetXAxis(), outer, ref bounds, isBar);
		}
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetTitleBox().Scroller().HasLabel() && view.GetTitleBox().ShowGridlines())
		{
			PlaceAxisTitle(canvas, view.GetTitleBox(), outer, ref bounds, isBar);
		}
		if (!DrawingUtils.IsDegenerate(bounds) && hasDepth && view.GetDataLabels().Scroller().HasLabel() && view.GetDataLabels().ShowGridlines())
		{
			PlaceDepthAxisTitle(canvas, view.GetDataLabels(), ref bounds);
		}
		// ShadowSize / 45 gives the octant that the table, title and corner code switch on. For
		// example, 100 gives 2, and 360 gives 8, which is handled like 0.
		int octant = view.ShadowSize() / 45;
		// The printed table is sized from its row headers plus rows. Its height is header height
		// plus rows height, and the rows height is kept in Padding so it can be compared in the
		// second pass.
		if (!DrawingUtils.IsDegenerate(bounds) && view.IsPrinting())
		{
			AxisScaleSolver.BuildRows(view);
			Size labelSize = SheetPrinter.MeasureRowHeaders(canvas, view.GetRenderOptions(), bounds);
			view.GetRenderOptions().SetSize(labelSize);
			int rowsHeight = SheetPrinter.MeasureHeight(canvas, view.GetRenderOptions(), bounds);
			view.GetRenderOptions().SetPadding(rowsHeight);
			int tableHeight = labelSize.Height + rowsHeight;
			view.GetRenderOptions().bounds.Height = tableHeight;
			GetRotatedCorners(view);
			// The table goes below the plot when LegendWidth is not positive or for the bar
			// family. Otherwise octants 0, 3, 4, 7 and 8 put the row headers to the left and move
			// the XAxis labels. Octants 1, 2, 5 and 6 fall back to below.
			bool below = view.GetLegendWidth() <= 0 || isBar;
			if (!below)
			{
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					bounds.Height -= tableHeight + padding;
					bounds.X += labelSize.Width;
					bounds.Width -= labelSize.Width;
					view.GetXAxis().Direction((Alignment6)3);
					view.GetXAxis().Fill((PaneKind)2);
					view.GetXAxis().LowerFillMode((PaneKind)2);
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					below = true;
					break;
				}
			}
			// Below layout: with header 60x15 and rows 45, the table height is 60. Bounds lose 60,
			// and the table starts at bounds.X+60 on the new bottom edge, 60 narrower than bounds.
			if (below)
			{
				bounds.Height -= tableHeight;
				view.GetRenderOptions().bounds.X = bounds.X + labelSize.Width;
				view.GetRenderOptions().bounds.Y = bounds.Bottom;
				view.GetRenderOptions().bounds.Width = bounds.Width - labelSize.Width;
			}
			ShapeRenderer2.RenderShape(view, bounds, isBar);
		}
		// Fixed reference for the label-overflow checks below. Later trims compare against this
		// rectangle, not against the shrinking bounds.
		Rectangle available = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int maxChildren = view.GetDataSeries().MaxChildCount();
		// Depth label size and spacing are measured here, before trimming, and reused when the
		// depth title is positioned at the end.
		Size depthLabelSize = CellRenderer3.MeasureLayout(canvas, view.GetDataLabels(), bounds, series.Count, false, series.ElementAt(0));
		int depthSpacing = view.GetDataLabels().Renderer().Index();
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetDataLabels().Scaling() != (Alignment6)3 && view.GetDataLabels().ShowGridlines() && hasDepth)
		{
			Rectangle depthBounds = CellRenderer3.GetLabelBounds(canvas, view.GetDataLabels(), maxChildren, isBar);
			// When the depth label box spills past the available area minus the gap, bounds
			// shrinks by the overflow on that side. For example, available.Right 500, gap 5 and
			// label Right 510 take 15 off the width.
			if (!depthBounds.IsEmpty && depthBounds.Width > 0 && depthBounds.Height > 0)
			{
				if (depthBounds.Right > available.Right - gap)
				{
					bounds.Width -= depthBounds.Right - (available.Right - gap);
				}
				if (depthBounds.Bottom > available.Bottom - gap)
				{
					bounds.Height -= depthBounds.Bottom - (available.Bottom - gap);
				}
				if (depthBounds.X < available.X + gap)
				{
					int shift = available.X + gap - depthBounds.X;
					bounds.X += shift;
					bounds.Width -= shift;
				}
				if (depthBounds.Y < available.Y + gap)
				{
					int shift = available.Y + gap - depthBounds.Y;
					bounds.Y += shift;
					bounds.Height -= shift;
				}
			}
			ShapeRenderer2.RenderShape(view, bounds, false);
		}
		// Measured on every call; the value is also passed to PositionAxisTitle later.
		Size titleSize = CellRenderer3.MeasureSeriesLabels(canvas, view.GetTitleBox(), series.ElementAt(0), isBar);
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetTitleBox().Scaling() != (Alignment6)3 && view.GetTitleBox().ShowGridlines())
		{
			if (isBar)
			{
				PointF[] corners = GetRotatedCorners(view);
				int needed = titleSize.Height;
				// The bar family needs the label height below the first rotated corner. For
				// example, bottom 400, corner Y 390 and height 25 leave 10, so the height shrinks
				// by 15.
				if (bounds.Bottom - (int)corners[0].Y < needed)
				{
					bounds.Height = bounds.Height - needed + (bounds.Bottom - (int)corners[0].Y);
				}
			}
			else
			{
				PointF anchor = GetAnchorPoint(view);
				// Left of the grid center, the room between bounds' left edge and the anchor,
				// minus the TitleBox title width, must hold the labels; otherwise the whole label
				// width is taken from the left. On the right, the width is taken from the right.
				if (anchor.X < view.GetGridStyle().CenterX())
				{
					int space = (int)(anchor.X - bounds.X);
					space -= view.GetTitleBox().Scroller().GetRenderer().initialBounds.Size.Width;
					if (space < titleSize.Width)
					{
						bounds.X += titleSize.Width;
						bounds.Width -= titleSize.Width;
					}
				}
				else
				{
					int space = (int)(bounds.Right - anchor.X);
					if (space < titleSize.Width)
					{
						bounds.Width -= titleSize.Width;
					}
				}
				// With a negative LegendWidth the labels overhang the top, otherwise the bottom;
				// half the label height is reserved on that side when the room there is smaller.
				if (view.GetLegendWidth() < 0)
				{
					float top = anchor.Y - view.GetGridStyle().Margin();
					RectangleF viewBounds = view.GetBounds();
					if (top - viewBounds.Y < titleSize.Height / 2)
					{
						bounds.Y += titleSize.Height / 2;
						bounds.Height -= titleSize.Height / 2;
					}
				}
				else
				{
					RectangleF viewBounds = view.GetBounds();
					if (viewBounds.Bottom - anchor.Y < titleSize.Height / 2)
					{
						bounds.Height -= titleSize.Height / 2;
					}
				}
			}
			ShapeRenderer2.RenderShape(view, bounds, isBar);
		}
		// With fit-to-page in the bar family, ticks are solved again against the current grid
		// offset before the XAxis is measured.
		if (isBar && fitToPage)
		{
			AxisScaleSolver.SolveTicks(view.GetTitleBox(), minValue, maxValue, view.GetChartType(), view.GetGridStyle().OffsetY(), isBar, series.ElementAt(0), zoom, center, fitToPage);
			CellRenderer3.MeasureSeriesLabels(canvas, view.GetTitleBox(), series.ElementAt(0), isBar);
		}
		Size axisSize = CellRenderer3.MeasureLayout(canvas, view.GetXAxis(), bounds, maxChildren, isBar, series.ElementAt(0));
		int axisSpacing = view.GetXAxis().Renderer().Index();
		// Spacing is multiplied by one plus the bucket count; for example, spacing 4 with 3 first
		// buckets becomes 16.
		if (view.GetDataSeries().FirstBuckets() != null)
		{
			axisSpacing += axisSpacing * view.GetDataSeries().FirstBuckets().Length;
		}
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetXAxis().Scaling() != (Alignment6)3 && view.GetXAxis().ShowGridlines())
		{
			if (isBar)
			{
				// For the bar family the XAxis labels sit left of the anchor. If the room from the
				// available left edge is smaller than label width plus spacing, bounds shifts
				// right by that whole amount.
				PointF anchor = GetAnchorPoint(view);
				int needed = axisSize.Width + axisSpacing;
				int space = (int)(anchor.X - available.X);
				if (space < needed)
				{
					bounds.X += needed;
					bounds.Width -= needed;
				}
			}
			else
			{
				Rectangle axisBounds = CellRenderer3.GetLabelBounds(canvas, view.GetXAxis(), maxChildren, isBar);
				if (!axisBounds.IsEmpty && axisBounds.Width > 0 && axisBounds.Height > 0)
				{
					if (axisBounds.Right > available.Right - gap)
					{
						bounds.Width -= axisBounds.Right - (available.Right - gap);
					}
					if (axisBounds.Bottom > available.Bottom - gap)
					{
						bounds.Height -= axisBounds.Bottom - (available.Bottom - gap);
					}
					if (axisBounds.X < available.X + gap)
					{
						int shift = available.X + gap - axisBounds.X;
						bounds.X += shift;
						bounds.Width -= shift;
					}
					if (axisBounds.Y < available.Y + gap)
					{
						int shift = available.Y + gap - axisBounds.Y;
						bounds.Y += shift;
						bounds.Height -= shift;
					}
				}
			}
			ShapeRenderer2.RenderShape(view, bounds, isBar);
		}
		// Second table pass: the narrower plot can make rows taller. Only growth beyond the stored
		// Padding is handled, and the extra height is taken from bounds on the same side as in the
		// first pass.
		if (!DrawingUtils.IsDegenerate(bounds) && view.IsPrinting())
		{
			int tableHeight = SheetPrinter.MeasureHeight(canvas, view.GetRenderOptions(), bounds);
			if (tableHeight > view.GetRenderOptions().Padding())
			{
				int extraHeight = tableHeight - view.GetRenderOptions().Padding();
				view.GetRenderOptions().SetPadding(tableHeight);
				view.GetRenderOptions().bounds.Height += extraHeight;
				GetRotatedCorners(view);
				if (view.GetLegendWidth() <= 0 || isBar)
				{
					bounds.Height -= extraHeight;
					view.GetRenderOptions().bounds.Y -= extraHeight;
				}
				else
				{
					switch (octant)
					{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						bounds.Height -= extraHeight + padding;
						view.GetXAxis().Direction((Alignment6)3);
						view.GetXAxis().Fill((PaneKind)2);
						view.GetXAxis().LowerFillMode((PaneKind)2);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						bounds.Height -= extraHeight;
						view.GetRenderOptions().bounds.Y -= extraHeight;
						break;
					}
				}
				ShapeRenderer2.RenderShape(view, bounds, isBar);
			}
		}
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetTitleBox().ShowGridlines())
		{
			// When more than 3 ticks' labels exceed the axis length (offset Y for the bar family,
			// margin otherwise), the ticks are cleared. The saved flags are restored and the
			// column is laid out again with the first series' base type. A zero limit skips this.
			int extent = AxisScaleSolver.MeasureTickLabels(canvas, view.GetTitleBox(), isBar, view.GetDataSeries().ElementAt(0), bounds);
			int limit = isBar ? DrawingUtils.RoundUp(view.GetGridStyle().OffsetY()) : DrawingUtils.RoundUp(view.GetGridStyle().Margin());
			if (fitToPage && view.GetTitleBox().tickValues.Count > 3 && extent > limit && limit != 0)
			{
				view.GetTitleBox().tickValues.Clear();
				view.GetTitleBox().FitToPageEnabled(fitToPage);
				view.GetTitleBox().ShowGridlinesEnabled(showGrid);
				view.GetTitleBox().ZoomEnabled(zoom);
				view.GetTitleBox().CenterVertically(center);
				AxisScaleSolver.LayoutColumn(canvas, view.GetTitleBox(), minValue, maxValue, hasExtent, view.GetTitleBox().tickValues, view.GetDataSeries().ElementAt(0).GetBaseType(), bounds, isBar, view.GetDataSeries().ElementAt(0));
			}
		}
		// Titles are positioned only after all trimming, against the final bounds.
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetXAxis().Scroller().HasLabel() && view.GetXAxis().ShowGridlines())
		{
			PositionAxisTitle(view.GetXAxis(), bounds, isBar, titleSize, axisSize, axisSpacing);
		}
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetTitleBox().Scroller().HasLabel() && view.GetTitleBox().ShowGridlines())
		{
			PositionAxisTitle(view.GetTitleBox(), bounds, isBar, titleSize, axisSize, axisSpacing);
		}
		if (!DrawingUtils.IsDegenerate(bounds) && view.GetDataLabels().Scroller().HasLabel() && view.GetDataLabels().ShowGridlines())
		{
			// The depth title is pushed past the labels: label width plus spacing, unless Scaling
			// is 3.
			Size labelArea = depthLabelSize;
			if (view.GetDataLabels().Scaling() != (Alignment6)3)
			{
				labelArea.Width += depthSpacing;
			}
			PointF[] edge = GetEdgeCorners(view);
			// A slanted edge puts the title beside the edge midpoint, to the right for octants 0,
			// 4 and 8 and to the left for 3 and 7; other octants keep X. A flat edge centers X
			// when LegendWidth is not negative.
			if (edge[0].Y != edge[1].Y)
			{
				switch (octant)
				{
				case 0:
				case 4:
				case 8:
					view.GetDataLabels().Scroller().GetRenderer().initialBounds.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f + GetRotatedOffset(view, labelArea));
					break;
				case 3:
				case 7:
					view.GetDataLabels().Scroller().GetRenderer().initialBounds.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f - view.GetDataLabels().Scroller().GetRenderer().initialBounds.Width - GetRotatedOffset(view, labelArea));
					break;
				}
				view.GetDataLabels().Scroller().GetRenderer().initialBounds.Y = (int)(Math.Abs(edge[0].Y + edge[1].Y) / 2f);
			}
			else if (view.GetLegendWidth() >= 0)
			{
				view.GetDataLabels().Scroller().GetRenderer().initialBounds.X = (int)((edge[0].X + edge[1].X) / 2f - view.GetDataLabels().Scroller().GetRenderer().initialBounds.Width / 2);
			}
		}
		if (!DrawingUtils.IsDegenerate(bounds) && view.IsPrinting() && !isBar)
		{
			// For the side-table octants the table aligns to whichever of the first two rotated
			// corners is further left and spans their horizontal distance.
			PointF[] corners = GetRotatedCorners(view);
			if (view.GetLegendWidth() > 0)
			{
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					int index = (corners[0].X < corners[1].X) ? 0 : 1;
					view.GetRenderOptions().bounds.X = (int)corners[index].X;
					view.GetRenderOptions().bounds.Y = (int)corners[index].Y;
					view.GetRenderOptions().bounds.Width = (int)Math.Abs(corners[1].X - corners[0].X);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Runs the full layout and then draws, so every draw call uses rectangles computed in this
	/// same call.
	/// </summary>
	internal static void RenderChart(ChartView view)
	{
		ArrangeLabels(view);
		Canvas canvas = view.GetCanvas();
		// Saved so every temporary switch to AntiAlias below can be undone.
		TextRenderingHint savedHint = view.GetCanvas().TextRenderingHint();
		ElementList series = view.GetDataSeries();
		if (view.GetDataSeries().Count == 0)
		{
			return;
		}
		if (AxisScaleSolver.GetLargestCount(view.GetDataSeries().InnerElements()) == 0)
		{
			return;
		}
		bool isBar = AxisScaleSolver.IsNavigationKey(view.GetChartType());
		int maxChildren = view.GetDataSeries().MaxChildCount();
		// Positions are interpolated from the grid style: horizontal from Zoom and OffsetY,
		// vertical from OffsetX-Margin and Margin. The XAxis is interpolated with both pairs.
		float horizontalPosition = AxisScaleSolver.InterpolateValue(view.GetTitleBox(), (int)view.GetGridStyle().Zoom(), (int)view.GetGridStyle().OffsetY(), isBar);
		double scale = view.GetTitleBox().ZoomLevel();
		float verticalPosition = AxisScaleSolver.InterpolateValue(view.GetTitleBox(), (int)(view.GetGridStyle().OffsetX() - view.GetGridStyle().Margin()), (int)view.GetGridStyle().Margin(), isBar);
		AxisScaleSolver.InterpolateAxisPosition(view.GetXAxis(), (int)(view.GetGridStyle().OffsetX() - view.GetGridStyle().Margin()), (int)view.GetGridStyle().Margin(), isBar, view.GetDataSeries());
		AxisScaleSolver.InterpolateAxisPosition(view.GetXAxis(), (int)view.GetGridStyle().Zoom(), (int)view.GetGridStyle().OffsetY(), isBar, view.GetDataSeries());
		// The first sorted group decides whether the plot area lays itself out or gets a rounded
		// border painted. The border drawing at the end reuses this group.
		ChartSeriesGroup firstGroup = (ChartSeriesGroup)view.GetDataSeries().SortedCopy()[0];
		if (firstGroup.IsStringType())
		{
			view.GetPlotArea().Layout();
		}
		else
		{
			RoundedPainter.PaintRoundedBorder(canvas, view.GetPlotArea());
		}
		// Snapshot of the plot bounds after that step, passed to the XAxis label drawers.
		Rectangle plotBounds = view.GetPlotArea().currentBounds;
		// Every series overlay and every point overlay gets the plot area's current size as its
		// fallback width and height.
		for (int i = 0; i < series.Count; i++)
		{
			PageOverlay overlay = series.ElementAt(i).GetOverlay();
			overlay.GetDocument().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
			overlay.GetDocument().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			for (int j = 0; j < series.ElementAt(i).PointsRef().Count; j++)
			{
				PageOverlay pointOverlay = series.ElementAt(i).GetPoints().ItemAt(j).GetOverlay();
				pointOverlay.GetDocument().SetFallbackWidth(view.GetPlotArea().currentBounds.Width);
				pointOverlay.GetDocument().SetFallbackHeight(view.GetPlotArea().currentBounds.Height);
			}
		}
		ShapeRenderer2.PaintShapeOutline(canvas, view, isBar);
		// Series are drawn only when the plot area has no valid bounds. Chart types not listed
		// draw no series here.
		if (!view.GetPlotArea().HasValidBounds())
		{
			switch (view.GetChartType())
			{
			case (PatternKind2)3:
				ChartLayout3.DrawSeries(canvas, view, verticalPosition, scale, maxChildren);
				break;
			case (PatternKind2)4:
				ChartLayout3.DrawSeries(canvas, view, verticalPosition, scale, maxChildren, false);
				break;
			case (PatternKind2)5:
				ChartLayout3.DrawSeries(canvas, view, verticalPosition, scale, maxChildren, true);
				break;
			case (PatternKind2)9:
			case (PatternKind2)24:
			case (PatternKind2)31:
			case (PatternKind2)53:
				BarChartRenderer.LayoutGroups(canvas, view, horizontalPosition, scale, maxChildren);
				break;
			case (PatternKind2)10:
			case (PatternKind2)25:
			case (PatternKind2)32:
			case (PatternKind2)54:
				BarChartRenderer.DrawClusteredBars(canvas, view, scale, maxChildren);
				break;
			case (PatternKind2)11:
			case (PatternKind2)26:
			case (PatternKind2)33:
			case (PatternKind2)55:
				BarChartRenderer.DrawClusteredLabels(canvas, view, scale, maxChildren);
				break;
			case (PatternKind2)17:
			case (PatternKind2)27:
			case (PatternKind2)34:
			case (PatternKind2)56:
				LabelLayout.DrawPolarSeries(canvas, view, verticalPosition, scale, maxChildren);
				break;
			case (PatternKind2)18:
			case (PatternKind2)21:
			case (PatternKind2)28:
			case (PatternKind2)50:
				LabelLayout.BuildBarLabels(canvas, view, verticalPosition, scale, maxChildren);
				break;
			case (PatternKind2)19:
			case (PatternKind2)22:
			case (PatternKind2)29:
			case (PatternKind2)51:
				LabelLayout.BuildClusteredLabels(canvas, view, scale, maxChildren);
				break;
			case (PatternKind2)20:
			case (PatternKind2)23:
			case (PatternKind2)30:
			case (PatternKind2)52:
				LabelLayout.DrawSectors(canvas, view, scale, maxChildren);
				break;
			case (PatternKind2)43:
				LabelLayout.LayoutChildren(canvas, view, verticalPosition, scale, maxChildren);
				break;
			case (PatternKind2)45:
			case (PatternKind2)48:
				ChartLabelLayout2.BuildChartSeries(canvas, view);
				break;
			}
		}
		// AntiAlias is used only when both chart area and plot area text flows are transparent,
		// and it is undone under the same condition after the labels.
		if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetPlotArea().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		if (view.GetTitleBox().ShowGridlines())
		{
			if (isBar)
			{
				CellRenderer3.DrawLabels(canvas, view.GetTitleBox());
			}
			else
			{
				CellRenderer3.RenderCell(canvas, view.GetTitleBox());
			}
		}
		if (view.GetXAxis().ShowGridlines())
		{
			if (isBar)
			{
				CellRenderer3.DrawNestedLabels(canvas, view.GetXAxis(), maxChildren, plotBounds);
			}
			else
			{
				CellRenderer3.DrawLabels(canvas, view.GetXAxis(), maxChildren, plotBounds, isBar);
			}
		}
		if (view.GetDataLabels().ShowGridlines())
		{
			CellRenderer3.LayoutLabels(canvas, view.GetDataLabels());
		}
		if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetPlotArea().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(savedHint);
		}
		if (view.GetTitleBox().Scroller().HasLabel() && view.GetTitleBox().ShowGridlines())
		{
			RenderTitle(view, canvas, view.GetTitleBox());
		}
		if (view.GetXAxis().Scroller().HasLabel() && view.GetXAxis().ShowGridlines())
		{
			RenderTitle(view, canvas, view.GetXAxis());
		}
		if (view.GetDataLabels().Scroller().HasLabel() && view.GetDataLabels().ShowGridlines())
		{
			RenderTitle(view, canvas, view.GetDataLabels());
		}
		if (view.GetSeriesFactory().HasLabel())
		{
			ElementRenderer.RenderElement(view, view.GetSeriesFactory());
		}
		// The printed table is drawn with the same hint switch and restore.
		if (view.IsPrinting())
		{
			if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetPlotArea().GetTextFlow().IsTransparent)
			{
				view.GetCanvas().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			SheetPrinter.DrawWorksheet(canvas, view.GetRenderOptions(), isBar);
			if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetPlotArea().GetTextFlow().IsTransparent)
			{
				view.GetCanvas().SetTextRenderingHint(savedHint);
			}
		}
		// Without a visible grid the border block is neither laid out in ArrangeLabels nor drawn
		// here.
		if (!view.IsGridVisible())
		{
			return;
		}
		if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetChartBorder().Metrics().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		if (view.GetChartType() == (PatternKind2)48 || view.GetChartType() == (PatternKind2)45 || view.GetChartBorder().isSimpleLayout)
		{
			SheetLayout2.DrawTextItems(canvas, view.GetChartBorder(), firstGroup);
		}
		else
		{
			SheetLayout2.DrawEntries(canvas, view.GetChartBorder(), isBar, firstGroup);
		}
		if (view.GetChartArea().GetTextFlow().IsTransparent && view.GetChartBorder().Metrics().GetTextFlow().IsTransparent)
		{
			view.GetCanvas().SetTextRenderingHint(savedHint);
		}
	}

	/// <summary>
	/// Applies only to chart types 45 and 48. Each group whose default is inverted gets the
	/// inverted flag. XAxis and TitleBox are hidden, their titles cleared and their secondary and
	/// tertiary alignments reset. LegendWidth is then kept within 1..90.
	/// </summary>
	private static void NormalizePieSettings(ChartView view)
	{
		PatternKind2 chartType = view.GetChartType();
		if (chartType != (PatternKind2)45 && chartType != (PatternKind2)48)
		{
			return;
		}
		foreach (ChartSeriesGroup group in view.GetDataSeries())
		{
			if (group.IsInvertedDefault())
			{
				group.IsInvertedFlag(true);
			}
			view.set_IsDirty(false);
			view.GetXAxis().IsVisible(false);
			view.GetXAxis().Scroller().SetLabel("");
			view.GetTitleBox().IsVisible(false);
			view.GetTitleBox().Scroller().SetLabel("");
			view.GetXAxis().SecondaryAxis().SetAlignment(0);
			view.GetXAxis().TertiaryAxis().SetAlignment(0);
			view.GetTitleBox().SecondaryAxis().SetAlignment(0);
			view.GetTitleBox().TertiaryAxis().SetAlignment(0);
		}
		if (view.GetLegendWidth() < 1)
		{
			view.set_LegendWidth(1);
		}
		if (view.GetLegendWidth() > 90)
		{
			view.set_LegendWidth(90);
		}
	}

	/// <summary>
	/// Builds four points around (CenterX, OffsetX). The angle is ShadowSize folded into 0..45 (for
	/// example 60 gives 30), dx is depth*sin(angle) and dy is depth*sin(LegendWidth degrees).
	/// Octants 0, 3, 4, 7 and 8 use OffsetY as width and PageWidth as depth; the others swap them.
	/// Example for octant 0 with center (100,50), width 80, dx 20, dy 10: p0 (50,55), p1 (130,55),
	/// p2 (150,45), p3 (70,45). An octant with no case leaves all four points at (0,0).
	/// </summary>
	private static PointF[] BuildCorners(ChartView view, out int octant)
	{
		PointF center = new PointF(view.GetGridStyle().CenterX(), view.GetGridStyle().OffsetX());
		int angle = view.ShadowSize() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		octant = view.ShadowSize() / 45;
		float width;
		float depth;
		switch (octant)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			width = view.GetGridStyle().OffsetY();
			depth = view.GetGridStyle().PageWidth();
			break;
		default:
			width = view.GetGridStyle().PageWidth();
			depth = view.GetGridStyle().OffsetY();
			break;
		}
		float dx = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float dy = depth * (float)Math.Sin(view.GetLegendWidth() * Math.PI / 180d);
		PointF[] p = new PointF[4];
		switch (octant)
		{
		case 0:
		case 8:
			p[0].X = center.X - (width + dx) / 2f;
			p[1].X = p[0].X + width;
			p[2].X = p[1].X + dx;
			p[3].X = p[0].X + dx;
			p[0].Y = center.Y + dy / 2f;
			p[1].Y = p[0].Y;
			p[2].Y = p[1].Y - dy;
			p[3].Y = p[2].Y;
			break;
		case 1:
			p[0].X = center.X - (width + dx) / 2f;
			p[1].X = p[0].X + dx;
			p[2].X = p[1].X + width;
			p[3].X = p[0].X + width;
			p[0].Y = center.Y - dy / 2f;
			p[1].Y = p[0].Y + dy;
			p[2].Y = p[1].Y;
			p[3].Y = p[0].Y;
			break;
		case 2:
			p[1].X = center.X - (width + dx) / 2f;
			p[0].X = p[1].X + dx;
			p[2].X = p[1].X + width;
			p[3].X = p[0].X + width;
			p[0].Y = center.Y - dy / 2f;
			p[1].Y = p[0].Y + dy;
			p[2].Y = p[1].Y;
			p[3].Y = p[0].Y;
			break;
		case 3:
			p[1].X = center.X - (width + dx) / 2f;
			p[0].X = p[1].X + width;
			p[2].X = p[1].X + dx;
			p[3].X = p[2].X + width;
			p[0].Y = center.Y - dy / 2f;
			p[1].Y = p[0].Y;
			p[2].Y = p[1].Y + dy;
			p[3].Y = p[2].Y;
			break;
		case 4:
			p[0].X = center.X + (width + dx) / 2f;
			p[1].X = p[0].X - width;
			p[2].X = p[1].X - dx;
			p[3].X = p[2].X + width;
			p[0].Y = center.Y - dy / 2f;
			p[1].Y = p[0].Y;
			p[2].Y = p[1].Y + dy;
			p[3].Y = p[2].Y;
			break;
		case 5:
			p[0].X = center.X + (width + dx) / 2f;
			p[1].X = p[0].X - dx;
			p[2].X = p[1].X - width;
			p[3].X = p[0].X - width;
			p[0].Y = center.Y + dy / 2f;
			p[1].Y = p[0].Y - dy;
			p[2].Y = p[1].Y;
			p[3].Y = p[0].Y;
			break;
		case 6:
			p[1].X = center.X + (width + dx) / 2f;
			p[0].X = p[1].X - dx;
			p[2].X = p[1].X - width;
			p[3].X = p[0].X - width;
			p[0].Y = center.Y + dy / 2f;
			p[1].Y = p[0].Y - dy;
			p[2].Y = p[1].Y;
			p[3].Y = p[0].Y;
			break;
		case 7:
			p[1].X = center.X + (width + dx) / 2f;
			p[0].X = p[1].X - width;
			p[2].X = p[1].X - dx;
			p[3].X = p[2].X - width;
			p[0].Y = center.Y + dy / 2f;
			p[1].Y = p[0].Y;
			p[2].Y = p[1].Y - dy;
			p[3].Y = p[2].Y;
			break;
		}
		return p;
	}

	/// <summary>
	/// Reorders the box so that items 0 and 1 are one edge and 2 and 3 the opposite edge: box 0 and
	/// 1 for octants 0, 1, 6, 7 and 8, box 3 and 2 for octants 2 to 5. Callers test whether corners
	/// 0 and 1 share a Y to tell a flat edge from a slanted one.
	/// </summary>
	internal static PointF[] GetRotatedCorners(ChartView view)
	{
		int octant;
		PointF[] box = BuildCorners(view, out octant);
		PointF[] corners = new PointF[4];
		switch (octant)
		{
		case 0:
		case 1:
		case 6:
		case 7:
		case 8:
			corners[0] = box[0];
			corners[1] = box[1];
			corners[2] = box[3];
			corners[3] = box[2];
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			corners[0] = box[3];
			corners[1] = box[2];
			corners[2] = box[0];
			corners[3] = box[1];
			break;
		}
		return corners;
	}

	/// <summary>
	/// Picks the side edge joining the two long edges: box 1 and 2 for octants 0 to 3 and 8, box 0
	/// and 3 for 4 to 7. In the octant 0 example it runs from (130,55) to (150,45), so its ends
	/// share a Y only when dy is 0.
	/// </summary>
	internal static PointF[] GetEdgeCorners(ChartView view)
	{
		int octant;
		PointF[] box = BuildCorners(view, out octant);
		PointF[] edge = new PointF[2];
		switch (octant)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 8:
			edge[0] = box[1];
			edge[1] = box[2];
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			edge[0] = box[0];
			edge[1] = box[3];
			break;
		}
		return edge;
	}

	/// <summary>
	/// Picks one box corner per octant as the reference point for left/right title and label
	/// placement. In the octant 0 example it is (50,55). Octants outside 0..8 return PointF.Empty.
	/// </summary>
	internal static PointF GetAnchorPoint(ChartView view)
	{
		int octant;
		PointF[] box = BuildCorners(view, out octant);
		PointF anchor = PointF.Empty;
		switch (octant)
		{
		case 0:
		case 5:
		case 8:
			anchor = box[0];
			break;
		case 1:
		case 4:
			anchor = box[2];
			break;
		case 2:
		case 7:
			anchor = box[1];
			break;
		case 3:
		case 6:
			anchor = box[3];
			break;
		}
		return anchor;
	}

	/// <summary>
	/// Draws an axis title only when the axis's plot area has no valid bounds, the same condition
	/// under which RenderChart draws series.
	/// </summary>
	private static void RenderTitle(ChartView view, Canvas canvas, ChartLayout axis)
	{
		if (axis.Model().GetPlotArea().HasValidBounds())
		{
			return;
		}
		ElementRenderer.RenderElement(view, axis.Scroller());
	}

	/// <summary>
	/// Distance from the edge midpoint to a title: the size along the edge plus the cross size
	/// times sin of the folded angle. For example, ShadowSize 30 with 40x20 gives 40 +
	/// (int)(20*0.5) = 50.
	/// </summary>
	private static int GetRotatedOffset(ChartView view, Size size)
	{
		int angle = view.ShadowSize() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int along;
		int across;
		switch (view.ShadowSize() / 45)
		{
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			along = size.Width;
			across = size.Height;
			break;
		default:
			along = size.Height;
			across = size.Width;
			break;
		}
		int lift = (int)(across * Math.Sin(angle * Math.PI / 180d));
		return along + lift;
	}

	/// <summary>
	/// Measures a title and reserves room for it in bounds. Connection 1 flips the family. The
	/// flipped family works beside the anchor; the other works against the rotated box bottom or
	/// its slanted edge.
	/// </summary>
	private static void PlaceAxisTitle(Canvas canvas, ChartLayout axis, Rectangle outer, ref Rectangle bounds, bool isBar)
	{
		bool originalIsBar = isBar;
		Size titleSize = Size.Empty;
		ChartView view = axis.Model();
		if (axis.Connection() == (ElementKind)1)
		{
			isBar = !isBar;
		}
		if (isBar)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			titleSize = ElementRenderer.MeasureText(view.GetCanvas(), axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			PointF anchor = GetAnchorPoint(view);
			// Left of the center, room between the outer left edge and the anchor below the title
			// width takes the title width from the left. On the right, the title is placed at the
			// right edge, vertically centered, and the width shrinks.
			if (anchor.X < view.GetGridStyle().CenterX())
			{
				int space = (int)(anchor.X - outer.X);
				if (space < titleSize.Width)
				{
					bounds.X += titleSize.Width;
					bounds.Width -= titleSize.Width;
				}
			}
			else
			{
				int space = (int)(bounds.Right - anchor.X);
				if (space < titleSize.Width)
				{
					axis.Scroller().GetRenderer().initialBounds.X = bounds.Right - titleSize.Width;
					axis.Scroller().GetRenderer().initialBounds.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
					bounds.Width -= titleSize.Width;
				}
			}
			ShapeRenderer2.RenderShape(view, bounds, isBar);
			return;
		}
		PointF[] corners = GetRotatedCorners(view);
		// A LegendWidth of 0 puts the title at the bottom. The height shrinks by what the gap
		// below the first corner lacks, for example bottom 300, corner Y 290, title 20 and padding
		// 2 shrink it by 12. The method then returns without RenderShape.
		if (view.GetLegendWidth() == 0)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = ElementRenderer.MeasureText(canvas, axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			axis.Scroller().GetRenderer().initialBounds.Y = bounds.Bottom - titleSize.Height - padding;
			int space = bounds.Bottom - (int)corners[0].Y;
			if (space < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - space;
			}
			return;
		}
		// A negative LegendWidth clears the title text instead of placing it.
		if (view.GetLegendWidth() <= 0)
		{
			axis.Scroller().SetLabel("");
			return;
		}
		if (corners[0].Y == corners[1].Y)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = ElementRenderer.MeasureText(canvas, axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			if (originalIsBar)
			{
				axis.Scroller().GetRenderer().initialBounds.Y = bounds.Bottom - titleSize.Height - padding;
			}
			else
			{
				axis.Scroller().GetRenderer().initialBounds.Y = outer.Bottom - titleSize.Height - padding * 4;
			}
			int space = bounds.Bottom - (int)corners[0].Y;
			if (space < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - space;
			}
		}
		else
		{
			// A slanted edge allows the title only 30% of the area. Bounds are trimmed on the side
			// the octant points to, and at the bottom when the edge midpoint leaves less than the
			// title height.
			SizeF maxSize = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = ElementRenderer.MeasureText(canvas, axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			int centerX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
			switch (view.ShadowSize() / 45)
			{
			case 1:
			case 5:
				if (centerX - bounds.X < titleSize.Width)
				{
					int shift = titleSize.Width - (centerX - bounds.X);
					bounds.X += shift;
					bounds.Width -= shift;
				}
				break;
			case 2:
			case 6:
				if (bounds.Right - centerX < titleSize.Width)
				{
					int shift = titleSize.Width - (bounds.Right - centerX);
					bounds.Width -= shift;
				}
				break;
			}
			int middle = bounds.Bottom - (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
			if (middle < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + padding - middle;
			}
		}
		ShapeRenderer2.RenderShape(view, bounds, isBar);
	}

	/// <summary>
	/// Same approach as PlaceAxisTitle for the depth title, measured against the side edge from
	/// GetEdgeCorners instead of the rotated corners.
	/// </summary>
	private static void PlaceDepthAxisTitle(Canvas canvas, ChartLayout axis, ref Rectangle bounds)
	{
		Size titleSize = Size.Empty;
		ChartView view = axis.Model();
		PointF[] edge = GetEdgeCorners(view);
		if (view.GetLegendWidth() == 0)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = ElementRenderer.MeasureText(canvas, axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			axis.Scroller().GetRenderer().initialBounds.Y = bounds.Bottom - titleSize.Height - padding;
			int space = bounds.Bottom - (int)edge[0].Y;
			if (space < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - space;
			}
		}
		// A non-positive LegendWidth clears the title text and returns without running RenderShape
		// again.
		if (view.GetLegendWidth() <= 0)
		{
			axis.Scroller().SetLabel("");
			return;
		}
		if (edge[0].Y == edge[1].Y)
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			titleSize = ElementRenderer.MeasureText(canvas, axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			axis.Scroller().GetRenderer().initialBounds.Y = bounds.Bottom - titleSize.Height - padding;
			int space = bounds.Bottom - (int)edge[0].Y;
			if (space < titleSize.Height + padding)
			{
				bounds.Height -= titleSize.Height + padding - space;
			}
		}
		else
		{
			SizeF maxSize = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			titleSize = ElementRenderer.MeasureText(canvas, axis.Scroller(), maxSize);
			axis.Scroller().GetRenderer().initialBounds.Size = titleSize;
			int centerX = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
			switch (view.ShadowSize() / 45)
			{
			case 0:
			case 4:
			case 8:
				if (bounds.Right - centerX < titleSize.Width)
				{
					int shift = titleSize.Width - (bounds.Right - centerX);
					bounds.Width -= shift;
				}
				break;
			case 3:
			case 7:
				if (centerX - bounds.X < titleSize.Width)
				{
					int shift = titleSize.Width - (centerX - bounds.X);
					bounds.X += shift;
					bounds.Width -= shift;
				}
				break;
			}
			int middle = bounds.Bottom - (int)Math.Abs(edge[0].Y + edge[1].Y) / 2;
			if (middle < titleSize.Height)
			{
				bounds.Height -= titleSize.Height + padding - middle;
			}
		}
		ShapeRenderer2.RenderShape(view, bounds, false);
	}

	/// <summary>
	/// Sets the final title position from the finished bounds without changing them. Connection 1
	/// offsets by the label size and flips orientation; other axes offset by the axis label size
	/// plus spacing, unless Scaling is 3.
	/// </summary>
	private static void PositionAxisTitle(ChartLayout axis, Rectangle bounds, bool isBar, Size labelSize, Size axisSize, int spacing)
	{
		bool vertical = isBar;
		Size offset = Size.Empty;
		ChartView view = axis.Model();
		if (axis.Connection() == (ElementKind)1)
		{
			offset = labelSize;
			vertical = !isBar;
		}
		else
		{
			offset = axisSize;
			if (axis.Scaling() != (Alignment6)3)
			{
				offset.Width += spacing;
			}
		}
		if (vertical)
		{
			Size titleSize = axis.Scroller().GetRenderer().initialBounds.Size;
			PointF anchor = GetAnchorPoint(view);
			if (anchor.X < view.GetGridStyle().CenterX())
			{
				axis.Scroller().GetRenderer().initialBounds.X = (axis.Scaling() == (Alignment6)3) ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - offset.Width - titleSize.Width);
				axis.Scroller().GetRenderer().initialBounds.Y = (int)(anchor.Y - view.GetGridStyle().Margin() / 2f - titleSize.Height / 2);
				return;
			}
			// On the right side, a title wider than the room between the anchor and the bounds'
			// right edge keeps its earlier position.
			int space = (int)(bounds.Right - anchor.X);
			if (space < titleSize.Width)
			{
				return;
			}
			axis.Scroller().GetRenderer().initialBounds.X = (axis.Scaling() == (Alignment6)3) ? (int)anchor.X : (int)(anchor.X + offset.Width);
			axis.Scroller().GetRenderer().initialBounds.Y = (int)(anchor.Y - view.GetGridStyle().Margin() / 2f - titleSize.Height / 2);
			return;
		}
		PointF[] corners = GetRotatedCorners(view);
		if (corners[0].Y == corners[1].Y)
		{
			if (view.GetLegendWidth() >= 0)
			{
				axis.Scroller().GetRenderer().initialBounds.X = (int)((corners[0].X + corners[1].X) / 2f - axis.Scroller().GetRenderer().initialBounds.Width / 2);
			}
			return;
		}
		// On a slanted edge, rotations 45..89 and 225..269 put the title left of the edge
		// midpoint; all others put it to the right.
		int rotation = view.ShadowSize();
		if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
		{
			axis.Scroller().GetRenderer().initialBounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.Scroller().GetRenderer().initialBounds.Width - GetRotatedOffset(view, offset));
		}
		else
		{
			axis.Scroller().GetRenderer().initialBounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetRotatedOffset(view, offset));
		}
		axis.Scroller().GetRenderer().initialBounds.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Appends each sorted group's display name to the data-labels tick list and sets the limits to
	/// 0 and the group count.
	/// </summary>
	private static void FillSeriesLabels(ChartView view)
	{
		ChartLayout labels = view.GetDataLabels();
		ArrayList names = view.GetDataLabels().tickValues;
		IList groups = view.GetDataSeries().SortedCopy();
		for (int i = 0; i < groups.Count; i++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)groups[i];
			names.Add(group.BuildDisplayName());
		}
		labels.UpperLimit(0d);
		labels.LowerLimit(groups.Count);
		labels.LowerBound(labels.FirstPageNumber());
		labels.UpperBound(labels.TopMargin() / 2d);
	}

	/// <summary>
	/// Chart types 4 and 5 get a scale of 20 before measuring; other types keep theirs.
	/// </summary>
	private static void ApplyDefaultScale(ChartView view)
	{
		if (view.GetChartType() == (PatternKind2)4 || view.GetChartType() == (PatternKind2)5)
		{
			view.ApplyScale(20);
		}
	}

	static ChartLabelLayout()
	{
		outerMargin = AxisScaleSolver.EdgeMargin;
		controlGap = AxisScaleSolver.ControlGap;
		padding = 2;
	}
}
