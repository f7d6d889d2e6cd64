/*
 * Measures the width and height that axis labels need beside a chart area, and writes those sizes
 * and the end padding back onto the layout. MeasureLayout rules out cases that need no labels,
 * then picks the axis corners and a segment count, and from these derives a per-segment step and
 * the axis angle. Each label's text comes from GetLabelText and is measured with TextMeasure. When
 * labels sit at 0 or ±90 degrees, or the style is focused, a retry loop may rotate labels, call
 * the layout setter with Copies() + 1, or shrink the area ratio until the fit settles; any other
 * angle gets one pass that tracks how far labels spill past each end of the axis. Group rows are
 * added last, and the layout and style are changed along the way.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
	internal static Size MeasureLayout(Canvas canvas, ChartLayout layout, Rectangle bounds, int segmentCount, bool vertical, ChartSeriesGroup series)
	{
		// The labels are cloned so that measuring works on a fixed snapshot of layout.net.
		ArrayList labels = (ArrayList)layout.net.Clone();
		TextStyle style = layout.Renderer();
		// These early returns give an empty size before anything on the layout or style is
		// written.
		if (!layout.ShowGridlines() || layout.Scaling() == (Alignment6)3 || labels.Count == 0 || DrawingUtils.IsDegenerate(bounds))
		{
			return new Size(0, 0);
		}

		ChartView view = layout.Model();
		ChartLayout titleBox = view.GetTitleBox();
		bool sameMargins = titleBox.BottomMargin() == titleBox.ScrollerSource();
		if (view.GetRenderOptionsView() < 0 && (sameMargins || layout.Scaling() != (Alignment6)2))
		{
			return new Size(0, 0);
		}

		bool isRotated;
		PointF[] corners;
		// A nonzero Connection selects edge corners and treats the axis as not rotated; every
		// later isRotated branch follows from this choice.
		if ((int)layout.Connection() != 0)
		{
			corners = ChartLabelLayout.GetEdgeCorners(view);
			isRotated = false;
		}
		else
		{
			corners = ChartLabelLayout.GetRotatedCorners(view);
			isRotated = true;
		}

		bool fixedInterval = false;
		// fixedInterval is set here and nowhere else, and it later turns on key-based lookup of
		// label text through lookupByKey.
		if (isRotated && layout.__n4e07408562bedb8b60ce05c1() == (Orientation2)2)
		{
			fixedInterval = true;
			layout.IsEnabled(false);
			layout.__n4e07408562bedb8b60ce05c1(1);
		}
		bool isHorizontal = corners[0].Y == corners[1].Y;

		int segments;
		if (isRotated)
		{
			bool betweenTicks = layout.__n5feceb66ffc86f38d952786c() || view.IsPrinting();
			if (fixedInterval)
			{
				int start = (int)view.GetXAxis().__nb17ef6d19c7a5b1ee83b907c();
				int end = (int)view.GetXAxis().__nf5ca38f748a1d6eaf726b8a4();
				ValueRange unit = layout.PrimaryUnit();
				if (betweenTicks)
				{
					segments = avno(unit, start, end, layout.Model().IsDirty()) + 1;
				}
				else
				{
					segments = avno(unit, start, end, layout.Model().IsDirty());
					// Without betweenTicks the count is clamped to at least 1, so the division
					// into steps below always has a nonzero count here.
					if (segments == 0)
					{
						segments = 1;
					}
				}
			}
			else if (betweenTicks)
			{
				segments = segmentCount;
			}
			else
			{
				// For example, a segmentCount of 5 gives 4 segments, and a segmentCount of 1 gives
				// 0, which is raised to 1.
				segments = segmentCount - 1;
				if (segments == 0)
				{
					segments = 1;
				}
			}
		}
		else
		{
			segments = labels.Count;
		}

		// The step is the distance along the axis for each segment; corners at X 0 and 400 with 4
		// segments give stepX 100.
		float stepX = Math.Abs((corners[1].X - corners[0].X) / segments);
		float stepY = Math.Abs((corners[1].Y - corners[0].Y) / segments);
		if (isRotated && vertical)
		{
			stepX = 0f;
			stepY = (float)(view.GetGridStyle().gco() / segments);
		}

		// A vertical line is given π/2 directly, because its X difference is zero; for dy 100 and
		// dx 100, atan(1) rounds to 45 degrees, which is then compared with DefaultHeight.
		double axisAngle = corners[1].X == corners[0].X
			? Math.PI / 2.0
			: Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		int angleDegrees = DrawingUtils.RoundHalfUp(axisAngle * 180d / Math.PI);
		bool nearHorizontal = angleDegrees <= DrawingUtils.DefaultHeight;

		if (style.IsFocused() && ((isRotated && isHorizontal) || !nearHorizontal))
		{
			style.IsVisible(false);
			style.Depth(0);
		}

		int itemCount = avno(layout);
		ArrayList nodes = view.GetDataSeries().apdg();
		ArrayList[] groups = view.GetDataSeries().apdk();
		bool matchByKey = view.GetDataSeries().apdb;
		bool hasGroups = isRotated && groups != null && groups.Length > 0 && nodes.Count > 0;

		float scale = DrawingUtils.ComputeScaleFactor(view, vertical);
		bool useNodes = false;
		if (isRotated)
		{
			if (style.__n4e07408562bedb8b60ce05c1() && nodes.Count > 0)
			{
				useNodes = true;
			}
			if (groups != null && groups.Length > 0 && nodes.Count > 0)
			{
				useNodes = true;
			}
		}
		bool lookupNodes = isRotated && useNodes;
		bool lookupByKey = fixedInterval && matchByKey;

		SizeF area = new SizeF(0f, 0f);
		int width = 0;
		int height = 0;
		int startOverflow = 0;
		int endOverflow = 0;

		bool focused = style.IsFocused();
		int initialAngle = style.__nef2d127de37b942baad06145();
		// The loop starts with the label area at 0.55 of the bounds along the cross direction.
		if (focused || initialAngle == 0 || Math.Abs(initialAngle) == 90)
		{
			float ratio = 0.55f;
			Size sampleSize = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), style.TextFont());
			float labelWidth = MeasureLabelWidth(canvas, layout, series);
			// Each pass resets the measurements. Every continue comes back after changing state:
			// Depth set to 90, the layout setter called with Copies() + 1, or the ratio reduced.
			// Only the break at the end leaves the loop.
			while (true)
			{
				width = 0;
				height = 0;
				startOverflow = 0;
				endOverflow = 0;

				if (vertical)
				{
					area.Height = stepY * layout.Copies();
					area.Width = bounds.Width * ratio;
				}
				else
				{
					// A horizontal axis sizes its area from the larger of itemCount and Copies().
					int count = itemCount > layout.Copies() ? itemCount : layout.Copies();
					if (isHorizontal || nearHorizontal)
					{
						area.Width = stepX * count;
						area.Height = bounds.Height * ratio;
					}
					else
					{
						area.Width = bounds.Width * 0.5f;
						area.Height = stepY * count;
					}
				}

				if (layout.CenterHorizontally())
				{
					int absAngle = Math.Abs(style.__nef2d127de37b942baad06145());
					bool tooSmall = false;
					if (vertical)
					{
						tooSmall = (absAngle == 0 && area.Height < sampleSize.Height) || (absAngle == 90 && area.Height < labelWidth);
					}
					else if (absAngle == 0)
					{
						if (isHorizontal || nearHorizontal)
						{
							// At angle 0, a focused style whose label is wider than its slot is
							// turned to 90 degrees and measured again; if even the sample height
							// won't fit, the layout setter is also called with Copies() + 1.
							if (area.Width < labelWidth && focused && !(isHorizontal && isRotated))
							{
								style.Depth(90);
								if (area.Width < sampleSize.Height)
								{
									layout.__n4e07408562bedb8b60ce05c1(layout.Copies() + 1);
								}
								continue;
							}
							tooSmall = area.Width < labelWidth;
						}
						else
						{
							tooSmall = area.Height < sampleSize.Height;
						}
					}
					else if (absAngle == 90)
					{
						tooSmall = area.Width < sampleSize.Height;
					}
					if (tooSmall)
					{
						layout.__n4e07408562bedb8b60ce05c1(layout.Copies() + 1);
						continue;
					}
				}

				for (int index = 0; index < labels.Count; index++)
				{
					if (index == 0)
					{
						// Only the first label stores the sample width, scaled by the renderer
						// width over the scale factor and rounded up.
						layout.Renderer().__n5feceb66ffc86f38d952786c(DrawingUtils.RoundUp(sampleSize.Width * layout.Renderer().Width() / scale));
					}
					string text = GetLabelText(layout, view, labels, nodes, index, lookupNodes, lookupByKey);
					// This adds 1 for each label, so after n labels the area is n wider than at
					// the start.
					if (hasGroups && style.__nef2d127de37b942baad06145() == 0 && !vertical)
					{
						area.Width += 1f;
					}
					Size size = TextMeasure.MeasureRotatedSize(canvas, text, style.__nef2d127de37b942baad06145(), style.TextFont(), area, (PatternKind)1, (PatternKind)1);
					if (size.Width > width)
					{
						width = size.Width;
					}
					if (size.Height > height)
					{
						height = size.Height;
					}
					if (index == 0)
					{
						// The overflow at each end is half of the first or last label's size along
						// the axis.
						startOverflow = vertical ? size.Height / 2 : size.Width / 2;
					}
					if (index == labels.Count - 1)
					{
						endOverflow = vertical ? size.Height / 2 : size.Width / 2;
					}
					if (focused && hasGroups && index == 0 && style.__nef2d127de37b942baad06145() == 0 && !vertical)
					{
						break;
					}
				}

				// These are crossed on purpose in both branches: gapX takes the height and gapY
				// takes the width.
				layout.gapX = height;
				layout.gapY = width;

				bool shrink;
				if (vertical)
				{
					// Shrinking happens while the area is over twice the label extent and the
					// ratio is above 0.2. Each step multiplies the ratio by 0.8, from 0.55 through
					// 0.44, 0.352, 0.2816 and 0.22528 to 0.180224, so there are at most five
					// shrinks. A horizontal axis never shrinks.
					shrink = area.Height / height > 2f && ratio > 0.2 && area.Width * 4f / 5f > labelWidth;
				}
				else if (isHorizontal)
				{
					shrink = false;
				}
				else if (nearHorizontal)
				{
					shrink = area.Width / width > 2f && ratio > 0.2;
				}
				else
				{
					shrink = area.Height / height > 2f && ratio > 0.2;
				}
				if (shrink)
				{
					ratio = ratio * 4f / 5f;
					continue;
				}

				if (layout.FitToPage())
				{
					int swap = startOverflow;
					startOverflow = endOverflow;
					endOverflow = swap;
				}
				break;
			}
		}
		else
		{
			// Other angles use one pass. Each label's area is the distance left from its tick to
			// the axis end, but never less than half the bounds.
			float minRatio = 0.5f;
			float step = vertical ? stepY : stepX;
			for (int index = 0; index < labels.Count; index++)
			{
				int reverseIndex = labels.Count - 1 - index;
				// areaIndex runs forward when FitToPage matches a positive angle, and in reverse
				// otherwise.
				int areaIndex = layout.FitToPage() == (style.__nef2d127de37b942baad06145() > 0) ? index : reverseIndex;
				if (vertical)
				{
					area.Width = bounds.Width * minRatio;
					// For example, gco() of 400, a step of 100 and areaIndex 1 give 400 - 100 - 50
					// = 250.
					area.Height = view.GetGridStyle().gco() - areaIndex * step - step / 2f;
				}
				else
				{
					area.Width = view.GetGridStyle().gcm() - areaIndex * step - step / 2f;
					area.Height = bounds.Height * minRatio;
				}
				if (area.Width < bounds.Width * minRatio)
				{
					area.Width = bounds.Width * minRatio;
				}
				if (area.Height < bounds.Height * minRatio)
				{
					area.Height = bounds.Height * minRatio;
				}

				if (index == 0)
				{
					Size sample = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), style.TextFont());
					layout.Renderer().__n5feceb66ffc86f38d952786c(DrawingUtils.RoundUp(sample.Width * layout.Renderer().Width() / scale));
				}
				string text = GetLabelText(layout, view, labels, nodes, index, lookupNodes, lookupByKey);
				Size size = TextMeasure.MeasureRotatedSize(canvas, text, style.__nef2d127de37b942baad06145(), style.TextFont(), area, (PatternKind)1, (PatternKind)1);
				if (size.Width > width)
				{
					width = size.Width;
				}
				if (size.Height > height)
				{
					height = size.Height;
				}

				int extent = vertical ? height : width;
				AnchorKind2 anchor = layout.Palette();
				// Overflow is tracked only for anchors 0 to 3; the anchor pair and the sign of the
				// angle decide which end a label spills over.
				if (anchor == (AnchorKind2)0 || anchor == (AnchorKind2)1 || anchor == (AnchorKind2)2 || anchor == (AnchorKind2)3)
				{
					bool atStart = (anchor == (AnchorKind2)0 || anchor == (AnchorKind2)1)
						? style.__nef2d127de37b942baad06145() > 0
						: style.__nef2d127de37b942baad06145() < 0;
					int offsetIndex = layout.FitToPage() == atStart ? reverseIndex : index;
					// The offset is the label's centre distance from its end, so index 0 with step
					// 100 gives 50, and an extent of 80 overflows by 30.
					float offset = offsetIndex * step + step / 2f;
					if (extent > offset)
					{
						float overflow = extent - offset;
						if (atStart)
						{
							if (overflow > startOverflow)
							{
								startOverflow = (int)overflow;
							}
						}
						else if (overflow > endOverflow)
						{
							endOverflow = (int)overflow;
						}
					}
				}
			}
			layout.gapY = width;
			layout.gapX = height;
		}

		if (hasGroups)
		{
			layout.__n4e07408562bedb8b60ce05c1(1);
			int groupAngle = vertical ? 90 : 0;
			for (int index = 0; index < groups.Length; index++)
			{
				ArrayList group = groups[index];
				if (vertical)
				{
					area.Height = (float)(bounds.Height / group.Count);
					area.Width = bounds.Width * 0.5f;
				}
				else
				{
					// The bounds are divided as integers before the cast, so a width of 300 over 7
					// members gives 42.
					area.Width = (float)(bounds.Width / group.Count);
					area.Height = bounds.Height * 0.5f;
				}
				// Vertical group rows add to the width and horizontal ones add to the height, so
				// the result grows by one row per group.
				Size groupSize = avnm(canvas, group, groupAngle, style, area);
				if (vertical)
				{
					width += groupSize.Width;
				}
				else
				{
					height += groupSize.Height;
				}
			}
		}

		layout.tickWidth = width;
		layout.tickHeight = height;
		// The padding is either half the label extent on both sides or the two measured overflows;
		// if neither check holds, padX and padY are left unchanged.
		if (avno(layout, series))
		{
			layout.padX = vertical ? height / 2f : width / 2f;
			layout.padY = layout.padX;
		}
		else if (avnm(layout, series))
		{
			layout.padX = startOverflow;
			layout.padY = endOverflow;
		}
		return new Size(width, height);
	}

	/// <summary>
	/// Returns the formatted axis label, or, when node lookup is on, a value formatted together
	/// with the matching node's name and its HasValue flag.
	/// </summary>
	private static string GetLabelText(ChartLayout layout, ChartView view, ArrayList labels, ArrayList nodes, int index, bool lookupNodes, bool lookupByKey)
	{
		string text = FormatAxisLabel(layout, labels[index]);
		if (!lookupNodes)
		{
			return text;
		}
		if (lookupByKey)
		{
			// Key lookup returns the first node whose converted value equals the label as an
			// integer; if none matches, the plain formatted text is returned.
			foreach (TreeNode3 node in nodes)
			{
				if (AxisScaleSolver.ConvertToInt(node.__n5feceb66ffc86f38d952786c(), view.IsDirty()) == Convert.ToInt32(labels[index]))
				{
					string nodeName = node.GetName();
					bool nodeHasValue = node.HasValue();
					return CellRenderer2.FormatValue(layout.Model().RendererHost(), labels[index], nodeName, nodeHasValue);
				}
			}
			return text;
		}
		// Positional lookup beyond the end of nodes formats the label with an empty name and
		// hasValue false.
		string name = index < nodes.Count ? ((TreeNode3)nodes[index]).GetName() : "";
		bool hasValue = index < nodes.Count && ((TreeNode3)nodes[index]).HasValue();
		return CellRenderer2.FormatValue(layout.Model().RendererHost(), labels[index], name, hasValue);
	}
}
