/*
 * Builds and draws stacked bands for a chart. BuildPaths gives each category an x position and
 * adds each series' sample value to the values of the series before it. It turns each running
 * total into one row of curve-control points, and the base row at baseY sits under the first
 * series. Each row is paired with the row beneath it, and labels are gathered as [series number,
 * point index, position] triples. The rows and per-series nodes go to DrawPatchGrid, then the
 * labels go to BarChartLayout.DrawNodes. SubdividePoints draws patches between alternating upper
 * and lower point arrays, and splits a segment where the edges cross, a point found by
 * TryIntersect.
 */
using System.Collections;
using System.Drawing;
using System;

internal partial struct ChartPointBuilder
{
	internal static void BuildPaths(Canvas canvas, PagePreview preview, float baseY, double scale, bool isPercent)
	{
		SegmentCollection segments = preview.PageListHost();
		LogarithmicAxis valueAxis = preview.RulerTopHost();
		LogarithmicAxis categoryAxis = preview.HorizontalBar();
		float zoomWidth = preview.ZoomWidth() / 100f;
		float zoomHeight = preview.ZoomHeight() / 100f;
		float zeroY;
		// The zero line lies LeftMargin/(LeftMargin-BottomMargin) of the band height away from an
		// edge. It is measured down from Top when FitToPage is set, and up from Top-Height
		// otherwise.
		if (valueAxis.FitToPage())
		{
			zeroY = (float)preview.HeaderBandHost().Top() - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Height();
		}
		else
		{
			zeroY = (float)(preview.HeaderBandHost().Top() - preview.HeaderBandHost().Height()) + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Height();
		}
		ArrayList labels = new ArrayList();
		ValueRange range = categoryAxis.Kind();
		int valueCount = (int)categoryAxis.BottomMargin();
		int startValue = (int)categoryAxis.LeftMargin();
		bool centered = categoryAxis.IsBetweenCategories() || preview.IsPrinting();
		int slotCount;
		// Centered layouts need one more slot than the unit difference so that each category gets
		// a whole slot. For example, a difference of 4 gives 5 slots, and each point then sits
		// half a slot in.
		if (centered)
		{
			slotCount = LabelRenderer.GetUnitDifference(range, startValue, valueCount, preview.IsDirty()) + 1;
		}
		else
		{
			slotCount = LabelRenderer.GetUnitDifference(range, startValue, valueCount, preview.IsDirty());
			// A zero difference would make slotWidth divide by zero, so at least one slot is kept.
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		float slotWidth = preview.HeaderBandHost().Width() / slotCount;
		// For example, a slotWidth of 100 with ZoomWidth 50 and ZoomHeight 0 gives 100*0.5/1,
		// which is a depth of 50.
		float depth = slotWidth * zoomWidth / (1f + zoomHeight);
		ArrayList categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
		int categoryCount = categories.Count;
		ArrayList rows = new ArrayList();
		ArrayList baseRow = new ArrayList();
		// The base row has one point set per category at baseY and serves as the lower edge of the
		// first series.
		for (int i = 0; i < categoryCount; i++)
		{
			int category = int.Parse(categories[i].ToString());
			category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
			int slot = LabelRenderer.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), preview.IsDirty());
			float offset = (float)(slotWidth * slot);
			float x = preview.HeaderBandHost().Left() + offset;
			if (centered)
			{
				x += slotWidth / 2f;
			}
			PointF[] basePoints = ComputeCurveControls(preview, x, depth, baseY, canvas);
			baseRow.Add(basePoints);
		}
		rows.Add(baseRow);
		IList seriesList = segments.GetSortedCopy();
		// Holds, for each series, the last sample that was found and not expanded; a slot stays
		// null if there is none.
		LayoutNode[] nodes = new LayoutNode[seriesList.Count];
		ArrayList previousRow = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			int seriesNumber = series.SeriesIndex();
			SampleCollection2 points = series.Points();
			ArrayList row = new ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int i = 0; i < categoryCount; i++)
			{
				int category = int.Parse(categories[i].ToString());
				category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
				int slot = LabelRenderer.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), preview.IsDirty());
				float offset = (float)(slotWidth * slot);
				float x = preview.HeaderBandHost().Left() + offset;
				if (centered)
				{
					x += slotWidth / 2f;
				}
				int pointIndex = i;
				// With FitToPage set on the category axis, samples are read in reverse category
				// order.
				if (categoryAxis.FitToPage())
				{
					pointIndex = categoryCount - 1 - i;
				}
				LayoutNode node = points.GetSample(pointIndex);
				double stacked = 0d;
				double total = 0d;
				// A series' value is its own sample plus the samples at the same index in every
				// earlier series of the sorted list, so each row rests on the one before it.
				if (node != null && !node.GetIsExpanded())
				{
					nodes[seriesIndex] = node;
					stacked = node.GetWidthValue();
					for (int k = 0; k < seriesIndex; k++)
					{
						LayoutNode below = ((ChartSeries2)seriesList[k]).Points().GetSample(pointIndex);
						if (below != null)
						{
							stacked += below.GetWidthValue();
						}
					}
				}
				// The total takes absolute values over all series, so the percentage shares are
				// not cancelled out by signs.
				for (int k = 0; k < seriesList.Count; k++)
				{
					LayoutNode other = ((ChartSeries2)seriesList[k]).Points().GetSample(pointIndex);
					if (other != null && !other.GetIsExpanded())
					{
						total += Math.Abs(other.GetWidthValue());
					}
				}
				float height;
				if (isPercent)
				{
					// A category whose total is zero has no share to show and gets a point on
					// the zero line, so the row keeps one point per category.
					if (total == 0d)
					{
						height = 0f;
					}
					else
					{
						// For example, a stacked value of 30 with a total of 60 gives 50 percent.
						// On an axis span of 100 with a band height of 200, that is a height of
						// 100.
						height = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Height();
					}
				}
				else
				{
					height = (float)Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Height();
				}
				float y;
				// The sign of the stacked value picks which side of zeroY the point goes, and
				// FitToPage on the value axis swaps the two sides.
				if (valueAxis.FitToPage())
				{
					if (stacked <= 0d)
					{
						y = zeroY - height;
					}
					else
					{
						y = zeroY + height;
					}
				}
				else if (stacked <= 0d)
				{
					y = zeroY + height;
				}
				else
				{
					y = zeroY - height;
				}
				PointF[] top = ComputeCurveControls(preview, x, depth, y, canvas);
				// A point is added even for a missing or expanded sample, so row[i] and
				// previousRow[i] always refer to the same category.
				row.Add(top);
				if (node == null || node.GetIsExpanded())
				{
					continue;
				}
				if (series.AllFormatsDefault())
				{
					// The single label waits for the last category so that the middle entries of
					// the row already exist.
					if (i != categoryCount - 1)
					{
						continue;
					}
					// Series with default formatting get a single label placed in the middle of
					// the band, at the average of the two middle categories on this row and the
					// row below. With an odd count above one, the category after the middle one is used.
					PointF[] first = (PointF[])row[Math.Max(categoryCount / 2 - 1, 0)];
					PointF[] second = (PointF[])row[categoryCount / 2];
					PointF[] previousFirst = (PointF[])previousRow[Math.Max(categoryCount / 2 - 1, 0)];
					PointF[] previousSecond = (PointF[])previousRow[categoryCount / 2];
					if (categoryCount % 2 != 0 && categoryCount > 1)
					{
						second = (PointF[])row[categoryCount / 2 + 1];
						previousSecond = (PointF[])previousRow[categoryCount / 2 + 1];
					}
					PointF labelPoint = new PointF(0f, 0f);
					// When ShadowSize is in [90, 270), element 1 of each curve-control array is
					// used; otherwise element 0 is used.
					if (preview.ShadowSize() < 90 || preview.ShadowSize() >= 270)
					{
						labelPoint.X = (first[0].X + previousFirst[0].X + second[0].X + previousSecond[0].X) / 4f;
						labelPoint.Y = (first[0].Y + previousFirst[0].Y + second[0].Y + previousSecond[0].Y) / 4f;
					}
					else
					{
						labelPoint.X = (first[1].X + previousFirst[1].X + second[1].X + previousSecond[1].X) / 4f;
						labelPoint.Y = (first[1].Y + previousFirst[1].Y + second[1].Y + previousSecond[1].Y) / 4f;
					}
					object[] label = new object[3];
					label[0] = seriesNumber;
					label[1] = 0;
					label[2] = labelPoint;
					labels.Add(label);
				}
				else
				{
					PointF labelPoint = new PointF(0f, 0f);
					// Every other series labels each point midway between its top and the matching
					// point of the row below, and the label carries the sample index.
					PointF[] bottom = (PointF[])previousRow[i];
					if (preview.ShadowSize() < 90 || preview.ShadowSize() >= 270)
					{
						labelPoint.X = top[0].X;
						labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
					}
					else
					{
						labelPoint.X = top[1].X;
						labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
					}
					object[] label = new object[3];
					label[0] = seriesNumber;
					label[1] = pointIndex;
					label[2] = labelPoint;
					labels.Add(label);
				}
			}
			// The next series takes this row as its lower edge.
			previousRow = row;
			rows.Add(row);
		}
		DrawPatchGrid(canvas, preview, nodes, rows);
		BarChartLayout.DrawNodes(canvas, preview, labels);
	}

	private static void SubdividePoints(Canvas canvas, PagePreview preview, LayoutNode node, IList rows)
	{
		// At least two upper/lower pairs are needed to form one segment.
		if (rows.Count < 4)
		{
			return;
		}
		if (node == null)
		{
			return;
		}
		int count = rows.Count / 2;
		PointF[] upperFront = new PointF[count];
		PointF[] upperBack = new PointF[count];
		PointF[] lowerFront = new PointF[count];
		PointF[] lowerBack = new PointF[count];
		// rows alternates upper and lower arrays. Element 0 of each array is taken as the front
		// point and element 1 as the back point.
		for (int i = 0; i < rows.Count; i += 2)
		{
			PointF[] upper = (PointF[])rows[i];
			PointF[] lower = (PointF[])rows[i + 1];
			upperFront[i / 2] = upper[0];
			upperBack[i / 2] = upper[1];
			lowerFront[i / 2] = lower[0];
			lowerBack[i / 2] = lower[1];
		}
		for (int n = 1; n < count; n++)
		{
			PointF[] patch = new PointF[8];
			PointF frontCross;
			PointF backCross;
			// If the front edges do not cross inside the segment, one patch spans it: the four
			// upper corners come first, then the four lower ones.
			if (!TryIntersect(upperFront[n - 1], upperFront[n], lowerFront[n - 1], lowerFront[n], out frontCross))
			{
				patch[0] = upperFront[n - 1];
				patch[1] = upperFront[n];
				patch[2] = upperBack[n];
				patch[3] = upperBack[n - 1];
				patch[4] = lowerFront[n - 1];
				patch[5] = lowerFront[n];
				patch[6] = lowerBack[n];
				patch[7] = lowerBack[n - 1];
				DrawPatch(canvas, preview, node, patch);
				continue;
			}
			// If the front edges cross but the back edges do not, the segment is skipped.
			if (!TryIntersect(upperBack[n - 1], upperBack[n], lowerBack[n - 1], lowerBack[n], out backCross))
			{
				continue;
			}
			// If both edges cross, the segment is split into two patches that meet at the front
			// and back crossing points.
			patch[0] = upperFront[n - 1];
			patch[1] = frontCross;
			patch[2] = backCross;
			patch[3] = upperBack[n - 1];
			patch[4] = lowerFront[n - 1];
			patch[5] = frontCross;
			patch[6] = backCross;
			patch[7] = lowerBack[n - 1];
			DrawPatch(canvas, preview, node, patch);
			patch[0] = frontCross;
			patch[1] = upperFront[n];
			patch[2] = upperBack[n];
			patch[3] = backCross;
			patch[4] = frontCross;
			patch[5] = lowerFront[n];
			patch[6] = lowerBack[n];
			patch[7] = backCross;
			DrawPatch(canvas, preview, node, patch);
		}
		DrawPatchSides(canvas, preview, node, upperFront, upperBack, lowerFront, lowerBack);
	}

	private static bool TryIntersect(PointF start1, PointF end1, PointF start2, PointF end2, out PointF intersection)
	{
		intersection = new PointF(0f, 0f);
		// Vertical segments would divide by zero when the slope is computed, and parallel lines
		// have no single crossing, so both return false.
		if (start1.X == end1.X || start2.X == end2.X)
		{
			return false;
		}
		float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
		float offset1 = start1.Y - slope1 * start1.X;
		float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
		float offset2 = start2.Y - slope2 * start2.X;
		if (slope1 == slope2)
		{
			return false;
		}
		intersection.X = (offset2 - offset1) / (slope1 - slope2);
		intersection.Y = slope1 * intersection.X + offset1;
		// True only when the crossing lies strictly inside both x ranges with both segments
		// running the same x direction. For (0,0)-(2,2) against (0,2)-(2,0), the slopes are 1 and
		// -1 and the crossing is (1,1). A crossing exactly at an endpoint returns false.
		if (start1.X < intersection.X && end1.X > intersection.X && start2.X < intersection.X && end2.X > intersection.X)
		{
			return true;
		}
		if (start1.X > intersection.X && end1.X < intersection.X && start2.X > intersection.X && end2.X < intersection.X)
		{
			return true;
		}
		return false;
	}
}
