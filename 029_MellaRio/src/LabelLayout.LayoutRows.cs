using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	/// <summary>
	/// Lays out one series group as 100%-stacked bars, one per category, and returns one five-item
	/// entry per drawn bar. It clips each bar to plotArea, draws it, adds error-bar points and
	/// passes each category's rectangles to DrawConnector. The layout mode picks which axis pair,
	/// group count and category list to use.
	/// </summary>
	private static ArrayList LayoutRows(Canvas canvas, ChartSeriesGroup group, Rectangle plotArea)
	{
		ChartView chart = group.GetChart();
		AxisKind axisKind = group.GetLayoutMode();
		PatternKind2 pattern = (PatternKind2)16;
		ElementList seriesList = chart.GetDataSeries();
		float overlap = group.Overlap() / 100f;
		float gapWidth = group.GapWidth() / 100f;

		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		int groupCount;
		ArrayList categories;
		if (axisKind != (AxisKind)1)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
			groupCount = seriesList.CountByKindAndTag((AxisKind)2, pattern);
			categories = AxisScaleSolver.CollectChildLayouts(chart.GetDataSeries().SecondGroups(), group.GetChart().IsDirty());
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
			groupCount = seriesList.CountByKindAndTag((AxisKind)1, pattern);
			categories = AxisScaleSolver.CollectChildLayouts(chart.GetDataSeries().FirstGroups(), group.GetChart().IsDirty());
		}

		// baseY is where value zero sits. The ratio LeftMargin/(LeftMargin-BottomMargin) places
		// zero within the value span, measured from the bottom when FitToPage is set and from the
		// top otherwise.
		float baseY;
		if (valueAxis.FitToPage())
		{
			baseY = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		}
		else
		{
			baseY = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		}

		ArrayList result = new ArrayList();
		int count = categories.Count;
		ValueRange range = categoryAxis.PrimaryUnit();
		int rangeMin = (int)categoryAxis.BottomMargin();
		int rangeMax = (int)categoryAxis.LeftMargin();
		int slotCount;
		// When neither of these holds, points sit at slot centres, and slotOffset later moves back
		// half a slot. A zero difference is forced to 1 so the division into slotWidth stays
		// finite.
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			slotCount = CellRenderer3.GetUnitDifference(range, rangeMax, rangeMin, group.GetChart().IsDirty()) + 1;
		}
		else
		{
			slotCount = CellRenderer3.GetUnitDifference(range, rangeMax, rangeMin, group.GetChart().IsDirty());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList regions = new ArrayList();
		for (int index = 0; index < count; index++)
		{
			ShapeElement point = group.GetPoints().ItemAt(index);
			// Overlap and gap are fractions of one bar. Example: slotWidth 100, 3 groups, overlap
			// 1.0 and gap 1.5 give 100/(3-2+1.5)=40. With full overlap, each group's step of
			// barWidth-overlapWidth is 0, so all groups share one x.
			float barWidth = (float)(slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			// Each category value must print as an integer, or int.Parse throws. It is then
			// truncated to the axis unit and turned into a slot index counted from rangeMin.
			int category = int.Parse(categories[index].ToString());
			category = CellRenderer3.TruncateToUnit(range, category, group.GetChart().IsDirty());
			int slot = CellRenderer3.GetUnitDifference(range, category, rangeMin, group.GetChart().IsDirty());
			float slotOffset = (float)(slotWidth * slot);
			if (!categoryAxis.IsBetweenCategories() && !chart.IsPrinting())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}

			float left;
			// When FitToPage is set, bars are placed from the right edge leftwards. The 1-pixel
			// inset and half the gap space apply on either side.
			if (!categoryAxis.FitToPage())
			{
				left = plotArea.X + slotOffset + gapSpace / 2f + 1f;
			}
			else
			{
				left = plotArea.X + plotArea.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
			}

			IList matchedGroups = seriesList.CollectMatches(axisKind, new PatternKind2[] { pattern });
			int groupIndex = seriesList.IndexOfMatch(group, axisKind, new PatternKind2[] { pattern });
			// groupIndex does not depend on index, so a group missing from the matches returns an
			// empty list on the first pass.
			if (groupIndex == -1)
			{
				return new ArrayList();
			}

			int seriesIndex = group.GetIndex();
			if (!categoryAxis.FitToPage())
			{
				left += groupIndex * (barWidth - overlapWidth);
			}
			else
			{
				left -= groupIndex * (barWidth - overlapWidth);
			}

			ArrayList regionData = new ArrayList();
			if (point != null)
			{
				double value = point.GetWidthValue();
				double stackedValue = value;
				double totalAbs = 0d;
				// Positive values stack only on earlier positive ones, and negative values only on
				// earlier non-positive ones. stackedValue is therefore the far end of this bar
				// within its own direction.
				if (value >= 0d)
				{
					for (int j = 0; j < groupIndex; j++)
					{
						ShapeElement other = ((ChartSeriesGroup)matchedGroups[j]).GetPoints().ItemAt(index);
						if (other != null)
						{
							double otherValue = other.GetWidthValue();
							if (otherValue > 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < groupIndex; j++)
					{
						ShapeElement other = ((ChartSeriesGroup)matchedGroups[j]).GetPoints().ItemAt(index);
						if (other != null)
						{
							double otherValue = other.GetWidthValue();
							if (otherValue <= 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}

				for (int j = 0; j < matchedGroups.Count; j++)
				{
					ShapeElement other = ((ChartSeriesGroup)matchedGroups[j]).GetPoints().ItemAt(index);
					if (other != null)
					{
						double otherValue = other.GetWidthValue();
						totalAbs += Math.Abs(otherValue);
					}
				}

				// A category where every group is zero is skipped entirely, including
				// DrawConnector.
				if (totalAbs == 0d)
				{
					continue;
				}

				// Heights are this value's share of the category total in percent, mapped through
				// the value span. Example: value 20 of total 80 is 25%. With a span of 100 and a
				// plot height of 200, that gives 50 px.
				float barHeight = (float)Math.Abs(value) * 100f / (float)totalAbs / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
				float top = (float)Math.Abs(stackedValue) * 100f / (float)totalAbs / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
				bool isZeroHeight = false;
				if (barHeight == 0f)
				{
					isZeroHeight = true;
				}

				ChartSeries3 errorBars = group.GetFillSeries();
				// The anchor sits at the bar's centre x and is moved by the stacked height, so the
				// whiskers start at the end of the stack.
				if (errorBars != null && errorBars.Kind() != (ChartKind)2 && !point.GetIsPinned())
				{
					PointF anchor = new PointF(left + barWidth / 2f, baseY);
					double plusValue = 0d;
					double minusValue = 0d;
					// Bounds selects the error source. It is either per-point plus and minus lists
					// (missing entries count as 0), one fixed Weight, or Weight as a percent of
					// |value|.
					switch (errorBars.Bounds())
					{
					case 0:
						plusValue = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0d;
						minusValue = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0d;
						break;
					case (StepKind2)1:
						plusValue = errorBars.Weight();
						minusValue = plusValue;
						break;
					case (StepKind2)2:
						plusValue = errorBars.Weight() * Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}

					// Error lengths are rescaled to percent of the category total, so they share
					// the bars' scale.
					minusValue = minusValue * 100d / totalAbs;
					plusValue = plusValue * 100d / totalAbs;
					float plusLength = (float)plusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
					float minusLength = (float)minusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
					if (valueAxis.FitToPage())
					{
						if (value < 0d)
						{
							anchor.Y -= top;
						}
						else
						{
							anchor.Y += top;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.Y += top;
						}
						else
						{
							anchor.Y -= top;
						}
					}
					errorBars.AddPoint(anchor, plusLength, minusLength);
				}

				// top becomes the rectangle's upper y. Bars growing upward start at baseY minus
				// the stacked height. Bars growing downward start at the previous stack end, baseY
				// plus the stacked height minus barHeight.
				if (valueAxis.FitToPage())
				{
					if (value < 0d)
					{
						top = baseY - top;
					}
					else
					{
						top = baseY + top - barHeight;
					}
				}
				else
				{
					if (value < 0d)
					{
						top = baseY + top - barHeight;
					}
					else
					{
						top = baseY - top;
					}
				}

				if (point.CommandQueue().HasMode())
				{
					// The 1-pixel reduction offsets the +1 added to the rectangle height.
					barHeight--;
				}

				RectangleF bounds = new RectangleF(left, top, barWidth, barHeight + 1f);
				if (bounds.Y < plotArea.Y)
				{
					bounds.Height -= plotArea.Y - bounds.Y;
					bounds.Y = plotArea.Y;
				}
				// One pixel of overshoot past the bottom is tolerated before trimming.
				if (bounds.Bottom > plotArea.Bottom + 1)
				{
					bounds.Height -= bounds.Bottom - plotArea.Bottom;
				}

				if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
				{
					if (bounds.X < plotArea.X)
					{
						bounds.Width -= plotArea.X - bounds.X;
						bounds.X = plotArea.X;
					}
					else if (bounds.Right > plotArea.Right)
					{
						bounds.Width -= bounds.Right - plotArea.Right;
					}

					// Bars clipped to less than about a third of their width are dropped. With
					// barWidth 40 the visible width must reach 12.
					if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isZeroHeight && !point.GetIsPinned())
						{
							DrawLabelCell(canvas, point, bounds, chart.GetPalette(group.IsSelected()).GetColor(seriesIndex), baseY, valueAxis);
						}

						object[] entry = new object[5];
						bool isAboveBase;
						// Direction comes from the bar centre against baseY. A zero value has no
						// centre offset, so the value axis's FitToPage setting decides.
						if (bounds.Y + bounds.Height / 2f < baseY)
						{
							isAboveBase = true;
						}
						else if (value != 0d)
						{
							isAboveBase = false;
						}
						else
						{
							isAboveBase = !valueAxis.FitToPage();
						}

						// The entry layout is series index, category index, rectangle, category
						// axis, and above-base flag. Pinned points are left out of the result but
						// still feed leader-line regions.
						entry[0] = seriesIndex;
						entry[1] = index;
						entry[2] = bounds;
						entry[3] = categoryAxis;
						entry[4] = isAboveBase;
						if (!point.GetIsPinned())
						{
							result.Add(entry);
						}

						if (group.ShowLeaderLines())
						{
							regionData.Add(bounds);
							regionData.Add(isAboveBase);
						}
					}
				}
			}

			DrawConnector(canvas, group, ref regions, regionData);
		}

		return result;
	}
}
