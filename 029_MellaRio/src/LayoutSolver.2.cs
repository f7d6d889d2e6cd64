/*
 * Renders one chart frame onto the renderer's Canvas. Series from Sheets() are split into a
 * primary group (aehs() equal to AxisKind 1) and a secondary group. The primary group is
 * positioned against TopMargin() and LeftMargin(), and the secondary group against BottomMargin()
 * and RightMargin(). Render then paints axis ticks and lays out each series into one of four item
 * lists by kind. After that it draws geometry, points, the collected items, axis labels, legends,
 * an optional header row and an overlay. The text rendering hint read at the start is the shared
 * state: later steps switch it to AntiAlias and set it back to that saved value.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct LayoutSolver
{
	internal static void Render(PageRenderer2 renderer)
	{
		// When ailu is false, ArrangeLayout runs before anything is read from the renderer, so
		// everything below sees the arranged state.
		if (!renderer.ailu)
		{
			ArrangeLayout(renderer);
		}
		// The hint is captured before any drawing, so each later AntiAlias switch can restore the
		// same starting value.
		TextRenderingHint originalHint = renderer.__nd59eced1ded07f84c145592f().__n4523540f1504cd17100c4835();
		ChartRenderer.RenderSeries(renderer);
		Canvas context = renderer.__nd59eced1ded07f84c145592f();
		SegmentCollection sheets = renderer.Sheets();
		// These early returns happen after ChartRenderer.RenderSeries has already run. An empty
		// Sheets() or a zero MaxChildCount therefore still gets that call, but no axes, items or
		// legends.
		if (renderer.Sheets().Count == 0)
		{
			return;
		}
		if (MaxChildCount(renderer.Sheets().mzs()) == 0)
		{
			return;
		}

		SegmentCollection primarySeries = new SegmentCollection(renderer);
		SegmentCollection secondarySeries = new SegmentCollection(renderer);
		// The split is binary: AxisKind 1 goes to the primary group and every other value goes to
		// the secondary group. Order within each group follows sheet order, so index 0 is the
		// first matching sheet.
		foreach (DataSeries2 series in sheets)
		{
			if (series.aehs() != (AxisKind)1)
			{
				secondarySeries.mzl(series);
			}
			else
			{
				primarySeries.mzl(series);
			}
		}

		DataSeries2 primaryFirst = primarySeries.mzn(0);
		// When the secondary group is empty, secondaryFirst stays a new DataSeries2 built with
		// TokenKind5 14. Every secondary-side kind check below then tests against kind 14.
		DataSeries2 secondaryFirst = new DataSeries2(renderer, null, (TokenKind5)14);
		if (secondarySeries.Count > 0)
		{
			secondaryFirst = (DataSeries2)(object)secondarySeries[0];
		}

		bool primarySpecial = IsSpecialKind(primaryFirst.aeht());
		bool secondarySpecial = IsSpecialKind(secondaryFirst.aeht());
		// The counts are taken per group, so each side's layouts and label calls receive the
		// largest child count of their own series only.
		int primaryCount = MaxChildCount(primarySeries.mzs());
		int secondaryCount = MaxChildCount(secondarySeries.mzs());
		bool skipSeries = renderer.HeaderAccess().fyp();
		renderer.HeaderAccess().fyr();
		Rectangle plotArea = renderer.HeaderAccess().fxn;
		// X and Y offsets come from the same plotArea span, but each group interpolates against
		// its own margin object and its own special flag.
		float primaryX = InterpolateValue(renderer.TopMargin(), plotArea.X, plotArea.Width, primarySpecial);
		double primaryGap = renderer.TopMargin().__n5f9c4ab08cac7457e9111a30();
		float secondaryX = InterpolateValue(renderer.BottomMargin(), plotArea.X, plotArea.Width, secondarySpecial);
		double secondaryGap = renderer.BottomMargin().__n5f9c4ab08cac7457e9111a30();
		float primaryY = InterpolateValue(renderer.TopMargin(), plotArea.Y, plotArea.Height, primarySpecial);
		float secondaryY = InterpolateValue(renderer.BottomMargin(), plotArea.Y, plotArea.Height, secondarySpecial);
		float leftOffset = ComputeSplitOffset(renderer.LeftMargin(), plotArea.Y, plotArea.Height, primarySpecial, primarySeries);
		float rightOffset = ComputeSplitOffset(renderer.RightMargin(), plotArea.Y, plotArea.Height, secondarySpecial, secondarySeries);
		float leftAxisOffset = 0f;
		float rightAxisOffset = 0f;

		// For kinds 12 and 60, the axis offset is interpolated along X with the special flag
		// inverted. All other kinds use ComputeSplitOffset over the group's series.
		if (primaryFirst.aeht() == (TokenKind5)12 || primaryFirst.aeht() == (TokenKind5)60)
		{
			leftAxisOffset = InterpolateValue(renderer.LeftMargin(), plotArea.X, plotArea.Width, !primarySpecial);
		}
		else
		{
			leftAxisOffset = ComputeSplitOffset(renderer.LeftMargin(), plotArea.X, plotArea.Width, primarySpecial, primarySeries);
		}

		if (secondaryFirst.aeht() == (TokenKind5)12 || secondaryFirst.aeht() == (TokenKind5)60)
		{
			rightAxisOffset = InterpolateValue(renderer.RightMargin(), plotArea.X, plotArea.Width, !secondarySpecial);
		}
		else
		{
			rightAxisOffset = ComputeSplitOffset(renderer.RightMargin(), plotArea.X, plotArea.Width, secondarySpecial, secondarySeries);
			// When BottomMargin and TopMargin share an aoww value other than 3, the secondary
			// offset is shifted left by the width of the primary radial labels. For example, an
			// offset of 120 with labels 30 wide gives 90.
			if (renderer.BottomMargin().aoww != 3 && renderer.BottomMargin().aoww == renderer.TopMargin().aoww)
			{
				Size labelSize = AxisGridPainter.MeasureRadialLabels(context, renderer.TopMargin(), primaryFirst, primarySpecial);
				rightAxisOffset -= labelSize.Width;
			}
		}

		// Kinds 57 and 59 get radial label placement sized by the group's count. Every other kind
		// gets ticks painted on both of its group's margin objects.
		if (primaryFirst.aeht() == (TokenKind5)57 || primaryFirst.aeht() == (TokenKind5)59)
		{
			AxisGridPainter.PlaceRadialLabels(context, renderer.TopMargin(), plotArea, primaryCount);
		}
		else
		{
			AxisGridPainter.PaintAxisTicks(context, renderer.LeftMargin(), plotArea, primarySpecial, primaryFirst);
			AxisGridPainter.PaintAxisTicks(context, renderer.TopMargin(), plotArea, primarySpecial, primaryFirst);
		}

		if (secondaryFirst.aeht() == (TokenKind5)57 || secondaryFirst.aeht() == (TokenKind5)59)
		{
			AxisGridPainter.PlaceRadialLabels(context, renderer.BottomMargin(), plotArea, secondaryCount);
		}
		else
		{
			AxisGridPainter.PaintAxisTicks(context, renderer.RightMargin(), plotArea, secondarySpecial, secondaryFirst);
			AxisGridPainter.PaintAxisTicks(context, renderer.BottomMargin(), plotArea, secondarySpecial, secondaryFirst);
		}

		int seriesCount = 0;
		float pointOffset = 0f;
		float lineOffset = 0f;
		double gap = 0.0;
		IList seriesList = sheets.mzt();
		ArrayList pointItems = new ArrayList();
		ArrayList shapeItems = new ArrayList();
		ArrayList columnItems = new ArrayList();
		ArrayList radialItems = new ArrayList();
		bool pieDrawn = false;
		// A true skipSeries makes this loop run zero times. The geometry, point and legend passes
		// below still run.
		for (int index = 0; index < seriesList.Count && !skipSeries; index++)
		{
			DataSeries2 series = (DataSeries2)seriesList[index];
			// Offsets and counts are chosen per series from its group, so one frame can mix
			// primary-positioned and secondary-positioned layouts.
			if (series.aehs() != (AxisKind)1)
			{
				seriesCount = secondaryCount;
				pointOffset = secondaryX;
				gap = secondaryGap;
				lineOffset = secondaryY;
			}
			else
			{
				seriesCount = primaryCount;
				pointOffset = primaryX;
				gap = primaryGap;
				lineOffset = primaryY;
			}
			// With ailm set, only the offsets and gap are overridden, chosen by whether
			// TopMargin() is the same object as ailn. seriesCount still comes from the series' own
			// group.
			if (renderer.ailm)
			{
				if (ReferenceEquals(renderer.TopMargin(), renderer.ailn))
				{
					pointOffset = primaryX;
					gap = primaryGap;
					lineOffset = primaryY;
				}
				else
				{
					pointOffset = secondaryX;
					gap = secondaryGap;
					lineOffset = secondaryY;
				}
			}

			// The first matching branch wins, so a series satisfying several tests is laid out
			// only once. Some branches test with aegy rather than __n6b86b273ff34fce19d6b804e.
			if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)14 }))
			{
				pointItems.AddRange(ChartLayout3.ampp(context, series, plotArea, lineOffset, gap, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)15 }))
			{
				pointItems.AddRange(ChartLayout3.ComputeLayout(context, series, plotArea, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)16 }))
			{
				pointItems.AddRange(ChartLayout3.LayoutSeries(context, series, plotArea, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)37, (TokenKind5)40 }))
			{
				shapeItems.AddRange(ChartLayout3.BuildLayoutSegments(context, series, plotArea, lineOffset, gap, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)38, (TokenKind5)41 }))
			{
				shapeItems.AddRange(ChartLayout3.DrawSeries(context, series, plotArea, lineOffset, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)39, (TokenKind5)42 }))
			{
				shapeItems.AddRange(ChartLayout3.LayoutPlotRegions(context, series, plotArea, lineOffset, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)6 }))
			{
				columnItems.AddRange(LabelLayout2.LayoutColumns(context, renderer, series, plotArea, pointOffset, gap, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)7 }))
			{
				columnItems.AddRange(LabelLayout2.BuildBarKeys(context, renderer, series, plotArea, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)8 }))
			{
				columnItems.AddRange(LabelLayout2.LayoutItems(context, renderer, series, plotArea, seriesCount));
			}
			else if (series.aegy(new TokenKind5[] { (TokenKind5)60 }))
			{
				shapeItems.AddRange(PlotLayout2.CollectSegments(context, series, plotArea, lineOffset, gap, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { default(TokenKind5) }))
			{
				shapeItems.AddRange(ShapeBuilder.acfs(context, renderer, series, plotArea, lineOffset, gap, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)1 }))
			{
				shapeItems.AddRange(ShapeBuilder.acft(context, renderer, series, plotArea, lineOffset, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)2 }))
			{
				shapeItems.AddRange(ShapeBuilder.acfs(context, renderer, series, plotArea, lineOffset, seriesCount));
			}
			else if (series.aegy(new TokenKind5[] { (TokenKind5)44, (TokenKind5)35 }) && !pieDrawn)
			{
				AngleSectorFinder.DrawChart(context, plotArea, series);
				pieDrawn = true;
			}
			else if (series.aegy(new TokenKind5[] { (TokenKind5)57, (TokenKind5)59 }))
			{
				radialItems.AddRange(RadialLayout2.LayoutRadialLabels(context, series, plotArea, seriesCount));
			}
			else if (series.__n6b86b273ff34fce19d6b804e(new TokenKind5[] { (TokenKind5)12, (TokenKind5)13 }))
			{
				shapeItems.AddRange(ChartLayout2.BuildRows(context, series, plotArea, lineOffset, gap, seriesCount));
			}
		}

		// This pass covers every series, including when skipSeries suppressed the layout loop, and
		// calls acfm once with aehb() and once with aehc().
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries2 series = (DataSeries2)seriesList[index];
			GeometryHelper2.acfm(context, series.aehb(), series.aeht(), plotArea);
			GeometryHelper2.acfm(context, series.aehc(), series.aeht(), plotArea);
		}

		// Offsets are recomputed here from the group alone, without the ailm override applied in
		// the layout loop.
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries2 series = (DataSeries2)seriesList[index];
			if (series.aehs() != (AxisKind)1)
			{
				pointOffset = secondaryX;
				gap = secondaryGap;
				lineOffset = secondaryY;
			}
			else
			{
				pointOffset = primaryX;
				gap = primaryGap;
				lineOffset = primaryY;
			}
			// A series with an empty aehi() draws no points here.
			if (series.aehi().Count <= 0)
			{
				continue;
			}
			// Kinds 6, 7 and 8 are positioned with pointOffset, and every other kind with
			// lineOffset.
			if (series.aeht() == (TokenKind5)6 || series.aeht() == (TokenKind5)7 || series.aeht() == (TokenKind5)8)
			{
				ChartRenderer.RenderSeriesPoints(context, series, plotArea, pointOffset, gap);
			}
			else
			{
				ChartRenderer.RenderColumnPoints(context, series, plotArea, lineOffset, gap);
			}
		}

		// Collected items are drawn after all per-series points, in a fixed order: point, shape,
		// column, then radial items. Later lists paint over earlier ones.
		ChartLayout3.DrawChartItems(context, renderer, pointItems);
		ChartLayout3.LayoutSeriesLabels(context, renderer, shapeItems);
		LabelLayout2.RenderCachedEntries(context, renderer, plotArea, columnItems);
		RadialLayout2.DrawLabelEntries(context, renderer, radialItems);

		if (renderer.ScrollBar().aiit())
		{
			renderer.ScrollBar().__n6b86b273ff34fce19d6b804e();
		}
		// Axis labels are drawn anti-aliased when Display's flag holds. The saved hint is restored
		// once both label sections are done.
		if (renderer.Display().fyd().aijr())
		{
			renderer.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}

		// When aeie() holds, radial labels replace the other label variants on this side. The
		// remaining variants need the margin flag and a kind other than 57 or 59.
		if (primaryFirst.aeie())
		{
			AxisGridPainter.DrawRadialLabels2(context, primarySeries, renderer.LeftMargin(), plotArea);
		}
		else if (renderer.LeftMargin().__n19581e27de7ced00ff1ce50b() && primaryFirst.aeht() != (TokenKind5)57 && primaryFirst.aeht() != (TokenKind5)59)
		{
			if (primarySpecial)
			{
				AxisGridPainter.LayoutItems(context, renderer.LeftMargin(), renderer.TopMargin().__n2c624232cdd221771294dfbb(), primaryX, plotArea, primaryCount);
			}
			else if (primaryFirst.aeht() == (TokenKind5)60 || primaryFirst.aeht() == (TokenKind5)12)
			{
				AxisGridPainter.PaintAxisLabels(context, renderer.LeftMargin(), renderer.TopMargin().__n2c624232cdd221771294dfbb(), primaryY, plotArea, primaryFirst);
			}
			else
			{
				AxisGridPainter.sop(context, renderer.LeftMargin(), renderer.TopMargin().__n2c624232cdd221771294dfbb(), primaryY, plotArea, primaryCount, primarySpecial);
			}
		}

		if (secondaryFirst.aeie())
		{
			AxisGridPainter.DrawRadialLabels2(context, secondarySeries, renderer.RightMargin(), plotArea);
		}
		else if (renderer.RightMargin().__n19581e27de7ced00ff1ce50b() && secondaryFirst.aeht() != (TokenKind5)57 && secondaryFirst.aeht() != (TokenKind5)59)
		{
			if (secondarySpecial)
			{
				AxisGridPainter.LayoutItems(context, renderer.RightMargin(), renderer.BottomMargin().__n2c624232cdd221771294dfbb(), secondaryX, plotArea, secondaryCount);
			}
			else if (secondaryFirst.aeht() == (TokenKind5)60 || secondaryFirst.aeht() == (TokenKind5)12)
			{
				AxisGridPainter.PaintAxisLabels(context, renderer.RightMargin(), renderer.BottomMargin().__n2c624232cdd221771294dfbb(), secondaryY, plotArea, secondaryFirst);
			}
			else
			{
				AxisGridPainter.sop(context, renderer.RightMargin(), renderer.BottomMargin().__n2c624232cdd221771294dfbb(), secondaryY, plotArea, secondaryCount, secondarySpecial);
			}
		}

		// The top and bottom label sections take the cross margin's value plus the offsets
		// computed earlier. Special groups use leftOffset or rightOffset, and other kinds use the
		// axis offsets.
		if (renderer.TopMargin().__n19581e27de7ced00ff1ce50b())
		{
			if (primarySpecial)
			{
				AxisGridPainter.DrawDataLabels(context, renderer.TopMargin(), renderer.LeftMargin().__n2c624232cdd221771294dfbb(), leftOffset, plotArea, primaryFirst);
			}
			else if (primaryFirst.aeht() == (TokenKind5)57 || primaryFirst.aeht() == (TokenKind5)59)
			{
				AxisGridPainter.DrawRadialLabels(context, primarySeries, renderer.TopMargin(), plotArea);
			}
			else
			{
				AxisGridPainter.RenderAxisSeries(context, renderer.TopMargin(), renderer.LeftMargin().__n2c624232cdd221771294dfbb(), leftAxisOffset, plotArea, primaryFirst);
			}
		}

		if (renderer.BottomMargin().__n19581e27de7ced00ff1ce50b())
		{
			if (secondarySpecial)
			{
				AxisGridPainter.DrawDataLabels(context, renderer.BottomMargin(), renderer.RightMargin().__n2c624232cdd221771294dfbb(), rightOffset, plotArea, secondaryFirst);
			}
			else if (secondaryFirst.aeht() == (TokenKind5)57 || secondaryFirst.aeht() == (TokenKind5)59)
			{
				AxisGridPainter.DrawRadialLabels(context, secondarySeries, renderer.BottomMargin(), plotArea);
			}
			else
			{
				AxisGridPainter.RenderAxisSeries(context, renderer.BottomMargin(), renderer.RightMargin().__n2c624232cdd221771294dfbb(), rightAxisOffset, plotArea, secondaryFirst);
			}
		}

		if (renderer.Display().fyd().aijr())
		{
			renderer.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(originalHint);
		}

		// The hint is switched and restored around each legend separately, and only when both the
		// Display and HeaderAccess flags hold.
		for (int index = 0; index < seriesList.Count; index++)
		{
			if (renderer.Display().fyd().aijr() && renderer.HeaderAccess().fyd().aijr())
			{
				renderer.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}
			DataSeries2 series = (DataSeries2)seriesList[index];
			ChartRenderer.RenderLegend(context, series);
			if (renderer.Display().fyd().aijr() && renderer.HeaderAccess().fyd().aijr())
			{
				renderer.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(originalHint);
			}
		}

		if (renderer.LeftMargin().aoxv().aiit())
		{
			renderer.LeftMargin().aoxv().__n6b86b273ff34fce19d6b804e();
		}
		if (renderer.TopMargin().aoxv().aiit())
		{
			renderer.TopMargin().aoxv().__n6b86b273ff34fce19d6b804e();
		}
		// The right and bottom aoxv calls also require a non-empty secondary group, unlike the
		// left and top ones.
		if (renderer.RightMargin().aoxv().aiit() && secondarySeries.Count > 0)
		{
			renderer.RightMargin().aoxv().__n6b86b273ff34fce19d6b804e();
		}
		if (renderer.BottomMargin().aoxv().aiit() && secondarySeries.Count > 0)
		{
			renderer.BottomMargin().aoxv().__n6b86b273ff34fce19d6b804e();
		}

		if (renderer.IsLayoutDirty())
		{
			// When the header row is kept, its Y is left as it was and only X and Width follow
			// plotArea. Otherwise Y moves to plotArea's bottom edge.
			bool keepHeaderRow = HasNumericRecords(renderer.LeftMargin()) || IsStringLikeKind(renderer.ElementKindValue());
			if (keepHeaderRow)
			{
				renderer.Scroller().avji.X = renderer.HeaderAccess().fxn.X;
				renderer.Scroller().avji.Width = renderer.HeaderAccess().fxn.Width;
			}
			else
			{
				renderer.Scroller().avji.X = renderer.HeaderAccess().fxn.X;
				renderer.Scroller().avji.Y = renderer.HeaderAccess().fxn.Bottom;
				renderer.Scroller().avji.Width = renderer.HeaderAccess().fxn.Width;
			}
			HeaderLayoutPainter.DrawColumnLabels(context, renderer.Scroller(), renderer.Scroller().avji.X, renderer.Scroller().avji.Y, renderer.Scroller().avji.Width, primarySpecial);
		}

		bool showOverlay = renderer.OverlayAccess().pzt;
		if (renderer.AutoFit())
		{
			if (renderer.Display().fyd().aijr() && renderer.OverlayAccess().pzy().fyd().aijr())
			{
				renderer.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
			}
			// This overlay path is taken only when no secondary series exist and the primary kind
			// is 44 or 35, or when pzt is set. Every other case goes to avie.
			if (secondarySeries.Count == 0 && (primaryFirst.aeht() == (TokenKind5)44 || primaryFirst.aeht() == (TokenKind5)35 || showOverlay))
			{
				DataSeries2 overlaySource = primaryFirst;
				// For kinds 35 and 36, later sheets are scanned from index 1. The source switches
				// whenever a sheet's __n4fc82b26aecb47d2868c4efb count exceeds the current
				// source's aehh() count, and a null on either side skips that sheet.
				if (primaryFirst.__n8527a891e224136950ff32ca() == (TokenKind5)35 || primaryFirst.__n8527a891e224136950ff32ca() == (TokenKind5)36)
				{
					for (int index = 1; index < renderer.Sheets().Count; index++)
					{
						if (renderer.Sheets()[index].__n4fc82b26aecb47d2868c4efb() != null && overlaySource.aehh() != null && renderer.Sheets()[index].__n4fc82b26aecb47d2868c4efb().Count > overlaySource.aehh().Count)
						{
							overlaySource = renderer.Sheets().mzn(index);
						}
					}
				}
				GraphicsHelper.avic(context, renderer.OverlayAccess(), overlaySource);
			}
			else
			{
				GraphicsHelper.avie(context, renderer.OverlayAccess(), primarySpecial, primaryFirst);
			}
			if (renderer.Display().fyd().aijr() && renderer.OverlayAccess().pzy().fyd().aijr())
			{
				renderer.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(originalHint);
			}
		}
		// Runs last, after every drawing step, with Display's fxn rectangle. Both early returns
		// above skip it.
		renderer.Display().fye().aeiu(renderer.Display().fxn);
	}
}
