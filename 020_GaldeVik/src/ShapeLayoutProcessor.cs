/*
 * Gathers decoded barcode items from a recognition context and trims them to a final set.
 * CollectItems walks each segment group from a ContourExtractor and reports segments to the
 * context's progress sink. It may repeat that walk over bounds shapes while two static fallback
 * flags are set, then copies every cached cluster into one list. That list goes through
 * best-per-rank selection, removal of Extended items when other categories exist, Supplement pair
 * resolution and a pairwise overlap pass, in that order. Invoke appends the survivors to the
 * context's results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GaldeVik.WebUI;

internal partial class ShapeLayoutProcessor : AsyncOperation
{
	internal ShapeLayoutProcessor()
	{
	}

	internal override void Invoke(RecognitionContext context)
	{
		PathBuilderList items = CollectItems(context);
		context.GetResults().AddRange(items);
	}

	/// <summary>
	/// The processor holds no instance state, so a clone is simply a new instance.
	/// </summary>
	internal override AsyncOperationBase Clone()
	{
		return new ShapeLayoutProcessor();
	}

	private static PathBuilderList CollectItems(RecognitionContext context)
	{
		PathBuilderList items = new PathBuilderList();
		ContourExtractor extractor = new ContourExtractor(context);
		EncodingMode modes = extractor.Source().Metrics();
		ContourExtractor.SegmentCursor[] cursors = extractor.Groups();
		for (int i = 0; i < cursors.Length; i++)
		{
			ContourExtractor.SegmentCursor cursor = cursors[i];
			// maxBuilders is never reset within a group, so once any segment has had builders,
			// each later BoundsShape segment in that group gets all its builders enabled.
			int maxBuilders = 0;
			while (cursor.MoveNext())
			{
				context.Progress().Report(cursor.GetSegment());
				if (cursor.GetSegment().Builders.Count > maxBuilders)
				{
					maxBuilders = cursor.GetSegment().Builders.Count;
				}
				if (maxBuilders > 0 && cursor.GetSegment() is BoundsShape)
				{
					for (int j = 0; j < cursor.GetSegment().Builders.Count; j++)
					{
						cursor.GetSegment().Builders.GetItem(j).IsEnabled(true);
					}
				}
				// This break leaves only the current group's loop; later groups still start.
				if (context.IsComplete())
				{
					break;
				}
			}
		}

		// The retry pass runs when every flag set in modes lies inside the mask constant, or when
		// modes is All. If modes is zero the AND is zero too, so it also runs.
		bool useFallback = (70368878395391L & (long)modes) == (long)modes || modes == EncodingMode.All;
		if (useFallback)
		{
			// These are static flags, seen by all users of those classes until they are cleared
			// after the retry loop.
			BarcodeEncoder5.UseFallbackMode = true;
			BarcodeEncoder.UseFallback = true;
			ContourExtractor.SegmentCursor[] retryCursors = extractor.Groups();
			for (int i = 0; i < retryCursors.Length; i++)
			{
				ContourExtractor.SegmentCursor cursor = retryCursors[i];
				cursor.Reset();
				// Bounds shapes are gathered first and reported afterwards, so the completion
				// check only cuts the reporting short.
				ShapeList2 shapes = new ShapeList2();
				while (cursor.MoveNext())
				{
					if (cursor.GetSegment() is BoundsShape)
					{
						shapes.Add((ShapeElement)cursor.GetSegment());
					}
				}
				foreach (ShapeElement shape in shapes)
				{
					context.Progress().Report(shape);
					if (context.IsComplete())
					{
						break;
					}
				}
			}
			BarcodeEncoder5.UseFallbackMode = false;
			BarcodeEncoder.UseFallback = false;
		}

		foreach (object key in extractor.Cache().Keys)
		{
			PathBuilderList cluster = (PathBuilderList)extractor.Cache().Get(key);
			PathBuilderList copy = new PathBuilderList();
			for (int i = 0; i < cluster.Count; i++)
			{
				copy.Add(cluster.GetItem(i));
			}
			items.AddRange(copy);
		}

		// Each filter works on the list the previous one left, and the pairwise pass below sees
		// only their survivors.
		SelectBestPerRank(items);
		RemoveExtendedItems(items);
		ResolveSupplementPair(items);

		// Removals are only marked here so indices stay stable during the pair scan. Items are
		// deleted after the scan finishes.
		bool[] keep = new bool[items.Count];
		for (int i = 0; i < keep.Length; i++)
		{
			keep[i] = true;
		}
		for (int first = 0; first < items.Count; first++)
		{
			for (int second = first + 1; second < items.Count; second++)
			{
				BarcodeItem firstItem = items.GetItem(first);
				BarcodeItem secondItem = items.GetItem(second);
				// Items of Unknown category are never removed by this pass.
				if (firstItem.Category == EncodingMode.Unknown || secondItem.Category == EncodingMode.Unknown)
				{
					continue;
				}
				// An item already marked for removal can't eliminate another.
				if (!keep[first] || !keep[second])
				{
					continue;
				}
				if (!PolygonGeometry.PathsMatch(firstItem, secondItem))
				{
					continue;
				}
				double firstArea = PolygonGeometry.PolygonArea(firstItem.Points());
				double secondArea = PolygonGeometry.PolygonArea(secondItem.Points());
				if (firstItem.Category == secondItem.Category)
				{
					// With the same category, an item whose text is contained in the other's is
					// dropped: "ABC123" against "123" drops "123". With identical texts the second
					// is dropped.
					if (firstItem.Text().IndexOf(secondItem.Text()) != -1)
					{
						keep[second] = false;
						continue;
					}
					if (secondItem.Text().IndexOf(firstItem.Text()) != -1)
					{
						keep[first] = false;
						continue;
					}
				}
				// Exactly equal areas keep both items.
				if (firstArea == secondArea)
				{
					continue;
				}
				// If exactly one item is enabled it wins whatever its area; otherwise the larger
				// area wins.
				if (firstItem.IsEnabled() ^ secondItem.IsEnabled())
				{
					if (firstItem.IsEnabled())
					{
						keep[second] = false;
					}
					else
					{
						keep[first] = false;
					}
				}
				else if (firstArea > secondArea)
				{
					keep[second] = false;
				}
				else if (firstArea < secondArea)
				{
					keep[first] = false;
				}
			}
		}

		// Each earlier removal shifts later indices down by one. With keep [T,F,T,F], index 1 is
		// removed first, then original index 3 at 3-1=2.
		int removed = 0;
		for (int i = 0; i < keep.Length; i++)
		{
			if (!keep[i])
			{
				items.RemoveAt(i - removed);
				removed++;
			}
		}
		return items;
	}

	/// <summary>
	/// Extended items are dropped only when the list holds both Extended and non-Extended items. A
	/// list of only Extended items is left unchanged.
	/// </summary>
	private static void RemoveExtendedItems(PathBuilderList items)
	{
		bool hasOther = false;
		bool hasExtended = false;
		foreach (BarcodeItem item in items)
		{
			if (item.Category != EncodingMode.Extended)
			{
				hasOther = true;
			}
			if (item.Category == EncodingMode.Extended)
			{
				hasExtended = true;
			}
		}
		if (!hasOther || !hasExtended)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			if (items.GetItem(i).Category == EncodingMode.Extended)
			{
				items.RemoveAt(i);
				// Stepping back re-checks the item that shifted into the removed slot.
				i--;
			}
		}
	}

	/// <summary>
	/// Runs only when exactly two Supplement items exist, and removes at most one of them.
	/// </summary>
	private static void ResolveSupplementPair(PathBuilderList items)
	{
		bool found = false;
		string removedText = null;
		ArrayList pair = new ArrayList();
		foreach (BarcodeItem item in items)
		{
			if (item.Category == EncodingMode.Supplement)
			{
				pair.Add(item);
			}
		}
		if (pair.Count == 2)
		{
			BarcodeItem first = (BarcodeItem)pair[0];
			BarcodeItem second = (BarcodeItem)pair[1];
			// After this swap, first is the item whose bounds have the smaller right edge.
			if (first.GetBounds().Right > second.GetBounds().Right)
			{
				first = (BarcodeItem)pair[1];
				second = (BarcodeItem)pair[0];
			}

			bool sameShape = true;
			int smallest = int.MaxValue;
			double total = 0d;
			// The point lists are compared index by index; different counts mean the shapes are
			// not the same.
			if (first.Points().Count != second.Points().Count)
			{
				sameShape = false;
			}
			else
			{
				bool vertical = first.GetBounds().Height >= first.GetBounds().Width;
				for (int i = 0; i < first.Points().Count; i++)
				{
					Point firstPoint = first.Points()[i];
					Point secondPoint = second.Points()[i];
					if (firstPoint.X != secondPoint.X || firstPoint.Y != secondPoint.Y)
					{
						sameShape = false;
						break;
					}
					smallest = Math.Min(smallest, firstPoint.X);
					smallest = Math.Min(smallest, firstPoint.Y);
					smallest = Math.Min(smallest, secondPoint.X);
					smallest = Math.Min(smallest, secondPoint.Y);
					if (vertical)
					{
						total += firstPoint.X;
					}
					else
					{
						total += firstPoint.Y;
					}
				}
				// total sums the first item's X values for taller-than-wide bounds, otherwise its
				// Y values, and divides by 4. With four points at Y=100 and smallest coordinate
				// 10, 100 > 20, so sameShape becomes true. This can set it even after a point
				// mismatch ended the loop early.
				total /= 4d;
				if (total > smallest * 2)
				{
					sameShape = true;
				}
			}

			string[][] names = new string[4][];
			names[0] = new string[2];
			names[0][0] = BarCodeHtmlHelper.DecodeString("", 0);
			names[0][1] = BarCodeHtmlHelper.DecodeString("", 0);
			names[1] = new string[2];
			names[1][0] = BarCodeHtmlHelper.DecodeString("", 0);
			names[1][1] = BarCodeHtmlHelper.DecodeString("", 0);
			// Rows 2 and 3 repeat rows 0 and 1 with their entries swapped, so each name pair is
			// tried in both orders.
			for (int i = 2; i < 4; i++)
			{
				names[i] = new string[2];
				names[i][0] = names[i - 2][1];
				names[i][1] = names[i - 2][0];
			}

			for (int i = 0; i < 4; i++)
			{
				if (!sameShape)
				{
					// If the shapes differ, the text pair must match in left-to-right order, and
					// the right item's text is removed.
					if (first.Text() == names[i][0] && second.Text() == names[i][1])
					{
						found = true;
						removedText = names[i][1];
						break;
					}
				}
				else if (first.Text() == names[i][1] && second.Text() == names[i][0])
				{
					found = true;
					// If the shapes match, the pair must match in reversed order. The first item
					// is removed when its mode is Primary or None; otherwise the second is
					// removed.
					if (first.Mode() == ItemMode.Primary || first.Mode() == ItemMode.None)
					{
						removedText = first.Text();
					}
					else
					{
						removedText = second.Text();
					}
					break;
				}
			}
		}
		if (!found)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			// Only the first Supplement item with the chosen text is removed.
			if (items.GetItem(i).Category == EncodingMode.Supplement && items.GetItem(i).Text() == removedText)
			{
				items.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Picks items rank by rank, keeping the largest-scale candidates of each rank. Unranked items
	/// are then appended unless a selected item has the same text and category. Ranked items that
	/// are not picked are lost.
	/// </summary>
	private static void SelectBestPerRank(PathBuilderList items)
	{
		if (items == null || items.Count == 0 || items.Count == 1)
		{
			return;
		}
		PathBuilderList unranked = new PathBuilderList();
		foreach (BarcodeItem item in items)
		{
			if (item.Rank() <= 0)
			{
				unranked.Add(item);
			}
		}
		PathBuilderList selected = new PathBuilderList();
		// maxRank starts at 1, so rank 1 is always scanned.
		int maxRank = 1;
		foreach (BarcodeItem item in items)
		{
			if (item.Rank() >= maxRank)
			{
				maxRank = item.Rank();
			}
		}
		for (int rank = 1; rank <= maxRank; rank++)
		{
			PathBuilderList sameRank = new PathBuilderList();
			foreach (BarcodeItem item in items)
			{
				if (item.Rank() == rank)
				{
					sameRank.Add(item);
				}
			}
			PathBuilderList candidates = new PathBuilderList();
			// Walks single-bit flags up to the mask and passes each flag inside it to SelectByMode
			// with this rank's items.
			for (int bit = 0; bit < 64; bit++)
			{
				long flag = 1L << bit;
				if (flag > 562949953421311L)
				{
					break;
				}
				EncodingMode mode = (EncodingMode)flag;
				if (((long)mode & 562949953421311L) > 0L)
				{
					PathBuilderList matches = SelectByMode(sameRank, mode);
					if (matches != null && matches.Count > 0)
					{
						candidates.AddRange(matches);
					}
				}
			}
			if (candidates.Count <= 0)
			{
				continue;
			}
			if (candidates.Count == 1)
			{
				selected.Add(candidates.GetItem(0));
				continue;
			}
			// Candidates within 1 of the largest scale are kept: scales 10, 9.5 and 8 keep 10 and
			// 9.5.
			float maxScale = 0f;
			foreach (BarcodeItem candidate in candidates)
			{
				if (maxScale < candidate.Scale())
				{
					maxScale = candidate.Scale();
				}
			}
			PathBuilderList best = new PathBuilderList();
			foreach (BarcodeItem candidate in candidates)
			{
				if (Math.Abs(candidate.Scale() - maxScale) <= 1f)
				{
					best.Add(candidate);
				}
			}
			selected.AddRange(best);
		}
		foreach (BarcodeItem item in selected)
		{
			for (int i = 0; i < unranked.Count; i++)
			{
				if (item.Text() == unranked.GetItem(i).Text() && item.Category == unranked.GetItem(i).Category)
				{
					unranked.RemoveAt(i);
					i--;
				}
			}
		}
		selected.AddRange(unranked);
		items.Clear();
		items.AddRange(selected);
	}

	/// <summary>
	/// Items with two or three points, or more than four, are rebuilt as four points: first,
	/// second, second, first. Corners 0 and 1 are then traced with direction -1 and corners 2 and 3
	/// with direction 1, using one threshold derived from the item's bounds.
	/// </summary>
	private static void AdjustCorners(BarcodeItem item, RecognitionContext context)
	{
		if (item.Points().Count < 2)
		{
			return;
		}
		Point first = item.Points()[0];
		Point second = item.Points()[1];
		Point third = second;
		Point fourth = first;
		if (item.Points().Count == 4)
		{
			third = item.Points()[2];
			fourth = item.Points()[3];
		}
		else
		{
			item.Points().Clear();
			item.Points().Add(first);
			item.Points().Add(second);
			item.Points().Add(third);
			item.Points().Add(fourth);
		}
		int threshold = context.GetEdgeThreshold(item.GetBounds());
		item.Points()[0] = PointGeometry.TraceRight(first, -1, context, threshold);
		item.Points()[3] = PointGeometry.TraceRight(fourth, 1, context, threshold);
		item.Points()[1] = PointGeometry.TraceRight(second, -1, context, threshold);
		item.Points()[2] = PointGeometry.TraceRight(third, 1, context, threshold);
	}
}
