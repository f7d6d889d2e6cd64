/*
 * Places pie data labels around the chart and gives each a leader-line pivot and anchor, working
 * on lists of point indices and changing each point's label object in place. A label's pivot is
 * the midpoint of its right edge when IsAngleInLowerHalf is true and of its left edge otherwise,
 * and its anchor lies scale * DefaultInset further out at the same Y. ApplyLeaderLines and
 * OffsetLabelGroups leave a label alone once its AnchorPoint is non-empty. ArrangeLabelGroups
 * stacks same-quadrant labels vertically and empties the index lists it is given. Pivots are taken
 * from ClipBounds, so moving bounds afterwards leaves them stale until SetLeaderAnchors recomputes
 * them.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer2
{
	/// <summary>
	/// Acts only on points whose label anchor is BestFit: each is flagged IsRotated, and only those
	/// with an empty AnchorPoint get a pivot and anchor from their current ClipBounds.
	/// </summary>
	private static void ApplyLeaderLines(ChartSeriesGroup group, double scale)
	{
		SampleCollection points = group.lcu();
		// Horizontal length of the leader stub from pivot to anchor.
		double offset = scale * DefaultInset;
		ArrayList indices = new ArrayList();
		// A disabled group returns before any label is touched.
		if (!group.IsEnabled())
		{
			return;
		}
		for (int index = 0; index < points.Count; index++)
		{
			if (points.ncx(index).ChildShapes().GetAnchor() != LabelPosition.BestFit)
				continue;
			indices.Add(index);
			PageOverlay label = points.ncx(index).ChildShapes();
			label.IsRotated = true;
			// A non-empty anchor marks the label as already placed, so its geometry is kept even
			// though IsRotated was still set.
			if (!label.AnchorPoint.IsEmpty)
				continue;
			// Example with ClipBounds (50, 20, 40, 10) and offset 6: lower half gives pivot (90,
			// 25) and anchor (96, 25); otherwise pivot (50, 25) and anchor (44, 25).
			if (label.IsAngleInLowerHalf())
			{
				label.Pivot = new PointF(label.ClipBounds.Right, label.ClipBounds.Top + label.ClipBounds.Height / 2f);
				label.AnchorPoint = new PointF(label.ClipBounds.Right + (float) offset, label.Pivot.Y);
			}
			else
			{
				label.Pivot = new PointF(label.ClipBounds.X, label.ClipBounds.Y + label.ClipBounds.Height / 2f);
				label.AnchorPoint = new PointF(label.ClipBounds.X - (float) offset, label.Pivot.Y);
			}
		}
	}
	
	
	/// <summary>
	/// Moves each unanchored label in the index lists out from its Origin along its Angle, then
	/// sets pivot and anchor from the moved bounds.
	/// </summary>
	private static void OffsetLabelGroups(ChartSeriesGroup group, double scale, ArrayList groups)
	{
		double offset = scale * DefaultInset;
		// Equal to offset, so at an angle where |cos| is 1 the label's near edge ends up two
		// offsets from Origin.X.
		double distance = offset;
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ArrayList indices = (ArrayList)groups[groupIndex];
			for (int position = 0; position < indices.Count; position++)
			{
				ShapeElement point = group.lcu().ncx((int)indices[position]);
				PageOverlay label = point.ChildShapes();
				label.IsRotated = true;
				if (!label.AnchorPoint.IsEmpty)
				{
					continue;
				}
				if (label.IsAngleInLowerHalf())
				{
					// Example with Origin.X 100, width 40, offset 10 and |cos| 1: X = 100 - 40 -
					// 10 - 10 = 40, so the right edge sits at 60, twenty left of the origin.
					label.ClipBounds.X = (float) (label.Origin.X - label.ClipBounds.Width - offset - distance * Math.Abs(Math.Cos(label.Angle)));
				}
				else
				{
					label.ClipBounds.X = (float) (label.Origin.X + offset + distance * Math.Abs(Math.Cos(label.Angle)));
				}
				// The label is centred vertically on Origin.Y shifted by distance * |sin|,
				// downward in the upper-half case and upward otherwise.
				if (label.IsAngleInUpperHalf())
				{
					label.ClipBounds.Y = (float) (label.Origin.Y + distance * Math.Abs(Math.Sin(label.Angle)) - label.ClipBounds.Height / 2f);
				}
				else
				{
					label.ClipBounds.Y = (float) (label.Origin.Y - distance * Math.Abs(Math.Sin(label.Angle)) - label.ClipBounds.Height / 2f);
				}
				// Pivot and anchor must come after both X and Y are set, since they are read from
				// the new ClipBounds.
				if (label.IsAngleInLowerHalf())
				{
					label.Pivot = new PointF(label.ClipBounds.Right, label.ClipBounds.Top + label.ClipBounds.Height / 2f);
					label.AnchorPoint = new PointF(label.ClipBounds.Right + (float) offset, label.Pivot.Y);
				}
				else
				{
					label.Pivot = new PointF(label.ClipBounds.X, label.ClipBounds.Y + label.ClipBounds.Height / 2f);
					label.AnchorPoint = new PointF(label.ClipBounds.X - (float) offset, label.Pivot.Y);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Recomputes pivot and anchor from each label's final ClipBounds and overwrites any existing
	/// ones, except for indices listed in excluded.
	/// </summary>
	private static void SetLeaderAnchors(ChartSeriesGroup group, double scale, ArrayList groups, ArrayList excluded)
	{
		double offset = scale * DefaultInset;
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ArrayList indices = (ArrayList)groups[groupIndex];
			for (int position = 0; position < indices.Count; position++)
			{
				int excludedIndex = 0;
				// Linear search; excludedIndex reaches excluded.Count only when the index is not
				// excluded.
				while (excludedIndex < excluded.Count && (int)indices[position] != (int)excluded[excludedIndex])
				{
					excludedIndex++;
				}
				if (excludedIndex != excluded.Count)
				{
					continue;
				}
				ShapeElement point = group.lcu().ncx((int)indices[position]);
				PageOverlay label = point.ChildShapes();
				if (label.IsAngleInLowerHalf())
				{
					label.Pivot = new PointF(label.ClipBounds.Right, label.ClipBounds.Top + label.ClipBounds.Height / 2f);
					label.AnchorPoint = new PointF(label.ClipBounds.Right + (float) offset, label.Pivot.Y);
				}
				else
				{
					label.Pivot = new PointF(label.ClipBounds.X, label.ClipBounds.Y + label.ClipBounds.Height / 2f);
					label.AnchorPoint = new PointF(label.ClipBounds.X - (float) offset, label.Pivot.Y);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Arranges every index list, then restores labels that were pushed off the view.
	/// </summary>
	private static void ArrangeLabelGroups(ChartSeriesGroup group, ArrayList groups, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
	{
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ArrayList indices = (ArrayList)groups[groupIndex];
			// Every list shares one overflow list, so overflowing indices from all lists
			// accumulate there.
			ArrangeLabelGroup(group, indices, plotArea, chartArea, overflow);
		}
		for (int position = 0; position < overflow.Count; position++)
		{
			PageOverlay label = group.lcu().ncx((int)overflow[position]).ChildShapes();
			// Overflowing labels go back to their ContentBounds with no pivot or anchor, which
			// removes their leader line.
			label.ClipBounds = label.ContentBounds;
			label.Pivot = PointF.Empty;
			label.AnchorPoint = PointF.Empty;
		}
	}
	
	
	/// <summary>
	/// Recursively takes the first pending index, pulls every pending index in the same
	/// ClassifyAngle quadrant into one batch, stacks that batch and repeats on what remains,
	/// emptying pending.
	/// </summary>
	private static void ArrangeLabelGroup(ChartSeriesGroup group, ArrayList pending, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
	{
		ChartView view = group.lcm();
		// Base case; each call removes at least one index, so recursion ends.
		if (pending.Count < 1)
		{
			return;
		}
		float spacing = DefaultSpacing;
		SampleCollection points = group.lcu();
		int firstIndex = (int)pending[0];
		ShapeElement firstPoint = points.ncx(firstIndex);
		PageOverlay firstLabel = firstPoint.ChildShapes();
		pending.RemoveAt(0);
		ArrayList members = new ArrayList();
		members.Add(firstIndex);
		CollectSameQuadrant(group, members, pending, firstLabel);
		// A quadrant value outside 1 to 4 matches no case, so that batch is neither moved nor
		// added to overflow.
		int quadrant = firstLabel.ClassifyAngle();
		switch (quadrant)
		{
			case 1:
			{
				// Labels are stacked in the order members has after GroupIndices, starting from
				// members[0].
				GroupIndices(group, members, 0, members.Count - 1, true);
				PageOverlay current = group.lcu().ncx((int)members[0]).ChildShapes();
				PageOverlay neighbor;
				// The neighbour is the following point, wrapping from the last point to the first.
				if ((int)members[0] != points.Count - 1)
				{
					neighbor = points.ncx((int)members[0] + 1).ChildShapes();
				}
				else
				{
					neighbor = points.ncx(0).ChildShapes();
				}
				// If the first label overlaps its neighbour, it moves up by the gap plus spacing;
				// a rotated neighbour shares the move, each shifting half in opposite directions.
				if (OverlapsWithin(current.ClipBounds, neighbor.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbor.ClipBounds.Y - current.ClipBounds.Bottom);
					float half = (gap + spacing) / 2f;
					if (neighbor.IsRotated)
					{
						current.ClipBounds.Y -= half;
						neighbor.ClipBounds.Y += half;
					}
					else
					{
						current.ClipBounds.Y -= gap + spacing;
					}
				}
				for (int position = 1; position < members.Count; position++)
				{
					PageOverlay next = group.lcu().ncx((int)members[position]).ChildShapes();
					// Example: current.Y 100 and next.Bottom 110 give distance 10, so next moves
					// up 10 + spacing and its bottom ends at 100 - spacing.
					float distance = Math.Abs(current.ClipBounds.Y - next.ClipBounds.Bottom);
					next.ClipBounds.Y -= distance + spacing;
					current = next;
				}
				PageOverlay last = group.lcu().ncx((int)members[members.Count - 1]).ChildShapes();
				// If the stack passes the top of the view, the whole batch goes to overflow.
				if (last.ClipBounds.Y < 0f)
				{
					for (int position = 0; position < members.Count; position++)
					{
						overflow.Add((int)members[position]);
					}
				}
				break;
			}
			// Mirror of case 1: uses the previous point as neighbour, wrapping from the first
			// point to the last, and stacks downward.
			case 2:
			{
				GroupIndices(group, members, 0, members.Count - 1, false);
				PageOverlay current = group.lcu().ncx((int)members[0]).ChildShapes();
				PageOverlay neighbor;
				if ((int)members[0] != 0)
				{
					neighbor = points.ncx((int)members[0] - 1).ChildShapes();
				}
				else
				{
					neighbor = points.ncx(points.Count - 1).ChildShapes();
				}
				if (OverlapsWithin(current.ClipBounds, neighbor.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbor.ClipBounds.Bottom - current.ClipBounds.Y);
					float half = (gap + spacing) / 2f;
					if (neighbor.IsRotated)
					{
						current.ClipBounds.Y += half;
						neighbor.ClipBounds.Y -= half;
					}
					else
					{
						current.ClipBounds.Y += gap + spacing;
					}
				}
				for (int position = 1; position < members.Count; position++)
				{
					PageOverlay next = group.lcu().ncx((int)members[position]).ChildShapes();
					float distance = Math.Abs(current.ClipBounds.Bottom - next.ClipBounds.Y);
					next.ClipBounds.Y += distance + spacing;
					current = next;
				}
				PageOverlay last = group.lcu().ncx((int)members[members.Count - 1]).ChildShapes();
				// A batch whose last label starts below the view height goes to overflow.
				if (last.ClipBounds.Y > view.get_Height())
				{
					for (int position = 0; position < members.Count; position++)
					{
						overflow.Add((int)members[position]);
					}
				}
				break;
			}
			// Stacks downward like case 2 but compares with the following point as neighbour.
			case 3:
			{
				GroupIndices(group, members, 0, members.Count - 1, true);
				PageOverlay current = group.lcu().ncx((int)members[0]).ChildShapes();
				PageOverlay neighbor;
				if ((int)members[0] != points.Count - 1)
				{
					neighbor = points.ncx((int)members[0] + 1).ChildShapes();
				}
				else
				{
					neighbor = points.ncx(0).ChildShapes();
				}
				if (OverlapsWithin(current.ClipBounds, neighbor.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbor.ClipBounds.Bottom - current.ClipBounds.Y);
					float half = (gap + spacing) / 2f;
					if (neighbor.IsRotated)
					{
						current.ClipBounds.Y += half;
						neighbor.ClipBounds.Y -= half;
					}
					else
					{
						current.ClipBounds.Y += gap + spacing;
					}
				}
				for (int position = 1; position < members.Count; position++)
				{
					PageOverlay next = group.lcu().ncx((int)members[position]).ChildShapes();
					float distance = Math.Abs(current.ClipBounds.Bottom - next.ClipBounds.Y);
					next.ClipBounds.Y += distance + spacing;
					current = next;
				}
				PageOverlay last = group.lcu().ncx((int)members[members.Count - 1]).ChildShapes();
				if (last.ClipBounds.Y > view.get_Height())
				{
					for (int position = 0; position < members.Count; position++)
					{
						overflow.Add((int)members[position]);
					}
				}
				break;
			}
			// Stacks upward like case 1 but compares with the previous point as neighbour.
			case 4:
			{
				GroupIndices(group, members, 0, members.Count - 1, false);
				PageOverlay current = group.lcu().ncx((int)members[0]).ChildShapes();
				PageOverlay neighbor;
				if ((int)members[0] != 0)
				{
					neighbor = points.ncx((int)members[0] - 1).ChildShapes();
				}
				else
				{
					neighbor = points.ncx(points.Count - 1).ChildShapes();
				}
				if (OverlapsWithin(current.ClipBounds, neighbor.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbor.ClipBounds.Y - current.ClipBounds.Bottom);
					float half = (gap + spacing) / 2f;
					if (neighbor.IsRotated)
					{
						current.ClipBounds.Y -= half;
						neighbor.ClipBounds.Y += half;
					}
					else
					{
						current.ClipBounds.Y -= gap + spacing;
					}
				}
				for (int position = 1; position < members.Count; position++)
				{
					PageOverlay next = group.lcu().ncx((int)members[position]).ChildShapes();
					float distance = Math.Abs(current.ClipBounds.Y - next.ClipBounds.Bottom);
					next.ClipBounds.Y -= distance + spacing;
					current = next;
				}
				PageOverlay last = group.lcu().ncx((int)members[members.Count - 1]).ChildShapes();
				if (last.ClipBounds.Y < 0f)
				{
					for (int position = 0; position < members.Count; position++)
					{
						overflow.Add((int)members[position]);
					}
				}
				break;
			}
		}
		// Recurses on the indices not yet taken; the next batch belongs to a different quadrant.
		ArrangeLabelGroup(group, pending, plotArea, chartArea, overflow);
	}
	
	
	/// <summary>
	/// Moves every pending index whose label has the same ClassifyAngle as reference into members
	/// and returns that same members list.
	/// </summary>
	private static ArrayList CollectSameQuadrant(ChartSeriesGroup group, ArrayList members, ArrayList pending, PageOverlay reference)
	{
		for (int position = 0; position < pending.Count; position++)
		{
			PageOverlay label = group.lcu().ncx((int)pending[position]).ChildShapes();
			if (label.ClassifyAngle() == reference.ClassifyAngle())
			{
				members.Add(pending[position]);
				pending.RemoveAt(position);
				// Steps back after the removal so the element shifted into this slot is still
				// checked.
				position--;
			}
		}
		return members;
	}
	
	
	/// <summary>
	/// Buckets indices by ClassifyAngle: values 1 to 4 go to slots 0 to 3, and any other value is
	/// dropped.
	/// </summary>
	private static object[] SplitByQuadrant(ChartSeriesGroup group, ArrayList indices)
	{
		object[] quadrants = new object[4];
		quadrants[0] = new ArrayList();
		quadrants[1] = new ArrayList();
		quadrants[2] = new ArrayList();
		quadrants[3] = new ArrayList();
		for (int position = 0; position < indices.Count; position++)
		{
			switch (group.lcu().ncx((int)indices[position]).ChildShapes().ClassifyAngle())
			{
				case 1:
					((ArrayList)quadrants[0]).Add(indices[position]);
					break;
				case 2:
					((ArrayList)quadrants[1]).Add(indices[position]);
					break;
				case 3:
					((ArrayList)quadrants[2]).Add(indices[position]);
					break;
				case 4:
					((ArrayList)quadrants[3]).Add(indices[position]);
					break;
			}
		}
		return quadrants;
	}
}
