/*
 * Computes screen points for one series in a percent-stacked area chart and draws the filled
 * bands. BuildPlotPoints maps each category to an x slot and scales each value, added to those of
 * the series stacked below it, as a share of the column's absolute total. It builds point lists
 * for the series and the one just below it, then hands both to DrawStackedBands. DrawFilledArea
 * fills each gap-free run of points down to the baseline, queues label positions and can draw drop
 * lines. BoundingRect and ContainsValue are small geometry and lookup helpers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartPointBuilder
{
	/// <summary>
	/// Returns an empty list when no area series exists on the requested axis; otherwise the list
	/// is filled by DrawStackedBands.
	/// </summary>
	private static ArrayList BuildPlotPoints(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle plotArea, float baseline, AxisKind axisKind)
	{
		ArrayList result = new ArrayList();
		PatternKind2 kind = PatternKind2.Area;
		SegmentCollection segments = preview.PageListHost();
		ChartSeries2 firstSeries = preview.PageListHost().FindMatch(axisKind, kind);
		if (firstSeries == null)
		{
			return result;
		}
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		ArrayList categories;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
			categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
		}
		else
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
			categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
		}
		// zeroY is the pixel row of the value axis zero, at a fraction
		// LeftMargin/(LeftMargin-BottomMargin) of the plot height, measured up from the bottom or
		// down from the top depending on FitToPage.
		float zeroY;
		if (valueAxis.FitToPage())
		{
			zeroY = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		}
		else
		{
			zeroY = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		}
		bool isHidden = series.IsHidden();
		LineFormat lineFormat = series.LineFormat();
		int categoryCount = categories.Count;
		ValueRange range = categoryAxis.Kind();
		int minIndex = (int)categoryAxis.BottomMargin();
		int maxIndex = (int)categoryAxis.LeftMargin();
		int slotCount;
		// When points sit between categories, or when printing, the range counts both ends as
		// slots. For example, min 0 and max 4 give 5 slots, so a 300 px width gives 60 px slots.
		// Otherwise the count is the bare difference, forced to at least 1 to avoid dividing by
		// zero.
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			slotCount = LabelRenderer.GetUnitDifference(range, maxIndex, minIndex, preview.IsDirty()) + 1;
		}
		else
		{
			slotCount = LabelRenderer.GetUnitDifference(range, maxIndex, minIndex, preview.IsDirty());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList bands = new ArrayList();
		IList stacked = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { kind });
		ArrayList seriesList = new ArrayList();
		// Only the current series and the one directly before it in the filtered order get point
		// lists. Their two bands are passed on together for drawing.
		int position = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { kind });
		ChartSeries2 previous = null;
		if (position > 0)
		{
			previous = segments.GetFilteredAt(position - 1, axisKind, new PatternKind2[] { kind });
		}
		if (previous != null)
		{
			seriesList.Add(previous);
		}
		seriesList.Add(series);
		for (int k = 0; k < seriesList.Count; k++)
		{
			ChartSeries2 current = (ChartSeries2)seriesList[k];
			int currentPosition = segments.IndexOfFiltered(current, axisKind, new PatternKind2[] { kind });
			int currentIndex = current.SeriesIndex();
			ArrayList points = new ArrayList();
			for (int j = 0; j < categoryCount; j++)
			{
				LayoutNode node = segments.SegmentAt(currentIndex).Points().GetSample(j);
				// Category values must be integer text; int.Parse throws FormatException
				// otherwise.
				int category = int.Parse(categories[j].ToString());
				category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
				int steps = LabelRenderer.GetUnitDifference(range, category, minIndex, preview.IsDirty());
				float offset = (float)(slotWidth * steps);
				// Centres the point in its slot. With 60 px slots, step 2 gives offset 120 + 30 =
				// 150.
				if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
				{
					offset += (float)(slotWidth / 2.0);
				}
				float x;
				if (!categoryAxis.FitToPage())
				{
					x = plotArea.X + offset;
				}
				else
				{
					x = plotArea.X + plotArea.Width - offset;
				}
				// A missing value becomes a baseline point, inserted before the first point with a
				// larger x so the list stays sorted by x.
				if (node == null)
				{
					PointF gap = new PointF(x, baseline);
					int gapPosition = 0;
					while (gapPosition < points.Count && (points[gapPosition] == null || !(gap.X < ((PointF)points[gapPosition]).X)))
					{
						gapPosition++;
					}
					points.Insert(gapPosition, gap);
					continue;
				}
				double value = node.GetWidthValue();
				// total stacks this value on the samples of the series in earlier filtered
				// positions, while sum adds the absolute values of every stacked series in the
				// column. For example, values 2, 3 and 5 with the third as current give total 10
				// and sum 10, which is 100 percent.
				double total = value;
				double sum = 0.0;
				for (int m = 0; m < currentPosition; m++)
				{
					LayoutNode below = ((ChartSeries2)stacked[m]).Points().GetSample(j);
					if (below != null)
					{
						total += below.GetWidthValue();
					}
				}
				for (int m = 0; m < stacked.Count; m++)
				{
					LayoutNode other = ((ChartSeries2)stacked[m]).Points().GetSample(j);
					if (other != null)
					{
						sum += Math.Abs(other.GetWidthValue());
					}
				}
				float height = 0f;
				if (sum != 0.0)
				{
					// Height is the percent share divided by the axis span, times the plot height.
					// A zero column sum leaves height 0, so the point lands on zeroY.
					height = (float)Math.Abs(total) * 100f / (float)sum / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
				}
				float y;
				// Negative or zero totals go one way from zeroY and positive totals the other;
				// FitToPage flips which way.
				if (valueAxis.FitToPage())
				{
					y = (total <= 0.0) ? (zeroY - height) : (zeroY + height);
				}
				else
				{
					y = (total <= 0.0) ? (zeroY + height) : (zeroY - height);
				}
				PointF point = new PointF(x, y);
				if (points.Count == 0)
				{
					points.Add(point);
				}
				else
				{
					// Inserts before the first point with a strictly greater x, so points with
					// equal x keep their arrival order.
					int n = 0;
					while (n < points.Count)
					{
						if (points[n] != null && point.X < ((PointF)points[n]).X)
						{
							points.Insert(n, point);
							break;
						}
						n++;
					}
					if (n == points.Count)
					{
						points.Add(point);
					}
				}
				// Error bars are computed only for the requested series, never for the series
				// below it.
				if (current.Equals(series))
				{
					ChartSeries4 errorBars = series.FillFormat();
					if (errorBars != null)
					{
						double minus = 0.0;
						double plus = 0.0;
						switch (errorBars.Bounds())
						{
						case StepKind2.Custom:
							// Custom extents come per category from two lists; an index past a
							// list's end counts as 0.
							minus = (errorBars.Items().Count > j) ? errorBars.ConvertToDouble(errorBars.Items()[j]) : 0.0;
							plus = (errorBars.Values().Count > j) ? errorBars.ConvertToDouble(errorBars.Values()[j]) : 0.0;
							break;
						case StepKind2.Fixed:
							minus = errorBars.Weight();
							plus = minus;
							break;
						case StepKind2.Percentage:
							// Percentage extents use the series' own value, not the stacked total.
							// Weight 10 on value -40 gives 4.
							minus = errorBars.Weight() * Math.Abs(value) / 100.0;
							plus = minus;
							break;
						}
						// Error extents are converted to the same percent-of-stack scale as the
						// point heights. A zero sum gives zero extents, matching the zero
						// point height.
						plus = (sum != 0.0) ? plus * 100.0 / sum : 0.0;
						minus = (sum != 0.0) ? minus * 100.0 / sum : 0.0;
						float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
						float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
						errorBars.AddPoint(point, minusHeight, plusHeight);
					}
				}
			}
			bands.Add(points);
		}
		DrawStackedBands(canvas, seriesList, bands, baseline, isHidden, lineFormat, result, categoryAxis, plotArea);
		return result;
	}

	internal static RectangleF BoundingRect(PointF[] points)
	{
		// An empty array leaves all bounds at 0, so the result is (0, 0, 1, 1).
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		if (points.Length > 0)
		{
			minX = points[0].X;
			maxX = points[0].X;
			minY = points[0].Y;
			maxY = points[0].Y;
		}
		for (int i = 1; i < points.Length; i++)
		{
			PointF pointF = points[i];
			if (pointF.X < minX)
			{
				minX = pointF.X;
			}
			if (pointF.X > maxX)
			{
				maxX = pointF.X;
			}
			if (pointF.Y < minY)
			{
				minY = pointF.Y;
			}
			if (pointF.Y > maxY)
			{
				maxY = pointF.Y;
			}
		}
		// Left and top are truncated toward zero and the size is rounded up. For example, minX 2.7
		// and maxX 5.2 give left 2 and width ceil(3.2) = 4. A zero size becomes 1.
		float left = ((int)minX);
		float top = ((int)minY);
		float width = ((int)Math.Ceiling((double)(maxX - left)));
		if (width == 0f)
		{
			width = 1f;
		}
		float height = ((int)Math.Ceiling((double)(maxY - top)));
		if (height == 0f)
		{
			height = 1f;
		}
		return new RectangleF(left, top, width, height);
	}

	private static void DrawFilledArea(Canvas canvas, ChartSeries2 series, IList points, ArrayList gaps, float baseline, bool drawDropLines, LineFormat dropLineFormat, ArrayList labels, LogarithmicAxis axis, Rectangle plotArea)
	{
		if (points.Count < 2)
		{
			return;
		}
		// The clip starts one pixel below the plot top and is one pixel taller. The canvas state
		// saved here is restored at the end.
		Rectangle clip = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
		GraphicsState state = canvas.Save();
		canvas.ClipBounds();
		canvas.SetClip(clip);
		// With default formats, one label sits at the middle of the series, halfway between the
		// curve and the baseline. For 5 points it uses index 2; for 4 points it averages indices 1
		// and 2. It is queued only if point 0 exists.
		if (series.AllFormatsDefault())
		{
			PointF labelPoint = PointF.Empty;
			if (points.Count % 2 != 0)
			{
				PointF middle = (PointF)points[points.Count / 2];
				labelPoint = new PointF(middle.X, (middle.Y + baseline) / 2f);
			}
			else
			{
				PointF right = (PointF)points[points.Count / 2];
				PointF left = (PointF)points[points.Count / 2 - 1];
				labelPoint.X = (right.X + left.X) / 2f;
				labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
			}
			if (series.PointsRef().GetPoint(0) != null)
			{
				object[] value = new object[]
				{
					series.SeriesIndex(),
					0,
					labelPoint,
					axis
				};
				labels.Add(value);
			}
		}
		else
		{
			for (int i = 0; i < points.Count; i++)
			{
				PointF pointF = (PointF)points[i];
				if (!ContainsValue(i, gaps) && series.PointsRef().GetPoint(i) != null)
				{
					// Each label entry holds the series index, the point index, the position and
					// the axis, in that order.
					object[] value = new object[]
					{
						series.SeriesIndex(),
						i,
						new PointF(pointF.X, (pointF.Y + baseline) / 2f),
						axis
					};
					labels.Add(value);
				}
			}
		}
		// Gap indices split the points into runs. A run is flushed when a gap is hit or the last
		// point is added, and runs of one point are dropped.
		ArrayList segment = new ArrayList();
		for (int i = 0; i < points.Count; i++)
		{
			PointF pointF = (PointF)points[i];
			if (!ContainsValue(i, gaps))
			{
				segment.Add(pointF);
				if (i != points.Count - 1)
				{
					continue;
				}
			}
			if (segment.Count > 1)
			{
				// The polygon lists the run's points left to right, then their baseline feet right
				// to left, which closes the shape. A run of 3 points gives p0, p1, p2, (x2,b),
				// (x1,b), (x0,b).
				PointF[] polygon = new PointF[2 * segment.Count];
				for (int k = 0; k < segment.Count; k++)
				{
					PointF vertex = (PointF)segment[k];
					polygon[k] = vertex;
					polygon[polygon.Length - 1 - k] = new PointF(vertex.X, baseline);
				}
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddPolygon(polygon);
				series.ErrorBars().FillArea(graphicsPath);
				series.MarkerFormat().DrawPath(graphicsPath);
				graphicsPath.Dispose();
				PointF first = polygon[0];
				// An extra edge is drawn from the run's first point down to the baseline.
				series.MarkerFormat().DrawLine(first.X, first.Y, first.X, baseline);
			}
			segment = new ArrayList();
		}
		if (drawDropLines)
		{
			// Drop lines skip the first and last points as well as gaps.
			for (int i = 1; i < points.Count - 1; i++)
			{
				PointF pointF = (PointF)points[i];
				if (!ContainsValue(i, gaps))
				{
					dropLineFormat.DrawLine(pointF.X, pointF.Y, pointF.X, baseline);
				}
			}
		}
		canvas.Restore(state);
	}

	/// <summary>
	/// Linear search. Each list element must be a boxed int, or the cast throws
	/// InvalidCastException.
	/// </summary>
	private static bool ContainsValue(int value, ArrayList list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if ((int)list[i] == value)
			{
				return true;
			}
		}
		return false;
	}
}
