/*
 * Moves the clip bounds of chart sample overlays vertically so that overlapping ones no longer
 * collide. ClusterOverlapping builds index groups of anchor-0 overlays whose clip bounds overlap
 * within DefaultSpacing, and drops any group whose members all appear in another group.
 * ArrangeItems takes indices from a pending list, sorts each same-quadrant group by angle with
 * GroupIndices and stacks its members one after another, upward or downward. Indices of groups
 * pushed past the top or bottom of the view go into the shifted list. The remaining helpers
 * measure how far one rectangle pokes out of another and turn values into sweep angles.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer2
{
	// Tries to separate overlapping shapes.
	private static void ArrangeItems(ChartSeriesGroup group, ArrayList pending, Rectangle bounds, Rectangle plotArea, ArrayList shifted)
	{
		ChartView view = group.GetView();
		// An empty pending list is the stopping point for the recursive call at the end of this
		// method.
		if (pending.Count < 1)
		{
			return;
		}
		float spacing = DefaultSpacing;
		SampleCollection samples = group.GetSamples();
		int firstIndex = (int)pending[0];
		PageOverlay first = samples.GetItem(firstIndex).GetOverlay();
		// The first pending index is consumed here, so each call handles at least one index before
		// recursing.
		pending.RemoveAt(0);
		ArrayList cluster = new ArrayList();
		cluster.Add(firstIndex);
		CollectSameQuadrant(group, cluster, pending, first);
		// Cases 1 and 4 push items upward (smaller Y) and cases 2 and 3 push them downward. Cases
		// 1 and 3 sort ascending and check the next sample, wrapping to 0. Cases 2 and 4 sort
		// descending and check the previous sample, wrapping to the last. Any other result leaves
		// every item in place.
		switch (first.ClassifyAngle())
		{
			case 1:
			{
				GroupIndices(group, cluster, 0, cluster.Count - 1, true);
				PageOverlay current = samples.GetItem((int)cluster[0]).GetOverlay();
				PageOverlay neighbour = (int)cluster[0] != samples.Count - 1
					? samples.GetItem((int)cluster[0] + 1).GetOverlay()
					: samples.GetItem(0).GetOverlay();
				// Example with spacing s: current.Bottom = 120 and neighbour.Y = 110 give gap 10,
				// so current moves up by 10 + s and its bottom ends s above the neighbour's top. A
				// rotated neighbour instead takes half of that move in the opposite direction.
				if (OverlapsWithin(current.ClipBounds, neighbour.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbour.ClipBounds.Y - current.ClipBounds.Bottom);
					if (!neighbour.IsRotated)
					{
						current.ClipBounds.Y -= gap + spacing;
					}
					else
					{
						float half = (gap + spacing) / 2f;
						current.ClipBounds.Y -= half;
						neighbour.ClipBounds.Y += half;
					}
				}
				// Each item is placed against the one handled before it. With current.Y = 80 and
				// next.Bottom = 90, gap is 10 and next.Y drops by 10 + s, leaving next.Bottom at
				// 80 - s.
				for (int k = 1; k < cluster.Count; k++)
				{
					PageOverlay next = samples.GetItem((int)cluster[k]).GetOverlay();
					float gap = Math.Abs(current.ClipBounds.Y - next.ClipBounds.Bottom);
					next.ClipBounds.Y -= gap + spacing;
					current = next;
				}
				PageOverlay last = samples.GetItem((int)cluster[cluster.Count - 1]).GetOverlay();
				// A negative Y on the last stacked item means the chain ran above the top edge, so
				// the whole group is reported through shifted.
				if (last.ClipBounds.Y < 0f)
				{
					for (int k = 0; k < cluster.Count; k++)
					{
						shifted.Add((int)cluster[k]);
					}
				}
				break;
			}
			case 2:
			{
				GroupIndices(group, cluster, 0, cluster.Count - 1, false);
				PageOverlay current = samples.GetItem((int)cluster[0]).GetOverlay();
				PageOverlay neighbour = (int)cluster[0] != 0
					? samples.GetItem((int)cluster[0] - 1).GetOverlay()
					: samples.GetItem(samples.Count - 1).GetOverlay();
				if (OverlapsWithin(current.ClipBounds, neighbour.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbour.ClipBounds.Bottom - current.ClipBounds.Y);
					if (!neighbour.IsRotated)
					{
						current.ClipBounds.Y += gap + spacing;
					}
					else
					{
						float half = (gap + spacing) / 2f;
						current.ClipBounds.Y += half;
						neighbour.ClipBounds.Y -= half;
					}
				}
				for (int k = 1; k < cluster.Count; k++)
				{
					PageOverlay next = samples.GetItem((int)cluster[k]).GetOverlay();
					float gap = Math.Abs(current.ClipBounds.Bottom - next.ClipBounds.Y);
					next.ClipBounds.Y += gap + spacing;
					current = next;
				}
				PageOverlay last = samples.GetItem((int)cluster[cluster.Count - 1]).GetOverlay();
				// Downward chains are reported once the last item starts below the view's height.
				if (last.ClipBounds.Y > view.get_Height())
				{
					for (int k = 0; k < cluster.Count; k++)
					{
						shifted.Add((int)cluster[k]);
					}
				}
				break;
			}
			case 3:
			{
				GroupIndices(group, cluster, 0, cluster.Count - 1, true);
				PageOverlay current = samples.GetItem((int)cluster[0]).GetOverlay();
				PageOverlay neighbour = (int)cluster[0] != samples.Count - 1
					? samples.GetItem((int)cluster[0] + 1).GetOverlay()
					: samples.GetItem(0).GetOverlay();
				if (OverlapsWithin(current.ClipBounds, neighbour.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbour.ClipBounds.Bottom - current.ClipBounds.Y);
					if (!neighbour.IsRotated)
					{
						current.ClipBounds.Y += gap + spacing;
					}
					else
					{
						float half = (gap + spacing) / 2f;
						current.ClipBounds.Y += half;
						neighbour.ClipBounds.Y -= half;
					}
				}
				for (int k = 1; k < cluster.Count; k++)
				{
					PageOverlay next = samples.GetItem((int)cluster[k]).GetOverlay();
					float gap = Math.Abs(current.ClipBounds.Bottom - next.ClipBounds.Y);
					next.ClipBounds.Y += gap + spacing;
					current = next;
				}
				PageOverlay last = samples.GetItem((int)cluster[cluster.Count - 1]).GetOverlay();
				if (last.ClipBounds.Y > view.get_Height())
				{
					for (int k = 0; k < cluster.Count; k++)
					{
						shifted.Add((int)cluster[k]);
					}
				}
				break;
			}
			case 4:
			{
				GroupIndices(group, cluster, 0, cluster.Count - 1, false);
				PageOverlay current = samples.GetItem((int)cluster[0]).GetOverlay();
				PageOverlay neighbour = (int)cluster[0] != 0
					? samples.GetItem((int)cluster[0] - 1).GetOverlay()
					: samples.GetItem(samples.Count - 1).GetOverlay();
				if (OverlapsWithin(current.ClipBounds, neighbour.ClipBounds, spacing))
				{
					float gap = Math.Abs(neighbour.ClipBounds.Y - current.ClipBounds.Bottom);
					if (!neighbour.IsRotated)
					{
						current.ClipBounds.Y -= gap + spacing;
					}
					else
					{
						float half = (gap + spacing) / 2f;
						current.ClipBounds.Y -= half;
						neighbour.ClipBounds.Y += half;
					}
				}
				for (int k = 1; k < cluster.Count; k++)
				{
					PageOverlay next = samples.GetItem((int)cluster[k]).GetOverlay();
					float gap = Math.Abs(current.ClipBounds.Y - next.ClipBounds.Bottom);
					next.ClipBounds.Y -= gap + spacing;
					current = next;
				}
				PageOverlay last = samples.GetItem((int)cluster[cluster.Count - 1]).GetOverlay();
				if (last.ClipBounds.Y < 0f)
				{
					for (int k = 0; k < cluster.Count; k++)
					{
						shifted.Add((int)cluster[k]);
					}
				}
				break;
			}
		}
		// The rest of pending is handled by recursion, so the call depth grows with the number of
		// groups.
		ArrangeItems(group, pending, bounds, plotArea, shifted);
	}

	// Sorts the indices in the given range by the angle of their items.
	private static void GroupIndices(ChartSeriesGroup group, ArrayList indices, int first, int last, bool ascending)
	{
		// Ranges holding fewer than two indices, or reaching past the list, are already ordered.
		if (last >= indices.Count || first >= indices.Count || last <= first)
		{
			return;
		}
		PageOverlay pivot = group.GetSamples().GetItem((int)indices[first]).GetOverlay();
		int moved = 0;
		// Each index that sorts before the pivot is inserted at first and its old copy, now one
		// slot later, is removed. The pivot therefore moves right once per match and ends at first
		// + moved. Example, ascending angles [30,10,50,20]: this gives [10,20,30,50] with moved =
		// 2, and the side ranges are then sorted the same way.
		for (int k = first + 1; k <= last; k++)
		{
			PageOverlay item = group.GetSamples().GetItem((int)indices[k]).GetOverlay();
			bool before = ascending ? item.Angle < pivot.Angle : item.Angle > pivot.Angle;
			if (before)
			{
				indices.Insert(first, indices[k]);
				indices.RemoveAt(k + 1);
				moved++;
			}
		}
		GroupIndices(group, indices, first, first + moved - 1, ascending);
		GroupIndices(group, indices, first + moved + 1, last, ascending);
	}

	private static bool OverlapsWithin(RectangleF first, RectangleF second, float spacing)
	{
		// A first rectangle with zero width or height never counts as overlapping.
		if (first.Width == 0f || first.Height == 0f)
		{
			return false;
		}
		// RectangleF is a struct passed by value, so inflating these copies leaves the caller's
		// bounds unchanged.
		first.Inflate(spacing / 2f, spacing / 2f);
		second.Inflate(spacing / 2f, spacing / 2f);
		bool horizontal = (second.Left >= first.Left && second.Left <= first.Right)
			|| (second.Right >= first.Left && second.Right <= first.Right);
		bool vertical = (second.Bottom >= first.Top && second.Bottom <= first.Bottom)
			|| (second.Top >= first.Top && second.Top <= first.Bottom);
		if (horizontal && vertical)
		{
			return true;
		}
		// The swapped pass catches a first rectangle lying wholly inside the second. Example with
		// spacing 0: first (0,0,10,10) and second (-5,-5,30,30) have no edge of second inside
		// first, but after the swap both axes match and the method returns true.
		RectangleF swap = first;
		first = second;
		second = swap;
		horizontal = (second.Left >= first.Left && second.Left <= first.Right)
			|| (second.Right >= first.Left && second.Right <= first.Right);
		vertical = (second.Bottom >= first.Top && second.Bottom <= first.Bottom)
			|| (second.Top >= first.Top && second.Top <= first.Bottom);
		return horizontal && vertical;
	}

	// Creates list of lists of mutually intersecting shapes
	private static ArrayList ClusterIndices(ChartSeriesGroup group, Rectangle area)
	{
		// Converts the integer area to floats and delegates.
		RectangleF rect = new RectangleF(area.X, area.Y, area.Width, area.Height);
		return ClusterOverlapping(group, rect);
	}

	// Creates list of lists of mutually intersecting shapes
	private static ArrayList ClusterOverlapping(ChartSeriesGroup group, RectangleF area)
	{
		float spacing = DefaultSpacing;
		SampleCollection samples = group.GetSamples();
		ArrayList clusters = new ArrayList();
		for (int index = 0; index < samples.Count; index++)
		{
			// Only overlays whose anchor is 0 start a group or join one.
			if (samples.GetItem(index).GetOverlay().GetAnchor() != 0)
			{
				continue;
			}
			ArrayList cluster = new ArrayList();
			bool found = false;
			for (int other = 0; other < samples.Count; other++)
			{
				if (index == other)
				{
					continue;
				}
				if (!OverlapsWithin(samples.GetItem(index).GetOverlay().ClipBounds, samples.GetItem(other).GetOverlay().ClipBounds, spacing))
				{
					continue;
				}
				// found is set even when the overlapping item is not anchored at 0, so a group may
				// hold only index itself.
				found = true;
				if (samples.GetItem(other).GetOverlay().GetAnchor() == 0)
				{
					cluster.Add(other);
				}
			}
			if (found)
			{
				cluster.Add(index);
				// Sorting puts each group in index order before duplicates are weeded out below.
				cluster.Sort();
				clusters.Add(cluster);
			}
		}
		for (int outer = 0; outer < clusters.Count; outer++)
		{
			ArrayList current = (ArrayList)clusters[outer];
			for (int inner = outer + 1; inner < clusters.Count; inner++)
			{
				ArrayList candidate = (ArrayList)clusters[inner];
				// A group whose members all appear in another group is removed. When the sizes are
				// equal the earlier one goes. Example: [1,2] is dropped beside [1,2,3].
				if (current.Count > candidate.Count)
				{
					if (AllContained(candidate, current))
					{
						clusters.RemoveAt(inner);
						inner--;
					}
				}
				else if (AllContained(current, candidate))
				{
					clusters.RemoveAt(outer);
					// Stepping outer back after the removal keeps the next group from being
					// skipped.
					outer--;
					break;
				}
			}
		}
		return clusters;
	}

	// Tests whether every value of the first list is contained in the second.
	private static bool AllContained(ArrayList values, ArrayList container)
	{
		// Contains compares the boxed ints by value. An empty values list yields true.
		for (int k = 0; k < values.Count; k++)
		{
			if (!container.Contains(values[k]))
			{
				return false;
			}
		}
		return true;
	}

	private static void MeasureGap(Rectangle outer, RectangleF inner, ref float offset)
	{
		RectangleF outerF = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
		MeasureOffset(outerF, inner, ref offset);
	}

	/// <summary>
	/// offset is raised to the largest distance inner extends past any side of outer and is never
	/// lowered. Example: outer (0,0,100,100) and inner (-5,90,20,20) give 5 on the left and 10 at
	/// the bottom, so an offset of 0 becomes 10.
	/// </summary>
	private static void MeasureOffset(RectangleF outer, RectangleF inner, ref float offset)
	{
		if (inner.Left < outer.Left)
		{
			float left = outer.Left - inner.Left;
			if (left > offset)
			{
				offset = left;
			}
		}
		if (inner.Top < outer.Top)
		{
			float top = outer.Top - inner.Top;
			if (top > offset)
			{
				offset = top;
			}
		}
		if (inner.Right > outer.Right)
		{
			float right = inner.Right - outer.Right;
			if (right > offset)
			{
				offset = right;
			}
		}
		if (inner.Bottom > outer.Bottom)
		{
			float bottom = inner.Bottom - outer.Bottom;
			if (bottom > offset)
			{
				offset = bottom;
			}
		}
	}

	private static double ComputeSweepAngle(double value, double total)
	{
		// A zero total would divide to infinity or NaN, so it maps to a zero angle.
		if (total == 0d)
		{
			return 0d;
		}
		// The value's share of total becomes degrees of a full turn. Example: a value of -25 out
		// of 100 gives 90.
		return Math.Abs(value) / total * 360d;
	}

	internal static RectangleF ScaleRectangle(Rectangle bounds, double horizontal, double vertical)
	{
		// Converts the integer bounds to floats and passes both factors unchanged to GetPieBounds.
		RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		return GetPieBounds(rect, horizontal, vertical);
	}
}
