/*
 * Cleans up and adjusts the list of detected items held by a ScanContext. Invoke runs five passes
 * in a fixed order: drop ModeI items when they are mixed with other kinds, drop overlapping items
 * that share a category bit and text, drop same-bounds duplicates, merge intersecting items, then
 * stretch each item's edges along dark pixels. The passes remove items by writing null into the
 * shared list. Only RemoveOverlappingDuplicates and MergeIntersectingItems compact the list
 * afterwards.
 */
using System;
using System.Drawing;

internal class ConnectorRouter : AsyncOperation
{
	internal override AsyncOperationBase Clone()
	{
		return new ConnectorRouter();
	}

	internal override void Invoke(ScanContext context)
	{
		// Order matters: RemoveSameBoundsItems leaves null slots that MergeIntersectingItems skips
		// and then removes, so ExtendItems only ever sees non-null items.
		RemoveMixedMarkers(context);
		RemoveOverlappingDuplicates(context);
		RemoveSameBoundsItems(context);
		MergeIntersectingItems(context);
		ExtendItems(context);
	}

	private void ExtendItems(ScanContext context)
	{
		PathBuilderList items = context.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			BarcodeItem item = items.GetItem(i);
			// Items whose category has any of the four tested bits set keep their corners as they
			// are.
			long category = (long)item.Category;
			if ((category & 2147483648L) > 0L
				|| (category & 1073741824L) > 0L
				|| (category & 68719476736L) > 0L
				|| (category & 549755813888L) > 0L)
			{
				continue;
			}
			ExtendItem(item, context);
		}
	}

	/// <summary>
	/// The threshold comes from the item's bounds and is shared by both edges: corner 0 to 3, and
	/// corner 1 to 2.
	/// </summary>
	private void ExtendItem(BarcodeItem item, ScanContext context)
	{
		int threshold = context.ComputeRegionThreshold(item.GetBounds());
		ExtendEdge(threshold, item.Points(), 0, 3, context);
		ExtendEdge(threshold, item.Points(), 1, 2, context);
	}

	/// <summary>
	/// Extends an edge outward at both ends while the sampled pixels stay darker than the
	/// threshold. If the traced row between the two corners has more than five segments, the edge
	/// is left unchanged.
	/// </summary>
	private void ExtendEdge(int threshold, PointList points, int firstIndex, int secondIndex, ScanContext context)
	{
		Point first = points[firstIndex];
		Point second = points[secondIndex];
		RegionTracer tracer = new RegionTracer(first.X, first.Y, second.X, second.Y, context, (ScanOptions2)null, (Border)null);
		var segments = tracer.ComputeRow(threshold);
		if (segments.Count > 5)
		{
			return;
		}

		int dx = second.X - first.X;
		int dy = second.Y - first.Y;
		if (dx == 0 && dy == 0)
		{
			return;
		}

		float stepX = 0f;
		float stepY = 0f;
		// Steps one pixel along the dominant axis, pointing away from the other corner, and scales
		// the minor axis to keep the slope. For first (0,0) and second (20,10): stepX = -1 and
		// stepY = -1*10/20 = -0.5.
		if (Math.Abs(dx) > Math.Abs(dy))
		{
			stepX = dx > 0 ? -1 : 1;
			if (dy != 0)
			{
				stepY = stepX * dy / dx;
			}
		}
		else
		{
			stepY = dy > 0 ? -1 : 1;
			if (dx != 0)
			{
				stepX = dx * stepY / dy;
			}
		}

		int step = 1;
		while (IsDark(step, stepX, stepY, first, context, threshold))
		{
			step++;
		}
		// The loop stops at the first step that is not dark, so stepping back one gives the last
		// dark step. If the very first step is not dark, this is 0 and the corner stays put. The
		// 0.5 is added before the int cast.
		step--;
		int x = (int)(first.X + stepX * step + 0.5);
		int y = (int)(first.Y + stepY * step + 0.5);
		first.X = x;
		first.Y = y;

		step = 1;
		// The direction is reversed so the second corner moves outward beyond its own end.
		stepX = -stepX;
		stepY = -stepY;
		while (IsDark(step, stepX, stepY, second, context, threshold))
		{
			step++;
		}
		step--;
		x = (int)(second.X + stepX * step + 0.5);
		y = (int)(second.Y + stepY * step + 0.5);
		second.X = x;
		second.Y = y;

		// Point is a struct, so the changed copies must be written back into the list.
		points[firstIndex] = first;
		points[secondIndex] = second;
	}

	/// <summary>
	/// Samples at origin + step × direction and counts the pixel as dark when its value is below
	/// the threshold.
	/// </summary>
	private bool IsDark(int step, float stepX, float stepY, Point origin, ScanContext context, int threshold)
	{
		float x = origin.X + stepX * step;
		float y = origin.Y + stepY * step;
		float value = context.SampleAt(x, y);
		return value < threshold;
	}

	/// <summary>
	/// Among items with equal bounds and equal category, the heavier one is kept; on equal weight,
	/// the one at index i stays. Losers become null slots and are not compacted here.
	/// </summary>
	private void RemoveSameBoundsItems(ScanContext context)
	{
		PathBuilderList items = context.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			for (int j = 0; j < items.Count; j++)
			{
				BarcodeItem current = items.GetItem(i);
				BarcodeItem other = items.GetItem(j);
				if (i == j || current == null || other == null)
				{
					continue;
				}
				Rectangle currentBounds = current.GetBounds();
				Rectangle otherBounds = other.GetBounds();
				if (!(currentBounds == otherBounds) || current.Category != other.Category)
				{
					continue;
				}
				if (current.Weight() >= other.Weight())
				{
					items.SetItem(j, null);
				}
				else
				{
					items.SetItem(i, null);
				}
			}
		}
	}

	/// <summary>
	/// Merges each pair whose polygons intersect and that CanMerge accepts, unless either item is
	/// ModeH, ModeF or ModeG. The merged item goes into slot i and slot j is nulled; nulls are
	/// removed at the end.
	/// </summary>
	private void MergeIntersectingItems(ScanContext context)
	{
		PathBuilderList items = context.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			for (int j = 0; j < items.Count; j++)
			{
				if (i == j)
				{
					continue;
				}
				BarcodeItem current = items.GetItem(i);
				BarcodeItem other = items.GetItem(j);
				if (current == null || other == null)
				{
					continue;
				}
				PointList currentPoints = current.Points();
				PointList otherPoints = other.Points();
				if (!GeometryUtil.PolygonIntersects(currentPoints, otherPoints))
				{
					continue;
				}
				if (!CanMerge(current, other))
				{
					continue;
				}

				EncodingMode currentMode = items.GetItem(i).Category;
				EncodingMode otherMode = items.GetItem(j).Category;
				if (currentMode == EncodingMode.ModeH || otherMode == EncodingMode.ModeH
					|| currentMode == EncodingMode.ModeF || otherMode == EncodingMode.ModeF
					|| currentMode == EncodingMode.ModeG || otherMode == EncodingMode.ModeG)
				{
					continue;
				}

				bool keepOther = false;
				bool currentValid = StyleFlagChecks.ValidateFlagCombination(currentMode);
				bool otherValid = StyleFlagChecks.ValidateFlagCombination(otherMode);
				bool anyValid = currentValid || otherValid;
				bool currentGroups = StyleFlagChecks.CheckAllFlagGroups(currentMode);
				bool otherGroups = StyleFlagChecks.CheckAllFlagGroups(otherMode);
				bool anyGroups = currentGroups || otherGroups;
				bool anyLow = StyleFlagChecks.HasAnyLowFlag(currentMode) || StyleFlagChecks.HasAnyLowFlag(otherMode);
				// By default the current item is the merge target. When a low flag is present and
				// either side passes a flag check, the other item becomes the target only if it
				// passes one.
				if (anyLow && (anyValid || anyGroups))
				{
					keepOther = otherValid || otherGroups;
				}
				// These specific mode pairs always make the other item the target, overriding the
				// result above.
				if (currentMode == EncodingMode.ModeB && otherMode == EncodingMode.ModeC)
				{
					keepOther = true;
				}
				if (currentMode == EncodingMode.ModeE && otherMode == EncodingMode.Default2)
				{
					keepOther = true;
				}
				if (currentMode == EncodingMode.ModeD && otherMode == EncodingMode.Default2)
				{
					keepOther = true;
				}

				BarcodeItem merged = keepOther
					? MergeBounds(other, current, context)
					: MergeBounds(current, other, context);
				items.SetItem(i, merged);
				items.SetItem(j, null);
			}
		}

		PathBuilderList remaining = new PathBuilderList();
		for (int k = 0; k < items.Count; k++)
		{
			if (items.GetItem(k) != null)
			{
				remaining.Add(items.GetItem(k));
			}
		}
		context.GetItems().Clear();
		context.GetItems().AddRange(remaining);
	}

	/// <summary>
	/// Checks are tried in order: the first passes all flag groups and the second does not; they
	/// share a category bit and have equal text; they share a bit and the first has more mutations.
	/// Otherwise the larger area wins. Equal areas (10×10 vs 20×5, both 100) return true.
	/// </summary>
	private bool CanMerge(BarcodeItem first, BarcodeItem second)
	{
		if (StyleFlagChecks.CheckAllFlagGroups(first.Category) && !StyleFlagChecks.CheckAllFlagGroups(second.Category))
		{
			return true;
		}
		if (((long)first.Category & (long)second.Category) > 0L && first.Text().Equals(second.Text()))
		{
			return true;
		}
		if (((long)first.Category & (long)second.Category) > 0L && first.Mutations() > second.Mutations())
		{
			return true;
		}
		Rectangle firstBounds = first.GetBounds();
		Rectangle secondBounds = second.GetBounds();
		int firstArea = firstBounds.Width * firstBounds.Height;
		int secondArea = secondBounds.Width * secondBounds.Height;
		if (firstArea < secondArea)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Grows target in place and returns it. Corners 0 and 1 take source's Y when it is smaller,
	/// and corners 3 and 2 when it is larger. In those cases X is widened to the min on the 0/3
	/// side and the max on the 1/2 side.
	/// </summary>
	private BarcodeItem MergeBounds(BarcodeItem target, BarcodeItem source, ScanContext context)
	{
		if (target.Points()[0].Y > source.Points()[0].Y)
		{
			int x = Math.Min(target.Points()[0].X, source.Points()[0].X);
			target.Points()[0] = new Point(x, source.Points()[0].Y);
		}
		if (target.Points()[3].Y < source.Points()[3].Y)
		{
			int x = Math.Min(target.Points()[3].X, source.Points()[3].X);
			target.Points()[3] = new Point(x, source.Points()[3].Y);
		}
		if (target.Points()[1].Y > source.Points()[1].Y)
		{
			int x = Math.Max(target.Points()[1].X, source.Points()[1].X);
			target.Points()[1] = new Point(x, source.Points()[1].Y);
		}
		if (target.Points()[2].Y < source.Points()[2].Y)
		{
			int x = Math.Max(target.Points()[2].X, source.Points()[2].X);
			target.Points()[2] = new Point(x, source.Points()[2].Y);
		}
		return target;
	}

	/// <summary>
	/// For items sharing a category bit and equal text whose 0–3 edges intersect (the final
	/// argument passed is 3), keeps the longer edge by squared length; on a tie, slot i is kept.
	/// The survivor is marked mutated and accumulates the loser's length.
	/// </summary>
	private void RemoveOverlappingDuplicates(ScanContext context)
	{
		PathBuilderList items = context.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			for (int j = 0; j < items.Count; j++)
			{
				BarcodeItem current = items.GetItem(i);
				BarcodeItem other = items.GetItem(j);
				if (i == j || current == null || other == null)
				{
					continue;
				}
				if (((long)current.Category & (long)other.Category) <= 0L)
				{
					continue;
				}
				if (!current.Text().Equals(other.Text()))
				{
					continue;
				}
				bool overlaps = PolygonGeometry.SegmentsIntersect(context, current.Points()[0], current.Points()[3], other.Points()[0], other.Points()[3], 3);
				if (!overlaps)
				{
					continue;
				}
				int currentLength = PointGeometry.SquaredDistance(current.Points()[0], current.Points()[3]);
				int otherLength = PointGeometry.SquaredDistance(other.Points()[0], other.Points()[3]);
				if (currentLength >= otherLength)
				{
					items.SetItem(j, null);
					items.GetItem(i).MarkMutated();
					items.GetItem(i).AccumulateSqrt(otherLength);
				}
				else
				{
					items.SetItem(i, null);
					items.GetItem(j).MarkMutated();
					items.GetItem(j).AccumulateSqrt(currentLength);
				}
			}
		}

		PathBuilderList remaining = new PathBuilderList();
		for (int k = 0; k < items.Count; k++)
		{
			if (items.GetItem(k) != null)
			{
				remaining.Add(items.GetItem(k));
			}
		}
		context.GetItems().Clear();
		context.GetItems().AddRange(remaining);
	}

	/// <summary>
	/// Nothing is done when the context itself is ModeI, or when there are fewer than two items.
	/// </summary>
	private void RemoveMixedMarkers(ScanContext context)
	{
		if (context.GetMode() == EncodingMode.ModeI)
		{
			return;
		}
		if (context.GetItems().Count <= 1)
		{
			return;
		}
		bool hasMarker = false;
		bool hasOther = false;
		foreach (BarcodeItem item in context.GetItems())
		{
			if (item.Category != EncodingMode.ModeI)
			{
				hasOther = true;
			}
			else
			{
				hasMarker = true;
			}
		}
		if (!hasMarker || !hasOther)
		{
			return;
		}
		for (int i = 0; i < context.GetItems().Count; i++)
		{
			if (context.GetItems().GetItem(i).Category == EncodingMode.ModeI)
			{
				context.GetItems().RemoveAt(i);
				// RemoveAt shifts later items down, so the index is stepped back to check the item
				// that moved into slot i.
				i--;
			}
		}
	}
}
