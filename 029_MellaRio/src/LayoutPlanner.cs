/*
 * Lays out and then draws a chart on a PagePreview. ArrangeLayout starts from the preview's
 * centered bounds minus a margin, then reserves space in turn for the chart title, legend, axis
 * titles, data table and axis labels. It keeps one working rectangle and calls
 * LayoutHelper.ArrangeShape to refit the plot after most changes. RenderElement runs ArrangeLayout
 * first, then draws the plot for the chart kind, followed by axis labels, titles, the data table
 * and the legend. The geometry helpers derive the rotated floor corners from ShadowSize, split
 * into 45-degree octants, and BorderSize, used as degrees in a sine. ShouldShrink decides
 * everywhere whether reserved space is taken from the rectangle or added to it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Every member is static, so the struct holds no per-instance state and is used only through its
/// type name.
/// </summary>
internal struct LayoutPlanner
{
	/// <summary>
	/// Gap kept between the centered bounds and the working area on each side; it is also the fixed
	/// top offset of the chart title.
	/// </summary>
	private static int Margin = 10;
	/// <summary>
	/// Vertical gap left between the chart title and the area below it.
	/// </summary>
	private static int TitleSpacing = 8;
	/// <summary>
	/// Inset applied when the area is re-fitted, and the spacing used around axis titles and the
	/// data table.
	/// </summary>
	private static int Padding = 3;

	/// <summary>
	/// Arranges the plot area, the axis titles and the data table of a chart.
	/// </summary>
	internal static void ArrangeLayout(PagePreview preview)
	{
		// The canvas and the series list are read once here; later steps mostly call
		// PageListHost() again rather than using the local.
		Canvas canvas = preview.Canvas;
		SegmentCollection segments = preview.PageListHost();
		// Layout stops silently when there are no series, or when MaxGroupWidth of their items is
		// zero. RenderElement repeats both checks so that it draws nothing in the same cases.
		if (preview.PageListHost().Count == 0)
		{
			return;
		}
		if (ArrayConstantReader.MaxGroupWidth(preview.PageListHost().Items) == 0)
		{
			return;
		}
		// Content in the first or last entry of PageListView marks the series list as reversed or
		// frozen before the level buckets below are built.
		if (preview.PageListView().First().Count > 0)
		{
			preview.PageListHost().IsReversed = true;
		}
		if (preview.PageListView().Last().Count > 0)
		{
			preview.PageListHost().IsFrozen = true;
		}
		// The primary and secondary buckets and lists are built from SortColumns and Last. They
		// must be in place before SerializeTable runs and before the value-axis spacing reads
		// PrimaryBuckets.
		preview.PageListHost().SetPrimaryBuckets(AxisScaleSolver.SplitByLevel(preview.PageListHost().SortColumns));
		preview.PageListHost().SetSecondaryBuckets(AxisScaleSolver.SplitByLevel(preview.PageListHost().Last));
		preview.PageListHost().SetPrimaryList(AxisScaleSolver.ListLevelNodes(preview.PageListHost().SortColumns));
		preview.PageListHost().SetSecondaryList(AxisScaleSolver.ListLevelNodes(preview.PageListHost().Last));
		// Any result other than the empty string aborts the whole layout with an ArgumentException
		// that carries the reported text.
		string error = ArrayConstantReader.SerializeTable(preview);
		if (error != "")
		{
			throw new ArgumentException(error);
		}

		// Chart-type defaults come first because they may hide both axes and clamp BorderSize, and
		// every later step reads those values.
		ApplyChartTypeDefaults(preview);
		ArrayConstantReader.ApplyPartLayouts(preview);
		ApplyDefaultDepth(preview);
		RenderHelpers.ApplyLogTransform(preview.HorizontalBar(), preview.RulerTopHost(), preview.PageListHost(), preview.PageListHost().SegmentAt(0));
		// isFrame switches many later branches between placing labels beside the anchor corner and
		// placing them below the floor edge.
		bool isFrame = ArrayConstantReader.IsFrameKind(preview.ViewModeValue());
		bool isPlaceholder = LayoutHelper.IsPlaceholder(preview);
		// Index 0 is present because the empty list returned above; the cast throws
		// InvalidCastException if that item is not a ChartSeries2.
		ChartSeries2 firstSeries = (ChartSeries2)preview.PageListHost().GetSortedCopy()[0];

		// For frame kinds, BorderSize is held within 0 to 44 before any corner geometry is
		// computed.
		if (isFrame)
		{
			if (preview.BorderSize() < 0)
			{
				preview.BorderSize(0);
			}
			if (preview.BorderSize() > 44)
			{
				preview.BorderSize(44);
			}
			if (preview.ShadowSize() < 0)
			{
				preview.SetDpi(0);
			}
			if (preview.ShadowSize() > 44)
			{
				preview.SetDpi(44);
			}
		}
		// Outside placeholder mode the CornerBarHost title is blanked and the axis hidden, so the
		// later series-axis title steps find no text.
		if (!isPlaceholder)
		{
			preview.CornerBarHost().Legend().Text("");
			preview.CornerBarHost().IsVisible(false);
		}

		Rectangle center = preview.CenteredBounds();
		// For example, centered bounds of (0,0,500,400) give a working area of (10,10,480,380).
		Rectangle area = new Rectangle(Margin + center.X, Margin + center.Y, center.Width - Margin * 2, center.Height - Margin * 2);

		// chart title
		if (preview.ZoomControlHost().HasText())
		{
			// The title is measured within 80% of the area and centered on the full CenteredBounds
			// width. With a title height of 20, area.Y goes from 10 to 38 and the height from 380
			// to 352.
			SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.8f);
			Size titleSize = preview.ZoomControlHost().MeasureRotatedSize(available);
			preview.ZoomControlHost().Context().Bounds.X = (preview.CenteredBounds().Width - titleSize.Width) / 2;
			preview.ZoomControlHost().Context().Bounds.Y = Margin;
			preview.ZoomControlHost().Context().Bounds.Size = titleSize;
			area.Y += titleSize.Height + TitleSpacing;
			area.Height -= titleSize.Height + TitleSpacing;
		}

		// legend
		bool itemRendering = SheetLayout.IsSupportedType(preview);
		preview.ToolbarHost().UseItemRendering = itemRendering;
		ArrayConstantReader.PaintRows(preview);
		if (preview.IsGridVisible())
		{
			// Pie, doughnut and item-rendered legends are anchored to the first sorted series.
			// Other legends first build their lines and are then fitted inside the area, which
			// they may reduce.
			if (preview.ViewModeValue() == PatternKind2.Doughnut || preview.ViewModeValue() == PatternKind2.Pie || itemRendering)
			{
				ChartSeries2 series = (ChartSeries2)preview.PageListHost().GetSortedCopy()[0];
				SheetLayout.PlaceAnchored(canvas, preview.ToolbarHost(), series, ref area);
			}
			else
			{
				ArrayConstantReader.BuildLines(preview);
				SheetLayout.PlaceInsideBounds(canvas, preview.ToolbarHost(), ref area);
			}
		}
		// titleArea keeps the area as it stood after the legend. It serves as a fixed reference
		// while the axis titles below shrink area.
		LayoutHelper.ArrangeShape(preview, area, isFrame);
		Rectangle titleArea = new Rectangle(area.X, area.Y, area.Width, area.Height);

		// axis titles
		if (preview.HorizontalBar().Legend().HasText() && preview.HorizontalBar().ShowGridlines())
		{
			PlaceAxisTitle(canvas, preview.HorizontalBar(), titleArea, ref area, isFrame);
		}
		if (preview.RulerTopHost().Legend().HasText() && preview.RulerTopHost().ShowGridlines())
		{
			PlaceAxisTitle(canvas, preview.RulerTopHost(), titleArea, ref area, isFrame);
		}
		// The border inset is taken using the first series, and the result becomes the overlay's
		// automatic bounds.
		ChartLayout2.ApplyBorderInset(preview, ref area, firstSeries);
		preview.OverlayHost().Bounds = new Rectangle(area.X, area.Y, area.Width, area.Height);

		// manual plot area layout
		if (!preview.OverlayHost().IsEnabled())
		{
			if (preview.OverlayHost().GetLineCount() + preview.OverlayHost().Height > 4000)
			{
				preview.OverlayHost().SetLineCount(4000 - preview.OverlayHost().Height);
			}
			if (preview.OverlayHost().Left + preview.OverlayHost().Width > 4000)
			{
				preview.OverlayHost().Left = 4000 - preview.OverlayHost().Width;
			}
			area.X = preview.OverlayHost().GetPixelLeft();
			area.Y = preview.OverlayHost().GetPixelTop();
			area.Width = preview.OverlayHost().GetPixelWidth();
			area.Height = preview.OverlayHost().GetPixelHeight();
			if (area.Right > preview.Width())
			{
				area.Width = preview.Width() - area.X;
			}
			if (area.Bottom > preview.Height())
			{
				area.Height = preview.Height() - area.Y;
			}
		}

		// The overlay bounds are written again so they hold either the manual rectangle or the
		// automatic one from above.
		preview.OverlayHost().Bounds = new Rectangle(area.X, area.Y, area.Width, area.Height);
		double extentStart, extentEnd;
		// The four RulerTopHost flags are saved before LayoutAxis runs. They are written back if
		// the axis has to be laid out again near the end.
		bool hasExtent = ArrayConstantReader.TryGetExtent(segments.Items, out extentStart, out extentEnd, preview.RulerTopHost());
		bool printGridlines = preview.RulerTopHost().PrintGridlines();
		bool draftQuality = preview.RulerTopHost().DraftQuality();
		bool centerVertically = preview.RulerTopHost().CenterVertically();
		bool printComments = preview.RulerTopHost().PrintComments();
		// LayoutAxis fills RulerTopHost().values and ReadArrayValues fills HorizontalBar().values;
		// the label measurements below read these lists.
		ArrayConstantReader.LayoutAxis(canvas, preview.RulerTopHost(), extentEnd, extentStart, hasExtent, preview.RulerTopHost().values, preview.ViewModeValue(), area, isFrame, segments.SegmentAt(0));
		ArrayConstantReader.ReadArrayValues(canvas, preview.HorizontalBar(), preview.HorizontalBar().values, area, preview.ViewModeValue(), segments, isFrame);
		// In placeholder mode the category axis gets one value for each series, and its title may
		// be placed only after that.
		if (isPlaceholder)
		{
			FillCategoryAxisValues(preview);
		}
		// This and every later reservation step runs only when HasPositiveSize(area) returns
		// false. Here the area is inset by Padding on all four sides and the shape is refitted.
		if (!RenderHelpers.HasPositiveSize(area))
		{
			area.X += Padding;
			area.Y += Padding;
			area.Width -= 2 * Padding;
			area.Height -= 2 * Padding;
			LayoutHelper.ArrangeShape(preview, area, isFrame);
		}
		LabelRenderer.ApplyBorderDefaults(preview);
		if (isPlaceholder && preview.CornerBarHost().Legend().HasText() && preview.CornerBarHost().ShowGridlines())
		{
			PlaceSeriesAxisTitle(canvas, preview.CornerBarHost(), ref area);
		}

		// The octant is 45-degree steps of ShadowSize; 100 gives 2 and 360 to 404 give 8. Octants
		// 0, 3, 4, 7 and 8 lay the floor width along x, and the others swap width and depth.
		int octant = preview.ShadowSize() / 45;

		// data table
		if (!RenderHelpers.HasPositiveSize(area) && preview.IsPrinting())
		{
			ArrayConstantReader.PopulateEntries(preview);
			Size headerSize = CategoryLabelPainter.GetRowHeaderSize(canvas, preview.RendererStyle);
			preview.RendererStyle.Set(headerSize);
			int bodyHeight = CategoryLabelPainter.ComputeHeaderHeight(canvas, preview.RendererStyle, area);
			preview.RendererStyle.Set(bodyHeight);
			// For example, a header height of 20 and a body height of 60 give a table height of
			// 80.
			int tableHeight = headerSize.Height + bodyHeight;
			preview.RendererStyle.Bounds.Height = tableHeight;
			// With a positive BorderSize outside frame kinds, octants 0, 3, 4, 7 and 8 trade the
			// table height plus Padding and the header width against the area and hide the
			// value-axis labels. Octants 1, 2, 5 and 6 place the table directly under the area.
			if (preview.BorderSize() > 0 && !isFrame)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						if (ShouldShrink(preview))
						{
							// When shrinking, the area loses the table height at the bottom and
							// the header width at the left. Otherwise it gains the same amounts.
							area.Height -= tableHeight + Padding;
							area.X += headerSize.Width;
							area.Width -= headerSize.Width;
						}
						else
						{
							area.Height += tableHeight + Padding;
							area.X -= headerSize.Width;
							area.Width += headerSize.Width;
						}
						HideValueAxisLabels(preview);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						if (ShouldShrink(preview))
						{
							// When shrinking, the area is cut before the table is placed, so the
							// table starts at the new bottom. Otherwise the table starts at the
							// old bottom and the area then grows over it.
							area.Height -= tableHeight;
							PlaceDataTable(preview, area, headerSize);
						}
						else
						{
							PlaceDataTable(preview, area, headerSize);
							area.Height += tableHeight;
						}
						break;
				}
			}
			else
			{
				if (ShouldShrink(preview))
				{
					area.Height -= tableHeight;
					PlaceDataTable(preview, area, headerSize);
				}
				else
				{
					PlaceDataTable(preview, area, headerSize);
					area.Height += tableHeight;
				}
			}
			// The shape is refitted only when space was actually taken from the area.
			if (ShouldShrink(preview))
			{
				LayoutHelper.ArrangeShape(preview, area, isFrame);
			}
		}

		int segmentCount = preview.PageListHost().MaxSegmentCount();
		Size categorySize = LabelRenderer.MeasureCellSize(canvas, preview.CornerBarHost(), preview.CornerBarHost().values, area);
		// The spacing is scaled by the centered height over 4000 using integer arithmetic. For
		// example, a painter width of 10 and a height of 400 give 1.
		int labelSpacing = preview.CornerBarHost().Painter().Width() * preview.CenteredBounds().Height / 4000;

		// series axis
		if (!RenderHelpers.HasPositiveSize(area) && preview.CornerBarHost().Scaling() != Alignment6.Hidden && preview.CornerBarHost().ShowGridlines())
		{
			Size seriesTitleSize = preview.CornerBarHost().Legend().Context().Bounds.Size;
			if (isFrame)
			{
				// For frame kinds, if the gap between the area's left edge and the anchor is
				// smaller than the label width plus spacing, the area moves by the full amount
				// needed rather than by the shortfall.
				PointF anchor = ComputeAnchorPoint(preview);
				int needed = categorySize.Width + labelSpacing;
				int room = (int)(anchor.X - area.X);
				if (room < needed)
				{
					if (ShouldShrink(preview))
					{
						area.X += needed;
						area.Width -= needed;
					}
					else
					{
						area.X -= needed;
						area.Width += needed;
					}
				}
			}
			else
			{
				// lowerIndex selects the endpoint with the larger Y, which is the lower one on
				// screen.
				PointF[] ends = ComputeEndpoints(preview);
				int lowerIndex = 0;
				if (ends[0].Y < ends[1].Y)
				{
					lowerIndex = 1;
				}
				// The slope is the vertical run of the edge divided by the segment count, taken as
				// a magnitude.
				float slope = (float)Math.Abs((ends[1].Y - ends[0].Y) / segmentCount);
				int neededHeight = categorySize.Height + labelSpacing;
				if (preview.BorderSize() > 0)
				{
					// A level edge needs only a vertical check: the room is the distance from the
					// edge to the area bottom, less the series title height.
					if (ends[0].Y == ends[1].Y)
					{
						int room = area.Bottom - seriesTitleSize.Height - (int)ends[0].Y;
						if (room < neededHeight)
						{
							if (ShouldShrink(preview))
							{
								area.Height -= neededHeight - room;
							}
							else
							{
								area.Height += neededHeight - room;
							}
						}
					}
					else
					{
						Size labelSize = categorySize;
						if (preview.HorizontalBar().Scaling() != Alignment6.Hidden)
						{
							labelSize.Width += labelSpacing;
						}
						// The required width is the title width plus the rotated extent of the
						// label box. The label width includes the spacing whenever the
						// HorizontalBar scaling is not Hidden.
						int requiredWidth = seriesTitleSize.Width + RotatedExtent(preview, labelSize);
						// The cast applies before the division, so the midpoint is truncated. For
						// example, x values of 100 and 301 give 200.
						int middle = (int)Math.Abs(ends[0].X + ends[1].X) / 2;
						// Octants 0, 4 and 8 check the room right of the midpoint, and octants 3
						// and 7 check the room left of it. Other octants leave the width
						// unchanged.
						switch (octant)
						{
							case 0:
							case 4:
							case 8:
								if (area.Right - middle < requiredWidth)
								{
									int excess = requiredWidth - (area.Right - middle);
									if (ShouldShrink(preview))
									{
										area.Width -= excess;
									}
									else
									{
										area.Width += excess;
									}
								}
								break;
							case 3:
							case 7:
								if (middle - area.X < requiredWidth)
								{
									int excess = requiredWidth - (middle - area.X);
									if (ShouldShrink(preview))
									{
										area.X += excess;
										area.Width -= excess;
									}
									else
									{
										area.X -= excess;
										area.Width += excess;
									}
								}
								break;
						}
						// drop adds the slope times the sine of BorderSize to the room below the
						// lower endpoint. If that depth is under the label height, the area height
						// changes by the shortfall.
						float drop = slope * (float)Math.Sin(preview.BorderSize() * Math.PI / 180d);
						int depth = (int)(area.Bottom - ends[lowerIndex].Y + drop);
						if (depth < categorySize.Height)
						{
							if (ShouldShrink(preview))
							{
								area.Height -= categorySize.Height - depth;
							}
							else
							{
								area.Height += categorySize.Height - depth;
							}
						}
					}
				}
			}
			if (ShouldShrink(preview))
			{
				// Unlike most refits here, this call always passes false as the frame flag.
				LayoutHelper.ArrangeShape(preview, area, false);
			}
		}

		// radial labels
		Size radialSize = LabelRenderer.MeasureRadialLabels(canvas, preview.RulerTopHost(), segments.SegmentAt(0), isFrame);
		if (!RenderHelpers.HasPositiveSize(area) && preview.RulerTopHost().Scaling() != Alignment6.Hidden && preview.RulerTopHost().ShowGridlines())
		{
			if (isFrame)
			{
				// For frame kinds, the radial labels need vertical room between the first rotated
				// corner and the area bottom.
				PointF[] corners = ComputeRotatedCorners(preview);
				int needed = radialSize.Height;
				int room = area.Bottom - (int)corners[0].Y;
				if (room < needed)
				{
					if (ShouldShrink(preview))
					{
						area.Height -= needed - room;
					}
					else
					{
						area.Height += needed - room;
					}
				}
			}
			else
			{
				PointF anchor = ComputeAnchorPoint(preview);
				// When the anchor lies left of the header band's center, the room on the left
				// excludes the RulerTopHost title width. While printing, the need is reduced by
				// the data table's width. Otherwise the room right of the anchor is checked.
				if (anchor.X < preview.HeaderBandHost().CenterX())
				{
					int room = (int)(anchor.X - area.X);
					room -= preview.RulerTopHost().Legend().Context().Bounds.Size.Width;
					int needed = radialSize.Width;
					if (preview.IsPrinting())
					{
						needed -= preview.RendererStyle.Size().Width;
					}
					if (room < needed)
					{
						if (ShouldShrink(preview))
						{
							area.X += needed;
							area.Width -= needed;
						}
						else
						{
							area.X -= needed;
							area.Width += needed;
						}
					}
				}
				else
				{
					int room = (int)(area.Right - anchor.X);
					if (room < radialSize.Width)
					{
						if (ShouldShrink(preview))
						{
							area.Width -= radialSize.Width;
						}
						else
						{
							area.Width += radialSize.Width;
						}
					}
				}
				// A negative BorderSize reserves half the label height at the top when the room
				// above the band is short, and always reserves half at the bottom.
				if (preview.BorderSize() < 0)
				{
					if (anchor.Y - preview.HeaderBandHost().Height() - area.Y < radialSize.Height / 2)
					{
						if (ShouldShrink(preview))
						{
							area.Y += radialSize.Height / 2;
						}
						else
						{
							area.Y -= radialSize.Height / 2;
						}
					}
					if (ShouldShrink(preview))
					{
						area.Height -= radialSize.Height / 2;
					}
					else
					{
						area.Height += radialSize.Height / 2;
					}
				}
				else
				{
					// With BorderSize zero or above, only octants 1, 2, 5 and 6 reserve half the
					// label height at the bottom.
					switch (octant)
					{
						case 1:
						case 2:
						case 5:
						case 6:
							if (area.Bottom - anchor.Y < radialSize.Height / 2)
							{
								if (ShouldShrink(preview))
								{
									area.Height -= radialSize.Height / 2;
								}
								else
								{
									area.Height += radialSize.Height / 2;
								}
							}
							break;
					}
				}
			}
			if (ShouldShrink(preview))
			{
				LayoutHelper.ArrangeShape(preview, area, isFrame);
			}
		}

		// value axis
		Size valueLabelSize = LabelRenderer.MeasureAutoFit(canvas, preview.HorizontalBar(), area, area, segmentCount, isFrame, segments.SegmentAt(0));
		// Adding 0.5 before truncation rounds the sum. For example, 9 + 1 + 1 gives 11.5, which
		// becomes 11. With two primary buckets the value then triples to 33.
		int valueExtra = (int)(preview.HorizontalBar().Painter().GetPointSize() + preview.HorizontalBar().ColumnCount() + preview.HorizontalBar().RowCount() + 0.5);
		if (preview.PageListHost().PrimaryBuckets != null)
		{
			valueExtra += valueExtra * preview.PageListHost().PrimaryBuckets.Length;
		}
		// Value-axis reservation follows the series-axis pattern, but it uses the rotated corners
		// and runs for any BorderSize of zero or above.
		if (!RenderHelpers.HasPositiveSize(area) && preview.HorizontalBar().Scaling() != Alignment6.Hidden && preview.HorizontalBar().ShowGridlines())
		{
			Size valueTitleSize = new Size(0, 0);
			if (preview.HorizontalBar().Legend().HasText())
			{
				valueTitleSize = preview.HorizontalBar().Legend().Context().Bounds.Size;
			}
			if (isFrame)
			{
				PointF anchor = ComputeAnchorPoint(preview);
				int needed = valueLabelSize.Width + valueExtra;
				int room = (int)(anchor.X - area.X);
				if (room < needed)
				{
					if (ShouldShrink(preview))
					{
						area.X += needed;
						area.Width -= needed;
					}
					else
					{
						area.X -= needed;
						area.Width += needed;
					}
				}
			}
			else
			{
				PointF[] corners = ComputeRotatedCorners(preview);
				int lowerIndex = 0;
				if (corners[0].Y < corners[1].Y)
				{
					lowerIndex = 1;
				}
				float slope = (float)Math.Abs((corners[1].Y - corners[0].Y) / segmentCount);
				int neededHeight = valueLabelSize.Height + valueExtra;
				if (preview.BorderSize() >= 0)
				{
					if (corners[0].Y == corners[1].Y)
					{
						int room = area.Bottom - valueTitleSize.Height - (int)corners[0].Y;
						if (room < neededHeight)
						{
							if (ShouldShrink(preview))
							{
								area.Height -= neededHeight - room;
							}
							else
							{
								area.Height += neededHeight - room;
							}
						}
					}
					else
					{
						Size labelSize = valueLabelSize;
						if (preview.HorizontalBar().Scaling() != Alignment6.Hidden)
						{
							labelSize.Width += valueExtra;
						}
						int requiredWidth = valueTitleSize.Width + RotatedExtent(preview, labelSize);
						int middle = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
						// Here octants 1 and 5 check the room left of the midpoint, and octants 2
						// and 6 check the room right of it.
						switch (octant)
						{
							case 1:
							case 5:
								if (middle - area.X < requiredWidth)
								{
									int excess = requiredWidth - (middle - area.X);
									if (ShouldShrink(preview))
									{
										area.X += excess;
										area.Width -= excess;
									}
									else
									{
										area.X -= excess;
										area.Width += excess;
									}
								}
								break;
							case 2:
							case 6:
								if (area.Right - middle < requiredWidth)
								{
									int excess = requiredWidth - (area.Right - middle);
									if (ShouldShrink(preview))
									{
										area.Width -= excess;
									}
									else
									{
										area.Width += excess;
									}
								}
								break;
						}
						float drop = slope * (float)Math.Sin(preview.BorderSize() * Math.PI / 180d);
						int depth = (int)(area.Bottom - corners[lowerIndex].Y + drop);
						if (depth < valueLabelSize.Height)
						{
							if (ShouldShrink(preview))
							{
								area.Height -= valueLabelSize.Height - depth;
							}
							else
							{
								area.Height += valueLabelSize.Height - depth;
							}
						}
					}
				}
			}
			if (ShouldShrink(preview))
			{
				LayoutHelper.ArrangeShape(preview, area, isFrame);
			}
		}

		// data table growth
		if (!RenderHelpers.HasPositiveSize(area) && preview.IsPrinting())
		{
			int measuredHeight = CategoryLabelPainter.ComputeHeaderHeight(canvas, preview.RendererStyle, area);
			if (measuredHeight > preview.RendererStyle.Spacing())
			{
				preview.RendererStyle.Set(measuredHeight);
				int growth = measuredHeight - preview.RendererStyle.Spacing();
				preview.RendererStyle.Bounds.Height += growth;
				if (preview.BorderSize() > 0 && !isFrame)
				{
					switch (octant)
					{
						case 0:
						case 3:
						case 4:
						case 7:
						case 8:
							if (ShouldShrink(preview))
							{
								// As in the first table pass, octants 0, 3, 4, 7 and 8 also trade
								// Padding and hide the value-axis labels. The other octants move
								// the table's top by the growth.
								area.Height -= growth + Padding;
							}
							else
							{
								area.Height += growth + Padding;
							}
							HideValueAxisLabels(preview);
							break;
						case 1:
						case 2:
						case 5:
						case 6:
							if (ShouldShrink(preview))
							{
								area.Height -= growth;
								preview.RendererStyle.Bounds.Y -= growth;
							}
							else
							{
								preview.RendererStyle.Bounds.Y += growth;
								area.Height += growth;
							}
							break;
					}
				}
				else
				{
					if (ShouldShrink(preview))
					{
						area.Height -= growth;
						preview.RendererStyle.Bounds.Y -= growth;
					}
					else
					{
						preview.RendererStyle.Bounds.Y += growth;
						area.Height += growth;
					}
				}
				if (ShouldShrink(preview))
				{
					LayoutHelper.ArrangeShape(preview, area, isFrame);
				}
			}
		}

		// axis labels that do not fit
		if (preview.RulerTopHost().ShowGridlines())
		{
			int textWidth = ArrayConstantReader.MeasureTextWidth(canvas, preview.RulerTopHost(), isFrame, preview.PageListHost().SegmentAt(0), area);
			int limit;
			if (isFrame)
			{
				limit = RenderHelpers.CeilingToInt(preview.HeaderBandHost().Width());
			}
			else
			{
				limit = RenderHelpers.CeilingToInt(preview.HeaderBandHost().Height());
			}
			if (printGridlines && preview.RulerTopHost().values.Count > 3 && textWidth > limit && limit != 0)
			{
				// The values are cleared and the saved flags restored, then LayoutAxis runs again
				// with the first segment's LastToken in place of the view mode.
				preview.RulerTopHost().values.Clear();
				preview.RulerTopHost().FitToPageEnabled(printGridlines);
				preview.RulerTopHost().ShowGridlinesEnabled(draftQuality);
				preview.RulerTopHost().ZoomEnabled(centerVertically);
				preview.RulerTopHost().CenterVertically(printComments);
				ArrayConstantReader.LayoutAxis(canvas, preview.RulerTopHost(), extentEnd, extentStart, hasExtent, preview.RulerTopHost().values, preview.PageListHost().SegmentAt(0).LastToken(), area, isFrame, preview.PageListHost().SegmentAt(0));
			}
		}

		// When not shrinking, and for chart kinds other than pie and doughnut, the grown rectangle
		// goes to the overlay and area reverts to the earlier overlay bounds. The titles below are
		// then positioned against those bounds.
		if (!ShouldShrink(preview) && preview.ViewModeValue() != PatternKind2.Pie && preview.ViewModeValue() != PatternKind2.Doughnut)
		{
			Rectangle previous = new Rectangle(area.X, area.Y, area.Width, area.Height);
			area = new Rectangle(preview.OverlayHost().Bounds.X, preview.OverlayHost().Bounds.Y, preview.OverlayHost().Bounds.Width, preview.OverlayHost().Bounds.Height);
			preview.OverlayHost().Bounds = new Rectangle(previous.X, previous.Y, previous.Width, previous.Height);
		}

		if (preview.HorizontalBar().Legend().HasText() && preview.HorizontalBar().ShowGridlines())
		{
			PositionAxisTitle(preview.HorizontalBar(), area, isFrame, radialSize, valueLabelSize, valueExtra);
		}
		if (preview.RulerTopHost().Legend().HasText() && preview.RulerTopHost().ShowGridlines())
		{
			PositionAxisTitle(preview.RulerTopHost(), area, isFrame, radialSize, valueLabelSize, valueExtra);
		}
		// The category title is placed from the floor endpoints. A sloped edge uses the octant and
		// the rotated label extent, and a level edge is centered only when BorderSize is zero or
		// above.
		if (preview.CornerBarHost().Legend().HasText() && preview.CornerBarHost().ShowGridlines())
		{
			Size labelSize = categorySize;
			if (preview.CornerBarHost().Scaling() != Alignment6.Hidden)
			{
				labelSize.Width += labelSpacing;
			}
			PointF[] ends = ComputeEndpoints(preview);
			if (ends[0].Y != ends[1].Y)
			{
				switch (octant)
				{
					case 0:
					case 4:
					case 8:
						preview.CornerBarHost().Legend().Context().Bounds.X = (int)(Math.Abs(ends[0].X + ends[1].X) / 2f + RotatedExtent(preview, labelSize));
						break;
					case 3:
					case 7:
						preview.CornerBarHost().Legend().Context().Bounds.X = (int)(Math.Abs(ends[0].X + ends[1].X) / 2f - preview.CornerBarHost().Legend().Context().Bounds.Width - RotatedExtent(preview, labelSize));
						break;
				}
				preview.CornerBarHost().Legend().Context().Bounds.Y = (int)(Math.Abs(ends[0].Y + ends[1].Y) / 2f);
			}
			else if (preview.BorderSize() >= 0)
			{
				preview.CornerBarHost().Legend().Context().Bounds.X = (int)((ends[0].X + ends[1].X) / 2f - preview.CornerBarHost().Legend().Context().Bounds.Width / 2);
			}
		}

		// While printing outside frame kinds with a positive BorderSize, octants 0, 3, 4, 7 and 8
		// align the table with the leftmost of the first two rotated corners. The table's width
		// becomes the x distance between those corners.
		if (preview.IsPrinting() && !isFrame)
		{
			PointF[] tableCorners = ComputeRotatedCorners(preview);
			if (preview.BorderSize() > 0)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						int top = tableCorners[0].X < tableCorners[1].X ? 0 : 1;
						preview.RendererStyle.Bounds.X = (int)tableCorners[top].X;
						preview.RendererStyle.Bounds.Y = (int)tableCorners[top].Y;
						preview.RendererStyle.Bounds.Width = (int)Math.Abs(tableCorners[1].X - tableCorners[0].X);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Lays out the chart and draws all of its parts.
	/// </summary>
	internal static void RenderElement(PagePreview preview)
	{
		// Layout always runs first and can throw an ArgumentException from the table check. The
		// emptiness checks after it repeat only because ArrangeLayout returns silently.
		ArrangeLayout(preview);
		Canvas canvas = preview.Canvas;
		// The current hint is saved so that each antialiased section below can restore it.
		TextRenderingHint savedHint = preview.Canvas.TextRenderingHint();
		if (preview.PageListHost().Count == 0)
		{
			return;
		}
		if (ArrayConstantReader.MaxGroupWidth(preview.PageListHost().Items) == 0)
		{
			return;
		}
		bool isFrame = ArrayConstantReader.IsFrameKind(preview.ViewModeValue());
		// With empty overlay bounds the plot itself is skipped. Axis labels still draw, but
		// DrawAxisTitle returns early.
		bool collapsed = preview.OverlayHost().IsBoundsEmpty();
		int segmentCount = preview.PageListHost().MaxSegmentCount();
		// The offsets come from the header band's left and width for horizontal positions, and
		// from its top minus height and its height for vertical ones. rulerValue is the
		// RulerTopHost minimum.
		float horizontalOffset = ArrayConstantReader.InterpolateOffset(preview.RulerTopHost(), (int)preview.HeaderBandHost().Left(), (int)preview.HeaderBandHost().Width(), isFrame);
		double rulerValue = preview.RulerTopHost().Minimum();
		float verticalOffset = ArrayConstantReader.InterpolateOffset(preview.RulerTopHost(), (int)(preview.HeaderBandHost().Top() - preview.HeaderBandHost().Height()), (int)preview.HeaderBandHost().Height(), isFrame);
		ArrayConstantReader.InterpolatePosition(preview.HorizontalBar(), (int)(preview.HeaderBandHost().Top() - preview.HeaderBandHost().Height()), (int)preview.HeaderBandHost().Height(), isFrame, preview.PageListHost());
		ArrayConstantReader.InterpolatePosition(preview.HorizontalBar(), (int)preview.HeaderBandHost().Left(), (int)preview.HeaderBandHost().Width(), isFrame, preview.PageListHost());
		preview.OverlayHost().UpdateBounds();
		Rectangle plotBounds = preview.OverlayHost().Bounds;
		LayoutHelper.RenderShapeOutline(canvas, preview, isFrame);
		ChartSeries2 firstSeries = (ChartSeries2)preview.PageListHost().GetSortedCopy()[0];

		if (!collapsed)
		{
			// Each chart kind goes to its own drawing routine. Kinds not listed here draw no plot
			// content.
			switch (preview.ViewModeValue())
			{
				case PatternKind2.Line:
					ChartPointBuilder.DrawSubdivided(canvas, preview, verticalOffset, rulerValue, segmentCount);
					break;
				case PatternKind2.LineStacked:
					ChartPointBuilder.ComputeLayout(canvas, preview, verticalOffset, rulerValue, segmentCount, false);
					break;
				case PatternKind2.LineStacked100:
					ChartPointBuilder.ComputeLayout(canvas, preview, verticalOffset, rulerValue, segmentCount, true);
					break;
				case PatternKind2.ColumnClustered:
				case PatternKind2.BarClustered:
				case PatternKind2.CylinderBarClustered:
				case PatternKind2.ConeBarClustered:
					ChartLayoutHelper.PlaceLabelRun(canvas, preview, horizontalOffset, rulerValue, segmentCount);
					break;
				case PatternKind2.ColumnStacked:
				case PatternKind2.BarStacked:
				case PatternKind2.CylinderBarStacked:
				case PatternKind2.ConeBarStacked:
					ChartLayoutHelper.PlaceSegmentLabels(canvas, preview, rulerValue, segmentCount);
					break;
				case PatternKind2.ColumnStacked100:
				case PatternKind2.BarStacked100:
				case PatternKind2.CylinderBarStacked100:
				case PatternKind2.ConeBarStacked100:
					ChartLayoutHelper.PlaceLabelRun(canvas, preview, rulerValue, segmentCount);
					break;
				case PatternKind2.Column3D:
				case PatternKind2.Cylinder3D:
				case PatternKind2.Cone3D:
				case PatternKind2.Pyramid3D:
					BarChartLayout.LayoutLabelsRadial(canvas, preview, verticalOffset, rulerValue, segmentCount);
					break;
				case PatternKind2.Column3DClustered:
				case PatternKind2.Bar3DClustered:
				case PatternKind2.CylinderClustered:
				case PatternKind2.ConeClustered:
					BarChartLayout.BuildBarLayout(canvas, preview, verticalOffset, rulerValue, segmentCount);
					break;
				case PatternKind2.Column3DStacked:
				case PatternKind2.Bar3DStacked:
				case PatternKind2.CylinderStacked:
				case PatternKind2.ConeStacked:
					BarChartLayout.BuildWrappedLayout(canvas, preview, rulerValue, segmentCount);
					break;
				case PatternKind2.Column3DStacked100:
				case PatternKind2.Bar3DStacked100:
				case PatternKind2.CylinderStacked100:
				case PatternKind2.ConeStacked100:
					BarChartLayout.LayoutLabels(canvas, preview, rulerValue, segmentCount);
					break;
				case PatternKind2.Radar:
					BarChartLayout.LayoutSegments(canvas, preview, verticalOffset, rulerValue, segmentCount);
					break;
				case PatternKind2.Pie:
				case PatternKind2.Doughnut:
					ChartLayout2.PaintChartSeries(canvas, preview);
					break;
			}
		}

		// Antialiased text is used for axis labels only when both the canvas fill and the overlay
		// fill are transparent. The same test decides whether the hint is restored below.
		if (preview.CanvasHost().Fill().IsTransparent && preview.OverlayHost().Fill().IsTransparent)
		{
			preview.Canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		if (preview.RulerTopHost().ShowGridlines())
		{
			if (isFrame)
			{
				LabelRenderer.Print(canvas, preview.RulerTopHost());
			}
			else
			{
				LabelRenderer.RenderCellContent(canvas, preview.RulerTopHost());
			}
		}
		if (preview.HorizontalBar().ShowGridlines())
		{
			if (isFrame)
			{
				LabelRenderer.DrawHeaderLevel(canvas, preview.HorizontalBar(), segmentCount, plotBounds);
			}
			else
			{
				LabelRenderer.RenderBranch(canvas, preview.HorizontalBar(), segmentCount, plotBounds, isFrame);
			}
		}
		if (preview.CornerBarHost().ShowGridlines())
		{
			LabelRenderer.DrawLabels(canvas, preview.CornerBarHost());
		}
		if (preview.CanvasHost().Fill().IsTransparent && preview.OverlayHost().Fill().IsTransparent)
		{
			preview.Canvas.SetTextRenderingHint(savedHint);
		}

		if (preview.RulerTopHost().Legend().HasText() && preview.RulerTopHost().ShowGridlines())
		{
			DrawAxisTitle(preview, canvas, preview.RulerTopHost());
		}
		if (preview.HorizontalBar().Legend().HasText() && preview.HorizontalBar().ShowGridlines())
		{
			DrawAxisTitle(preview, canvas, preview.HorizontalBar());
		}
		if (preview.CornerBarHost().Legend().HasText() && preview.CornerBarHost().ShowGridlines())
		{
			DrawAxisTitle(preview, canvas, preview.CornerBarHost());
		}
		if (preview.ZoomControlHost().HasText())
		{
			preview.ZoomControlHost().Draw();
		}
		if (preview.IsPrinting())
		{
			CategoryLabelPainter.Draw(canvas, preview.RendererStyle, preview.RendererStyle.Bounds.X, preview.RendererStyle.Bounds.Y, preview.RendererStyle.Bounds.Width, isFrame);
		}
		// The legend is drawn last, and only when the grid is visible; otherwise rendering ends
		// after the chart title and data table.
		if (!preview.IsGridVisible())
		{
			return;
		}

		if (preview.CanvasHost().Fill().IsTransparent && preview.ToolbarHost().Metrics().Fill().IsTransparent)
		{
			preview.Canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// The legend path matches the one chosen during layout through the UseItemRendering flag
		// stored there.
		if (preview.ViewModeValue() == PatternKind2.Doughnut || preview.ViewModeValue() == PatternKind2.Pie || preview.ToolbarHost().UseItemRendering)
		{
			SheetLayout.RenderItems(canvas, preview.ToolbarHost(), firstSeries);
		}
		else
		{
			SheetLayout.DrawGroupLabels(canvas, preview.ToolbarHost(), isFrame, firstSeries);
		}
		if (preview.CanvasHost().Fill().IsTransparent && preview.ToolbarHost().Metrics().Fill().IsTransparent)
		{
			preview.Canvas.SetTextRenderingHint(savedHint);
		}
	}

	private static void ApplyChartTypeDefaults(PagePreview preview)
	{
		PatternKind2 kind = preview.ViewModeValue();
		// Only pie and doughnut charts change anything here.
		if (kind != PatternKind2.Pie && kind != PatternKind2.Doughnut)
		{
			return;
		}
		foreach (ChartSeries2 series in preview.PageListHost())
		{
			// The axis-hiding statements sit inside the series loop, so they repeat once per
			// series. They run at least once because ArrangeLayout has already returned on an
			// empty list.
			if (series.IsAutoNamed())
			{
				series.IsInvertedFlag(true);
			}
			preview.IsDirty(false);
			preview.HorizontalBar().IsVisible(false);
			preview.HorizontalBar().Legend().Text("");
			preview.RulerTopHost().IsVisible(false);
			preview.RulerTopHost().Legend().Text("");
			preview.HorizontalBar().MinorAxis().Kind(TextAlign.None);
			preview.HorizontalBar().LabelAxis().Kind(TextAlign.None);
			preview.RulerTopHost().MinorAxis().Kind(TextAlign.None);
			preview.RulerTopHost().LabelAxis().Kind(TextAlign.None);
		}
		// After this, BorderSize lies between 1 and 90 for pie and doughnut charts.
		if (preview.BorderSize() < 1)
		{
			preview.BorderSize(1);
		}
		if (preview.BorderSize() > 90)
		{
			preview.BorderSize(90);
		}
	}

	/// <summary>
	/// Computes the four corners of the rotated plot floor.
	/// </summary>
	private static PointF[] ComputeCorners(PagePreview preview, out int octant)
	{
		// The angle folds ShadowSize into 0 to 45 within each quarter turn. For example, 100 gives
		// 10 and 60 gives 30. ShadowSize from -44 to -1 gives octant 0, because integer division
		// truncates toward zero.
		PointF center = new PointF(preview.HeaderBandHost().CenterX(), preview.HeaderBandHost().Top());
		int angle = preview.ShadowSize() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		octant = preview.ShadowSize() / 45;
		float width, depth;
		if (octant == 0 || octant == 3 || octant == 4 || octant == 7 || octant == 8)
		{
			width = preview.HeaderBandHost().Width();
			depth = preview.HeaderBandHost().Height();
		}
		else
		{
			width = preview.HeaderBandHost().Height();
			depth = preview.HeaderBandHost().Width();
		}
		// offset shifts the far edge sideways by depth times the sine of the folded angle, and
		// rise lifts it by depth times the sine of BorderSize.
		float offset = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float rise = depth * (float)Math.Sin(preview.BorderSize() * Math.PI / 180d);
		PointF[] p = new PointF[4];
		// For example, in octant 0 with width 200, depth 100, angle 30, BorderSize 30 and center
		// (300,200): x values are 175, 375, 425 and 225, the near y is 225 and the far y is 175.
		switch (octant)
		{
			case 0:
			case 8:
				p[0].X = center.X - (width + offset) / 2f;
				p[1].X = p[0].X + width;
				p[2].X = p[1].X + offset;
				p[3].X = p[0].X + offset;
				p[0].Y = center.Y + rise / 2f;
				p[1].Y = p[0].Y;
				p[2].Y = p[1].Y - rise;
				p[3].Y = p[2].Y;
				break;
			case 1:
				p[0].X = center.X - (width + offset) / 2f;
				p[1].X = p[0].X + offset;
				p[2].X = p[1].X + width;
				p[3].X = p[0].X + width;
				p[0].Y = center.Y - rise / 2f;
				p[1].Y = p[0].Y + rise;
				p[2].Y = p[1].Y;
				p[3].Y = p[0].Y;
				break;
			case 2:
				p[1].X = center.X - (width + offset) / 2f;
				p[0].X = p[1].X + offset;
				p[2].X = p[1].X + width;
				p[3].X = p[0].X + width;
				p[0].Y = center.Y - rise / 2f;
				p[1].Y = p[0].Y + rise;
				p[2].Y = p[1].Y;
				p[3].Y = p[0].Y;
				break;
			case 3:
				p[1].X = center.X - (width + offset) / 2f;
				p[0].X = p[1].X + width;
				p[2].X = p[1].X + offset;
				p[3].X = p[2].X + width;
				p[0].Y = center.Y - rise / 2f;
				p[1].Y = p[0].Y;
				p[2].Y = p[1].Y + rise;
				p[3].Y = p[2].Y;
				break;
			case 4:
				p[0].X = center.X + (width + offset) / 2f;
				p[1].X = p[0].X - width;
				p[2].X = p[1].X - offset;
				p[3].X = p[2].X + width;
				p[0].Y = center.Y - rise / 2f;
				p[1].Y = p[0].Y;
				p[2].Y = p[1].Y + rise;
				p[3].Y = p[2].Y;
				break;
			case 5:
				p[0].X = center.X + (width + offset) / 2f;
				p[1].X = p[0].X - offset;
				p[2].X = p[1].X - width;
				p[3].X = p[0].X - width;
				p[0].Y = center.Y + rise / 2f;
				p[1].Y = p[0].Y - rise;
				p[2].Y = p[1].Y;
				p[3].Y = p[0].Y;
				break;
			case 6:
				p[1].X = center.X + (width + offset) / 2f;
				p[0].X = p[1].X - offset;
				p[2].X = p[1].X - width;
				p[3].X = p[0].X - width;
				p[0].Y = center.Y + rise / 2f;
				p[1].Y = p[0].Y - rise;
				p[2].Y = p[1].Y;
				p[3].Y = p[0].Y;
				break;
			case 7:
				p[1].X = center.X + (width + offset) / 2f;
				p[0].X = p[1].X - width;
				p[2].X = p[1].X - offset;
				p[3].X = p[2].X - width;
				p[0].Y = center.Y + rise / 2f;
				p[1].Y = p[0].Y;
				p[2].Y = p[1].Y - rise;
				p[3].Y = p[2].Y;
				break;
			// Octants outside 0 to 8, such as ShadowSize of 405 or more, or of -45 or less, give
			// null.
			default:
				return null;
		}
		return p;
	}

	internal static PointF[] ComputeRotatedCorners(PagePreview preview)
	{
		int octant;
		PointF[] p = ComputeCorners(preview, out octant);
		PointF[] result = new PointF[4];
		// A null corner set yields four zero points, so callers index the result without a null
		// check.
		if (p == null)
		{
			return result;
		}
		// Octants 0, 1, 6, 7 and 8 keep the first two corners and swap the last two. Other octants
		// start from the far pair, so that indexes 0 and 1 always form one edge.
		switch (octant)
		{
			case 0:
			case 1:
			case 6:
			case 7:
			case 8:
				result[0] = p[0];
				result[1] = p[1];
				result[2] = p[3];
				result[3] = p[2];
				break;
			default:
				result[0] = p[3];
				result[1] = p[2];
				result[2] = p[0];
				result[3] = p[1];
				break;
		}
		return result;
	}

	internal static PointF[] ComputeEndpoints(PagePreview preview)
	{
		int octant;
		// The two points mark one floor edge: corners 1 and 2 in octants 0 to 3 and 8, and corners
		// 0 and 3 otherwise. A null set yields two zero points.
		PointF[] p = ComputeCorners(preview, out octant);
		PointF[] result = new PointF[2];
		if (p == null)
		{
			return result;
		}
		switch (octant)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 8:
				result[0] = p[1];
				result[1] = p[2];
				break;
			default:
				result[0] = p[0];
				result[1] = p[3];
				break;
		}
		return result;
	}

	internal static PointF ComputeAnchorPoint(PagePreview preview)
	{
		int octant;
		// The anchor is the corner chosen for the octant; octants 0, 5 and 8 fall to corner 0. A
		// null set yields PointF.Empty.
		PointF[] p = ComputeCorners(preview, out octant);
		if (p == null)
		{
			return PointF.Empty;
		}
		switch (octant)
		{
			case 1:
			case 4:
				return p[2];
			case 2:
			case 7:
				return p[1];
			case 3:
			case 6:
				return p[3];
			default:
				return p[0];
		}
	}

	private static void DrawAxisTitle(PagePreview preview, Canvas canvas, LogarithmicAxis axis)
	{
		// Titles are not drawn when the overlay bounds are empty.
		if (preview.OverlayHost().IsBoundsEmpty())
		{
			return;
		}
		axis.Legend().Draw();
	}

	private static int RotatedExtent(PagePreview preview, Size size)
	{
		// The extent is the box's length along the floor edge plus the sine of the folded angle
		// times its cross size. For example, 60 by 20 in octant 0 at angle 30 gives 70.
		int angle = preview.ShadowSize() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		int octant = preview.ShadowSize() / 45;
		int along, across;
		switch (octant)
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
		int extra = (int)(across * Math.Sin(angle * Math.PI / 180d));
		return along + extra;
	}

	private static void PlaceAxisTitle(Canvas canvas, LogarithmicAxis axis, Rectangle titleArea, ref Rectangle area, bool isFrame)
	{
		// originalFrame keeps the caller's flag for the level-edge case. Value-mode axes flip
		// isFrame, so they take the opposite placement.
		bool originalFrame = isFrame;
		Size titleSize = Size.Empty;
		PagePreview owner = axis.Owner2();
		if (axis.Mode2() == ElementKind.Value)
		{
			isFrame = !isFrame;
		}
		RotatedTextBox title = axis.Legend();
		if (title.Rotation() == 89 || title.Rotation() == -1)
		{
			title.Rotation(title.Rotation() + 1);
		}

		// Side placement measures within 80% of the area. On the left the title only narrows the
		// area. On the right it is set at the area's right edge, centered vertically, and the area
		// loses its width.
		if (isFrame)
		{
			SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.8f);
			titleSize = axis.Legend().MeasureRotatedSize(available);
			axis.Legend().Context().Bounds.Size = titleSize;
			PointF anchor = ComputeAnchorPoint(owner);
			if (anchor.X < owner.HeaderBandHost().CenterX())
			{
				int room = (int)(anchor.X - titleArea.X);
				if (room < titleSize.Width)
				{
					area.X += titleSize.Width;
					area.Width -= titleSize.Width;
				}
			}
			else
			{
				int room = (int)(area.Right - anchor.X);
				if (room < titleSize.Width)
				{
					axis.Legend().Context().Bounds.X = area.Right - titleSize.Width;
					axis.Legend().Context().Bounds.Y = area.Y + (area.Height - titleSize.Height) / 2;
					area.Width -= titleSize.Width;
				}
			}
			LayoutHelper.ArrangeShape(owner, area, isFrame);
			return;
		}

		// Bottom placement depends on BorderSize. At zero the title sits Padding above the bottom
		// and the area loses any shortfall. For example, a bottom of 400, a corner at 390 and a
		// title of 20 cut 13.
		PointF[] corners = ComputeRotatedCorners(owner);
		if (owner.BorderSize() == 0)
		{
			SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
			titleSize = axis.Legend().MeasureRotatedSize(available);
			axis.Legend().Context().Bounds.Size = titleSize;
			axis.Legend().Context().Bounds.Y = area.Bottom - titleSize.Height - Padding;
			int room = area.Bottom - (int)corners[0].Y;
			if (room < titleSize.Height + Padding)
			{
				area.Height -= titleSize.Height + Padding - room;
			}
		}
		else if (owner.BorderSize() > 0)
		{
			// On a level edge with a positive BorderSize, the title's Y depends on the caller's
			// original frame flag. Without it, the title sits four Paddings above the bottom of
			// titleArea.
			if (corners[0].Y == corners[1].Y)
			{
				SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
				titleSize = axis.Legend().MeasureRotatedSize(available);
				axis.Legend().Context().Bounds.Size = titleSize;
				if (originalFrame)
				{
					axis.Legend().Context().Bounds.Y = area.Bottom - titleSize.Height - Padding;
				}
				else
				{
					axis.Legend().Context().Bounds.Y = titleArea.Bottom - titleSize.Height - Padding * 4;
				}
				int room = area.Bottom - (int)corners[0].Y;
				if (room < titleSize.Height + Padding)
				{
					area.Height -= titleSize.Height + Padding - room;
				}
			}
			else
			{
				// A sloped edge measures the title within only 30% of the area and shifts the
				// area's side by octant. Its vertical check uses the midpoint of the edge.
				SizeF available = new SizeF(area.Width * 0.3f, area.Height * 0.3f);
				titleSize = axis.Legend().MeasureRotatedSize(available);
				axis.Legend().Context().Bounds.Size = titleSize;
				int middle = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
				switch (owner.ShadowSize() / 45)
				{
					case 1:
					case 5:
						if (middle - area.X < titleSize.Width)
						{
							int shift = titleSize.Width - (middle - area.X);
							area.X += shift;
							area.Width -= shift;
						}
						break;
					case 2:
					case 6:
						if (area.Right - middle < titleSize.Width)
						{
							int shift = titleSize.Width - (area.Right - middle);
							area.Width -= shift;
						}
						break;
				}
				int verticalRoom = area.Bottom - (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
				if (verticalRoom < titleSize.Height)
				{
					area.Height -= titleSize.Height + Padding - verticalRoom;
				}
			}
		}
		// A negative BorderSize skips every measurement, but the shape is still refitted here.
		LayoutHelper.ArrangeShape(owner, area, isFrame);
	}

	private static void PlaceSeriesAxisTitle(Canvas canvas, LogarithmicAxis axis, ref Rectangle area)
	{
		// Nothing happens when HasPositiveSize reports true, which matches the guard used by the
		// callers.
		if (RenderHelpers.HasPositiveSize(area))
		{
			return;
		}
		Size titleSize = Size.Empty;
		PagePreview owner = axis.Owner2();
		PointF[] ends = ComputeEndpoints(owner);
		if (owner.BorderSize() == 0)
		{
			SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
			titleSize = axis.Legend().MeasureRotatedSize(available);
			axis.Legend().Context().Bounds.Size = titleSize;
			axis.Legend().Context().Bounds.Y = area.Bottom - titleSize.Height - Padding;
			int room = area.Bottom - (int)ends[0].Y;
			if (room < titleSize.Height + Padding)
			{
				if (ShouldShrink(owner))
				{
					area.Height -= titleSize.Height + Padding - room;
				}
				else
				{
					area.Height += titleSize.Height + Padding - room;
				}
			}
		}
		// At a BorderSize of zero the adjustment above stays, but the title text is then blanked
		// and the method returns without refitting the shape. A negative BorderSize only blanks
		// the text.
		if (owner.BorderSize() <= 0)
		{
			axis.Legend().Text("");
			return;
		}

		if (ends[0].Y == ends[1].Y)
		{
			SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
			titleSize = axis.Legend().MeasureRotatedSize(available);
			axis.Legend().Context().Bounds.Size = titleSize;
			axis.Legend().Context().Bounds.Y = area.Bottom - titleSize.Height - Padding;
			int room = area.Bottom - (int)ends[0].Y;
			if (room < titleSize.Height + Padding)
			{
				if (ShouldShrink(owner))
				{
					area.Height -= titleSize.Height + Padding - room;
				}
				else
				{
					area.Height += titleSize.Height + Padding - room;
				}
			}
		}
		else
		{
			// On a sloped edge, octants 0, 4 and 8 check the room right of the midpoint and
			// octants 3 and 7 the room left of it. Each shortfall is taken or given according to
			// ShouldShrink.
			SizeF available = new SizeF(area.Width * 0.3f, area.Height * 0.3f);
			titleSize = axis.Legend().MeasureRotatedSize(available);
			axis.Legend().Context().Bounds.Size = titleSize;
			int middle = (int)Math.Abs(ends[0].X + ends[1].X) / 2;
			switch (owner.ShadowSize() / 45)
			{
				case 0:
				case 4:
				case 8:
					if (area.Right - middle < titleSize.Width)
					{
						int shift = titleSize.Width - (area.Right - middle);
						if (ShouldShrink(owner))
						{
							area.Width -= shift;
						}
						else
						{
							area.Width += shift;
						}
					}
					break;
				case 3:
				case 7:
					if (middle - area.X < titleSize.Width)
					{
						int shift = titleSize.Width - (middle - area.X);
						if (ShouldShrink(owner))
						{
							area.X += shift;
							area.Width -= shift;
						}
						else
						{
							area.X -= shift;
							area.Width += shift;
						}
					}
					break;
			}
			int verticalRoom = area.Bottom - (int)Math.Abs(ends[0].Y + ends[1].Y) / 2;
			if (verticalRoom < titleSize.Height)
			{
				if (ShouldShrink(owner))
				{
					area.Height -= titleSize.Height + Padding - verticalRoom;
				}
				else
				{
					area.Height += titleSize.Height + Padding - verticalRoom;
				}
			}
		}
		// The refit runs only when shrinking, and it passes false as the frame flag.
		if (ShouldShrink(owner))
		{
			LayoutHelper.ArrangeShape(owner, area, false);
		}
	}

	private static void PositionAxisTitle(LogarithmicAxis axis, Rectangle area, bool isFrame, Size radialSize, Size labelSize, int labelExtra)
	{
		// A value-mode axis reserves the radial label size and flips the side flag. Other axes
		// reserve the label size, plus the extra spacing when their scaling is not Hidden.
		bool onSide = isFrame;
		Size reserved = Size.Empty;
		PagePreview owner = axis.Owner2();
		if (axis.Mode2() == ElementKind.Value)
		{
			reserved = radialSize;
			onSide = !isFrame;
		}
		else
		{
			reserved = labelSize;
			if (axis.Scaling() != Alignment6.Hidden)
			{
				reserved.Width += labelExtra;
			}
		}

		// Side titles go left of the anchor, past the reserved labels, or right of it only when
		// they fit. They are centered on the anchor minus half the header band height. Otherwise
		// the position is left unchanged.
		if (onSide)
		{
			Size titleSize = axis.Legend().Context().Bounds.Size;
			PointF anchor = ComputeAnchorPoint(owner);
			if (anchor.X < owner.HeaderBandHost().CenterX())
			{
				axis.Legend().Context().Bounds.X = axis.Scaling() == Alignment6.Hidden ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - reserved.Width - titleSize.Width);
				axis.Legend().Context().Bounds.Y = (int)(anchor.Y - owner.HeaderBandHost().Height() / 2f - titleSize.Height / 2);
			}
			else if ((int)(area.Right - anchor.X) >= titleSize.Width)
			{
				axis.Legend().Context().Bounds.X = axis.Scaling() == Alignment6.Hidden ? (int)anchor.X : (int)(anchor.X + reserved.Width);
				axis.Legend().Context().Bounds.Y = (int)(anchor.Y - owner.HeaderBandHost().Height() / 2f - titleSize.Height / 2);
			}
			return;
		}

		PointF[] corners = ComputeRotatedCorners(owner);
		// On a sloped edge, rotations from 45 to 89 and from 225 to 269 put the title left of the
		// edge midpoint. All other rotations put it to the right.
		if (corners[0].Y != corners[1].Y)
		{
			int rotation = owner.ShadowSize();
			if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
			{
				axis.Legend().Context().Bounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.Legend().Context().Bounds.Width - RotatedExtent(owner, reserved));
			}
			else
			{
				axis.Legend().Context().Bounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + RotatedExtent(owner, reserved));
			}
			axis.Legend().Context().Bounds.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
		}
		else if (owner.BorderSize() >= 0)
		{
			axis.Legend().Context().Bounds.X = (int)((corners[0].X + corners[1].X) / 2f - axis.Legend().Context().Bounds.Width / 2);
		}
	}

	private static void FillCategoryAxisValues(PagePreview preview)
	{
		LogarithmicAxis axis = preview.CornerBarHost();
		ArrayList values = preview.CornerBarHost().values;
		IList series = preview.PageListHost().GetSortedCopy();
		// One display name is appended for each series in sorted order; the list is not cleared
		// here.
		for (int index = 0; index < series.Count; index++)
		{
			ChartSeries2 item = (ChartSeries2)series[index];
			values.Add(item.DisplayName());
		}
		axis.BottomMargin(0d);
		// The axis offset equals the series count, and the step is half of TopMargin.
		axis.Offset(series.Count);
		axis.Interval(axis.FirstPageNumber());
		axis.Step(axis.TopMargin() / 2d);
	}

	private static void ApplyDefaultDepth(PagePreview preview)
	{
		if (preview.ViewModeValue() == PatternKind2.LineStacked || preview.ViewModeValue() == PatternKind2.LineStacked100)
		{
			// Stacked line kinds get a fixed height of 20 before any geometry is computed.
			preview.Height(20);
		}
	}

	private static bool ShouldShrink(PagePreview preview)
	{
		// A true result means reserved space is taken from the area and the shape is refitted. A
		// false result means the area grows by the same amounts instead.
		return preview.OverlayHost().IsEnabled() || !preview.IsReadOnly();
	}

	private static void PlaceDataTable(PagePreview preview, Rectangle area, Size headerSize)
	{
		// The table starts right of the row header at the area's bottom edge and spans the rest of
		// the area's width.
		preview.RendererStyle.Bounds.X = area.X + headerSize.Width;
		preview.RendererStyle.Bounds.Y = area.Bottom;
		preview.RendererStyle.Bounds.Width = area.Width - headerSize.Width;
	}

	private static void HideValueAxisLabels(PagePreview preview)
	{
		// The value axis labels and both tick settings are switched off when the data table takes
		// their place.
		preview.HorizontalBar().Anchor(Alignment6.Hidden);
		preview.HorizontalBar().TickAlignment(PaneKind.None);
		preview.HorizontalBar().TickPosition(PaneKind.None);
	}
}
