/*
 * Lays out and draws a chart preview. LayoutLabels starts from the content rectangle and carves
 * out space in order: chart title, legend, axis titles, plot placement, depth, value and category
 * label room, and the data table. After each step it reapplies the rectangle through
 * LayoutHelper.PlaceWithRotation. RenderChart runs that layout, then draws the series according to
 * the view mode, followed by the labels, titles, table and legend. The helpers project the plot
 * floor for the current rotation (ScrollStep) and elevation (GridSpacing), and octant = ScrollStep
 * / 45 picks which projected corners anchor each kind of label. All state is shared through the
 * SheetPreview, so the order of the steps matters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct LabelLayout
{
	/// <summary>
	/// Pixels kept free on every side of the content rectangle. It is subtracted twice from width
	/// and height, so a 400x300 content area at (0,0) gives working bounds of 380x280 at (10,10).
	/// </summary>
	private const int Margin = 10;
	/// <summary>
	/// Vertical gap left between the chart title and the top of the remaining bounds.
	/// </summary>
	private const int TitleSpacing = 8;
	/// <summary>
	/// Inset applied to each side of the plot before the labels are measured. It is also the gap
	/// used when reserving room for the data table and axis titles, and one title placement uses
	/// four times this value (12 pixels).
	/// </summary>
	private const int Padding = 3;

	/// <summary>
	/// Computes the bounds of the plot area, the axis labels, the titles and the data table.
	/// </summary>
	internal static void LayoutLabels(SheetPreview preview)
	{
		// The canvas is captured once and passed to every measuring helper below, so all text
		// sizes come from the same renderer.
		Canvas context = preview.Renderer();
		RowCollection rows = preview.GetRowCollection();
		// Empty input stops layout before anything is touched. RenderChart repeats these two
		// checks after calling this method, so an empty chart is neither laid out nor drawn.
		if (rows.Count == 0)
			return;
		if (LayoutEngine.LargestGroupSize(rows.GetValueGroups()) == 0)
			return;

		// These flags are only ever set to true here; a collection that already has them set keeps
		// them even when the category lists are empty.
		if (preview.RowCollection().PrimaryCategories().Count > 0)
			rows.HasPrimaryCategories = true;
		if (preview.RowCollection().SecondaryCategories().Count > 0)
			rows.HasSecondaryCategories = true;

		rows.SetPrimaryLevels(LayoutEngine.BuildLevels(rows.PrimaryCategories()));
		rows.SetSecondaryLevels(LayoutEngine.BuildLevels(rows.SecondaryCategories()));
		rows.SetSecondaryLevels(LayoutEngine.GetLastLevel(rows.PrimaryCategories()));
		rows.SetPrimaryLevels(LayoutEngine.GetLastLevel(rows.SecondaryCategories()));

		// A non-empty message from ExportStyles aborts layout with an ArgumentException before any
		// geometry is computed.
		string error = LayoutEngine.ExportStyles(preview);
		if (error != "")
			throw new ArgumentException(error);

		// Pie preparation runs before fitting because it hides both axes, clears their titles and
		// clamps the elevation, and every later step reads those values.
		PreparePieView(preview);
		LayoutEngine.FitAllItems(preview);
		ApplyBarSpacing(preview);
		MathHelper.SyncAxes(preview.GetRowHeaderBar(), preview.GetHorizontalScroll(), rows, rows.SeriesAt(0));
		// This flag is passed to almost every helper and flips the branch used for each axis. In
		// the special branch the value and category labels are measured against horizontal room
		// next to the floor anchor rather than vertical room below the floor edges.
		bool special = LayoutEngine.IsSpecialKind(preview.ViewMode());
		// When the corner bar is not kept, its title text is cleared and it is hidden. Clearing
		// the text matters because later steps test HasText before placing or drawing a title.
		// When it is kept, its label list is filled with the series names further down.
		bool keepCornerBar = LayoutHelper.IsBlankRegion(preview);
		DataPoint firstPoint = (DataPoint)rows.GetSeries()[0];

		if (special)
		{
			// Special kinds allow only 0..44 for both elevation and rotation. For example, a
			// rotation of 200 becomes 44, so the octant computed later is always 0 for these
			// charts.
			if (preview.GridSpacing() < 0)
				preview.GridSpacing(0);
			if (preview.GridSpacing() > 44)
				preview.GridSpacing(44);
			if (preview.ScrollStep() < 0)
				preview.ScrollStep(0);
			if (preview.ScrollStep() > 44)
				preview.ScrollStep(44);
		}

		if (!keepCornerBar)
		{
			preview.GetCornerBar().GetTitle().SetText("");
			preview.GetCornerBar().SetVisible(false);
		}

		Rectangle content = preview.ContentRectangle();
		// The working rectangle shrinks by Margin on each side. For content at (5,5) sized 400x300
		// this gives (15,15) sized 380x280.
		Rectangle bounds = new Rectangle(Margin + content.X, Margin + content.Y, content.Width - Margin * 2, content.Height - Margin * 2);

		// chart title
		if (preview.GetCellFormats().HasText())
		{
			// The title may use at most 80% of the remaining width and height when it is measured.
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			Size titleSize = preview.GetCellFormats().Measure(available);
			// The title is centred across the full content width rather than the working bounds,
			// and its top is pinned at Margin. For example, a content width of 400 and a title
			// width of 120 give X = 140.
			preview.GetCellFormats().GetFrame().Bounds.X = (preview.ContentRectangle().Width - titleSize.Width) / 2;
			preview.GetCellFormats().GetFrame().Bounds.Y = Margin;
			preview.GetCellFormats().GetFrame().Bounds.Size = titleSize;
			// The working area starts below the title plus TitleSpacing. A 20-pixel title moves Y
			// down by 28 and reduces the height by 28.
			bounds.Y += titleSize.Height + TitleSpacing;
			bounds.Height -= titleSize.Height + TitleSpacing;
		}

		// legend
		bool supported = ChartLayout.ContainsSupportedFormat(preview);
		// The flag is stored on the legend object because RenderChart reads it later to choose
		// between DrawSeriesLabels and DrawLegendEntries.
		preview.GetFrozenPanes().ShowSeriesLabels = supported;
		LayoutEngine.ApplyColorScheme(preview);
		// The legend is placed only when editing is allowed. RenderChart uses the same condition
		// to decide whether to draw it, so placement and drawing stay in step.
		if (preview.AllowEdit())
		{
			// Pies and supported formats lay out per-point labels for the first series. Other
			// charts build legend pages and place a legend box instead. Both helpers take bounds
			// by reference so they can take space from the working rectangle.
			if (preview.ViewMode() == TokenKind.PieExploded || preview.ViewMode() == TokenKind.Pie || supported)
			{
				DataPoint point = (DataPoint)rows.GetSeries()[0];
				ChartLayout.PlaceLabelInRect(context, preview.GetFrozenPanes(), point, ref bounds);
			}
			else
			{
				LayoutEngine.BuildPages(preview);
				ChartLayout.PlaceTitle(context, preview.GetFrozenPanes(), ref bounds);
			}
		}

		// This is the first placement of the plot from the remaining rectangle. plotBounds is a
		// separate copy that keeps this pre-axis-title rectangle, which PlaceAxisTitle uses as a
		// fixed reference while it shrinks bounds.
		LayoutHelper.PlaceWithRotation(preview, bounds, special);
		Rectangle plotBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

		// axis titles
		if (preview.GetRowHeaderBar().GetTitle().HasText() && preview.GetRowHeaderBar().IsVisible())
			PlaceAxisTitle(context, preview.GetRowHeaderBar(), plotBounds, ref bounds, special);
		if (preview.GetHorizontalScroll().GetTitle().HasText() && preview.GetHorizontalScroll().IsVisible())
			PlaceAxisTitle(context, preview.GetHorizontalScroll(), plotBounds, ref bounds, special);

		// The overlay bounds receive the rectangle produced by automatic layout. The manual branch
		// below may replace it.
		LabelPlacer.Arrange(preview, ref bounds, firstPoint);
		preview.GetOverlayView().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

		// manual layout of the plot area, in 1/4000 of the chart size
		if (!preview.GetOverlayView().IsAutoLayout())
		{
			// Manual positions are stored in units of 1/4000 of the chart. This clamp keeps left
			// plus width within 4000; for example, left 3500 with width 800 becomes left 3200. Top
			// and height are clamped the same way.
			if (preview.GetOverlayView().GetLeft() + preview.GetOverlayView().GetWidth() > 4000)
				preview.GetOverlayView().SetLeft(4000 - preview.GetOverlayView().GetWidth());
			if (preview.GetOverlayView().GetTop() + preview.GetOverlayView().GetHeight() > 4000)
				preview.GetOverlayView().SetTop(4000 - preview.GetOverlayView().GetHeight());

			// The manual rectangle in pixels replaces the automatic one and is then clipped to the
			// preview's width and height.
			bounds.X = preview.GetOverlayView().GetPixelLeft();
			bounds.Y = preview.GetOverlayView().GetPixelTop();
			bounds.Width = preview.GetOverlayView().GetPixelWidth();
			bounds.Height = preview.GetOverlayView().GetPixelHeight();

			if (bounds.Right > preview.Width())
				bounds.Width = preview.Width() - bounds.X;
			if (bounds.Bottom > preview.Height())
				bounds.Height = preview.Height() - bounds.Y;
		}
		// The overlay bounds now hold the plot rectangle, automatic or manual. The swap before the
		// titles are positioned reads this value back.
		preview.GetOverlayView().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

		double maximum, minimum;
		// hasRange reports whether the value groups produced a usable range. minimum and maximum
		// feed both this configuration and the possible second one at the end.
		bool hasRange = LayoutEngine.ComputeBounds2(rows.GetValueGroups(), out maximum, out minimum, preview.GetHorizontalScroll());
		// The four auto flags are saved before the first ConfigureAxisCore call so that the
		// reconfiguration near the end can restore them before running ConfigureAxisCore a second
		// time.
		bool autoMinimum = preview.GetHorizontalScroll().IsAutoMinimum();
		bool autoMaximum = preview.GetHorizontalScroll().IsAutoMaximum();
		bool autoMajorUnit = preview.GetHorizontalScroll().IsAutoMajorUnit();
		bool autoMinorUnit = preview.GetHorizontalScroll().IsAutoMinorUnit();
		// The value axis is configured from the view mode here. The second pass later uses the
		// first series' own kind instead.
		LayoutEngine.ConfigureAxisCore(context, preview.GetHorizontalScroll(), minimum, maximum, hasRange, preview.GetHorizontalScroll().Labels, preview.ViewMode(), bounds, special, rows.SeriesAt(0));
		LayoutEngine.WriteRange(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().Labels, bounds, preview.ViewMode(), rows, special);

		// Series names are appended to the corner bar labels only when that bar was kept, which is
		// what lets the depth axis show one label per series.
		if (keepCornerBar)
			AddSeriesNames(preview);

		// A usable plot is inset by Padding on each side and placed again, so 380x250 becomes
		// 374x244 before the labels are measured.
		if (!DrawingUtils.IsDegenerate(bounds))
		{
			bounds.X += Padding;
			bounds.Y += Padding;
			bounds.Width -= 2 * Padding;
			bounds.Height -= 2 * Padding;
			LayoutHelper.PlaceWithRotation(preview, bounds, special);
		}

		NumberFormatter5.PrepareLabels(preview);
		if (keepCornerBar && preview.GetCornerBar().GetTitle().HasText() && preview.GetCornerBar().IsVisible())
			PlaceDepthAxisTitle(context, preview.GetCornerBar(), ref bounds);

		// The rotation is split into 45-degree octants with integer division. A step of 100 gives
		// 2, and 360 gives 8, which every switch here treats like octant 0. Special kinds were
		// clamped to 0..44, so for them this value is always 0.
		int octant = preview.ScrollStep() / 45;

		// data table
		if (!DrawingUtils.IsDegenerate(bounds) && preview.IsReady())
		{
			LayoutEngine.BuildRows(preview);
			Size headerSize = LabelPainter.MeasureHeader(context, preview.GetSelection());
			preview.GetSelection().SetRowHeaderSize(headerSize);
			int bodyHeight = LabelPainter.MeasureBody(context, preview.GetSelection(), bounds);
			preview.GetSelection().SetContentHeight(bodyHeight);
			int tableHeight = headerSize.Height + bodyHeight;
			preview.GetSelection().Bounds.Height = tableHeight;

			// For rotated, elevated non-special charts in octants 0, 3, 4, 7 and 8, the plot gives
			// up the table height plus Padding at the bottom and the header width at the left, and
			// the row header bar is reset. The table itself is positioned at the floor corner at
			// the very end of this method. Every other case puts the table directly below the
			// plot.
			if (preview.GridSpacing() > 0 && !special)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						// Automatic layout shrinks the plot to make room. Manual layout applies
						// the same amounts with the opposite sign, extending the rectangle outward
						// instead.
						if (UsesAutoLayout(preview))
						{
							bounds.Height -= tableHeight + Padding;
							bounds.X += headerSize.Width;
							bounds.Width -= headerSize.Width;
						}
						else
						{
							bounds.Height += tableHeight + Padding;
							bounds.X -= headerSize.Width;
							bounds.Width += headerSize.Width;
						}
						ResetRowHeaderBar(preview);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						PlaceTableBelow(preview, ref bounds, headerSize, tableHeight);
						break;
				}
			}
			else
			{
				PlaceTableBelow(preview, ref bounds, headerSize, tableHeight);
			}

			// Each section ends by placing the plot again, but only under automatic layout. Under
			// manual layout the rectangle only grows around the fixed plot.
			if (UsesAutoLayout(preview))
				LayoutHelper.PlaceWithRotation(preview, bounds, special);
		}

		// depth axis labels
		int categoryCount = rows.CategoryCount();
		Size depthLabelSize = NumberFormatter5.MeasureLabels(context, preview.GetCornerBar(), preview.GetCornerBar().Labels, bounds);
		// The depth label offset is given in 1/4000 of the content height and converted with
		// integer arithmetic. An offset of 100 on a 300-pixel-high area gives 30000 / 4000 = 7
		// pixels.
		int depthOffset = preview.GetCornerBar().GetTextFormat().GetOffset() * preview.ContentRectangle().Height / 4000;
		if (!DrawingUtils.IsDegenerate(bounds) && preview.GetCornerBar().GetAlignment() != Alignment.None && preview.GetCornerBar().IsVisible())
		{
			Size depthTitleSize = new Size(0, 0);
			if (preview.GetCornerBar().IsVisible())
				depthTitleSize = preview.GetCornerBar().GetTitle().GetFrame().Bounds.Size;

			// In special charts the depth labels sit to the left of the floor anchor. If the room
			// from the left edge to the anchor is smaller than the label width plus offset, the
			// left edge moves in by the whole need, not just the shortfall. For example, anchor X
			// 50, bounds X 40 and a need of 60 give X += 60.
			if (special)
			{
				PointF anchor = GetLabelAnchor(preview);
				int needed = depthLabelSize.Width + depthOffset;
				int space = (int)(anchor.X - bounds.X);
				if (space < needed)
				{
					if (UsesAutoLayout(preview))
					{
						bounds.X += needed;
						bounds.Width -= needed;
					}
					else
					{
						bounds.X -= needed;
						bounds.Width += needed;
					}
				}
			}
			else
			{
				PointF[] edges = GetLabelEdges(preview);
				// lowerIndex selects the edge end with the larger Y, which is the one nearer the
				// bottom of the screen. The bottom-room check below measures from that point.
				int lowerIndex = 0;
				if (edges[0].Y < edges[1].Y)
					lowerIndex = 1;
				// spread is the vertical extent of the edge per category. It is later scaled by
				// the sine of the elevation to give how far the labels drop below the edge.
				float spread = (float)Math.Abs((edges[1].Y - edges[0].Y) / categoryCount);
				int neededHeight = depthLabelSize.Height + depthOffset;

				// Only positive elevation reserves room here; flat and negative views leave the
				// bounds unchanged in this non-special branch.
				if (preview.GridSpacing() > 0)
				{
					// A sloped edge needs horizontal room. In octants 0, 4 and 8 the labels extend
					// right of the edge midpoint, in octants 3 and 7 they extend left of it, and
					// the other octants get no horizontal adjustment.
					if (edges[0].Y != edges[1].Y)
					{
						Size labelSize = depthLabelSize;
						if (preview.GetRowHeaderBar().GetAlignment() != Alignment.None)
							labelSize.Width += depthOffset;
						int neededWidth = depthTitleSize.Width + MeasureRotatedWidth(preview, labelSize);
						// The cast binds before the division: edge X values of 100.6 and 300.2 sum
						// to 400.8, truncate to 400 and give a middle of 200.
						int middle = (int)Math.Abs(edges[0].X + edges[1].X) / 2;

						switch (octant)
						{
							case 0:
							case 4:
							case 8:
								if (bounds.Right - middle < neededWidth)
								{
									// Only the shortfall is reserved. With bounds.Right 500, a
									// middle of 200 and a need of 320, the missing amount is 20.
									int missing = neededWidth - (bounds.Right - middle);
									if (UsesAutoLayout(preview))
										bounds.Width -= missing;
									else
										bounds.Width += missing;
								}
								break;
							case 3:
							case 7:
								if (middle - bounds.X < neededWidth)
								{
									int missing = neededWidth - (middle - bounds.X);
									if (UsesAutoLayout(preview))
									{
										bounds.X += missing;
										bounds.Width -= missing;
									}
									else
									{
										bounds.X -= missing;
										bounds.Width += missing;
									}
								}
								break;
						}

						// Worked example: a spread of 20 at 30 degrees elevation gives a drop of
						// 10. With Bottom 300 and the lower edge point at Y 295 the room is 15, so
						// an 18-high label makes the height shrink by 3.
						float drop = spread * (float)Math.Sin(preview.GridSpacing() * Math.PI / 180d);
						int space = (int)(bounds.Bottom - edges[lowerIndex].Y + drop);
						if (space < depthLabelSize.Height)
						{
							if (UsesAutoLayout(preview))
								bounds.Height -= depthLabelSize.Height - (int)(bounds.Bottom - edges[lowerIndex].Y + drop);
							else
								bounds.Height += depthLabelSize.Height - (int)(bounds.Bottom - edges[lowerIndex].Y + drop);
						}
					}
					else
					{
						// With a horizontal edge, the room below it, less the depth title height,
						// must fit the label height plus offset. Only the shortfall is added or
						// removed.
						int space = bounds.Bottom - depthTitleSize.Height - (int)edges[0].Y;
						if (space < neededHeight)
						{
							if (UsesAutoLayout(preview))
								bounds.Height -= neededHeight - (bounds.Bottom - depthTitleSize.Height - (int)edges[0].Y);
							else
								bounds.Height += neededHeight - (bounds.Bottom - depthTitleSize.Height - (int)edges[0].Y);
						}
					}
				}
			}

			if (UsesAutoLayout(preview))
				LayoutHelper.PlaceWithRotation(preview, bounds, false);
		}

		// value axis labels
		Size valueLabelSize = NumberFormatter5.MeasureValueLabels(context, preview.GetHorizontalScroll(), rows.SeriesAt(0), special);
		if (!DrawingUtils.IsDegenerate(bounds) && preview.GetHorizontalScroll().GetAlignment() != Alignment.None && preview.GetHorizontalScroll().IsVisible())
		{
			// In special charts the value labels hang below floor corner 0, and only the missing
			// vertical room is reserved.
			if (special)
			{
				PointF[] corners = GetLabelCorners(preview);
				int needed = valueLabelSize.Height;
				if (bounds.Bottom - (int)corners[0].Y < needed)
				{
					if (UsesAutoLayout(preview))
						bounds.Height -= needed - (bounds.Bottom - (int)corners[0].Y);
					else
						bounds.Height += needed - (bounds.Bottom - (int)corners[0].Y);
				}
			}
			else
			{
				PointF anchor = GetLabelAnchor(preview);
				// When the anchor is left of the plot centre, the value labels go to the left. The
				// axis title width already counts against the room there, and when the data table
				// is shown, its row header width is subtracted from the need.
				if (anchor.X < preview.GetHeaderStyles().GetCenterX())
				{
					int space = (int)(anchor.X - bounds.X);
					space -= preview.GetHorizontalScroll().GetTitle().GetFrame().Bounds.Size.Width;
					int needed = valueLabelSize.Width;
					if (preview.IsReady())
						needed -= preview.GetSelection().GetRowHeaderSize().Width;
					if (space < needed)
					{
						if (UsesAutoLayout(preview))
						{
							bounds.X += needed;
							bounds.Width -= needed;
						}
						else
						{
							bounds.X -= needed;
							bounds.Width += needed;
						}
					}
				}
				else
				{
					// Labels on the right side reserve their full width whenever the room to the
					// right edge is too small.
					int space = (int)(bounds.Right - anchor.X);
					if (space < valueLabelSize.Width)
					{
						if (UsesAutoLayout(preview))
							bounds.Width -= valueLabelSize.Width;
						else
							bounds.Width += valueLabelSize.Width;
					}
				}

				// With negative elevation, half a label height is reserved at the bottom, and also
				// at the top when the distance from the plot top (anchor Y minus plot height) to
				// bounds.Y is less than half a label.
				if (preview.GridSpacing() < 0)
				{
					if (anchor.Y - preview.GetHeaderStyles().GetHeight() - bounds.Y < valueLabelSize.Height / 2)
					{
						if (UsesAutoLayout(preview))
							bounds.Y += valueLabelSize.Height / 2;
						else
							bounds.Y -= valueLabelSize.Height / 2;
					}
					if (UsesAutoLayout(preview))
						bounds.Height -= valueLabelSize.Height / 2;
					else
						bounds.Height += valueLabelSize.Height / 2;
				}
				else
				{
					// For non-negative elevation only octants 1, 2, 5 and 6 check the half-label
					// room below the anchor. The other octants need nothing extra here.
					switch (octant)
					{
						case 1:
						case 2:
						case 5:
						case 6:
							if (bounds.Bottom - anchor.Y < valueLabelSize.Height / 2)
							{
								if (UsesAutoLayout(preview))
									bounds.Height -= valueLabelSize.Height / 2;
								else
									bounds.Height += valueLabelSize.Height / 2;
							}
							break;
					}
				}
			}

			if (UsesAutoLayout(preview))
				LayoutHelper.PlaceWithRotation(preview, bounds, special);
		}

		// category axis labels
		Size rowLabelSize = NumberFormatter5.MeasureLabels(context, preview.GetRowHeaderBar(), bounds, bounds, categoryCount, special, rows.SeriesAt(0));
		// The category label gap is the font size plus the label offset plus the tick length,
		// rounded by adding 0.5 and truncating: 10 + 4.2 + 5 = 19.2 gives 19. With multi-level
		// labels the gap is multiplied, so two level entries make it 19 + 38 = 57.
		int labelGap = (int)(preview.GetRowHeaderBar().GetTextFormat().GetFontSize() + preview.GetRowHeaderBar().GetLabelOffset() + preview.GetRowHeaderBar().GetTickLength() + 0.5);
		if (rows.GetLevelLabels() != null)
			labelGap += labelGap * rows.GetLevelLabels().Length;

		if (!DrawingUtils.IsDegenerate(bounds) && preview.GetRowHeaderBar().GetAlignment() != Alignment.None && preview.GetRowHeaderBar().IsVisible())
		{
			Size rowTitleSize = new Size(0, 0);
			if (preview.GetRowHeaderBar().GetTitle().HasText())
				rowTitleSize = preview.GetRowHeaderBar().GetTitle().GetFrame().Bounds.Size;

			// This follows the depth label section with category sizes and labelGap. It differs in
			// that non-negative elevation, including flat, is handled, and the horizontal check
			// uses octants 1 and 5 (room left of the midpoint) and 2 and 6 (room right of it).
			if (special)
			{
				PointF anchor = GetLabelAnchor(preview);
				int needed = rowLabelSize.Width + labelGap;
				int space = (int)(anchor.X - bounds.X);
				if (space < needed)
				{
					if (UsesAutoLayout(preview))
					{
						bounds.X += needed;
						bounds.Width -= needed;
					}
					else
					{
						bounds.X -= needed;
						bounds.Width += needed;
					}
				}
			}
			else
			{
				PointF[] corners = GetLabelCorners(preview);
				int lowerIndex = 0;
				if (corners[0].Y < corners[1].Y)
					lowerIndex = 1;
				float spread = (float)Math.Abs((corners[1].Y - corners[0].Y) / categoryCount);
				int neededHeight = rowLabelSize.Height + labelGap;

				if (preview.GridSpacing() >= 0)
				{
					if (corners[0].Y != corners[1].Y)
					{
						Size labelSize = rowLabelSize;
						if (preview.GetRowHeaderBar().GetAlignment() != Alignment.None)
							labelSize.Width += labelGap;
						int neededWidth = rowTitleSize.Width + MeasureRotatedWidth(preview, labelSize);
						int middle = (int)Math.Abs(corners[0].X + corners[1].X) / 2;

						switch (octant)
						{
							case 1:
							case 5:
								if (middle - bounds.X < neededWidth)
								{
									int missing = neededWidth - (middle - bounds.X);
									if (UsesAutoLayout(preview))
									{
										bounds.X += missing;
										bounds.Width -= missing;
									}
									else
									{
										bounds.X -= missing;
										bounds.Width += missing;
									}
								}
								break;
							case 2:
							case 6:
								if (bounds.Right - middle < neededWidth)
								{
									int missing = neededWidth - (bounds.Right - middle);
									if (UsesAutoLayout(preview))
										bounds.Width -= missing;
									else
										bounds.Width += missing;
								}
								break;
						}

						// The same drop rule as the depth labels applies: the edge spread per
						// category times the sine of the elevation is added to the room below the
						// lower corner before it is compared with the label height.
						float drop = spread * (float)Math.Sin(preview.GridSpacing() * Math.PI / 180d);
						int space = (int)(bounds.Bottom - corners[lowerIndex].Y + drop);
						if (space < rowLabelSize.Height)
						{
							if (UsesAutoLayout(preview))
								bounds.Height -= rowLabelSize.Height - (int)(bounds.Bottom - corners[lowerIndex].Y + drop);
							else
								bounds.Height += rowLabelSize.Height - (int)(bounds.Bottom - corners[lowerIndex].Y + drop);
						}
					}
					else
					{
						int space = bounds.Bottom - rowTitleSize.Height - (int)corners[0].Y;
						if (space < neededHeight)
						{
							if (UsesAutoLayout(preview))
								bounds.Height -= neededHeight - (bounds.Bottom - rowTitleSize.Height - (int)corners[0].Y);
							else
								bounds.Height += neededHeight - (bounds.Bottom - rowTitleSize.Height - (int)corners[0].Y);
						}
					}
				}
			}

			if (UsesAutoLayout(preview))
				LayoutHelper.PlaceWithRotation(preview, bounds, special);
		}

		// the data table may need more rows now that the plot area is known
		if (!DrawingUtils.IsDegenerate(bounds) && preview.IsReady())
		{
			int measured = LabelPainter.MeasureBody(context, preview.GetSelection(), bounds);
			if (measured > preview.GetSelection().GetBodyHeight())
			{
				preview.GetSelection().SetContentHeight(measured);
				int growth = measured - preview.GetSelection().GetBodyHeight();
				preview.GetSelection().Bounds.Height += growth;

				// The octant split is the same as in the first table pass. Octants 0, 3, 4, 7 and
				// 8 take growth plus Padding from the plot and reset the row header bar. The other
				// cases and flat or special charts move the table through ShiftTable.
				if (preview.GridSpacing() > 0 && !special)
				{
					switch (octant)
					{
						case 0:
						case 3:
						case 4:
						case 7:
						case 8:
							if (UsesAutoLayout(preview))
								bounds.Height -= growth + Padding;
							else
								bounds.Height += growth + Padding;
							ResetRowHeaderBar(preview);
							break;
						case 1:
						case 2:
						case 5:
						case 6:
							ShiftTable(preview, ref bounds, growth);
							break;
					}
				}
				else
				{
					ShiftTable(preview, ref bounds, growth);
				}

				if (UsesAutoLayout(preview))
					LayoutHelper.PlaceWithRotation(preview, bounds, special);
			}
		}

		// too many value labels: recompute the value axis
		if (preview.GetHorizontalScroll().IsVisible())
		{
			// The total value label text width is compared against the plot height, or the plot
			// width for special charts, rounded up. Reconfiguration needs an automatic minimum,
			// more than three labels, an overflow and a non-zero limit.
			int labelWidth = LayoutEngine.MeasureTextWidth(context, preview.GetHorizontalScroll(), special, rows.SeriesAt(0), bounds);
			int limit;
			if (special)
				limit = DrawingUtils.RoundUp(preview.GetHeaderStyles().GetWidth());
			else
				limit = DrawingUtils.RoundUp(preview.GetHeaderStyles().GetHeight());

			if (autoMinimum && preview.GetHorizontalScroll().Labels.Count > 3 && labelWidth > limit && limit != 0)
			{
				// The label list is cleared and the saved auto flags restored, so the second
				// ConfigureAxisCore run starts from the same settings as the first, but with the
				// final bounds.
				preview.GetHorizontalScroll().Labels.Clear();
				preview.GetHorizontalScroll().SetAutoMinimum(autoMinimum);
				preview.GetHorizontalScroll().SetAutoMaximum(autoMaximum);
				preview.GetHorizontalScroll().SetAutoMajorUnit(autoMajorUnit);
				preview.GetHorizontalScroll().SetAutoMinorUnit(autoMinorUnit);
				LayoutEngine.ConfigureAxisCore(context, preview.GetHorizontalScroll(), minimum, maximum, hasRange, preview.GetHorizontalScroll().Labels, rows.SeriesAt(0).GetKind(), bounds, special, rows.SeriesAt(0));
			}
		}

		// Under manual layout for non-pie charts, the working rectangle and the overlay bounds
		// trade places. bounds takes the plot rectangle stored earlier, and the overlay receives
		// the rectangle grown around the labels. The titles below are then positioned against the
		// stored plot.
		if (!UsesAutoLayout(preview) && preview.ViewMode() != TokenKind.Pie && preview.ViewMode() != TokenKind.PieExploded)
		{
			Rectangle saved = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			bounds = new Rectangle(preview.GetOverlayView().Bounds.X, preview.GetOverlayView().Bounds.Y, preview.GetOverlayView().Bounds.Width, preview.GetOverlayView().Bounds.Height);
			preview.GetOverlayView().Bounds = new Rectangle(saved.X, saved.Y, saved.Width, saved.Height);
		}

		if (preview.GetRowHeaderBar().GetTitle().HasText() && preview.GetRowHeaderBar().IsVisible())
			PositionAxisTitle(preview.GetRowHeaderBar(), bounds, special, valueLabelSize, rowLabelSize, labelGap);
		if (preview.GetHorizontalScroll().GetTitle().HasText() && preview.GetHorizontalScroll().IsVisible())
			PositionAxisTitle(preview.GetHorizontalScroll(), bounds, special, valueLabelSize, rowLabelSize, labelGap);

		if (preview.GetCornerBar().GetTitle().HasText() && preview.GetCornerBar().IsVisible())
		{
			// The depth title sits past the depth labels, and their offset is included only when
			// the bar has an alignment.
			Size titleOffset = depthLabelSize;
			if (preview.GetCornerBar().GetAlignment() != Alignment.None)
				titleOffset.Width += depthOffset;
			PointF[] edges = GetLabelEdges(preview);
			if (edges[0].Y != edges[1].Y)
			{
				// On a sloped edge the title goes right of the edge midpoint in octants 0, 4 and 8
				// and left of it in octants 3 and 7, spaced by the rotated label width. Its top is
				// at the edge's mid height.
				switch (octant)
				{
					case 0:
					case 4:
					case 8:
						preview.GetCornerBar().GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(edges[0].X + edges[1].X) / 2f + MeasureRotatedWidth(preview, titleOffset));
						break;
					case 3:
					case 7:
						preview.GetCornerBar().GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(edges[0].X + edges[1].X) / 2f - preview.GetCornerBar().GetTitle().GetFrame().Bounds.Width - MeasureRotatedWidth(preview, titleOffset));
						break;
				}
				preview.GetCornerBar().GetTitle().GetFrame().Bounds.Y = (int)(Math.Abs(edges[0].Y + edges[1].Y) / 2f);
			}
			else if (preview.GridSpacing() >= 0)
			{
				// On a horizontal edge with non-negative elevation, the title is centred on the
				// edge midpoint. Its Y keeps the value set by PlaceDepthAxisTitle.
				preview.GetCornerBar().GetTitle().GetFrame().Bounds.X = (int)((edges[0].X + edges[1].X) / 2f - preview.GetCornerBar().GetTitle().GetFrame().Bounds.Width / 2);
			}
		}

		// This completes the first table pass for octants 0, 3, 4, 7 and 8 with positive
		// elevation. The table is pinned to whichever front floor corner has the smaller X and
		// spans the horizontal distance between the two front corners.
		if (preview.IsReady() && !special)
		{
			PointF[] corners = GetLabelCorners(preview);
			if (preview.GridSpacing() > 0)
			{
				switch (octant)
				{
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						int index = corners[0].X < corners[1].X ? 0 : 1;
						preview.GetSelection().Bounds.X = (int)corners[index].X;
						preview.GetSelection().Bounds.Y = (int)corners[index].Y;
						preview.GetSelection().Bounds.Width = (int)Math.Abs(corners[1].X - corners[0].X);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Lays out the chart and draws series, axes, titles, data table and legend.
	/// </summary>
	internal static void RenderChart(SheetPreview preview)
	{
		// Layout always runs first, and these early returns mirror its own, so drawing never reads
		// bounds that were not computed. savedHint is captured so that anti-aliased passes can
		// restore it.
		LayoutLabels(preview);
		Canvas context = preview.Renderer();
		TextRenderingHint savedHint = preview.Renderer().GetTextRenderingHint();
		if (preview.GetRowCollection().Count == 0)
			return;
		if (LayoutEngine.LargestGroupSize(preview.GetRowCollection().GetValueGroups()) == 0)
			return;

		bool special = LayoutEngine.IsSpecialKind(preview.ViewMode());
		bool hidden = preview.GetOverlayView().IsHidden();
		int categoryCount = preview.GetRowCollection().CategoryCount();
		// These offsets are interpolated along the value axis across the plot's left and width and
		// across its top and height. They are passed to the series painters according to the mode.
		float columnOffset = LayoutEngine.InterpolateValue(preview.GetHorizontalScroll(), (int)preview.GetHeaderStyles().GetLeft(), (int)preview.GetHeaderStyles().GetWidth(), special);
		double origin = preview.GetHorizontalScroll().GetOrigin();
		float rowOffset = LayoutEngine.InterpolateValue(preview.GetHorizontalScroll(), (int)(preview.GetHeaderStyles().GetBaseY() - preview.GetHeaderStyles().GetHeight()), (int)preview.GetHeaderStyles().GetHeight(), special);
		LayoutEngine.ComputeInterpolatedOffset(preview.GetRowHeaderBar(), (int)(preview.GetHeaderStyles().GetBaseY() - preview.GetHeaderStyles().GetHeight()), (int)preview.GetHeaderStyles().GetHeight(), special, preview.GetRowCollection());
		LayoutEngine.ComputeInterpolatedOffset(preview.GetRowHeaderBar(), (int)preview.GetHeaderStyles().GetLeft(), (int)preview.GetHeaderStyles().GetWidth(), special, preview.GetRowCollection());
		// The overlay is refreshed before its inner bounds are read, and the category labels are
		// drawn within those inner bounds.
		preview.GetOverlayView().Refresh();
		Rectangle plotArea = preview.GetOverlayView().InnerBounds;
		LayoutHelper.DrawPolygonSet(context, preview, special);
		DataPoint firstPoint = (DataPoint)preview.GetRowCollection().GetSeries()[0];

		// A hidden overlay suppresses all series drawing, and DrawAxisTitle skips titles in the
		// same case. View modes not listed in the switch draw no series here.
		if (!hidden)
		{
			switch (preview.ViewMode())
			{
				case TokenKind.Bar:
					BarPainter.Draw(context, preview, rowOffset, origin, categoryCount);
					break;
				case TokenKind.BarStacked:
					BarPainter.Draw(context, preview, rowOffset, origin, categoryCount, false);
					break;
				case TokenKind.BarStacked100:
					BarPainter.Draw(context, preview, rowOffset, origin, categoryCount, true);
					break;
				case TokenKind.Column3DClustered:
				case TokenKind.CylinderClustered:
				case TokenKind.ConeClustered:
				case TokenKind.PyramidClustered:
					LabelLayout2.PlaceLabelsInColumns(context, preview, columnOffset, origin, categoryCount);
					break;
				case TokenKind.Column3DStacked:
				case TokenKind.CylinderStacked:
				case TokenKind.ConeStacked:
				case TokenKind.PyramidStacked:
					LabelLayout2.LayoutLabelsLeft(context, preview, origin, categoryCount);
					break;
				case TokenKind.Column3DStacked100:
				case TokenKind.CylinderStacked100:
				case TokenKind.ConeStacked100:
				case TokenKind.PyramidStacked100:
					LabelLayout2.LayoutSeries(context, preview, origin, categoryCount);
					break;
				case TokenKind.Column3D:
				case TokenKind.Cylinder3D:
				case TokenKind.Cone3D:
				case TokenKind.Pyramid3D:
					GeometryHelper.DrawClustered(context, preview, rowOffset, origin, categoryCount);
					break;
				case TokenKind.Bar3DClustered:
				case TokenKind.CylinderBarClustered:
				case TokenKind.ConeBarClustered:
				case TokenKind.PyramidBarClustered:
					GeometryHelper.DrawPercentStacked(context, preview, rowOffset, origin, categoryCount);
					break;
				case TokenKind.Bar3DStacked:
				case TokenKind.CylinderBarStacked:
				case TokenKind.ConeBarStacked:
				case TokenKind.PyramidBarStacked:
					GeometryHelper.DrawClustered(context, preview, origin, categoryCount);
					break;
				case TokenKind.Bar3DStacked100:
				case TokenKind.CylinderBarStacked100:
				case TokenKind.ConeBarStacked100:
				case TokenKind.PyramidBarStacked100:
					GeometryHelper.DrawStacked(context, preview, origin, categoryCount);
					break;
				case TokenKind.Area3D:
					GeometryHelper.DrawStacked(context, preview, rowOffset, origin, categoryCount);
					break;
				case TokenKind.Pie:
				case TokenKind.PieExploded:
					LabelPlacer.Draw(context, preview);
					break;
			}
		}

		// Axis labels are drawn with anti-aliasing only when both the sheet border and the overlay
		// border are visible. The same condition restores the saved hint afterwards.
		if (preview.GetSheetView().GetBorder().IsVisible() && preview.GetOverlayView().GetBorder().IsVisible())
			preview.Renderer().SetTextRenderingHint(TextRenderingHint.AntiAlias);

		if (preview.GetHorizontalScroll().IsVisible())
		{
			if (special)
				NumberFormatter5.DrawRotatedLabels(context, preview.GetHorizontalScroll());
			else
				NumberFormatter5.DrawFlatLabels(context, preview.GetHorizontalScroll());
		}

		if (preview.GetRowHeaderBar().IsVisible())
		{
			if (special)
				NumberFormatter5.DrawLabels(context, preview.GetRowHeaderBar(), categoryCount, plotArea);
			else
				NumberFormatter5.DrawLabels(context, preview.GetRowHeaderBar(), categoryCount, plotArea, special);
		}

		if (preview.GetCornerBar().IsVisible())
			NumberFormatter5.DrawLabels(context, preview.GetCornerBar());

		if (preview.GetSheetView().GetBorder().IsVisible() && preview.GetOverlayView().GetBorder().IsVisible())
			preview.Renderer().SetTextRenderingHint(savedHint);

		if (preview.GetHorizontalScroll().GetTitle().HasText() && preview.GetHorizontalScroll().IsVisible())
			DrawAxisTitle(preview, context, preview.GetHorizontalScroll());
		if (preview.GetRowHeaderBar().GetTitle().HasText() && preview.GetRowHeaderBar().IsVisible())
			DrawAxisTitle(preview, context, preview.GetRowHeaderBar());
		if (preview.GetCornerBar().GetTitle().HasText() && preview.GetCornerBar().IsVisible())
			DrawAxisTitle(preview, context, preview.GetCornerBar());

		if (preview.GetCellFormats().HasText())
			preview.GetCellFormats().Draw();

		// The table is drawn at the position and width fixed during layout, either below the plot
		// or at the floor corner.
		if (preview.IsReady())
			LabelPainter.Draw(context, preview.GetSelection(), preview.GetSelection().Bounds.X, preview.GetSelection().Bounds.Y, preview.GetSelection().Bounds.Width, special);

		if (preview.AllowEdit())
		{
			if (preview.GetSheetView().GetBorder().IsVisible() && preview.GetFrozenPanes().GetArea().GetBorder().IsVisible())
				preview.Renderer().SetTextRenderingHint(TextRenderingHint.AntiAlias);

			// The choice mirrors the one made during layout: pies and charts flagged with
			// ShowSeriesLabels draw per-point labels, and all others draw legend entries.
			if (preview.ViewMode() == TokenKind.PieExploded || preview.ViewMode() == TokenKind.Pie || preview.GetFrozenPanes().ShowSeriesLabels)
				ChartLayout.DrawSeriesLabels(context, preview.GetFrozenPanes(), firstPoint);
			else
				ChartLayout.DrawLegendEntries(context, preview.GetFrozenPanes(), special, firstPoint);

			if (preview.GetSheetView().GetBorder().IsVisible() && preview.GetFrozenPanes().GetArea().GetBorder().IsVisible())
				preview.Renderer().SetTextRenderingHint(savedHint);
		}
	}

	/// <summary>
	/// Pie charts have no axes: hide them and keep the elevation between 1 and 90 degrees.
	/// </summary>
	private static void PreparePieView(SheetPreview preview)
	{
		// Non-pie modes return at once without any change.
		TokenKind kind = preview.ViewMode();
		if (kind != TokenKind.Pie && kind != TokenKind.PieExploded)
			return;

		// Points with data labels get leader lines. Each iteration also disables the data table,
		// hides both axes, clears their titles so later HasText checks skip them, and turns off
		// all grid lines.
		foreach (DataPoint point in preview.GetRowCollection())
		{
			if (point.HasDataLabels())
				point.SetLeaderLines(true);

			preview.IsReady(false);
			preview.GetRowHeaderBar().SetVisible(false);
			preview.GetRowHeaderBar().GetTitle().SetText("");
			preview.GetHorizontalScroll().SetVisible(false);
			preview.GetHorizontalScroll().GetTitle().SetText("");
			preview.GetRowHeaderBar().GetMajorGridLines().SetStyle(BorderStyle7.None);
			preview.GetRowHeaderBar().GetMinorGridLines().SetStyle(BorderStyle7.None);
			preview.GetHorizontalScroll().GetMajorGridLines().SetStyle(BorderStyle7.None);
			preview.GetHorizontalScroll().GetMinorGridLines().SetStyle(BorderStyle7.None);
		}

		// Elevation is clamped to 1..90 for pies, so 0 becomes 1 and 120 becomes 90.
		if (preview.GridSpacing() < 1)
			preview.GridSpacing(1);
		if (preview.GridSpacing() > 90)
			preview.GridSpacing(90);
	}

	/// <summary>
	/// Corners of the projected floor of the plot, in drawing order.
	/// </summary>
	internal static PointF[] GetLabelCorners(SheetPreview preview)
	{
		// The box is reordered so that corners[0] and corners[1] are the front edge that callers
		// test. Equal Y values mean that edge is horizontal. Octants outside 0..8 match no case
		// and return four zero points.
		int octant;
		PointF[] box = ComputeLabelBox(preview, out octant);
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
	/// The floor edge along which the depth labels are drawn.
	/// </summary>
	internal static PointF[] GetLabelEdges(SheetPreview preview)
	{
		// The depth labels follow box points 1 and 2 in octants 0 to 3 and 8, and box points 0 and
		// 3 in octants 4 to 7. Other octants return two zero points.
		int octant;
		PointF[] box = ComputeLabelBox(preview, out octant);
		PointF[] edges = new PointF[2];
		switch (octant)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 8:
				edges[0] = box[1];
				edges[1] = box[2];
				break;
			case 4:
			case 5:
			case 6:
			case 7:
				edges[0] = box[0];
				edges[1] = box[3];
				break;
		}
		return edges;
	}

	/// <summary>
	/// The floor corner at which the value labels are anchored.
	/// </summary>
	internal static PointF GetLabelAnchor(SheetPreview preview)
	{
		// Each octant maps to one box corner. An octant outside 0..8 returns PointF.Empty.
		int octant;
		PointF[] box = ComputeLabelBox(preview, out octant);
		PointF anchor = PointF.Empty;
		switch (octant)
		{
			case 0:
			case 8:
			case 5:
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
	/// Projects the floor of the plot for the current rotation and elevation.
	/// </summary>
	private static PointF[] ComputeLabelBox(SheetPreview preview, out int octant)
	{
		// The floor is centred horizontally on the plot centre and vertically on its base line.
		PointF center = new PointF(preview.GetHeaderStyles().GetCenterX(), preview.GetHeaderStyles().GetBaseY());
		// The rotation is folded into 0..45 degrees within each quarter turn: 60 becomes 30 and
		// 130 becomes 40. Its sine sets how far the receding side leans.
		int angle = preview.ScrollStep() % 90;
		if (angle >= 45)
			angle = 90 - angle;
		octant = preview.ScrollStep() / 45;

		float width, depth;
		// In octants 0, 3, 4, 7 and 8 the plot width runs across the screen. In the others width
		// and depth swap, so the depth runs across instead.
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				width = preview.GetHeaderStyles().GetWidth();
				depth = preview.GetHeaderStyles().GetDepth();
				break;
			default:
				width = preview.GetHeaderStyles().GetDepth();
				depth = preview.GetHeaderStyles().GetWidth();
				break;
		}

		// Worked example for octant 0 with centre (200,300), width 100, depth 40, angle 30 and
		// elevation 30: skew is 20, rise is 20 and half is 60. That gives box points (140,310),
		// (240,310), (260,290) and (160,290).
		float skew = depth * (float)Math.Sin(angle * Math.PI / 180d);
		float rise = depth * (float)Math.Sin(preview.GridSpacing() * Math.PI / 180d);
		// Half of the width plus skew centres the whole slanted outline on the centre, not just
		// the front edge.
		float half = (width + skew) / 2f;
		PointF[] box = new PointF[4];

		switch (octant)
		{
			case 0:
			case 8:
				box[0].X = center.X - half;
				box[1].X = box[0].X + width;
				box[2].X = box[1].X + skew;
				box[3].X = box[0].X + skew;
				box[0].Y = center.Y + rise / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y - rise;
				box[3].Y = box[2].Y;
				break;
			case 1:
				box[0].X = center.X - half;
				box[1].X = box[0].X + skew;
				box[2].X = box[1].X + width;
				box[3].X = box[0].X + width;
				box[0].Y = center.Y - rise / 2f;
				box[1].Y = box[0].Y + rise;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 2:
				box[1].X = center.X - half;
				box[0].X = box[1].X + skew;
				box[2].X = box[1].X + width;
				box[3].X = box[0].X + width;
				box[0].Y = center.Y - rise / 2f;
				box[1].Y = box[0].Y + rise;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 3:
				box[1].X = center.X - half;
				box[0].X = box[1].X + width;
				box[2].X = box[1].X + skew;
				box[3].X = box[2].X + width;
				box[0].Y = center.Y - rise / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y + rise;
				box[3].Y = box[2].Y;
				break;
			case 4:
				box[0].X = center.X + half;
				box[1].X = box[0].X - width;
				box[2].X = box[1].X - skew;
				box[3].X = box[2].X + width;
				box[0].Y = center.Y - rise / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y + rise;
				box[3].Y = box[2].Y;
				break;
			case 5:
				box[0].X = center.X + half;
				box[1].X = box[0].X - skew;
				box[2].X = box[1].X - width;
				box[3].X = box[0].X - width;
				box[0].Y = center.Y + rise / 2f;
				box[1].Y = box[0].Y - rise;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 6:
				box[1].X = center.X + half;
				box[0].X = box[1].X - skew;
				box[2].X = box[1].X - width;
				box[3].X = box[0].X - width;
				box[0].Y = center.Y + rise / 2f;
				box[1].Y = box[0].Y - rise;
				box[2].Y = box[1].Y;
				box[3].Y = box[0].Y;
				break;
			case 7:
				box[1].X = center.X + half;
				box[0].X = box[1].X - width;
				box[2].X = box[1].X - skew;
				box[3].X = box[2].X - width;
				box[0].Y = center.Y + rise / 2f;
				box[1].Y = box[0].Y;
				box[2].Y = box[1].Y - rise;
				box[3].Y = box[2].Y;
				break;
		}
		return box;
	}

	/// <summary>
	/// This is the switch behind every paired adjustment. When it is true the plot shrinks to make
	/// room; when it is false (manual overlay layout in a read-only preview) each amount is applied
	/// with the opposite sign, so the rectangle grows.
	/// </summary>
	private static bool UsesAutoLayout(SheetPreview preview)
	{
		return preview.GetOverlayView().IsAutoLayout() || !preview.ReadOnly();
	}

	/// <summary>
	/// Called when the table sits at the floor corner, so the row header bar is taken out of the
	/// normal axis positioning.
	/// </summary>
	private static void ResetRowHeaderBar(SheetPreview preview)
	{
		preview.GetRowHeaderBar().SetPosition(Alignment.None);
		preview.GetRowHeaderBar().SetCrossPosition(Anchor3.None);
		preview.GetRowHeaderBar().SetPosition(Anchor3.None);
	}

	/// <summary>
	/// Under automatic layout the plot shrinks first and the table top lands at the new bottom.
	/// Under manual layout the table takes the current bottom and the plot then grows over it. For
	/// example, Y 50, height 300 and a table 78 high give height 222 and a table Y of 272. The
	/// table is indented by the header width in both cases.
	/// </summary>
	private static void PlaceTableBelow(SheetPreview preview, ref Rectangle bounds, Size headerSize, int tableHeight)
	{
		bool autoLayout = UsesAutoLayout(preview);
		if (autoLayout)
			bounds.Height -= tableHeight;
		preview.GetSelection().Bounds.X = bounds.X + headerSize.Width;
		preview.GetSelection().Bounds.Y = bounds.Bottom;
		preview.GetSelection().Bounds.Width = bounds.Width - headerSize.Width;
		if (!autoLayout)
			bounds.Height += tableHeight;
	}

	/// <summary>
	/// Growth either pushes the table up into a plot that shrinks by the same amount, or pushes it
	/// down while the plot grows, so the plot and table stay adjacent.
	/// </summary>
	private static void ShiftTable(SheetPreview preview, ref Rectangle bounds, int growth)
	{
		if (UsesAutoLayout(preview))
		{
			bounds.Height -= growth;
			preview.GetSelection().Bounds.Y -= growth;
		}
		else
		{
			preview.GetSelection().Bounds.Y += growth;
			bounds.Height += growth;
		}
	}

	private static void DrawAxisTitle(SheetPreview preview, Canvas context, AxisRange axis)
	{
		// Titles are skipped whenever the overlay is hidden, matching the suppressed series
		// drawing.
		if (preview.GetOverlayView().IsHidden())
			return;
		axis.GetTitle().Draw();
	}

	/// <summary>
	/// Width taken by a label box once rotated with the chart.
	/// </summary>
	private static int MeasureRotatedWidth(SheetPreview preview, Size size)
	{
		// The label box is projected with the same folded angle and axis swap as ComputeLabelBox.
		// A 60x20 box at step 30 takes 60 + 20*sin 30 = 70. At step 100 the sides swap, giving 20
		// + (int)(60*sin 10) = 30.
		int angle = preview.ScrollStep() % 90;
		if (angle >= 45)
			angle = 90 - angle;

		int along, across;
		switch (preview.ScrollStep() / 45)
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

	private static void PlaceAxisTitle(Canvas context, AxisRange axis, Rectangle plotBounds, ref Rectangle bounds, bool special)
	{
		// A reversed axis flips the special branch for this title only. originalSpecial keeps the
		// chart's own value for the flat-edge Y choice below.
		bool originalSpecial = special;
		SheetPreview owner = axis.GetOwner();
		if (axis.GetArrangeMode() == ArrangeMode.Reversed)
			special = !special;

		// In the rotated branch the title sits beside the floor anchor. On the left it reserves
		// its width when the room from the fixed plotBounds edge is too small. On the right it is
		// parked against the right edge, centred vertically, and the width shrinks.
		if (special)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			Size titleSize = axis.GetTitle().Measure(available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			PointF anchor = GetLabelAnchor(owner);
			if (anchor.X < owner.GetHeaderStyles().GetCenterX())
			{
				int space = (int)(anchor.X - plotBounds.X);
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
					axis.GetTitle().GetFrame().Bounds.X = bounds.Right - titleSize.Width;
					axis.GetTitle().GetFrame().Bounds.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
					bounds.Width -= titleSize.Width;
				}
			}
		}
		else
		{
			PointF[] corners = GetLabelCorners(owner);
			// At zero elevation the title goes to the bottom of bounds. Only the shortfall below
			// corner 0 is taken: bottom 400, corner Y 390 and a 20-high title give room 10 < 23,
			// so the height shrinks by 13.
			if (owner.GridSpacing() == 0)
			{
				SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
				Size titleSize = axis.GetTitle().Measure(available);
				axis.GetTitle().GetFrame().Bounds.Size = titleSize;
				axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - Padding;
				int space = bounds.Bottom - (int)corners[0].Y;
				if (space < titleSize.Height + Padding)
					bounds.Height -= titleSize.Height + Padding - space;
			}
			else if (owner.GridSpacing() > 0)
			{
				// A sloped front edge limits the title to 30% of the bounds and reserves side room
				// by octant (1 and 5 to the left, 2 and 6 to the right) plus vertical room below
				// the edge's mid height. Unlike the later passes, these adjustments always shrink,
				// whatever UsesAutoLayout returns.
				if (corners[0].Y != corners[1].Y)
				{
					SizeF available = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
					Size titleSize = axis.GetTitle().Measure(available);
					axis.GetTitle().GetFrame().Bounds.Size = titleSize;
					int middle = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
					switch (owner.ScrollStep() / 45)
					{
						case 1:
						case 5:
							if (middle - bounds.X < titleSize.Width)
							{
								int missing = titleSize.Width - (middle - bounds.X);
								bounds.X += missing;
								bounds.Width -= missing;
							}
							break;
						case 2:
						case 6:
							if (bounds.Right - middle < titleSize.Width)
							{
								int missing = titleSize.Width - (bounds.Right - middle);
								bounds.Width -= missing;
							}
							break;
					}

					int depth = bounds.Bottom - (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
					if (depth < titleSize.Height)
						bounds.Height -= titleSize.Height + Padding - depth;
				}
				else
				{
					SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
					Size titleSize = axis.GetTitle().Measure(available);
					axis.GetTitle().GetFrame().Bounds.Size = titleSize;
					// With a horizontal edge the title sits Padding above the bottom of the
					// working bounds for special charts. Otherwise it sits four Paddings above the
					// bottom of the fixed plotBounds. Negative elevation reaches no branch and
					// only re-places the plot.
					if (originalSpecial)
						axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - Padding;
					else
						axis.GetTitle().GetFrame().Bounds.Y = plotBounds.Bottom - titleSize.Height - Padding * 4;
					int space = bounds.Bottom - (int)corners[0].Y;
					if (space < titleSize.Height + Padding)
						bounds.Height -= titleSize.Height + Padding - space;
				}
			}
		}

		LayoutHelper.PlaceWithRotation(owner, bounds, special);
	}

	private static void PlaceDepthAxisTitle(Canvas context, AxisRange axis, ref Rectangle bounds)
	{
		// Nothing is done when the plot has already collapsed.
		if (DrawingUtils.IsDegenerate(bounds))
			return;

		SheetPreview owner = axis.GetOwner();
		PointF[] edges = GetLabelEdges(owner);

		// At zero elevation, room for the title is reserved along the bottom before the check
		// below clears its text. Since the text is then empty, later HasText checks skip
		// positioning and drawing this title.
		if (owner.GridSpacing() == 0)
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			Size titleSize = axis.GetTitle().Measure(available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - Padding;
			int space = bounds.Bottom - (int)edges[0].Y;
			if (space < titleSize.Height + Padding)
			{
				if (UsesAutoLayout(owner))
					bounds.Height -= titleSize.Height + Padding - space;
				else
					bounds.Height += titleSize.Height + Padding - space;
			}
		}

		if (owner.GridSpacing() <= 0)
		{
			axis.GetTitle().SetText("");
			return;
		}

		// This mirrors the axis-title rules for the depth edge, using octants 0, 4 and 8 (right of
		// the midpoint) and 3 and 7 (left). Here each adjustment respects UsesAutoLayout.
		if (edges[0].Y != edges[1].Y)
		{
			SizeF available = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			Size titleSize = axis.GetTitle().Measure(available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			int middle = (int)Math.Abs(edges[0].X + edges[1].X) / 2;
			switch (owner.ScrollStep() / 45)
			{
				case 0:
				case 4:
				case 8:
					if (bounds.Right - middle < titleSize.Width)
					{
						int missing = titleSize.Width - (bounds.Right - middle);
						if (UsesAutoLayout(owner))
							bounds.Width -= missing;
						else
							bounds.Width += missing;
					}
					break;
				case 3:
				case 7:
					if (middle - bounds.X < titleSize.Width)
					{
						int missing = titleSize.Width - (middle - bounds.X);
						if (UsesAutoLayout(owner))
						{
							bounds.X += missing;
							bounds.Width -= missing;
						}
						else
						{
							bounds.X -= missing;
							bounds.Width += missing;
						}
					}
					break;
			}

			int depth = bounds.Bottom - (int)Math.Abs(edges[0].Y + edges[1].Y) / 2;
			if (depth < titleSize.Height)
			{
				if (UsesAutoLayout(owner))
					bounds.Height -= titleSize.Height + Padding - depth;
				else
					bounds.Height += titleSize.Height + Padding - depth;
			}
		}
		else
		{
			SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			Size titleSize = axis.GetTitle().Measure(available);
			axis.GetTitle().GetFrame().Bounds.Size = titleSize;
			axis.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - titleSize.Height - Padding;
			int space = bounds.Bottom - (int)edges[0].Y;
			if (space < titleSize.Height + Padding)
			{
				if (UsesAutoLayout(owner))
					bounds.Height -= titleSize.Height + Padding - space;
				else
					bounds.Height += titleSize.Height + Padding - space;
			}
		}

		if (UsesAutoLayout(owner))
			LayoutHelper.PlaceWithRotation(owner, bounds, false);
	}

	private static void PositionAxisTitle(AxisRange axis, Rectangle bounds, bool special, Size valueLabelSize, Size categoryLabelSize, int labelGap)
	{
		// A reversed axis is positioned beside the value labels in the flat style. Other axes use
		// the category label size, widened by labelGap when aligned, which matches the room
		// reserved during layout.
		bool flat = special;
		Size labelSize;
		SheetPreview owner = axis.GetOwner();
		if (axis.GetArrangeMode() == ArrangeMode.Reversed)
		{
			labelSize = valueLabelSize;
			flat = !special;
		}
		else
		{
			labelSize = categoryLabelSize;
			if (axis.GetAlignment() != Alignment.None)
				labelSize.Width += labelGap;
		}

		if (flat)
		{
			Size titleSize = axis.GetTitle().GetFrame().Bounds.Size;
			PointF anchor = GetLabelAnchor(owner);
			// On the left the title is placed left of the labels, or right at the anchor when
			// there are no labels. It is vertically centred on the plot's mid height. On the right
			// it is positioned only if it fits within bounds; otherwise it keeps its earlier
			// position.
			if (anchor.X < owner.GetHeaderStyles().GetCenterX())
			{
				axis.GetTitle().GetFrame().Bounds.X = axis.GetAlignment() == Alignment.None ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - labelSize.Width - titleSize.Width);
				axis.GetTitle().GetFrame().Bounds.Y = (int)(anchor.Y - owner.GetHeaderStyles().GetHeight() / 2f - titleSize.Height / 2);
				return;
			}

			int space = (int)(bounds.Right - anchor.X);
			if (space < titleSize.Width)
				return;
			axis.GetTitle().GetFrame().Bounds.X = axis.GetAlignment() == Alignment.None ? (int)anchor.X : (int)(anchor.X + labelSize.Width);
			axis.GetTitle().GetFrame().Bounds.Y = (int)(anchor.Y - owner.GetHeaderStyles().GetHeight() / 2f - titleSize.Height / 2);
			return;
		}

		PointF[] corners = GetLabelCorners(owner);
		// A horizontal front edge centres the title on it when elevation is non-negative. Y is
		// left as set when the title was placed.
		if (corners[0].Y == corners[1].Y)
		{
			if (owner.GridSpacing() >= 0)
				axis.GetTitle().GetFrame().Bounds.X = (int)((corners[0].X + corners[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width / 2);
			return;
		}

		int step = owner.ScrollStep();
		// Rotations of 45..89 and 225..269 put the title left of the edge midpoint. Every other
		// rotation puts it to the right, spaced by the rotated label width.
		if ((step >= 45 && step < 90) || (step >= 225 && step < 270))
			axis.GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.GetTitle().GetFrame().Bounds.Width - MeasureRotatedWidth(owner, labelSize));
		else
			axis.GetTitle().GetFrame().Bounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + MeasureRotatedWidth(owner, labelSize));
		axis.GetTitle().GetFrame().Bounds.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Fills the depth axis with the series names.
	/// </summary>
	private static void AddSeriesNames(SheetPreview preview)
	{
		AxisRange axis = preview.GetCornerBar();
		ArrayList labels = preview.GetCornerBar().Labels;
		IList series = preview.GetRowCollection().GetSeries();
		// Names are appended in series order to whatever the label list already holds.
		for (int index = 0; index < series.Count; index++)
		{
			DataPoint point = (DataPoint)series[index];
			labels.Add(point.GetName());
		}

		// The axis spans one unit per series and crosses at the middle. With three series it runs
		// from 0 to 3 and crosses at 1.5.
		axis.SetMinimum(0d);
		axis.SetMaximum((double)series.Count);
		axis.SetMajorUnit((double)axis.GetDefaultMajorUnit());
		axis.SetCrossesAt(axis.GetMaximum() / 2d);
	}

	private static void ApplyBarSpacing(SheetPreview preview)
	{
		// Only the two stacked bar modes set FrozenRow to 20; every other mode leaves it as it
		// was.
		if (preview.ViewMode() == TokenKind.BarStacked || preview.ViewMode() == TokenKind.BarStacked100)
			preview.FrozenRow(20);
	}
}
