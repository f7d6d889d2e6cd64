/*
 * Measures the band that an axis's tick labels need and writes the results back onto the
 * ChartLayout. MeasureLayout gathers the tick values and the category lists, and builds each
 * label's text through GetLabelText. It then picks one of four strategies from the text style: a
 * fitting loop when the style is focused, a similar loop for 0 and ±90 degree rotations, a
 * stacked-character layout for depth 255, or a per-label rotated layout for any other angle. The
 * fitting loops change layout.Copies, shrink and the style depth between passes until the labels
 * fit. Multi-level category rows are added last, and the tick size and padding are stored on the
 * layout.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
	/// <summary>
	/// Returns the label band's width and height. Along the way it writes gapX, gapY, tickWidth,
	/// tickHeight, padX, padY, Copies, the renderer index and sometimes the style depth. count is
	/// the number of points along the axis.
	/// </summary>
	internal static Size MeasureLayout(Canvas canvas, ChartLayout layout, Rectangle bounds, int count, bool vertical, ChartSeriesGroup group)
	{
		// Each of these three exits returns a zero size before any layout state is changed.
		if (!layout.ShowGridlines())
		{
			return new Size(0, 0);
		}
		if (layout.Scaling() == Alignment6.None)
		{
			return new Size(0, 0);
		}
		if (DrawingUtils.IsDegenerate(bounds))
		{
			return new Size(0, 0);
		}
		bool isDateAxis = false;
		// For this scale the labels come straight from the tick values. Copies is reset to 1 so
		// that the loops below start by visiting every tick.
		if (layout.PrimaryScale() == Orientation2.Vertical)
		{
			isDateAxis = true;
			layout.IsEnabled(false);
			layout.Copies(1);
		}
		// The list is cloned so that the conversion below leaves layout.tickValues untouched.
		ArrayList values = (ArrayList)layout.tickValues.Clone();
		if (layout.IsUpdating())
		{
			for (int i = 0; i < values.Count; i++)
			{
				values[i] = DrawingUtils.PowerOfTen(Convert.ToDouble(values[i]));
			}
		}
		ChartView view = layout.Model();
		ArrayList categories;
		ArrayList[] levels;
		bool lookupByValue;
		// A nonzero Connection selects the second group and bucket lists. lookupByValue then comes
		// from isLocked instead of isSorted.
		if (layout.Connection() != 0)
		{
			categories = view.GetDataSeries().SecondGroups();
			levels = view.GetDataSeries().SecondBuckets();
			lookupByValue = view.GetDataSeries().isLocked;
		}
		else
		{
			categories = view.GetDataSeries().FirstGroups();
			levels = view.GetDataSeries().FirstBuckets();
			lookupByValue = view.GetDataSeries().isSorted;
		}
		// hasMultiLevel adds one pixel to each horizontal depth-0 cell. In that case the focused
		// loop also stops after measuring the first label.
		bool hasMultiLevel = levels != null && levels.Length > 0 && categories.Count > 0 && layout.selectedIndex != 0;
		TextStyle style = layout.Renderer();
		float scale = DrawingUtils.ComputeScaleFactor(view, vertical);
		// Item 0 is read unconditionally, so the group needs at least one point here.
		string numberFormat = group.GetPoints().GetItem(0).GetSubtitleText();
		bool sourceLinked = group.GetPoints().GetItem(0).GetIsEnabled();
		bool hasCategories = false;
		PatternKind2 kind = group.GetKind();
		// For bubble and scatter charts, categories are used whenever the style is active. Other
		// kinds also need a nonempty category list, reached either through an active style or
		// through multi-level buckets.
		bool scaleByKind = kind == PatternKind2.Bubble || kind == PatternKind2.Scatter;
		if (scaleByKind)
		{
			if (style.IsActive())
			{
				hasCategories = true;
			}
		}
		else if (style.IsActive() && categories.Count > 0)
		{
			hasCategories = true;
		}
		else if (levels != null && levels.Length > 0 && categories.Count > 0)
		{
			hasCategories = true;
		}
		SizeF cellSize = new SizeF(0f, 0f);
		int labelCount;
		// A date axis labels every tick. Otherwise there is one label per point when labels sit
		// between categories or when printing, and count-1 intervals in the other cases. For
		// example, count 5 gives 4, and count 1 is raised from 0 to 1.
		if (isDateAxis)
		{
			labelCount = values.Count;
		}
		else if (layout.IsBetweenCategories() || view.IsPrinting())
		{
			labelCount = count;
		}
		else
		{
			labelCount = count - 1;
			if (labelCount == 0)
			{
				labelCount = 1;
			}
		}
		// maxStep is a lower bound for the horizontal cell multiplier used below.
		int maxStep = GetLabelInterval(layout);
		int stepIncrement = 1;
		// stepIncrement is how far Copies jumps on each retry, and it grows when labels are very
		// dense. With extent 50: 100 labels give 0.5 per label, so the increment is 10 (density
		// 5). 1000 labels give 0.05 per label, so density is 0.5 and the increment becomes 100.
		if (!group.IsPercentType())
		{
			float extent = vertical ? bounds.Height : bounds.Width;
			if (extent / labelCount < 1f)
			{
				float density = extent / labelCount * 10f;
				stepIncrement *= 10;
				if (density < 1f)
				{
					stepIncrement *= 10;
				}
			}
		}
		int width = 0;
		int height = 0;
		int startPad = 0;
		int endPad = 0;
		if (style.IsFocused())
		{
			// shrink is the fraction of the cross-axis size given to a label cell. It falls by a
			// factor of 4/5 while cells are much larger than the labels.
			float shrink = 0.55f;
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			bool settled = false;
			// The size of the sample text from RecordTableEnumerator.b serves as the size of one
			// reference line in every fit test below.
			Size sampleSize = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
			int passes = 0;
			// These caches are filled on the first pass and read on later passes, because only the
			// cell geometry changes between passes.
			float[,] lineWidths = new float[values.Count, 2];
			Size[] textSizes = new Size[values.Count];
			string[] texts = new string[values.Count];
			// Every continue starts a new pass with a changed Copies, shrink or depth. The final
			// break is reached only when no rule asks for another change.
			while (true)
			{
				width = 0;
				height = 0;
				startPad = 0;
				endPad = 0;
				float cellExtent = 0f;
				// Percent-type groups size each cell from the tick count plus the rounded
				// trailing-space size, so Copies plays no part.
				if (group.IsPercentType())
				{
					SizeF spacing = TextMeasure.MeasureTrailingSpace(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
					if (vertical)
					{
						cellSize.Height = (float)bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * shrink;
						cellSize.Height += DrawingUtils.RoundUp(spacing.Height);
						cellExtent = cellSize.Height;
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * shrink;
						cellSize.Width += DrawingUtils.RoundUp(spacing.Width);
						cellExtent = cellSize.Width;
					}
				}
				else if (vertical)
				{
					// For example, height 300, labelCount 10 and Copies 2 give a cell height of
					// 60. When centring, a cell smaller than one line (depth 0) or one rotated
					// line (depth 90) raises Copies, up to labelCount.
					cellSize.Height = (float)bounds.Height / (float)labelCount * layout.Copies();
					cellSize.Width = bounds.Width * shrink;
					if (layout.CenterHorizontally())
					{
						if ((Math.Abs(style.GetDepth()) == 0 && layout.Copies() < labelCount && cellSize.Height < sampleSize.Height)
							|| (Math.Abs(style.GetDepth()) == 90 && cellSize.Height < sampleSize.Width && layout.Copies() < labelCount))
						{
							layout.Copies(layout.Copies() + stepIncrement);
							continue;
						}
					}
					cellExtent = cellSize.Height;
				}
				else
				{
					// The cell spans the larger of Copies and maxStep label slots.
					if (maxStep <= layout.Copies())
					{
						cellSize.Width = (float)bounds.Width / (float)labelCount * layout.Copies();
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)labelCount * maxStep;
					}
					cellSize.Height = bounds.Height * shrink;
					if (layout.CenterHorizontally())
					{
						if ((Math.Abs(style.GetDepth()) == 0 && cellSize.Width < sampleSize.Width)
							|| (Math.Abs(style.GetDepth()) == 90 && cellSize.Width < sampleSize.Height))
						{
							layout.Copies(layout.Copies() + stepIncrement);
							continue;
						}
					}
					cellExtent = cellSize.Width;
				}
				float step = 0f;
				// At 45 degrees each label gets its own cell, measured from its position to the
				// far edge. step is the distance between label centres.
				if (style.GetDepth() == 45)
				{
					if (group.IsPercentType())
					{
						step = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
					}
					else
					{
						step = vertical ? bounds.Height / labelCount : bounds.Width / labelCount;
					}
				}
				float widestLine = 0f;
				float widestText = 0f;
				for (int index = 0; index < values.Count; index++)
				{
					if (style.GetDepth() == 45)
					{
						int reverseIndex = values.Count - 1 - index;
						// The position counts from the near or far end, depending on whether
						// FitToPage agrees with a positive depth. For example, width 100, step 20
						// and position 1 give 100-20-10 = 70. The result is then clamped to no
						// less than the shrink fraction.
						int position = layout.FitToPage() == (style.GetDepth() > 0) ? index : reverseIndex;
						if (vertical)
						{
							cellSize.Width = bounds.Width * shrink;
							cellSize.Height = bounds.Height - position * step - step / 2f;
						}
						else
						{
							cellSize.Width = bounds.Width - position * step - step / 2f;
							cellSize.Height = bounds.Height * shrink;
						}
						if (cellSize.Width < bounds.Width * shrink)
						{
							cellSize.Width = bounds.Width * shrink;
						}
						if (cellSize.Height < bounds.Height * shrink)
						{
							cellSize.Height = bounds.Height * shrink;
						}
					}
					if (index == 0 && passes <= 0)
					{
						// Only on the first label of the first pass is the renderer index set: the
						// sample width times the renderer width, divided by the scale factor and
						// rounded up.
						layout.Renderer().SetIndex(DrawingUtils.RoundUp(sampleSize.Width * layout.Renderer().Width() / scale));
					}
					string text;
					if (passes > 0)
					{
						text = texts[index];
					}
					else
					{
						text = GetLabelText(layout, view, values, categories, index, isDateAxis, hasCategories, lookupByValue, scaleByKind, numberFormat, sourceLinked);
						texts[index] = text;
					}
					float lineWidth;
					float textWidth;
					if (passes > 0)
					{
						lineWidth = lineWidths[index, 0];
						textWidth = lineWidths[index, 1];
					}
					else
					{
						lineWidth = TextMeasure.MeasureWidestLine(canvas, text, style.TextFont());
						textWidth = TextMeasure.MeasureUnwrappedText(canvas, text, style.TextFont()).Width;
						lineWidths[index, 0] = lineWidth;
						lineWidths[index, 1] = textWidth;
					}
					if (lineWidth > widestLine)
					{
						widestLine = lineWidth;
					}
					if (textWidth > widestText)
					{
						widestText = textWidth;
					}
					if (hasMultiLevel && style.GetDepth() == 0 && !vertical)
					{
						cellSize.Width += 1f;
					}
					Size textSize;
					// With lookupByValue the rotated size depends on the current cell, so it is
					// re-measured on every pass. Plain sizes are cached.
					if (lookupByValue)
					{
						textSize = TextMeasure.MeasureRotatedSize(canvas, text, style.GetDepth(), style.TextFont(), cellSize, PatternKind.Center, PatternKind.Center);
					}
					else if (passes > 0)
					{
						textSize = textSizes[index];
					}
					else
					{
						textSize = TextMeasure.MeasureTextSize(canvas, text, style.TextFont());
						textSizes[index] = textSize;
					}
					if (textSize.Width > width)
					{
						width = textSize.Width;
					}
					if (textSize.Height > height)
					{
						height = textSize.Height;
					}
					// The start and end pads are half the first and last label's extent along the
					// axis.
					if (index == 0)
					{
						startPad = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endPad = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					// Here only the first label is measured. Decrementing passes cancels the
					// increment below, so the next pass still re-measures instead of reading
					// caches that hold only index 0.
					if (hasMultiLevel && index == 0 && style.GetDepth() == 0 && !vertical)
					{
						passes--;
						break;
					}
				}
				passes++;
				// gapX takes the label height and gapY the width, rewritten on each pass.
				layout.gapX = height;
				layout.gapY = width;
				// A label line wider than its cell triggers rotation. Depth 0 moves to 45 once
				// labels wrap past 1.5 lines. At 45 the rotated extent is widestText·cos +
				// lineHeight·sin. With widestText 100 and line height 14 this is about 70.7 + 9.9
				// = 80.6.
				if (lookupByValue && cellExtent < widestLine)
				{
					if (style.GetDepth() == 0 && height > sampleSize.Height * 1.5f)
					{
						style.Depth(45);
						continue;
					}
					if (style.GetDepth() == 45)
					{
						double angle = Math.Abs(style.GetDepth()) / 180d * Math.PI;
						if (vertical || hasMultiLevel)
						{
							double rotatedExtent = widestText * Math.Cos(angle) + sampleSize.Height * Math.Sin(angle);
							if (rotatedExtent > width)
							{
								style.Depth(90);
								continue;
							}
						}
						else
						{
							double rotatedExtent = widestText * Math.Cos(angle) + sampleSize.Height * Math.Sin(angle);
							if (rotatedExtent > bounds.Height * 0.3f && cellExtent > 2.5 * sampleSize.Height)
							{
								style.Depth(90);
								continue;
							}
							// Two rotated line heights plus 3 pixels. With line height 14 this is
							// about 14·0.707·2 + 3 ≈ 22.8, and a narrower cell moves the labels to
							// 90 degrees.
							double minimumExtent = sampleSize.Height * Math.Cos(angle) * 2d + 3d;
							if (minimumExtent > cellExtent)
							{
								style.Depth(90);
								continue;
							}
						}
					}
				}
				else if (vertical)
				{
					// Cells more than twice the label size shrink by 4/5 (0.55, 0.44, 0.352…) and
					// are re-measured. The floor is 0.2 for vertical axes and 0.3 for horizontal
					// ones.
					if (cellSize.Height / height > 2f && shrink > 0.2 && cellSize.Width * 4f / 5f > widestLine)
					{
						shrink = shrink * 4f / 5f;
						continue;
					}
				}
				else if (cellSize.Width / width > 2f && shrink > 0.3)
				{
					shrink = shrink * 4f / 5f;
					continue;
				}
				// When centring, Copies grows while labels overrun the cell less 5 pixels. Growth
				// stops at labelCount or once a pass repeats the last width, height and extent.
				// Copies then steps back once (never below 1), settled blocks further tuning, and
				// one final pass measures the result.
				if (layout.CenterHorizontally() && !settled)
				{
					if (vertical)
					{
						if (!(width == lastWidth && height == lastHeight && lastExtent == cellSize.Height) && height > cellSize.Height - 5f && layout.Copies() < labelCount)
						{
							lastWidth = width;
							lastHeight = height;
							lastExtent = cellSize.Height;
							layout.Copies(layout.Copies() + stepIncrement);
							continue;
						}
					}
					else if (!(width == lastWidth && height == lastHeight && lastExtent == cellSize.Width) && width > cellSize.Width - 5f && layout.Copies() < labelCount)
					{
						lastWidth = width;
						lastHeight = height;
						lastExtent = cellSize.Width;
						layout.Copies(layout.Copies() + stepIncrement);
						continue;
					}
					if (layout.Copies() > 1)
					{
						layout.Copies(layout.Copies() - stepIncrement);
						if (layout.Copies() < 1)
						{
							layout.Copies(1);
						}
						settled = true;
						continue;
					}
				}
				break;
			}
			// FitToPage runs the labels in the opposite direction, so the first and last pads swap
			// ends.
			if (layout.FitToPage())
			{
				int swap = startPad;
				startPad = endPad;
				endPad = swap;
			}
		}
		else if (style.GetDepth() == 0 || style.GetDepth() == 90 || style.GetDepth() == -90)
		{
			float shrink = 0.5f;
			int lastWidth = 0;
			int lastHeight = 0;
			bool settled = false;
			Size sampleSize = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
			int passes = 0;
			string[] texts = new string[values.Count];
			// The widest line is found once, using the stride Copies has before the loop, and is
			// later used as a minimum cell width.
			float widest = 0f;
			for (int index = 0; index < values.Count; index += layout.Copies())
			{
				// Here the percent-type flag is passed as scaleValue, where the focused and angled
				// branches pass scaleByKind.
				string text = GetLabelText(layout, view, values, categories, index, isDateAxis, hasCategories, lookupByValue, group.IsPercentType(), numberFormat, sourceLinked);
				float lineWidth = TextMeasure.MeasureWidestLine(canvas, text, style.TextFont());
				if (lineWidth > widest)
				{
					widest = lineWidth;
				}
			}
			while (true)
			{
				width = 0;
				height = 0;
				startPad = 0;
				endPad = 0;
				if (group.IsPercentType())
				{
					SizeF spacing = TextMeasure.MeasureTrailingSpace(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
					if (vertical)
					{
						cellSize.Height = (float)bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * shrink;
						cellSize.Height += DrawingUtils.RoundUp(spacing.Height);
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * shrink;
						cellSize.Width += DrawingUtils.RoundUp(spacing.Width);
					}
				}
				else if (vertical)
				{
					cellSize.Height = (float)bounds.Height / (float)labelCount * layout.Copies();
					cellSize.Width = bounds.Width * shrink;
					if (layout.CenterHorizontally())
					{
						if ((Math.Abs(style.GetDepth()) == 0 && layout.Copies() < labelCount && cellSize.Height < sampleSize.Height)
							|| (Math.Abs(style.GetDepth()) == 90 && cellSize.Height < sampleSize.Width && layout.Copies() < labelCount))
						{
							layout.Copies(layout.Copies() + stepIncrement);
							continue;
						}
					}
				}
				else
				{
					if (maxStep <= layout.Copies())
					{
						cellSize.Width = (float)bounds.Width / (float)labelCount * layout.Copies();
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)labelCount * maxStep;
					}
					cellSize.Height = bounds.Height * shrink;
					if (layout.CenterHorizontally())
					{
						// At depth 0 Copies grows by one, while at 90 degrees it grows by
						// stepIncrement.
						if (Math.Abs(style.GetDepth()) == 0 && cellSize.Width < sampleSize.Width)
						{
							layout.Copies(layout.Copies() + 1);
							continue;
						}
						if (Math.Abs(style.GetDepth()) == 90 && cellSize.Width < sampleSize.Height)
						{
							layout.Copies(layout.Copies() + stepIncrement);
							continue;
						}
					}
					// Once centring has settled, or when it is off, a depth-0 cell is widened to
					// the widest line so that measurement does not wrap it.
					if (Math.Abs(style.GetDepth()) == 0 && (!layout.CenterHorizontally() || settled) && cellSize.Width < widest)
					{
						cellSize.Width = widest;
					}
				}
				for (int index = 0; index < values.Count; index += layout.Copies())
				{
					if (index == 0 && passes <= 0)
					{
						// This branch rounds half up where the focused branch rounds up.
						layout.Renderer().SetIndex(DrawingUtils.RoundHalfUp(sampleSize.Width * layout.Renderer().Width() / scale));
					}
					string text;
					if (passes > 0)
					{
						text = texts[index];
					}
					else
					{
						text = GetLabelText(layout, view, values, categories, index, isDateAxis, hasCategories, lookupByValue, group.IsPercentType(), numberFormat, sourceLinked);
						texts[index] = text;
					}
					Size textSize = TextMeasure.MeasureRotatedSize(canvas, text, style.GetDepth(), style.TextFont(), cellSize, PatternKind.Center, PatternKind.Center);
					if (textSize.Width > width)
					{
						width = textSize.Width;
					}
					if (textSize.Height > height)
					{
						height = textSize.Height;
					}
					if (index == 0)
					{
						startPad = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					// The end pad is set only if the stride lands on the last value. With 10
					// values, stride 3 visits index 9, but stride 4 stops at 8 and leaves endPad
					// at 0.
					if (index == values.Count - 1)
					{
						endPad = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
				}
				passes++;
				layout.gapX = height;
				layout.gapY = width;
				if (vertical)
				{
					if (cellSize.Height / height > 2f && shrink > 0.3)
					{
						shrink = shrink * 4f / 5f;
						continue;
					}
				}
				else if (cellSize.Width / width > 2f && shrink > 0.3)
				{
					shrink = shrink * 4f / 5f;
					continue;
				}
				if (layout.CenterHorizontally() && !settled)
				{
					if (vertical)
					{
						// The repeat check here compares only width and height, not the cell
						// extent.
						if ((width != lastWidth || height != lastHeight) && height > cellSize.Height - 5f && layout.Copies() < labelCount)
						{
							lastWidth = width;
							lastHeight = height;
							layout.Copies(layout.Copies() + stepIncrement);
							continue;
						}
					}
					else if ((width != lastWidth || height != lastHeight) && width > cellSize.Width - 5f && layout.Copies() < labelCount)
					{
						lastWidth = width;
						lastHeight = height;
						layout.Copies(layout.Copies() + stepIncrement);
						continue;
					}
					if (layout.Copies() > 1)
					{
						layout.Copies(layout.Copies() - stepIncrement);
						if (layout.Copies() < 1)
						{
							layout.Copies(1);
						}
						settled = true;
						continue;
					}
				}
				break;
			}
			if (layout.FitToPage())
			{
				int swap = startPad;
				startPad = endPad;
				endPad = swap;
			}
		}
		else if (style.GetDepth() == 255)
		{
			Size charSize = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
			string longest = "";
			for (int index = 0; index < values.Count; index += layout.Copies())
			{
				if (index == 0)
				{
					layout.Renderer().SetIndex(DrawingUtils.RoundHalfUp(charSize.Width * layout.Renderer().Width() / scale));
				}
				string text = GetLabelText(layout, view, values, categories, index, isDateAxis, hasCategories, lookupByValue, group.IsPercentType(), numberFormat, sourceLinked);
				if (text.Length > longest.Length)
				{
					longest = text;
				}
			}
			width = charSize.Width;
			height = longest.Length * charSize.Height;
			if (height > bounds.Height / 2)
			{
				height = bounds.Height / 2;
			}
			layout.gapX = height;
			layout.gapY = width;
		}
		else
		{
			// Other angles have no fitting loop. Each label's cell is derived from its position,
			// and the pads grow by however far a label reaches past its own centre.
			float shrink = 0.5f;
			float step;
			if (group.IsPercentType())
			{
				SizeF spacing = TextMeasure.MeasureTrailingSpace(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
				if (vertical)
				{
					step = bounds.Height / values.Count;
					step += spacing.Height;
				}
				else
				{
					step = bounds.Width / values.Count;
					step += spacing.Width;
				}
			}
			else if (vertical)
			{
				step = bounds.Height / labelCount * layout.Copies();
			}
			else
			{
				step = bounds.Width / labelCount * layout.Copies();
			}
			for (int index = 0; index < values.Count; index++)
			{
				int reverseIndex = values.Count - 1 - index;
				int position = layout.FitToPage() == (style.GetDepth() > 0) ? index : reverseIndex;
				if (vertical)
				{
					cellSize.Width = bounds.Width * shrink;
					cellSize.Height = bounds.Height - position * step - step / 2f;
				}
				else
				{
					cellSize.Width = bounds.Width - position * step - step / 2f;
					cellSize.Height = bounds.Height * shrink;
				}
				if (cellSize.Width < bounds.Width * shrink)
				{
					cellSize.Width = bounds.Width * shrink;
				}
				if (cellSize.Height < bounds.Height * shrink)
				{
					cellSize.Height = bounds.Height * shrink;
				}
				if (index == 0)
				{
					Size sampleSize = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17), style.TextFont());
					layout.Renderer().SetIndex(DrawingUtils.RoundUp(sampleSize.Width * layout.Renderer().Width() / scale));
				}
				string text = GetLabelText(layout, view, values, categories, index, isDateAxis, hasCategories, lookupByValue, scaleByKind, numberFormat, sourceLinked);
				Size textSize = TextMeasure.MeasureRotatedSize(canvas, text, style.GetDepth(), style.TextFont(), cellSize, PatternKind.Center, PatternKind.Center);
				if (textSize.Width > width)
				{
					width = textSize.Width;
				}
				if (textSize.Height > height)
				{
					height = textSize.Height;
				}
				int extent = vertical ? height : width;
				bool growsStart;
				// The anchor and the sign of the depth decide which end a label spills toward. For
				// any other anchor, continue skips the padding for that label after width and
				// height were already updated.
				switch (layout.Palette())
				{
				case AnchorKind2.Bottom:
				case AnchorKind2.Left:
					growsStart = style.GetDepth() > 0;
					break;
				case AnchorKind2.Top:
				case AnchorKind2.Right:
					growsStart = style.GetDepth() < 0;
					break;
				default:
					continue;
				}
				// For example, step 20 and edgeIndex 2 give a centre of 50. An extent of 80
				// overflows by 30, which raises startPad or endPad to at least 30.
				int edgeIndex = growsStart == layout.FitToPage() ? reverseIndex : index;
				float center = edgeIndex * step + step / 2f;
				if (extent > center)
				{
					float overflow = extent - center;
					if (growsStart)
					{
						if (overflow > startPad)
						{
							startPad = (int)overflow;
						}
					}
					else if (overflow > endPad)
					{
						endPad = (int)overflow;
					}
				}
			}
			layout.gapY = width;
			layout.gapX = height;
		}
		// Each category level adds a row: its largest label is measured in a cell of bounds
		// divided by the label count, rotated 90 degrees on vertical axes. gapX and gapY were
		// already set, so they exclude these rows.
		if (levels != null && levels.Length > 0 && categories.Count > 0)
		{
			layout.Copies(1);
			int levelRotation = 0;
			if (vertical)
			{
				levelRotation = 90;
			}
			for (int level = 0; level < levels.Length; level++)
			{
				IList labels = levels[level];
				if (vertical)
				{
					cellSize.Height = (bounds.Height / labels.Count);
					cellSize.Width = bounds.Width * 0.5f;
				}
				else
				{
					cellSize.Width = (bounds.Width / labels.Count);
					cellSize.Height = bounds.Height * 0.5f;
				}
				Size levelSize = MeasureLargestLabel(canvas, labels, levelRotation, style, cellSize);
				if (vertical)
				{
					width += levelSize.Width;
				}
				else
				{
					height += levelSize.Height;
				}
			}
		}
		// The stored tick size includes the category-level rows.
		layout.tickWidth = width;
		layout.tickHeight = height;
		// Stacked layouts pad both ends by half the label extent. Rotated layouts use the measured
		// start and end pads. Otherwise padX and padY keep their previous values.
		if (IsStackedLabelLayout(layout, group))
		{
			if (vertical)
			{
				layout.padX = height / 2f;
			}
			else
			{
				layout.padX = width / 2f;
			}
			layout.padY = layout.padX;
		}
		else if (IsRotatedLabelLayout(layout, group))
		{
			layout.padX = startPad;
			layout.padY = endPad;
		}
		return new Size(width, height);
	}

	/// <summary>
	/// Builds the text for the tick at index. scaleValue multiplies the value by 10 to the power of
	/// the legend panel's status. For example, status 3 turns 2.5 into 2500, formatted with the
	/// first point's format.
	/// </summary>
	private static string GetLabelText(ChartLayout layout, ChartView view, ArrayList values, ArrayList categories, int index, bool isDateAxis, bool hasCategories, bool lookupByValue, bool scaleValue, string numberFormat, bool sourceLinked)
	{
		if (isDateAxis)
		{
			string text = FormatAxisLabel(layout, values[index]);
			// The first category whose value converts to the same integer as the tick supplies the
			// format. Convert.ToInt32 rounds a double to even, so 2.5 matches 2.
			if (hasCategories && lookupByValue)
			{
				foreach (TreeNode3 node in categories)
				{
					if (AxisScaleSolver.ConvertToInt(node.Value, view.IsDirty()) != Convert.ToInt32(values[index]))
					{
						continue;
					}
					return CellRenderer2.FormatValue(layout.Model().RendererHost(), values[index], node.GetName(), node.HasValue());
				}
			}
			return text;
		}
		if (!hasCategories)
		{
			return FormatAxisLabel(layout, values[index]);
		}
		// An index past the end of the categories falls back to an empty format code and not
		// linked.
		string formatCode = index < categories.Count ? ((TreeNode3)categories[index]).GetName() : "";
		bool linked = index < categories.Count && ((TreeNode3)categories[index]).HasValue();
		if (scaleValue)
		{
			return CellRenderer2.FormatValue(layout.Model().RendererHost(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)layout.LegendPanel().Status()), numberFormat, sourceLinked);
		}
		return CellRenderer2.FormatValue(layout.Model().RendererHost(), values[index], formatCode, linked);
	}
}
