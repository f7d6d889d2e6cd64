internal partial struct LayoutEngine {
	/// <summary>
	/// Inset applied on every side of PageBounds to form the first layout rectangle; it is also the
	/// Y position of the ScrollBar block. It is set to 10 in the static constructor.
	/// </summary>
	private static int OuterMargin;
	/// <summary>
	/// Vertical space left between the ScrollBar block and the area below it. It is set to 8.
	/// </summary>
	private static int TitleGap;
	/// <summary>
	/// Small spacing (3) used for the inset after axis labels are laid out, for title spacing, and
	/// added to header reservations in octants 0, 3, 4, 7 and 8.
	/// </summary>
	private static int InnerMargin;

	/// <summary>
	/// Computes the layout only; nothing is drawn here. A local bounds rectangle is narrowed step
	/// by step: page inset, scroll bar, overlay, axis titles, header block, depth, category and
	/// value labels. After most steps spr5313.pzd is called again with the new bounds. When
	/// KeepsLayout is false, each reservation grows bounds by the amount it would otherwise take
	/// away. The rectangle ends up in HeaderAccess().fxo, and the scroller and title rectangles are
	/// updated along the way.
	/// </summary>
	internal static void ArrangeChartElements(PageRenderer2 page) {
		Canvas context = page.__nd59eced1ded07f84c145592f();
		SegmentCollection sheets = page.Sheets();
		// With no sheets, or no children in any of them, the method returns before any page state
		// is touched.
		if (page.Sheets().Count == 0) {
			return;
		}
		if (LayoutSolver.MaxChildCount(page.Sheets().mzs()) == 0) {
			return;
		}
		// These two flags are only ever set to true here, never cleared. A flag raised by an
		// earlier call stays raised.
		if (page.SheetsView().__n5feceb66ffc86f38d952786c().Count > 0) {
			page.Sheets().isDirty = true;
		}
		if (page.SheetsView().__n6b86b273ff34fce19d6b804e().Count > 0) {
			page.Sheets().isLocked = true;
		}
		// Validity results go first and category results second, and each pair crosses between the
		// two sheet collections. Keep this order if the calls are rearranged.
		page.Sheets().mzn(LayoutSolver.AllItemsValid(page.Sheets().__n5feceb66ffc86f38d952786c()));
		page.Sheets().mzl(LayoutSolver.AllItemsValid(page.Sheets().__n6b86b273ff34fce19d6b804e()));
		page.Sheets().mzl(LayoutSolver.ClassifyCategory(page.Sheets().__n5feceb66ffc86f38d952786c()));
		page.Sheets().mzn(LayoutSolver.ClassifyCategory(page.Sheets().__n6b86b273ff34fce19d6b804e()));
		// A non-empty string from ExtractSheetText aborts the layout with that text as the
		// message. No geometry has been changed yet at that point.
		string error = LayoutSolver.ExtractSheetText(page);
		if (error != "") {
			throw new System.ArgumentException(error);
		}
		// ResetPieAxes runs before sizing so that the hidden axes of kinds 45 and 48 are already
		// switched off when SizeAllSides measures them.
		ResetPieAxes(page);
		LayoutSolver.SizeAllSides(page);
		// ContentHeight has to be set before the clipping further down compares bounds.Bottom
		// against it.
		ApplyDefaultContentHeight(page);
		GeometryHelper2.acfm(page.LeftMargin(), page.TopMargin(), page.Sheets(), page.Sheets().mzn(0));
		bool isSpecial = LayoutSolver.IsSpecialKind(page.ElementKindValue());
		bool hasCenterTitle = spr5313.pzd(page);
		// The first series is taken before bounds are computed and is later passed to
		// spr2628.aoso. The cast assumes the list holds DataSeries2 items.
		DataSeries2 firstSeries = (DataSeries2)page.Sheets().mzt()[0];
		if (isSpecial) {
			// For special kinds, Gap and Padding are both clamped to 0..44. For example, a Padding
			// of 60 becomes 44, so the octant computed later is 0.
			if (page.Gap() < 0) {
				page.Gap(0);
			}
			if (page.Gap() > 44) {
				page.Gap(44);
			}
			if (page.Padding() < 0) {
				page.Padding(0);
			}
			if (page.Padding() > 44) {
				page.Padding(44);
			}
		}
		// Without a center title, the center axis title text is emptied and its flag turned off.
		// Every later CenterMargin block is then skipped.
		if (!hasCenterTitle) {
			page.CenterMargin().aoxv().aiir("");
			page.CenterMargin().__n4b227777d4dd1fc61c6f884f(false);
		}
		// Example: PageBounds (0,0,400,300) gives bounds (10,10,380,280).
		System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(OuterMargin + page.PageBounds().X, OuterMargin + page.PageBounds().Y, page.PageBounds().Width - OuterMargin * 2, page.PageBounds().Height - OuterMargin * 2);
		// The bar is measured within 80% of the current bounds and centered on the page width.
		// Bounds then start below it. For example, a bar 20 high moves Y from 10 to 38 and cuts
		// Height from 280 to 252.
		if (page.ScrollBar().aiit()) {
			System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			System.Drawing.Size barSize = page.ScrollBar().aiir(available);
			page.ScrollBar().aiir().fxo.X = (page.PageBounds().Width - barSize.Width) / 2;
			page.ScrollBar().aiir().fxo.Y = OuterMargin;
			page.ScrollBar().aiir().fxo.Size = barSize;
			bounds.Y += barSize.Height + TitleGap;
			bounds.Height -= barSize.Height + TitleGap;
		}
		// The overlay decision is stored in pzt so that RenderChartElements takes the same overlay
		// branch when drawing.
		bool overlayShown = GraphicsHelper.avie(page);
		page.OverlayAccess().pzt = overlayShown;
		LayoutSolver.aviq(page);
		// Kinds 48 and 45, and any page with the overlay shown, use the overload that takes the
		// first series. Other kinds place their segments first. Both overloads receive bounds by
		// ref and may change it.
		if (page.AutoFit()) {
			if (page.ElementKindValue() == TokenKind5.Kind48 || page.ElementKindValue() == TokenKind5.Kind45 || overlayShown) {
				DataSeries2 series = (DataSeries2)page.Sheets().mzt()[0];
				GraphicsHelper.avie(context, page.OverlayAccess(), series, ref bounds);
			} else {
				LayoutSolver.PlaceSegments(page);
				GraphicsHelper.avie(context, page.OverlayAccess(), ref bounds);
			}
		}
		spr5313.pzd(page, bounds, isSpecial);
		// plotArea keeps the rectangle as it was before titles reserve space.
		// ReserveAxisTitleSpace measures left-hand room and the flat-edge title position against
		// this fixed snapshot.
		System.Drawing.Rectangle plotArea = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Left and then top titles reserve space in turn. The second call sees bounds already
		// reduced by the first.
		if (page.LeftMargin().aoxv().aiit() && page.LeftMargin().__n19581e27de7ced00ff1ce50b()) {
			ReserveAxisTitleSpace(context, page.LeftMargin(), plotArea, ref bounds, isSpecial);
		}
		if (page.TopMargin().aoxv().aiit() && page.TopMargin().__n19581e27de7ced00ff1ce50b()) {
			ReserveAxisTitleSpace(context, page.TopMargin(), plotArea, ref bounds, isSpecial);
		}
		spr2628.aoso(page, ref bounds, firstSeries);
		// The rectangle is stored before the override below, which reads HeaderAccess values
		// instead of bounds.
		page.HeaderAccess().fxo = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		if (!page.HeaderAccess().__n4fc82b26aecb47d2868c4efb()) {
			// When a pair of header values sums past 4000, a corrected value is written back
			// before the header rectangle is read. 4000 is the same scale used for depthOffset
			// below.
			if (page.HeaderAccess().__n4523540f1504cd17100c4835() + page.HeaderAccess().__ne7f6c011776e8db7cd330b54() > 4000) {
				page.HeaderAccess().__ne7f6c011776e8db7cd330b54(4000 - page.HeaderAccess().__ne7f6c011776e8db7cd330b54());
			}
			if (page.HeaderAccess().__n535fa30d7e25dd8a49f15367() + page.HeaderAccess().__n7902699be42c8a8e46fbbb45() > 4000) {
				page.HeaderAccess().__n6b86b273ff34fce19d6b804e(4000 - page.HeaderAccess().__n7902699be42c8a8e46fbbb45());
			}
			bounds.X = page.HeaderAccess().fyi();
			bounds.Y = page.HeaderAccess().fyj();
			bounds.Width = page.HeaderAccess().__nef2d127de37b942baad06145();
			bounds.Height = page.HeaderAccess().fyh();
			// Clips to the page's right limit and to ContentHeight. Example: X 100, Width 500 and
			// a limit of 550 give Width 450.
			if (bounds.Right > page.__n5feceb66ffc86f38d952786c()) {
				bounds.Width = page.__n5feceb66ffc86f38d952786c() - bounds.X;
			}
			if (bounds.Bottom > page.ContentHeight()) {
				bounds.Height = page.ContentHeight() - bounds.Y;
			}
		}
		// Stored again after the override. When KeepsLayout is false, the step near the end swaps
		// this stored rectangle with the final bounds.
		page.HeaderAccess().fxo = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		double firstBound;
		double secondBound;
		// ComputeBounds returns the range in the order first, second, but SolveLayout receives
		// them as second, first.
		bool hasRange = LayoutSolver.ComputeBounds(sheets.mzs(), out firstBound, out secondBound, page.TopMargin());
		// These TopMargin values are saved before SolveLayout changes them. The label reflow
		// further down restores them before solving a second time.
		bool reflowLabels = page.TopMargin().__n35135aaa6cc23891b40cb3f3();
		bool savedFlagB = page.TopMargin().__n624b60c58c9d8bfb6ff1886c();
		bool savedFlagC = page.TopMargin().__n59e19706d51d39f66711c265();
		bool savedFlagD = page.TopMargin().__n670671cd97404156226e5079();
		LayoutSolver.SolveLayout(context, page.TopMargin(), secondBound, firstBound, hasRange, page.TopMargin().aowv, page.ElementKindValue(), bounds, isSpecial, sheets.mzn(0));
		LayoutSolver.WriteRecordValues(context, page.LeftMargin(), page.LeftMargin().aowv, bounds, page.ElementKindValue(), sheets, isSpecial);
		// The depth axis gets one label per series only when a center title exists.
		if (hasCenterTitle) {
			FillDepthAxisLabels(page);
		}
		// The InnerMargin inset removes 6 from each dimension and runs only while
		// GeometryHelper2.acfq reports false for bounds.
		if (!GeometryHelper2.acfq(bounds)) {
			bounds.X += InnerMargin;
			bounds.Y += InnerMargin;
			bounds.Width -= 2 * InnerMargin;
			bounds.Height -= 2 * InnerMargin;
			spr5313.pzd(page, bounds, isSpecial);
		}
		AxisGridPainter.ResetCellBorders(page);
		if (hasCenterTitle && page.CenterMargin().aoxv().aiit() && page.CenterMargin().__n19581e27de7ced00ff1ce50b()) {
			ReserveDepthTitleSpace(context, page.CenterMargin(), ref bounds);
		}
		// The octant is Padding/45, so 0..44 gives 0, 100 gives 2, and 360 gives 8. Every switch
		// on it groups 0, 3, 4, 7 and 8 against 1, 2, 5 and 6, the same split GetRotatedBox uses
		// to swap width and height.
		int octant = page.Padding() / 45;
		// The header block's extent is its measured height plus the height computed for the
		// current bounds, and it is stored in avji.Height.
		if (!GeometryHelper2.acfq(bounds) && page.IsLayoutDirty()) {
			LayoutSolver.AddRecords(page);
			System.Drawing.Size headerSize = HeaderLayoutPainter.MeasureHeaderSize(context, page.Scroller());
			page.Scroller().__n5feceb66ffc86f38d952786c(headerSize);
			int headerHeight = HeaderLayoutPainter.ComputeHeaderHeight(context, page.Scroller(), bounds);
			page.Scroller().__n5feceb66ffc86f38d952786c(headerHeight);
			int headerExtent = headerSize.Height + headerHeight;
			page.Scroller().avji.Height = headerExtent;
			GetRotatedLabelCorners(page);
			// With a positive Gap on a non-special kind, octants 0, 3, 4, 7 and 8 take the header
			// extent plus InnerMargin from the bottom and its width from the left, and reset the
			// LeftMargin orientation and direction. The other octants, and Gap ≤ 0 or special
			// kinds, place the header directly below bounds.
			if (page.Gap() > 0 && !isSpecial) {
				switch (octant) {
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (KeepsLayout(page)) {
						bounds.Height -= headerExtent + InnerMargin;
						bounds.X += headerSize.Width;
						bounds.Width -= headerSize.Width;
					} else {
						bounds.Height += headerExtent + InnerMargin;
						bounds.X -= headerSize.Width;
						bounds.Width += headerSize.Width;
					}
					page.LeftMargin().aoxk(Orientation.None);
					page.LeftMargin().__n6b86b273ff34fce19d6b804e(Direction.Low);
					page.LeftMargin().aoxk(Direction.Low);
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					// The order differs between the two branches. When bounds shrinks, avji.Y is
					// the new bottom. When it grows, avji.Y is taken from the old bottom before
					// Height is increased.
					if (KeepsLayout(page)) {
						bounds.Height -= headerExtent;
						page.Scroller().avji.X = bounds.X + headerSize.Width;
						page.Scroller().avji.Y = bounds.Bottom;
						page.Scroller().avji.Width = bounds.Width - headerSize.Width;
					} else {
						page.Scroller().avji.X = bounds.X + headerSize.Width;
						page.Scroller().avji.Y = bounds.Bottom;
						page.Scroller().avji.Width = bounds.Width - headerSize.Width;
						bounds.Height += headerExtent;
					}
					break;
				}
			} else if (KeepsLayout(page)) {
				bounds.Height -= headerExtent;
				page.Scroller().avji.X = bounds.X + headerSize.Width;
				page.Scroller().avji.Y = bounds.Bottom;
				page.Scroller().avji.Width = bounds.Width - headerSize.Width;
			} else {
				page.Scroller().avji.X = bounds.X + headerSize.Width;
				page.Scroller().avji.Y = bounds.Bottom;
				page.Scroller().avji.Width = bounds.Width - headerSize.Width;
				bounds.Height += headerExtent;
			}
			if (KeepsLayout(page)) {
				spr5313.pzd(page, bounds, isSpecial);
			}
		}
		// The series count is the divisor for each slope below. The division is in float, so a
		// zero count does not throw.
		int seriesCount = page.Sheets().mzq();
		System.Drawing.Size depthLabelSize = AxisGridPainter.MeasureColumns(context, page.CenterMargin(), page.CenterMargin().aowv, bounds);
		// Integer math scales the value by page height over 4000. For example, 100 on a page 400
		// high gives 10.
		int depthOffset = page.CenterMargin().__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() * page.PageBounds().Height / 4000;
		if (!GeometryHelper2.acfq(bounds) && page.CenterMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None && page.CenterMargin().__n19581e27de7ced00ff1ce50b()) {
			System.Drawing.Size depthTitleSize = page.CenterMargin().aoxv().aiir().fxo.Size;
			// Special kinds only need horizontal room. The label width plus depthOffset is
			// compared with the distance from bounds.X to the anchor corner.
			if (isSpecial) {
				System.Drawing.PointF anchor = GetRotatedAnchorPoint(page);
				int needed = depthLabelSize.Width + depthOffset;
				int available = (int)(anchor.X - bounds.X);
				if (available < needed) {
					if (KeepsLayout(page)) {
						bounds.X += needed;
						bounds.Width -= needed;
					} else {
						bounds.X -= needed;
						bounds.Width += needed;
					}
				}
			} else {
				// lowIndex picks whichever title-edge corner has the larger Y, that is, the one
				// lower on screen.
				System.Drawing.PointF[] corners = GetRotatedTitleCorners(page);
				int lowIndex = 0;
				if (corners[0].Y < corners[1].Y) {
					lowIndex = 1;
				}
				// slope is the vertical span of the title edge per series.
				float slope = (float)System.Math.Abs((corners[1].Y - corners[0].Y) / seriesCount);
				int neededHeight = depthLabelSize.Height + depthOffset;
				if (page.Gap() > 0) {
					// The title edge slopes only in octants 0, 3, 4, 7 and 8 with a nonzero Gap.
					// Its midpoint X is checked against the right side in octants 0, 4 and 8 and
					// against the left side in 3 and 7. For example, with a midpoint of 300, Right
					// 340 and neededWidth 60, the overflow is 20.
					if (corners[0].Y != corners[1].Y) {
						System.Drawing.Size labelSize = depthLabelSize;
						if (page.LeftMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None) {
							labelSize.Width += depthOffset;
						}
						int neededWidth = depthTitleSize.Width + GetRotatedExtent(page, labelSize);
						switch (octant) {
						case 0:
						case 4:
						case 8:
							if (bounds.Right - (int)System.Math.Abs(corners[0].X + corners[1].X) / 2 < neededWidth) {
								int overflowRight = neededWidth - (bounds.Right - (int)System.Math.Abs(corners[0].X + corners[1].X) / 2);
								if (KeepsLayout(page)) {
									bounds.Width -= overflowRight;
								} else {
									bounds.Width += overflowRight;
								}
							}
							break;
						case 3:
						case 7:
							if ((int)System.Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X < neededWidth) {
								int overflowLeft = neededWidth - ((int)System.Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X);
								if (KeepsLayout(page)) {
									bounds.X += overflowLeft;
									bounds.Width -= overflowLeft;
								} else {
									bounds.X -= overflowLeft;
									bounds.Width += overflowLeft;
								}
							}
							break;
						}
						// rise is slope × sin(Gap°). For example, slope 10 and Gap 30 give about
						// 5.
						float rise = slope * (float)System.Math.Sin(page.Gap() * System.Math.PI / 180d);
						if ((int)(bounds.Bottom - corners[lowIndex].Y + rise) < depthLabelSize.Height) {
							if (KeepsLayout(page)) {
								bounds.Height -= depthLabelSize.Height - (int)(bounds.Bottom - corners[lowIndex].Y + rise);
							} else {
								bounds.Height += depthLabelSize.Height - (int)(bounds.Bottom - corners[lowIndex].Y + rise);
							}
						}
					} else if (bounds.Bottom - depthTitleSize.Height - (int)corners[0].Y < neededHeight) {
						if (KeepsLayout(page)) {
							bounds.Height -= neededHeight - (bounds.Bottom - depthTitleSize.Height - (int)corners[0].Y);
						} else {
							bounds.Height += neededHeight - (bounds.Bottom - depthTitleSize.Height - (int)corners[0].Y);
						}
					}
				}
			}
			if (KeepsLayout(page)) {
				spr5313.pzd(page, bounds, false);
			}
		}
		// Top labels are measured once here, and the same size is later passed to
		// PositionAxisTitle.
		System.Drawing.Size topLabelSize = AxisGridPainter.MeasureRadialLabels(context, page.TopMargin(), sheets.mzn(0), isSpecial);
		if (!GeometryHelper2.acfq(bounds) && page.TopMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None && page.TopMargin().__n19581e27de7ced00ff1ce50b()) {
			if (isSpecial) {
				System.Drawing.PointF[] labelCorners = GetRotatedLabelCorners(page);
				int labelHeight = topLabelSize.Height;
				// Special kinds only check that the space below the first label corner holds the
				// label height.
				if (bounds.Bottom - (int)labelCorners[0].Y < labelHeight) {
					if (KeepsLayout(page)) {
						bounds.Height -= labelHeight - (bounds.Bottom - (int)labelCorners[0].Y);
					} else {
						bounds.Height += labelHeight - (bounds.Bottom - (int)labelCorners[0].Y);
					}
				}
			} else {
				System.Drawing.PointF anchor = GetRotatedAnchorPoint(page);
				// The anchor lies left of the box center (aeew), so the room on the left is
				// reduced by the title width. When the header is shown, its width is subtracted
				// from what the labels need.
				if (anchor.X < page.HeaderStyle().aeew()) {
					int room = (int)(anchor.X - bounds.X);
					room -= page.TopMargin().aoxv().aiir().fxo.Size.Width;
					int needed = topLabelSize.Width;
					if (page.IsLayoutDirty()) {
						needed -= page.Scroller().avjx().Width;
					}
					if (room < needed) {
						if (KeepsLayout(page)) {
							bounds.X += needed;
							bounds.Width -= needed;
						} else {
							bounds.X -= needed;
							bounds.Width += needed;
						}
					}
				} else {
					int roomRight = (int)(bounds.Right - anchor.X);
					if (roomRight < topLabelSize.Width) {
						if (KeepsLayout(page)) {
							bounds.Width -= topLabelSize.Width;
						} else {
							bounds.Width += topLabelSize.Width;
						}
					}
				}
				// A negative Gap (possible only for non-special kinds) reserves half a label
				// height at the bottom, and also at the top when the anchor sits too close to
				// bounds.Y.
				if (page.Gap() < 0) {
					if (anchor.Y - page.HeaderStyle().aeeu() - bounds.Y < topLabelSize.Height / 2) {
						if (KeepsLayout(page)) {
							bounds.Y += topLabelSize.Height / 2;
						} else {
							bounds.Y -= topLabelSize.Height / 2;
						}
					}
					if (KeepsLayout(page)) {
						bounds.Height -= topLabelSize.Height / 2;
					} else {
						bounds.Height += topLabelSize.Height / 2;
					}
				} else {
					// With Gap ≥ 0, only octants 1, 2, 5 and 6 reserve extra space, and only at
					// the bottom.
					switch (octant) {
					case 1:
					case 2:
					case 5:
					case 6:
						if (bounds.Bottom - anchor.Y < topLabelSize.Height / 2) {
							if (KeepsLayout(page)) {
								bounds.Height -= topLabelSize.Height / 2;
							} else {
								bounds.Height += topLabelSize.Height / 2;
							}
						}
						break;
					}
				}
			}
			if (KeepsLayout(page)) {
				spr5313.pzd(page, bounds, isSpecial);
			}
		}
		System.Drawing.Size valueLabelSize = AxisGridPainter.MeasureCellSize(context, page.LeftMargin(), bounds, bounds, seriesCount, isSpecial, sheets.mzn(0));
		// Adding 0.5 before the int cast rounds the sum. For example, 6.6 becomes 7. When mzo() is
		// non-null, the offset is multiplied by one plus its length, so 7 with length 2 gives 21.
		int valueOffset = (int)(page.LeftMargin().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() + page.LeftMargin().aoxt() + page.LeftMargin().aoya() + 0.5);
		if (page.Sheets().mzo() != null) {
			valueOffset += valueOffset * page.Sheets().mzo().Length;
		}
		// This mirrors the depth block, but it uses the label edge, which slopes in octants 1, 2,
		// 5 and 6. It also adjusts for Gap 0, whereas the depth block requires Gap > 0.
		if (!GeometryHelper2.acfq(bounds) && page.LeftMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None && page.LeftMargin().__n19581e27de7ced00ff1ce50b()) {
			System.Drawing.Size valueTitleSize = new System.Drawing.Size(0, 0);
			if (page.LeftMargin().aoxv().aiit()) {
				valueTitleSize = page.LeftMargin().aoxv().aiir().fxo.Size;
			}
			if (isSpecial) {
				System.Drawing.PointF anchor = GetRotatedAnchorPoint(page);
				int needed = valueLabelSize.Width + valueOffset;
				int available = (int)(anchor.X - bounds.X);
				if (available < needed) {
					if (KeepsLayout(page)) {
						bounds.X += needed;
						bounds.Width -= needed;
					} else {
						bounds.X -= needed;
						bounds.Width += needed;
					}
				}
			} else {
				System.Drawing.PointF[] labelCorners = GetRotatedLabelCorners(page);
				int lowIndex = 0;
				if (labelCorners[0].Y < labelCorners[1].Y) {
					lowIndex = 1;
				}
				float slope = (float)System.Math.Abs((labelCorners[1].Y - labelCorners[0].Y) / seriesCount);
				int neededHeight = valueLabelSize.Height + valueOffset;
				if (page.Gap() >= 0) {
					if (labelCorners[0].Y != labelCorners[1].Y) {
						System.Drawing.Size labelSize = valueLabelSize;
						if (page.LeftMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None) {
							labelSize.Width += valueOffset;
						}
						int neededWidth = valueTitleSize.Width + GetRotatedExtent(page, labelSize);
						// Octants 1 and 5 check room on the left of the edge midpoint, and 2 and 6
						// check room on the right, matching where PositionAxisTitle later puts the
						// title.
						switch (octant) {
						case 1:
						case 5:
							if ((int)System.Math.Abs(labelCorners[0].X + labelCorners[1].X) / 2 - bounds.X < neededWidth) {
								int overflowLeft = neededWidth - ((int)System.Math.Abs(labelCorners[0].X + labelCorners[1].X) / 2 - bounds.X);
								if (KeepsLayout(page)) {
									bounds.X += overflowLeft;
									bounds.Width -= overflowLeft;
								} else {
									bounds.X -= overflowLeft;
									bounds.Width += overflowLeft;
								}
							}
							break;
						case 2:
						case 6:
							if (bounds.Right - (int)System.Math.Abs(labelCorners[0].X + labelCorners[1].X) / 2 < neededWidth) {
								int overflowRight = neededWidth - (bounds.Right - (int)System.Math.Abs(labelCorners[0].X + labelCorners[1].X) / 2);
								if (KeepsLayout(page)) {
									bounds.Width -= overflowRight;
								} else {
									bounds.Width += overflowRight;
								}
							}
							break;
						}
						float rise = slope * (float)System.Math.Sin(page.Gap() * System.Math.PI / 180d);
						if ((int)(bounds.Bottom - labelCorners[lowIndex].Y + rise) < valueLabelSize.Height) {
							if (KeepsLayout(page)) {
								bounds.Height -= valueLabelSize.Height - (int)(bounds.Bottom - labelCorners[lowIndex].Y + rise);
							} else {
								bounds.Height += valueLabelSize.Height - (int)(bounds.Bottom - labelCorners[lowIndex].Y + rise);
							}
						}
					} else if (bounds.Bottom - valueTitleSize.Height - (int)labelCorners[0].Y < neededHeight) {
						if (KeepsLayout(page)) {
							bounds.Height -= neededHeight - (bounds.Bottom - valueTitleSize.Height - (int)labelCorners[0].Y);
						} else {
							bounds.Height += neededHeight - (bounds.Bottom - valueTitleSize.Height - (int)labelCorners[0].Y);
						}
					}
				}
			}
			if (KeepsLayout(page)) {
				spr5313.pzd(page, bounds, isSpecial);
			}
		}
		// After every axis has taken its space, the header height is recomputed for the final
		// bounds. Only an increase is handled, and it is taken from or given to bounds with the
		// same octant rules as the first header pass.
		if (!GeometryHelper2.acfq(bounds) && page.IsLayoutDirty()) {
			int requiredHeight = HeaderLayoutPainter.ComputeHeaderHeight(context, page.Scroller(), bounds);
			if (requiredHeight > page.Scroller().avjy()) {
				page.Scroller().__n5feceb66ffc86f38d952786c(requiredHeight);
				int growth = requiredHeight - page.Scroller().avjy();
				page.Scroller().avji.Height += growth;
				GetRotatedLabelCorners(page);
				if (page.Gap() > 0 && !isSpecial) {
					switch (octant) {
					case 0:
					case 3:
					case 4:
					case 7:
					case 8:
						if (KeepsLayout(page)) {
							bounds.Height -= growth + InnerMargin;
						} else {
							bounds.Height += growth + InnerMargin;
						}
						page.LeftMargin().aoxk(Orientation.None);
						page.LeftMargin().__n6b86b273ff34fce19d6b804e(Direction.Low);
						page.LeftMargin().aoxk(Direction.Low);
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						if (KeepsLayout(page)) {
							bounds.Height -= growth;
							page.Scroller().avji.Y -= growth;
						} else {
							page.Scroller().avji.Y += growth;
							bounds.Height += growth;
						}
						break;
					}
				} else if (KeepsLayout(page)) {
					bounds.Height -= growth;
					page.Scroller().avji.Y -= growth;
				} else {
					page.Scroller().avji.Y += growth;
					bounds.Height += growth;
				}
				if (KeepsLayout(page)) {
					spr5313.pzd(page, bounds, isSpecial);
				}
			}
		}
		if (page.TopMargin().__n19581e27de7ced00ff1ce50b()) {
			int labelWidth = LayoutSolver.MeasureLabelWidth(context, page.TopMargin(), isSpecial, page.Sheets().mzn(0), bounds);
			int limit;
			if (isSpecial) {
				limit = GeometryHelper2.acfn(page.HeaderStyle().aees());
			} else {
				limit = GeometryHelper2.acfn(page.HeaderStyle().aeeu());
			}
			// Labels are reflowed only when reflowLabels was set, there are more than 3 labels,
			// and the measured width exceeds a non-zero limit. The labels are cleared, the saved
			// values restored, and SolveLayout run again with the kind from mzn(0).aeht().
			if (reflowLabels && page.TopMargin().aowv.Count > 3 && labelWidth > limit && limit != 0) {
				page.TopMargin().aowv.Clear();
				page.TopMargin().__n2c624232cdd221771294dfbb(reflowLabels);
				page.TopMargin().__n19581e27de7ced00ff1ce50b(savedFlagB);
				page.TopMargin().__n7902699be42c8a8e46fbbb45(savedFlagC);
				page.TopMargin().__ne7f6c011776e8db7cd330b54(savedFlagD);
				LayoutSolver.SolveLayout(context, page.TopMargin(), secondBound, firstBound, hasRange, page.TopMargin().aowv, page.Sheets().mzn(0).aeht(), bounds, isSpecial, page.Sheets().mzn(0));
			}
		}
		// When KeepsLayout is false, bounds and HeaderAccess().fxo are swapped. The computed
		// rectangle is stored, and titles are placed against the rectangle stored earlier. Kinds
		// 45 and 48 never swap.
		if (!KeepsLayout(page) && page.ElementKindValue() != TokenKind5.Kind45 && page.ElementKindValue() != TokenKind5.Kind48) {
			System.Drawing.Rectangle current = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			bounds = new System.Drawing.Rectangle(page.HeaderAccess().fxo.X, page.HeaderAccess().fxo.Y, page.HeaderAccess().fxo.Width, page.HeaderAccess().fxo.Height);
			page.HeaderAccess().fxo = new System.Drawing.Rectangle(current.X, current.Y, current.Width, current.Height);
		}
		// Titles are positioned only after bounds is final. ReserveAxisTitleSpace gave them their
		// size and, in some cases, a provisional position.
		if (page.LeftMargin().aoxv().aiit() && page.LeftMargin().__n19581e27de7ced00ff1ce50b()) {
			PositionAxisTitle(page.LeftMargin(), bounds, isSpecial, topLabelSize, valueLabelSize, valueOffset);
		}
		if (page.TopMargin().aoxv().aiit() && page.TopMargin().__n19581e27de7ced00ff1ce50b()) {
			PositionAxisTitle(page.TopMargin(), bounds, isSpecial, topLabelSize, valueLabelSize, valueOffset);
		}
		if (page.CenterMargin().aoxv().aiit() && page.CenterMargin().__n19581e27de7ced00ff1ce50b()) {
			System.Drawing.Size extentSize = depthLabelSize;
			if (page.CenterMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None) {
				extentSize.Width += depthOffset;
			}
			System.Drawing.PointF[] titleCorners = GetRotatedTitleCorners(page);
			// On a sloped title edge, the center title goes right of the edge midpoint by the
			// rotated label extent in octants 0, 4 and 8, and left of it in 3 and 7. Y is set to
			// the midpoint in every octant. On a flat edge with Gap ≥ 0, the title is centered
			// horizontally.
			if (titleCorners[0].Y != titleCorners[1].Y) {
				switch (octant) {
				case 0:
				case 4:
				case 8:
					page.CenterMargin().aoxv().aiir().fxo.X = (int)(System.Math.Abs(titleCorners[0].X + titleCorners[1].X) / 2f + GetRotatedExtent(page, extentSize));
					break;
				case 3:
				case 7:
					page.CenterMargin().aoxv().aiir().fxo.X = (int)(System.Math.Abs(titleCorners[0].X + titleCorners[1].X) / 2f - page.CenterMargin().aoxv().aiir().fxo.Width - GetRotatedExtent(page, extentSize));
					break;
				}
				page.CenterMargin().aoxv().aiir().fxo.Y = (int)(System.Math.Abs(titleCorners[0].Y + titleCorners[1].Y) / 2f);
			} else if (page.Gap() >= 0) {
				page.CenterMargin().aoxv().aiir().fxo.X = (int)((titleCorners[0].X + titleCorners[1].X) / 2f - page.CenterMargin().aoxv().aiir().fxo.Width / 2);
			}
		}
		// For non-special kinds with a positive Gap, the header in octants 0, 3, 4, 7 and 8 starts
		// at the leftmost label corner and spans the horizontal distance between the two label
		// corners.
		if (page.IsLayoutDirty() && !isSpecial) {
			System.Drawing.PointF[] headerCorners = GetRotatedLabelCorners(page);
			if (page.Gap() > 0) {
				switch (octant) {
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					int cornerIndex = headerCorners[0].X < headerCorners[1].X ? 0 : 1;
					page.Scroller().avji.X = (int)headerCorners[cornerIndex].X;
					page.Scroller().avji.Y = (int)headerCorners[cornerIndex].Y;
					page.Scroller().avji.Width = (int)System.Math.Abs(headerCorners[1].X - headerCorners[0].X);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Always runs ArrangeChartElements first, then draws in a fixed order: series by kind, axis
	/// labels, axis titles, scroll bar, header, overlay. The early returns repeat those of the
	/// arrange step, so a page that was not arranged is not drawn either.
	/// </summary>
	internal static void RenderChartElements(PageRenderer2 page) {
		ArrangeChartElements(page);
		Canvas context = page.__nd59eced1ded07f84c145592f();
		// The current hint is saved so it can be restored after the labels and after the overlay,
		// each of which may switch to AntiAlias.
		System.Drawing.Text.TextRenderingHint textRenderingHint = page.__nd59eced1ded07f84c145592f().__n4523540f1504cd17100c4835();
		page.Sheets();
		if (page.Sheets().Count == 0) {
			return;
		}
		if (LayoutSolver.MaxChildCount(page.Sheets().mzs()) == 0) {
			return;
		}
		bool isSpecial = LayoutSolver.IsSpecialKind(page.ElementKindValue());
		bool skipSeries = page.HeaderAccess().fyp();
		int seriesCount = page.Sheets().mzq();
		// Both interpolated offsets use the axis range from HeaderStyle. frontOffset feeds only
		// the Kind9 group, and baseOffset feeds the shape and column groups.
		float frontOffset = LayoutSolver.InterpolateValue(page.TopMargin(), (int)page.HeaderStyle().aeeq(), (int)page.HeaderStyle().aees(), isSpecial);
		double axisGap = page.TopMargin().__n5f9c4ab08cac7457e9111a30();
		float baseOffset = LayoutSolver.InterpolateValue(page.TopMargin(), (int)(page.HeaderStyle().aeer() - page.HeaderStyle().aeeu()), (int)page.HeaderStyle().aeeu(), isSpecial);
		LayoutSolver.ComputeSplitOffset(page.LeftMargin(), (int)(page.HeaderStyle().aeer() - page.HeaderStyle().aeeu()), (int)page.HeaderStyle().aeeu(), isSpecial, page.Sheets());
		LayoutSolver.ComputeSplitOffset(page.LeftMargin(), (int)page.HeaderStyle().aeeq(), (int)page.HeaderStyle().aees(), isSpecial, page.Sheets());
		// fyr() runs before fxn is read, so plotBounds reflects the header state as of that call.
		page.HeaderAccess().fyr();
		System.Drawing.Rectangle plotBounds = page.HeaderAccess().fxn;
		spr5313.pzd(context, page, isSpecial);
		DataSeries2 firstSeries = (DataSeries2)page.Sheets().mzt()[0];
		// When fyp() is set, no series are drawn, and DrawAxisTitle skips titles as well. Kinds
		// not listed in the switch draw no series.
		if (!skipSeries) {
			switch (page.ElementKindValue()) {
			case TokenKind5.Kind3:
				ShapeBuilder.acfs(context, page, baseOffset, axisGap, seriesCount);
				break;
			case TokenKind5.Kind4:
				ShapeBuilder.acfs(context, page, baseOffset, axisGap, seriesCount, false);
				break;
			case TokenKind5.Kind5:
				ShapeBuilder.acfs(context, page, baseOffset, axisGap, seriesCount, true);
				break;
			case TokenKind5.Kind9:
			case TokenKind5.Kind24:
			case TokenKind5.Kind31:
			case TokenKind5.Kind53:
				LabelLayout2.CollectRows(context, page, frontOffset, axisGap, seriesCount);
				break;
			case TokenKind5.Kind10:
			case TokenKind5.Kind25:
			case TokenKind5.Kind32:
			case TokenKind5.Kind54:
				LabelLayout2.LayoutGroups(context, page, axisGap, seriesCount);
				break;
			case TokenKind5.Kind11:
			case TokenKind5.Kind26:
			case TokenKind5.Kind33:
			case TokenKind5.Kind55:
				LabelLayout2.PlaceLabels(context, page, axisGap, seriesCount);
				break;
			case TokenKind5.Kind17:
			case TokenKind5.Kind27:
			case TokenKind5.Kind34:
			case TokenKind5.Kind56:
				ChartLayout3.LayoutOuterLabels(context, page, baseOffset, axisGap, seriesCount);
				break;
			case TokenKind5.Kind18:
			case TokenKind5.Kind21:
			case TokenKind5.Kind28:
			case TokenKind5.Kind50:
				ChartLayout3.LayoutColumns(context, page, baseOffset, axisGap, seriesCount);
				break;
			case TokenKind5.Kind19:
			case TokenKind5.Kind22:
			case TokenKind5.Kind29:
			case TokenKind5.Kind51:
				ChartLayout3.LayoutGrid(context, page, axisGap, seriesCount);
				break;
			case TokenKind5.Kind20:
			case TokenKind5.Kind23:
			case TokenKind5.Kind30:
			case TokenKind5.Kind52:
				ChartLayout3.PlaceSlices(context, page, axisGap, seriesCount);
				break;
			case TokenKind5.Kind43:
				ChartLayout3.Flatten(context, page, baseOffset, axisGap, seriesCount);
				break;
			case TokenKind5.Kind45:
			case TokenKind5.Kind48:
				spr2628.aoso(context, page);
				break;
			}
		}
		// AntiAlias is used only while both flags are true, and the restore below uses the same
		// test, so the hint is never restored without first being changed.
		if (page.Display().fyd().aijr() && page.HeaderAccess().fyd().aijr()) {
			page.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
		}
		// Special kinds draw top labels radially and value labels with
		// RenderLabels/PlaceRadialLabels. Other kinds use the straight-axis painters.
		if (page.TopMargin().__n19581e27de7ced00ff1ce50b()) {
			if (isSpecial) {
				AxisGridPainter.RenderLabels(context, page.TopMargin());
			} else {
				AxisGridPainter.DrawAxisLabels(context, page.TopMargin());
			}
		}
		if (page.LeftMargin().__n19581e27de7ced00ff1ce50b()) {
			if (isSpecial) {
				AxisGridPainter.PlaceRadialLabels(context, page.LeftMargin(), seriesCount, plotBounds);
			} else {
				AxisGridPainter.DrawLabels(context, page.LeftMargin(), seriesCount, plotBounds, isSpecial);
			}
		}
		if (page.CenterMargin().__n19581e27de7ced00ff1ce50b()) {
			AxisGridPainter.DrawSeriesItems(context, page.CenterMargin());
		}
		if (page.Display().fyd().aijr() && page.HeaderAccess().fyd().aijr()) {
			page.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(textRenderingHint);
		}
		if (page.TopMargin().aoxv().aiit() && page.TopMargin().__n19581e27de7ced00ff1ce50b()) {
			DrawAxisTitle(page, context, page.TopMargin());
		}
		if (page.LeftMargin().aoxv().aiit() && page.LeftMargin().__n19581e27de7ced00ff1ce50b()) {
			DrawAxisTitle(page, context, page.LeftMargin());
		}
		if (page.CenterMargin().aoxv().aiit() && page.CenterMargin().__n19581e27de7ced00ff1ce50b()) {
			DrawAxisTitle(page, context, page.CenterMargin());
		}
		if (page.ScrollBar().aiit()) {
			page.ScrollBar().__n6b86b273ff34fce19d6b804e();
		}
		// The header is drawn at the avji position computed in the arrange step.
		if (page.IsLayoutDirty()) {
			HeaderLayoutPainter.DrawColumnLabels(context, page.Scroller(), page.Scroller().avji.X, page.Scroller().avji.Y, page.Scroller().avji.Width, isSpecial);
		}
		if (page.AutoFit()) {
			if (page.Display().fyd().aijr() && page.OverlayAccess().pzy().fyd().aijr()) {
				page.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
			}
			// The pzt flag stored during arrange picks the overlay painter, so layout and drawing
			// agree.
			if (page.ElementKindValue() == TokenKind5.Kind48 || page.ElementKindValue() == TokenKind5.Kind45 || page.OverlayAccess().pzt) {
				GraphicsHelper.avic(context, page.OverlayAccess(), firstSeries);
			} else {
				GraphicsHelper.avie(context, page.OverlayAccess(), isSpecial, firstSeries);
			}
			if (page.Display().fyd().aijr() && page.OverlayAccess().pzy().fyd().aijr()) {
				page.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(textRenderingHint);
			}
		}
	}

	/// <summary>
	/// Only kinds 45 and 48 are affected. Both axes are hidden: flags off, titles emptied, both
	/// fills set to None. These axis statements sit in the series loop and repeat the same work for
	/// each series. With no series, only the Gap clamp runs.
	/// </summary>
	private static void ResetPieAxes(PageRenderer2 page) {
		TokenKind5 kind = page.ElementKindValue();
		if (kind != TokenKind5.Kind45 && kind != TokenKind5.Kind48) {
			return;
		}
		foreach (DataSeries2 series in page.Sheets()) {
			if (series.aehj()) {
				series.__nd4735e3a265e16eee03f5971(true);
			}
			page.IsLayoutDirty(false);
			page.LeftMargin().__n4b227777d4dd1fc61c6f884f(false);
			page.LeftMargin().aoxv().aiir("");
			page.TopMargin().__n4b227777d4dd1fc61c6f884f(false);
			page.TopMargin().aoxv().aiir("");
			page.LeftMargin().aoxk().aeiu(FillMode3.None);
			page.LeftMargin().__n4a44dc15364204a80fe80e90().aeiu(FillMode3.None);
			page.TopMargin().aoxk().aeiu(FillMode3.None);
			page.TopMargin().__n4a44dc15364204a80fe80e90().aeiu(FillMode3.None);
		}
		// Gap is clamped to 1..90, so a Gap of 0 becomes 1.
		if (page.Gap() < 1) {
			page.Gap(1);
		}
		if (page.Gap() > 90) {
			page.Gap(90);
		}
	}

	/// <summary>
	/// Decides how every reservation is applied. When true (header flag set or page not dirty),
	/// bounds shrinks by the needed amount and spr5313.pzd is re-run. When false, bounds grows by
	/// that amount instead.
	/// </summary>
	private static bool KeepsLayout(PageRenderer2 page) {
		return page.HeaderAccess().__n4fc82b26aecb47d2868c4efb() || !page.IsDirty();
	}

	/// <summary>
	/// Builds four points of a slanted box centered at (aeew, aeer). The Padding angle is folded
	/// into 0..44, so 60 and 100 both become 30 and 10. Width and height swap in octants 1, 2, 5
	/// and 6. slant = height·sin(angle) and lift = height·sin(Gap). Example: center (200,150),
	/// width 200, height 100, Padding 0 and Gap 30 give box (100,≈175), (300,≈175), (300,≈125),
	/// (100,≈125). An octant outside 0..7 or 8 leaves all points at zero.
	/// </summary>
	private static System.Drawing.PointF[] GetRotatedBox(PageRenderer2 page, out int octant) {
		System.Drawing.PointF center = new System.Drawing.PointF(page.HeaderStyle().aeew(), page.HeaderStyle().aeer());
		int angle = page.Padding() % 90;
		if (angle >= 45) {
			angle = 90 - angle;
		}
		octant = page.Padding() / 45;
		float width;
		float height;
		switch (octant) {
		case 0:
		case 3:
		case 4:
		case 7:
		case 8:
			width = page.HeaderStyle().aees();
			height = page.HeaderStyle().aeet();
			break;
		default:
			width = page.HeaderStyle().aeet();
			height = page.HeaderStyle().aees();
			break;
		}
		float slant = height * (float)System.Math.Sin(angle * System.Math.PI / 180d);
		float lift = height * (float)System.Math.Sin(page.Gap() * System.Math.PI / 180d);
		System.Drawing.PointF[] box = new System.Drawing.PointF[4];
		switch (octant) {
		case 0:
		case 8:
			box[0].X = center.X - (width + slant) / 2f;
			box[1].X = box[0].X + width;
			box[2].X = box[1].X + slant;
			box[3].X = box[0].X + slant;
			box[0].Y = center.Y + lift / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y - lift;
			box[3].Y = box[2].Y;
			break;
		case 1:
			box[0].X = center.X - (width + slant) / 2f;
			box[1].X = box[0].X + slant;
			box[2].X = box[1].X + width;
			box[3].X = box[0].X + width;
			box[0].Y = center.Y - lift / 2f;
			box[1].Y = box[0].Y + lift;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 2:
			box[1].X = center.X - (width + slant) / 2f;
			box[0].X = box[1].X + slant;
			box[2].X = box[1].X + width;
			box[3].X = box[0].X + width;
			box[0].Y = center.Y - lift / 2f;
			box[1].Y = box[0].Y + lift;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 3:
			box[1].X = center.X - (width + slant) / 2f;
			box[0].X = box[1].X + width;
			box[2].X = box[1].X + slant;
			box[3].X = box[2].X + width;
			box[0].Y = center.Y - lift / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y + lift;
			box[3].Y = box[2].Y;
			break;
		case 4:
			box[0].X = center.X + (width + slant) / 2f;
			box[1].X = box[0].X - width;
			box[2].X = box[1].X - slant;
			box[3].X = box[2].X + width;
			box[0].Y = center.Y - lift / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y + lift;
			box[3].Y = box[2].Y;
			break;
		case 5:
			box[0].X = center.X + (width + slant) / 2f;
			box[1].X = box[0].X - slant;
			box[2].X = box[1].X - width;
			box[3].X = box[0].X - width;
			box[0].Y = center.Y + lift / 2f;
			box[1].Y = box[0].Y - lift;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 6:
			box[1].X = center.X + (width + slant) / 2f;
			box[0].X = box[1].X - slant;
			box[2].X = box[1].X - width;
			box[3].X = box[0].X - width;
			box[0].Y = center.Y + lift / 2f;
			box[1].Y = box[0].Y - lift;
			box[2].Y = box[1].Y;
			box[3].Y = box[0].Y;
			break;
		case 7:
			box[1].X = center.X + (width + slant) / 2f;
			box[0].X = box[1].X - width;
			box[2].X = box[1].X - slant;
			box[3].X = box[2].X - width;
			box[0].Y = center.Y + lift / 2f;
			box[1].Y = box[0].Y;
			box[2].Y = box[1].Y - lift;
			box[3].Y = box[2].Y;
			break;
		}
		return box;
	}

	/// <summary>
	/// Reorders the box so that corners 0 and 1 form the label edge. In octants 0, 3, 4, 7 and 8
	/// that edge has equal Y values. In 1, 2, 5 and 6 the two differ by lift, which is why callers
	/// test corners[0].Y against corners[1].Y.
	/// </summary>
	internal static System.Drawing.PointF[] GetRotatedLabelCorners(PageRenderer2 page) {
		int octant;
		System.Drawing.PointF[] box = GetRotatedBox(page, out octant);
		System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
		switch (octant) {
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
	/// Returns the two corners of the title edge. It slopes by lift in octants 0, 3, 4, 7 and 8 and
	/// is level in 1, 2, 5 and 6, the reverse of the label edge. In the GetRotatedBox example it is
	/// the right side, from (300,≈175) to (300,≈125).
	/// </summary>
	internal static System.Drawing.PointF[] GetRotatedTitleCorners(PageRenderer2 page) {
		int octant;
		System.Drawing.PointF[] box = GetRotatedBox(page, out octant);
		System.Drawing.PointF[] corners = new System.Drawing.PointF[2];
		switch (octant) {
		case 0:
		case 1:
		case 2:
		case 3:
		case 8:
			corners[0] = box[1];
			corners[1] = box[2];
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			corners[0] = box[0];
			corners[1] = box[3];
			break;
		}
		return corners;
	}

	/// <summary>
	/// Picks one box corner per octant as the anchor for straight-side labels and titles. An octant
	/// outside 0..8 returns PointF.Empty.
	/// </summary>
	internal static System.Drawing.PointF GetRotatedAnchorPoint(PageRenderer2 page) {
		int octant;
		System.Drawing.PointF[] box = GetRotatedBox(page, out octant);
		System.Drawing.PointF anchor = System.Drawing.PointF.Empty;
		switch (octant) {
		case 0:
		case 8:
		case 5:
			anchor = box[0];
			break;
		case 2:
		case 7:
			anchor = box[1];
			break;
		case 1:
		case 4:
			anchor = box[2];
			break;
		case 3:
		case 6:
			anchor = box[3];
			break;
		}
		return anchor;
	}

	/// <summary>
	/// Skipped when fyp() is set, the same condition that suppresses series drawing.
	/// </summary>
	private static void DrawAxisTitle(PageRenderer2 page, Canvas context, AxisScale3 axis) {
		if (page.HeaderAccess().fyp()) {
			return;
		}
		axis.aoxv().__n6b86b273ff34fce19d6b804e();
	}

	/// <summary>
	/// Returns the length along the axis plus the cross length times sin of the folded angle,
	/// truncated. Example: size 40×20 with Padding 10 gives 40 + (int)(20·0.174) = 43. Octants 1,
	/// 2, 5 and 6 swap width and height first.
	/// </summary>
	private static int GetRotatedExtent(PageRenderer2 page, System.Drawing.Size size) {
		int angle = page.Padding() % 90;
		if (angle >= 45) {
			angle = 90 - angle;
		}
		int along;
		int across;
		switch (page.Padding() / 45) {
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
		int rise = (int)(across * System.Math.Sin(angle * System.Math.PI / 180d));
		return along + rise;
	}

	/// <summary>
	/// fromRight is flipped for ScaleMode.Center, while originalSide keeps the caller's value for
	/// the flat-edge Y choice. Unlike the other reservations, this one always shrinks bounds and
	/// ignores KeepsLayout.
	/// </summary>
	private static void ReserveAxisTitleSpace(Canvas context, AxisScale3 axis, System.Drawing.Rectangle plotArea, ref System.Drawing.Rectangle bounds, bool fromRight) {
		bool originalSide = fromRight;
		PageRenderer2 page = axis.Renderer();
		if (axis.aoxr() == ScaleMode.Center) {
			fromRight = !fromRight;
		}
		ScrollBarControl title = axis.aoxv();
		// A title value of 89 or -1 is moved up by one, to 90 or 0, before measuring.
		if (title.__ne7f6c011776e8db7cd330b54() == 89 || title.__ne7f6c011776e8db7cd330b54() == -1) {
			title.aiir(title.__ne7f6c011776e8db7cd330b54() + 1);
		}
		// Right-side path: when the anchor lies left of center, left room is measured from
		// plotArea.X. Otherwise the title is pinned to the right edge, centered vertically, and
		// bounds loses its width.
		if (fromRight) {
			System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
			System.Drawing.Size titleSize = axis.aoxv().aiir(available);
			axis.aoxv().aiir().fxo.Size = titleSize;
			System.Drawing.PointF anchor = GetRotatedAnchorPoint(page);
			if (anchor.X < page.HeaderStyle().aeew()) {
				int roomLeft = (int)(anchor.X - plotArea.X);
				if (roomLeft < titleSize.Width) {
					bounds.X += titleSize.Width;
					bounds.Width -= titleSize.Width;
				}
			} else {
				int roomRight = (int)(bounds.Right - anchor.X);
				if (roomRight < titleSize.Width) {
					axis.aoxv().aiir().fxo.X = bounds.Right - titleSize.Width;
					axis.aoxv().aiir().fxo.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
					bounds.Width -= titleSize.Width;
				}
			}
			spr5313.pzd(page, bounds, fromRight);
			return;
		}
		System.Drawing.PointF[] corners = GetRotatedLabelCorners(page);
		// Example for Gap 0: Bottom 300 with corners[0].Y 290 leaves room 10. A title 20 high
		// needs 23 with InnerMargin, so Height drops by 13.
		if (page.Gap() == 0) {
			System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			System.Drawing.Size titleSize = axis.aoxv().aiir(available);
			axis.aoxv().aiir().fxo.Size = titleSize;
			axis.aoxv().aiir().fxo.Y = bounds.Bottom - titleSize.Height - InnerMargin;
			int room = bounds.Bottom - (int)corners[0].Y;
			if (room < titleSize.Height + InnerMargin) {
				bounds.Height -= titleSize.Height + InnerMargin - room;
			}
		} else if (page.Gap() > 0) {
			// A sloped label edge gets a smaller title box (30%). Octants 1 and 5 check the left
			// and 2 and 6 the right, and the bottom is checked against the edge midpoint.
			if (corners[0].Y != corners[1].Y) {
				System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
				System.Drawing.Size titleSize = axis.aoxv().aiir(available);
				axis.aoxv().aiir().fxo.Size = titleSize;
				switch (page.Padding() / 45) {
				case 1:
				case 5:
					if ((int)System.Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X < titleSize.Width) {
						int shiftRight = titleSize.Width - ((int)System.Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X);
						bounds.X += shiftRight;
						bounds.Width -= shiftRight;
					}
					break;
				case 2:
				case 6:
					if (bounds.Right - (int)System.Math.Abs(corners[0].X + corners[1].X) / 2 < titleSize.Width) {
						int shrink = titleSize.Width - (bounds.Right - (int)System.Math.Abs(corners[0].X + corners[1].X) / 2);
						bounds.Width -= shrink;
					}
					break;
				}
				if (bounds.Bottom - (int)System.Math.Abs(corners[0].Y + corners[1].Y) / 2 < titleSize.Height) {
					bounds.Height -= titleSize.Height + InnerMargin - (bounds.Bottom - (int)System.Math.Abs(corners[0].Y + corners[1].Y) / 2);
				}
			} else {
				System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
				System.Drawing.Size titleSize = axis.aoxv().aiir(available);
				axis.aoxv().aiir().fxo.Size = titleSize;
				// A title flipped by Center mode sits 4·InnerMargin (12) above the plotArea bottom
				// instead of just above bounds.
				if (originalSide) {
					axis.aoxv().aiir().fxo.Y = bounds.Bottom - titleSize.Height - InnerMargin;
				} else {
					axis.aoxv().aiir().fxo.Y = plotArea.Bottom - titleSize.Height - InnerMargin * 4;
				}
				int room = bounds.Bottom - (int)corners[0].Y;
				if (room < titleSize.Height + InnerMargin) {
					bounds.Height -= titleSize.Height + InnerMargin - room;
				}
			}
		}
		spr5313.pzd(page, bounds, fromRight);
	}

	/// <summary>
	/// For Gap 0, space is reserved at the bottom first. For any Gap ≤ 0, the title text is then
	/// emptied and the method returns without calling spr5313.pzd.
	/// </summary>
	private static void ReserveDepthTitleSpace(Canvas context, AxisScale3 axis, ref System.Drawing.Rectangle bounds) {
		if (GeometryHelper2.acfq(bounds)) {
			return;
		}
		PageRenderer2 page = axis.Renderer();
		System.Drawing.PointF[] corners = GetRotatedTitleCorners(page);
		if (page.Gap() == 0) {
			System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			System.Drawing.Size titleSize = axis.aoxv().aiir(available);
			axis.aoxv().aiir().fxo.Size = titleSize;
			axis.aoxv().aiir().fxo.Y = bounds.Bottom - titleSize.Height - InnerMargin;
			int room = bounds.Bottom - (int)corners[0].Y;
			if (room < titleSize.Height + InnerMargin) {
				if (KeepsLayout(page)) {
					bounds.Height -= titleSize.Height + InnerMargin - room;
				} else {
					bounds.Height += titleSize.Height + InnerMargin - room;
				}
			}
		}
		if (page.Gap() <= 0) {
			axis.aoxv().aiir("");
			return;
		}
		// On a sloped title edge, octants 0, 4 and 8 check room right of the midpoint and 3 and 7
		// check the left. A level edge reserves room below it.
		if (corners[0].Y != corners[1].Y) {
			System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
			System.Drawing.Size titleSize = axis.aoxv().aiir(available);
			axis.aoxv().aiir().fxo.Size = titleSize;
			switch (page.Padding() / 45) {
			case 0:
			case 4:
			case 8:
				if (bounds.Right - (int)System.Math.Abs(corners[0].X + corners[1].X) / 2 < titleSize.Width) {
					int overflowRight = titleSize.Width - (bounds.Right - (int)System.Math.Abs(corners[0].X + corners[1].X) / 2);
					if (KeepsLayout(page)) {
						bounds.Width -= overflowRight;
					} else {
						bounds.Width += overflowRight;
					}
				}
				break;
			case 3:
			case 7:
				if ((int)System.Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X < titleSize.Width) {
					int overflowLeft = titleSize.Width - ((int)System.Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X);
					if (KeepsLayout(page)) {
						bounds.X += overflowLeft;
						bounds.Width -= overflowLeft;
					} else {
						bounds.X -= overflowLeft;
						bounds.Width += overflowLeft;
					}
				}
				break;
			}
			if (bounds.Bottom - (int)System.Math.Abs(corners[0].Y + corners[1].Y) / 2 < titleSize.Height) {
				if (KeepsLayout(page)) {
					bounds.Height -= titleSize.Height + InnerMargin - (bounds.Bottom - (int)System.Math.Abs(corners[0].Y + corners[1].Y) / 2);
				} else {
					bounds.Height += titleSize.Height + InnerMargin - (bounds.Bottom - (int)System.Math.Abs(corners[0].Y + corners[1].Y) / 2);
				}
			}
		} else {
			System.Drawing.SizeF available = new System.Drawing.SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
			System.Drawing.Size titleSize = axis.aoxv().aiir(available);
			axis.aoxv().aiir().fxo.Size = titleSize;
			axis.aoxv().aiir().fxo.Y = bounds.Bottom - titleSize.Height - InnerMargin;
			int room = bounds.Bottom - (int)corners[0].Y;
			if (room < titleSize.Height + InnerMargin) {
				if (KeepsLayout(page)) {
					bounds.Height -= titleSize.Height + InnerMargin - room;
				} else {
					bounds.Height += titleSize.Height + InnerMargin - room;
				}
			}
		}
		if (KeepsLayout(page)) {
			spr5313.pzd(page, bounds, false);
		}
	}

	/// <summary>
	/// Positions a title whose size is already set. Center-mode axes use the top label size and the
	/// opposite side. Others use the value label size, widened by valueOffset unless the
	/// orientation is None.
	/// </summary>
	private static void PositionAxisTitle(AxisScale3 axis, System.Drawing.Rectangle bounds, bool fromRight, System.Drawing.Size centerLabelSize, System.Drawing.Size valueLabelSize, int valueOffset) {
		bool onRight = fromRight;
		PageRenderer2 page = axis.Renderer();
		System.Drawing.Size labelSize;
		if (axis.aoxr() == ScaleMode.Center) {
			labelSize = centerLabelSize;
			onRight = !fromRight;
		} else {
			labelSize = valueLabelSize;
			if (axis.__n6f4b6612125fb3a0daecd279() != Orientation.None) {
				labelSize.Width += valueOffset;
			}
		}
		if (onRight) {
			System.Drawing.Size titleSize = axis.aoxv().aiir().fxo.Size;
			System.Drawing.PointF anchor = GetRotatedAnchorPoint(page);
			// Left of center, the title ends at the anchor, or before the labels when an
			// orientation is set. It is vertically centered half of aeeu above the anchor.
			if (anchor.X < page.HeaderStyle().aeew()) {
				axis.aoxv().aiir().fxo.X = axis.__n6f4b6612125fb3a0daecd279() == Orientation.None ? (int)(anchor.X - titleSize.Width) : (int)(anchor.X - labelSize.Width - titleSize.Width);
				axis.aoxv().aiir().fxo.Y = (int)(anchor.Y - page.HeaderStyle().aeeu() / 2f - titleSize.Height / 2);
				return;
			}
			int room = (int)(bounds.Right - anchor.X);
			// When the right side lacks room for the title, its position is left as it was.
			if (room < titleSize.Width) {
				return;
			}
			axis.aoxv().aiir().fxo.X = axis.__n6f4b6612125fb3a0daecd279() == Orientation.None ? (int)anchor.X : (int)(anchor.X + labelSize.Width);
			axis.aoxv().aiir().fxo.Y = (int)(anchor.Y - page.HeaderStyle().aeeu() / 2f - titleSize.Height / 2);
			return;
		}
		System.Drawing.PointF[] corners = GetRotatedLabelCorners(page);
		if (corners[0].Y == corners[1].Y) {
			if (page.Gap() < 0) {
				return;
			}
			axis.aoxv().aiir().fxo.X = (int)((corners[0].X + corners[1].X) / 2f - axis.aoxv().aiir().fxo.Width / 2);
			return;
		}
		int padding = page.Padding();
		// Padding 45..89 and 225..269 (octants 1 and 5) put the title left of the edge midpoint,
		// matching the left-room checks made during reservation. Other angles put it to the right.
		if ((padding >= 45 && padding < 90) || (padding >= 225 && padding < 270)) {
			axis.aoxv().aiir().fxo.X = (int)(System.Math.Abs(corners[0].X + corners[1].X) / 2f - axis.aoxv().aiir().fxo.Width - GetRotatedExtent(page, labelSize));
		} else {
			axis.aoxv().aiir().fxo.X = (int)(System.Math.Abs(corners[0].X + corners[1].X) / 2f + GetRotatedExtent(page, labelSize));
		}
		axis.aoxv().aiir().fxo.Y = (int)(System.Math.Abs(corners[0].Y + corners[1].Y) / 2f);
	}

	/// <summary>
	/// Appends each series' aehg() to the existing labels without clearing them. The scale is set
	/// to 0..series count, and aoxp gets half the major unit. For example, 4 series give 0..4.
	/// </summary>
	private static void FillDepthAxisLabels(PageRenderer2 page) {
		AxisScale3 axis = page.CenterMargin();
		System.Collections.ArrayList labels = page.CenterMargin().aowv;
		System.Collections.IList seriesList = page.Sheets().mzt();
		for (int index = 0; index < seriesList.Count; index++) {
			DataSeries2 series = (DataSeries2)seriesList[index];
			labels.Add(series.aehg());
		}
		axis.__nef2d127de37b942baad06145(0d);
		axis.__n6b86b273ff34fce19d6b804e((double)seriesList.Count);
		axis.SetMajorUnit((double)axis.__nb7a56873cd771f2c446d369b());
		axis.aoxp(axis.MajorUnit() / 2d);
	}

	/// <summary>
	/// Kinds 4 and 5 get a ContentHeight of 20, which the bottom clipping in ArrangeChartElements
	/// then uses.
	/// </summary>
	private static void ApplyDefaultContentHeight(PageRenderer2 page) {
		if (page.ElementKindValue() == TokenKind5.Kind4 || page.ElementKindValue() == TokenKind5.Kind5) {
			page.ContentHeight(20);
		}
	}

	/// <summary>
	/// Runs once before LayoutEngine's static members are first used and sets the three margins to
	/// 10, 8 and 3.
	/// </summary>
	static LayoutEngine()
	{
		OuterMargin = 10;
		TitleGap = 8;
		InnerMargin = 3;
	}
}
