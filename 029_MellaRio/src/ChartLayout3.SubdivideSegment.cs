/*
 * Builds projected edge geometry for each series group of a chart, plus the points where its value
 * labels go. Groups and categories are walked in an order set by the view's rotation angle. For
 * each category, the code turns the sample's value into a height and records two edge arrays: one
 * at the base and one at that height. After each group, the collected faces are painted with the
 * group's last drawn point, and the label points are applied. Both lists are then cleared so the
 * next group starts empty.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	private static void SubdivideSegment(Canvas canvas, ChartView view, float depthOffset, double crossValue)
	{
		ElementList seriesList = view.GetDataSeries();
		_ = seriesList.Count;
		ChartLayout valueAxis = view.GetTitleBox();
		ChartLayout categoryAxis = view.GetXAxis();
		// Zoom values are percentages; for example, a ZoomWidth of 150 gives a ratio of 1.5.
		float depthRatio = view.ZoomWidth() / 100f;
		float heightRatio = view.ZoomHeight() / 100f;
		ArrayList labelPoints = new ArrayList();
		ValueRange categoryRange = categoryAxis.PrimaryUnit();
		int minCategory = (int)categoryAxis.BottomMargin();
		int maxCategory = (int)categoryAxis.LeftMargin();
		int categoryCount;
		// Printing forces the between-categories layout, which adds one slot and shifts each
		// category right by half a slot.
		bool betweenCategories = categoryAxis.IsBetweenCategories() || view.IsPrinting();
		if (betweenCategories)
		{
			categoryCount = CellRenderer3.GetUnitDifference(categoryRange, maxCategory, minCategory, view.IsDirty()) + 1;
		}
		else
		{
			categoryCount = CellRenderer3.GetUnitDifference(categoryRange, maxCategory, minCategory, view.IsDirty());
			// The count is kept at one or more because it divides the grid width on the next
			// statement.
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		float categoryWidth = view.GetGridStyle().OffsetY() / categoryCount;
		// For example, a category width of 40, a depth ratio of 1.5 and a height ratio of 1 give
		// 40 * 1.5 / 2 = 30.
		float segmentDepth = categoryWidth * depthRatio / (1f + heightRatio);
		ArrayList faces = new ArrayList();
		IList orderedGroups = seriesList.SortedCopy();
		ArrayList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
		int categoryTotal = categories.Count;

		// A rotation outside 0 to 359 degrees returns before anything is built or painted.
		int rotation = view.ShadowSize();
		if (rotation < 0 || rotation >= 360)
		{
			return;
		}

		// Rotations in [0,90) or [270,360) walk groups from last to first, and rotations of 180 or
		// more reverse the categories. The edge value picks element 0 or 1 of each edge array for
		// label midpoints.
		bool frontToBack = rotation < 90 || rotation >= 270;
		bool reverseCategories = rotation >= 180;
		int edge = frontToBack ? 0 : 1;

		for (int groupStep = 0; groupStep < orderedGroups.Count; groupStep++)
		{
			int groupIndex = frontToBack ? orderedGroups.Count - 1 - groupStep : groupStep;
			if (view.GetDataLabels().FitToPage())
			{
				groupIndex = orderedGroups.Count - 1 - groupIndex;
			}

			ChartSeriesGroup group = (ChartSeriesGroup)orderedGroups[groupIndex];
			int seriesIndex = group.GetIndex();
			SampleCollection samples = group.GetSamples();
			ShapeElement lastPoint = null;

			for (int step = 0; step < categoryTotal; step++)
			{
				int position = step;
				if (reverseCategories)
				{
					position = categoryTotal - 1 - position;
				}

				// Category entries are parsed from their string form, so a non-integer entry
				// throws a FormatException.
				int category = int.Parse(categories[position].ToString());
				category = CellRenderer3.TruncateToUnit(categoryRange, category, view.IsDirty());
				int offset = CellRenderer3.GetUnitDifference(categoryRange, category, (int)categoryAxis.BottomMargin(), view.IsDirty());
				// For example, an offset of 3 units at a width of 40 gives a shift of 120, plus 20
				// when between categories.
				float shift = (float)(categoryWidth * offset);
				float left = view.GetGridStyle().Zoom() + shift;
				if (betweenCategories)
				{
					left += categoryWidth / 2f;
				}

				int sampleIndex = position;
				if (categoryAxis.FitToPage())
				{
					sampleIndex = categoryTotal - 1 - position;
				}

				ShapeElement point = samples.GetItem(sampleIndex);
				double value = 0d;
				// A null or pinned point draws at value 0, and only drawn points update lastPoint.
				if (point != null && !point.GetIsPinned())
				{
					value = point.GetWidthValue();
					lastPoint = point;
				}

				// With crossValue 0, a value of 50, an axis span of 100 and a Margin of 200, the
				// height is -100.
				float height = (float)(crossValue - value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
				if (valueAxis.FitToPage())
				{
					height = -height;
				}

				PointF[] baseEdge = LabelLayout.BuildEdgePoints(canvas, view, depthOffset, 0f, left, segmentDepth, seriesIndex + 1, orderedGroups.Count);
				faces.Add(baseEdge);
				PointF[] valueEdge = LabelLayout.BuildEdgePoints(canvas, view, depthOffset, height, left, segmentDepth, seriesIndex + 1, orderedGroups.Count);
				faces.Add(valueEdge);

				// An empty or missing point keeps its two edges at the crossing value, so the faces
				// list holds two entries per category.
				if (point == null || point.GetIsPinned())
				{
					continue;
				}

				// In this branch only sample 0 gets a label, placed at the plot's horizontal
				// center with the middle value of the samples.
				if (group.HasVisibleSeries())
				{
					if (sampleIndex != 0)
					{
						continue;
					}

					float center = view.GetGridStyle().OffsetY() / 2f;
					center = view.GetGridStyle().Zoom() + center;
					double middleValue;
					// For 5 categories this reads index 2; for 4 it averages indices 2 and 1. A
					// missing sample counts as 0.
					if (categoryTotal % 2 != 0)
					{
						ShapeElement middle = samples.GetItem(categoryTotal / 2);
						middleValue = middle != null ? middle.GetWidthValue() : 0d;
					}
					else
					{
						ShapeElement upper = samples.GetItem(categoryTotal / 2);
						ShapeElement lower = samples.GetItem(categoryTotal / 2 - 1);
						middleValue = ((upper != null ? upper.GetWidthValue() : 0d) + (lower != null ? lower.GetWidthValue() : 0d)) / 2d;
					}

					float middleHeight = (float)(crossValue - middleValue) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
					if (valueAxis.FitToPage())
					{
						middleHeight = -middleHeight;
					}

					PointF[] middleBase = LabelLayout.BuildEdgePoints(canvas, view, depthOffset, 0f, center, segmentDepth, seriesIndex + 1, orderedGroups.Count);
					PointF[] middleTop = LabelLayout.BuildEdgePoints(canvas, view, depthOffset, middleHeight, center, segmentDepth, seriesIndex + 1, orderedGroups.Count);
					PointF middlePoint = new PointF((middleBase[edge].X + middleTop[edge].X) / 2f, (middleBase[edge].Y + middleTop[edge].Y) / 2f);
					labelPoints.Add(new object[] { seriesIndex, sampleIndex, middlePoint });
				}
				else
				{
					PointF labelPoint = new PointF((baseEdge[edge].X + valueEdge[edge].X) / 2f, (baseEdge[edge].Y + valueEdge[edge].Y) / 2f);
					labelPoints.Add(new object[] { seriesIndex, sampleIndex, labelPoint });
				}
			}

			PaintSeriesSegments(canvas, view, lastPoint, faces);
			// The faces and label lists are cleared here, so each group is painted and labeled
			// using only its own entries.
			faces.Clear();
			LabelLayout.ApplyLabelPositions(canvas, view, labelPoints);
			labelPoints.Clear();
		}
	}
}
