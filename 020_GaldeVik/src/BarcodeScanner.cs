/*
 * Finds and decodes bar-based codes in a ScanImage by casting scan lines across it and reading run
 * lengths of dark and light pixels. ExtractShapes tries the row-based and column-based sweeps in a
 * fixed fallback order, and all of them share one visited bit set. Each sweep hands a
 * RegionScanner to FindItem, which looks for a run of evenly spaced bars. TryLocate then extends a
 * line from that run to the image edge, and LocateAlong re-samples along it and passes the runs to
 * the decoders enabled by the image's search flags. The first decoder that succeeds yields an item
 * with four corner points, and AddUnique keeps only one item per decoded text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

class BarcodeScanner
{
	/// <summary>
	/// Stops at the first sweep that finds anything, so the later sweeps run only while the list is
	/// still empty. An image with codes in several orientations therefore yields only those found
	/// by the first productive sweep.
	/// </summary>
	internal static PathBuilderList ExtractShapes(ScanImage image)
	{
		BitSet visited;
		PathBuilderList items;
		Rectangle bounds;
		Rectangle heightBounds;
		bounds = image.Bounds();
		int width = bounds.Width;
		heightBounds = image.Bounds();
		int size = width * heightBounds.Height;
		// One bit per pixel, indexed row-major as width * y + x, shared by every sweep so that
		// areas already claimed by an item are recorded across sweeps.
		visited = new BitSet(size);
		items = new PathBuilderList();
		ScanFromTop(image, items, visited);
		if (items.Count == 0)
		{
			ScanFromLeft(image, items, visited);
		}
		if (items.Count == 0)
		{
			ScanFromRight(image, items, visited);
		}
		if (items.Count == 0)
		{
			ScanFromBottom(image, items, visited);
		}
		return items;
	}

	/// <summary>
	/// Casts horizontal scan lines from x = 0 to width - 1, every fourth row starting at row 0, and
	/// records each item found.
	/// </summary>
	private static void ScanFromTop(ScanImage image, PathBuilderList items, BitSet visited)
	{
		RegionScanner scanner;
		int y;
		Rectangle widthBounds;
		Rectangle heightBounds;
		Rectangle itemBounds;

		widthBounds = image.Bounds();
		int width = widthBounds.Width;
		heightBounds = image.Bounds();
		int height = heightBounds.Height;
		// Rows between samples are not scanned, so a code must be at least a few pixels tall to be
		// crossed by one of the sampled rows.
		int step = 4;
		UnboundedBarcodeItem item;
		for (y = 0; y <= height - 1; y += step)
		{
			scanner = new RegionScanner(0, y, width - 1, y, image, null, visited, null);
			item = FindItem(scanner, image, EdgeSide.Top);
			if (item == null)
			{
				continue;
			}
			// Marks the item's rectangle before adding it, so later RegionScanners built with the
			// same bit set see those pixels as visited.
			MarkRectangle(visited, item.GetBounds(), width, height, true);
			AddUnique(items, item);
			itemBounds = item.GetBounds();
			System.Drawing.Point location = itemBounds.Location;
			int end = location.Y;
			System.Drawing.Rectangle sizeBounds = item.GetBounds();
			end = end + sizeBounds.Height;
			// Jumps past the item's lower edge. For an item at Y = 10 with Height = 30, end is 40,
			// y becomes 42, and the loop increment makes the next row 46.
			if (end > y)
			{
				y = end + 2;
			}
		}
	}

	/// <summary>
	/// Casts vertical scan lines from the bottom row up to row 0, every fourth column. The
	/// EdgeSide.Bottom value makes TryLocate trace bars horizontally.
	/// </summary>
	private static void ScanFromBottom(ScanImage image, PathBuilderList items, BitSet visited)
	{
		RegionScanner scanner;
		int x;
		Rectangle widthBounds;
		Rectangle heightBounds;
		Rectangle itemBounds;

		widthBounds = image.Bounds();
		int width = widthBounds.Width;
		heightBounds = image.Bounds();
		int height = heightBounds.Height;
		int step = 4;
		UnboundedBarcodeItem item;
		for (x = 0; x <= width - 1; x += step)
		{
			scanner = new RegionScanner(x, height - 1, x, 0, image, null, visited, null);
			item = FindItem(scanner, image, EdgeSide.Bottom);
			if (item == null)
			{
				continue;
			}
			MarkRectangle(visited, item.GetBounds(), width, height, true);
			AddUnique(items, item);
			itemBounds = item.GetBounds();
			System.Drawing.Point location = itemBounds.Location;
			int end = location.X;
			System.Drawing.Rectangle sizeBounds = item.GetBounds();
			end = end + sizeBounds.Width;
			// Skips past the item's right edge in the same way. For X = 50 and Width = 20, the
			// next column scanned is 72 + 4 = 76.
			if (end > x)
			{
				x = end + 2;
			}
		}
	}

	/// <summary>
	/// Casts horizontal scan lines from the right edge to x = 0, every fourth row, so runs are read
	/// in right-to-left order.
	/// </summary>
	private static void ScanFromRight(ScanImage image, PathBuilderList items, BitSet visited)
	{
		RegionScanner scanner;
		int y;
		Rectangle widthBounds;
		Rectangle heightBounds;
		Rectangle itemBounds;

		widthBounds = image.Bounds();
		int width = widthBounds.Width;
		heightBounds = image.Bounds();
		int height = heightBounds.Height;
		int step = 4;
		UnboundedBarcodeItem item;
		for (y = 0; y <= height - 1; y += step)
		{
			scanner = new RegionScanner(width - 1, y, 0, y, image, null, visited, null);
			item = FindItem(scanner, image, EdgeSide.Right);
			if (item == null)
			{
				continue;
			}
			MarkRectangle(visited, item.GetBounds(), width, height, true);
			AddUnique(items, item);
			itemBounds = item.GetBounds();
			System.Drawing.Point location = itemBounds.Location;
			int end = location.Y;
			System.Drawing.Rectangle sizeBounds = item.GetBounds();
			end = end + sizeBounds.Width;
			if (end > y)
			{
				y = end + 2;
			}
		}
	}

	/// <summary>
	/// Casts vertical scan lines from row 0 down to the bottom row, every fourth column.
	/// </summary>
	private static void ScanFromLeft(ScanImage image, PathBuilderList items, BitSet visited)
	{
		RegionScanner scanner;
		int x;
		Rectangle widthBounds;
		Rectangle heightBounds;
		Rectangle itemBounds;

		widthBounds = image.Bounds();
		int width = widthBounds.Width;
		heightBounds = image.Bounds();
		int height = heightBounds.Height;
		int step = 4;
		UnboundedBarcodeItem item;
		for (x = 0; x <= width - 1; x += step)
		{
			scanner = new RegionScanner(x, 0, x, height - 1, image, null, visited, null);
			item = FindItem(scanner, image, EdgeSide.Left);
			if (item == null)
			{
				continue;
			}
			MarkRectangle(visited, item.GetBounds(), width, height, true);
			AddUnique(items, item);
			itemBounds = item.GetBounds();
			System.Drawing.Point location = itemBounds.Location;
			int end = location.X;
			System.Drawing.Rectangle sizeBounds = item.GetBounds();
			end = end + sizeBounds.Width;
			if (end > x)
			{
				x = end + 2;
			}
		}
	}

	/// <summary>
	/// Sets or clears every bit inside area, using the same row-major layout as the visited set. It
	/// does nothing when the area has a negative size or its top-left index falls outside the bit
	/// set. Cells are written row by row from area.Y and area.X.
	/// </summary>
	private static void MarkRectangle(BitSet bits, Rectangle area, int width, int height, bool value)
	{
		int top = area.Y;
		int left = area.X;
		int index = width * top + left;
		if (area.Width < 0 || area.Height < 0)
		{
			return;
		}
		if (index < 0 || index >= bits.Length)
		{
			return;
		}
		for (int y = top; y < top + area.Height; y++)
		{
			for (int x = left; x < left + area.Width; x++)
			{
				index = width * y + x;
				bits.Assign(index, value);
			}
		}
	}

	/// <summary>
	/// Keeps the first item seen for each decoded text. A later item with equal Text() is dropped
	/// even when it lies elsewhere in the image.
	/// </summary>
	private static void AddUnique(PathBuilderList items, UnboundedBarcodeItem item)
	{
		foreach (BarcodeItem existing in items)
		{
			if (existing.Text().Equals(item.Text()))
			{
				return;
			}
		}
		items.Add(item);
	}

	/// <summary>
	/// Walks the run lengths of one scan line, thresholded at the scanner's value, and returns the
	/// first located item or null. A position is a candidate when at least five same-colour runs,
	/// taken every second run, have similar widths.
	/// </summary>
	private static UnboundedBarcodeItem FindItem(RegionScanner scanner, ScanImage image, EdgeSide side)
	{
		int threshold = scanner.GetValue();
		IntList runs = scanner.ComputeRow(threshold);
		int index = 0;
		while (index < runs.Count)
		{
			// Counts how many runs starting here, stepping two at a time, stay close in width. It
			// returns 0 when too few runs remain.
			int regular = CountRegularRuns(runs, index, 5);
			if (regular >= 5)
			{
				// Accepts the candidate near the start of the line, or when the run just before it
				// is more than eight times wider, which requires a wide margin before the first
				// bar. For a bar run of 3 the previous run must exceed 24.
				if (index < 2 || runs.GetAt(index - 1) > runs.GetAt(index) * 8)
				{
					UnboundedBarcodeItem item = TryLocate(scanner, runs, index, image, side, threshold);
					if (item != null)
					{
						return item;
					}
				}
				// Skips the runs already judged regular, so the same group is not retried from
				// each of its members. The index++ below moves on by one more.
				index += regular - 1;
			}
			else if (regular > 1)
			{
				index += regular - 1;
			}
			index++;
		}
		return null;
	}

	/// <summary>
	/// Turns a candidate run into an item. It finds the pixel where the run starts, traces the bar
	/// through it, and picks an end point on the image border. It then hands the line from that
	/// pixel to the end point to LocateAlong.
	/// </summary>
	private static UnboundedBarcodeItem TryLocate(RegionScanner scanner, IntList runs, int runIndex, ScanImage image, EdgeSide side, int threshold)
	{
		System.Drawing.Point barStart, barEnd, origin, end;

		Rectangle widthBounds = image.Bounds();
		int width = widthBounds.Width;
		Rectangle heightBounds = image.Bounds();
		int height = heightBounds.Height;
		int offset = 0;
		int index = 0;
		// Adds up the run lengths before runIndex to get the position of the run's first pixel in
		// the scanner's point list. Runs 4, 2 and 3 before the candidate give offset 9.
		while (index < runIndex)
		{
			offset += runs.GetAt(index);
			index++;
		}
		System.Drawing.Point startPoint = scanner.Points()[offset];
		// Row sweeps trace the bar vertically with TraceDown in both directions. Column sweeps
		// trace it horizontally with TraceRight.
		if (side == EdgeSide.Top || side == EdgeSide.Right)
		{
			barStart = PointGeometry.TraceDown(startPoint, -1, image, threshold);
			barEnd = PointGeometry.TraceDown(startPoint, 1, image, threshold);
		}
		else
		{
			barStart = PointGeometry.TraceRight(startPoint, -1, image, threshold);
			barEnd = PointGeometry.TraceRight(startPoint, 1, image, threshold);
		}
		origin = startPoint;
		// When the traced bar ends share an X (or a Y for the column sweeps), the bar is
		// axis-aligned and the scan simply continues straight along the sweep's own row or column
		// to the border.
		if (barStart.X == barEnd.X && side == EdgeSide.Top)
		{
			end = new System.Drawing.Point(width - 1, origin.Y);
		}
		else if (barStart.X == barEnd.X && side == EdgeSide.Right)
		{
			end = new System.Drawing.Point(0, origin.Y);
		}
		else if (barStart.Y == barEnd.Y && side == EdgeSide.Left)
		{
			end = new System.Drawing.Point(origin.X, height - 1);
		}
		else if (barStart.Y == barEnd.Y && side == EdgeSide.Bottom)
		{
			end = new System.Drawing.Point(origin.X, 0);
		}
		else
		{
			// Tilted bar: both deltas must be non-zero, otherwise the slope below would divide by
			// zero or be zero, and null is returned.
			int dy = barEnd.Y - barStart.Y;
			int dx = barEnd.X - barStart.X;
			if (dy == 0)
			{
				return null;
			}
			if (dx == 0)
			{
				return null;
			}
			// Builds y = slope * x + intercept through the origin pixel, with slope = dx / dy. For
			// origin (10, 20), dx = 2 and dy = 30, slope is about 0.067 and intercept about 19.33.
			double slope = dx * 1d / dy;
			double intercept = origin.Y - slope * origin.X;
			if (side == EdgeSide.Top)
			{
				int x = width - 1;
				// Evaluates the line at the right border, rounding to nearest. With the numbers
				// above and width 100, y = (int)(6.6 + 19.33 + 0.5) = 26. If y leaves the image, y
				// is pinned to the top or bottom row and x is solved back from the line.
				int y = (int)(slope * x + intercept + 0.5);
				if (y < 0)
				{
					y = 0;
					x = (int)((y - intercept) / slope + 0.5);
				}
				else if (y > height - 1)
				{
					y = height - 1;
					x = (int)((y - intercept) / slope + 0.5);
				}
				// The end point is kept inside the image horizontally in case the back-solved x
				// lands past the right border.
				end = new System.Drawing.Point(x < width ? x : width - 1, y);
			}
			else if (side == EdgeSide.Right)
			{
				int x = 0;
				int y = (int)(slope * x + intercept + 0.5);
				if (y < 0)
				{
					y = 0;
					x = (int)((y - intercept) / slope + 0.5);
				}
				else if (y > height - 1)
				{
					y = height - 1;
					x = (int)((y - intercept) / slope + 0.5);
				}
				// Same construction toward the left border, with x kept from going negative.
				end = new System.Drawing.Point(x < 0 ? 0 : x, y);
			}
			else if (side == EdgeSide.Left)
			{
				// Column sweeps evaluate the line at the bottom row and solve for x. If x leaves
				// the image, x is pinned to a border column and y is recomputed.
				int y = height - 1;
				int x = (int)((y - intercept) / slope + 0.5);
				if (x < 0)
				{
					x = 0;
					y = (int)(slope * x + intercept + 0.5);
				}
				else if (x > width - 1)
				{
					x = width - 1;
					y = (int)(slope * x + intercept + 0.5);
				}
				// Keeps y from passing the bottom row.
				end = new System.Drawing.Point(x, y < height ? y : height - 1);
			}
			else
			{
				// Bottom sweeps aim at row 0 instead and keep y from going negative.
				int y = 0;
				int x = (int)((y - intercept) / slope + 0.5);
				if (x < 0)
				{
					x = 0;
					y = (int)(slope * x + intercept + 0.5);
				}
				else if (x > width - 1)
				{
					x = width - 1;
					y = (int)(slope * x + intercept + 0.5);
				}
				end = new System.Drawing.Point(x, y < 0 ? 0 : y);
			}
		}
		UnboundedBarcodeItem item = LocateAlong(origin, end, scanner, image, side);
		if (item == null)
		{
			return null;
		}
		return item;
	}

	/// <summary>
	/// Re-samples pixels from start to end, run-length encodes them against the scanner's
	/// threshold, and tries each enabled decoder on the result. runStarts collects the first pixel
	/// of every run, and the decoders use these points to trace individual bars.
	/// </summary>
	private static UnboundedBarcodeItem LocateAlong(System.Drawing.Point start, System.Drawing.Point end, RegionScanner scanner, ScanImage image, EdgeSide side)
	{
		LineWalker walker = new LineWalker(start, end);
		int threshold = scanner.GetValue();
		// The line must begin on a pixel no brighter than the threshold, so that run 0 and every
		// even-indexed run are the same colour as the starting bar.
		if (image.GetPixel(start.X, start.Y) > threshold)
		{
			return null;
		}
		EdgeProber prober = new ThresholdComparer();
		bool below = prober.IsBelowLimit(start.X, start.Y, threshold, image);
		IntList runs = new IntList();
		int runIndex = 0;
		// Run 0 already counts the start pixel.
		runs.SetAt(0, 1);
		PointList runStarts = new PointList();
		PointList runEnds = new PointList();
		runStarts.Add(start);
		System.Drawing.Point current = start;
		// The first MoveNext result is consumed without being counted. Only the points from the
		// second step on are classified.
		if (walker.MoveNext())
		{
			while (walker.MoveNext())
			{
				current = walker.CurrentPoint();
				bool currentBelow = prober.IsBelowLimit(walker.CurrentPoint().X, walker.CurrentPoint().Y, threshold, image);
				if (below != currentBelow)
				{
					runIndex++;
					runs.SetAt(runIndex, 1);
					below = currentBelow;
					runStarts.Add(walker.CurrentPoint());
					runEnds.Add(current);
				}
				else
				{
					runs.SetAt(runIndex, runs.GetAt(runIndex) + 1);
				}
			}
			runEnds.Add(walker.CurrentPoint());
		}
		// At least 32 runs are required, and the evenly spaced part found by FindRegularEnd must
		// reach run index 32 or later.
		if (HasTooFewRuns(runs))
		{
			return null;
		}
		int regularEnd = FindRegularEnd(runs);
		if (IsTooShort(regularEnd))
		{
			return null;
		}
		// The run where the even spacing stops must be more than twice the width of run 2. Every
		// decoder below requires this, so without it the method returns null.
		bool wideStart = runs.GetAt(regularEnd) > runs.GetAt(2) * 2;
		UnboundedBarcodeItem result = null;
		UnboundedBarcodeItem found;

		// Decoders are tried in a fixed order, gated by search flag bits 37, 38, 39, 36 and 40.
		// The first non-null result wins, and the remaining decoders are skipped.
		if ((image.SearchFlags() & (1L << 37)) > 0 && wideStart)
		{
			found = DecodeHeightCodeA(runStarts, runs, regularEnd, threshold, image, side, runEnds);
			if (found != null)
			{
				result = found;
			}
		}
		if ((image.SearchFlags() & (1L << 38)) > 0 && wideStart && result == null)
		{
			found = DecodeHeightCodeB(runStarts, runs, regularEnd, threshold, image, side, runEnds);
			if (found != null)
			{
				result = found;
			}
		}
		if ((image.SearchFlags() & (1L << 39)) > 0 && wideStart && result == null)
		{
			found = DecodeTableCode(runStarts, runs, regularEnd, threshold, image, side);
			if (found != null)
			{
				result = found;
			}
		}
		if ((image.SearchFlags() & (1L << 36)) > 0 && wideStart && result == null)
		{
			found = DecodeCodecCode(runStarts, runs, regularEnd, threshold, image, side);
			if (found != null)
			{
				result = found;
			}
		}
		if ((image.SearchFlags() & (1L << 40)) > 0 && wideStart && result == null)
		{
			found = DecodePatternCode(runStarts, runs, regularEnd, threshold, image, side);
			if (found != null)
			{
				result = found;
			}
		}
		if (result == null)
		{
			return null;
		}
		// Points 0 and 2 are opposite corners of the item's rectangle. The item is rejected when
		// it is more than twice as tall as it is wide, so 100 by 40 passes and 30 by 70 does not.
		System.Drawing.Point farCorner = result.Points()[2];
		System.Drawing.Point nearCorner = result.Points()[0];
		int spanX = System.Math.Abs(farCorner.X - nearCorner.X);
		farCorner = result.Points()[2];
		nearCorner = result.Points()[0];
		int spanY = System.Math.Abs(farCorner.Y - nearCorner.Y);
		if (spanY <= 2 * spanX)
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Classifies each even-indexed bar (0, 2, 4 and so on, below limit) by its traced length. It
	/// maps each class to a character, decodes the resulting string with PatternDecoder, and builds
	/// the item's rectangle from the bars.
	/// </summary>
	private static UnboundedBarcodeItem DecodePatternCode(PointList barPoints, IntList runs, int limit, int threshold, ScanImage image, EdgeSide side)
	{
		int key = 2;
		Rectangle area;
		IntList totals = new IntList();
		IntList uppers = new IntList();
		IntList lowers = new IntList();
		PointList tops = new PointList(limit);
		PointList bottoms = new PointList(limit);
		System.Drawing.Point top, bottom;
		int index = 0;
		// Only every second run start is used because, with the dark start enforced in
		// LocateAlong, even indices are bars of the starting colour.
		while (index < barPoints.Count && index < limit)
		{
			if (side == EdgeSide.Top || side == EdgeSide.Right)
			{
				top = PointGeometry.TraceDown(barPoints[index], -1, image, threshold);
				bottom = PointGeometry.TraceDown(barPoints[index], 1, image, threshold);
			}
			else
			{
				top = PointGeometry.TraceRight(barPoints[index], -1, image, threshold);
				bottom = PointGeometry.TraceRight(barPoints[index], 1, image, threshold);
			}
			tops.Add(top);
			bottoms.Add(bottom);
			// The upper extent counts the start pixel itself (+1), so upper + lower is the bar's
			// length in pixels, each part rounded to nearest.
			int upper = (int)(PointGeometry.Distance(top, barPoints[index]) + 0.5) + 1;
			int lower = (int)(PointGeometry.Distance(bottom, barPoints[index]) + 0.5);
			int total = upper + lower;
			totals.Add(total);
			uppers.Add(upper);
			lowers.Add(lower);
			index += 2;
		}
		// Needs exactly three distinct bar lengths, sorted shortest to tallest. Otherwise the bars
		// cannot be classified, and the method returns null.
		int[] heights = ClusterHeights(totals);
		if (heights == null)
		{
			return null;
		}
		StringBuilder pattern = new StringBuilder();
		// Half the shortest length is the matching window. With lengths 10, 20 and 30, a bar of 27
		// counts as tallest (|30 − 27| = 3 < 5).
		int tolerance = heights[0] / 2;
		for (int i = 0; i < totals.Count; i++)
		{
			// The classes are checked in order: close to the tallest length, close to the
			// shortest, otherwise extending more downward than upward, and finally extending more
			// upward.
			if (System.Math.Abs(heights[2] - totals.GetAt(i)) < tolerance)
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else if (System.Math.Abs(heights[0] - totals.GetAt(i)) < tolerance)
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else if (uppers.GetAt(i) <= lowers.GetAt(i))
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
		}
		bool expanded = false;
		string raw = pattern.ToString();
		string text = PatternDecoder.Decode(raw);
		if (text == null)
		{
			return null;
		}
		if (text.Trim() == "")
		{
			return null;
		}
		// A zero-height rectangle means the pattern contains no 'F' character, which ComputeBounds
		// cannot place, so the item is rejected.
		area = ComputeBounds(raw, tops, bottoms, barPoints, image, side, expanded);
		if (area.Height == 0)
		{
			return null;
		}
		// Corners are stored clockwise from top-left. LocateAlong reads indices 0 and 2 for its
		// size check.
		UnboundedBarcodeItem item = new UnboundedBarcodeItem(text.ToCharArray(), EncodingMode.PatternCode);
		item.Points().Add(area.Location);
		item.Points().Add(new System.Drawing.Point(area.Right, area.Top));
		item.Points().Add(new System.Drawing.Point(area.Right, area.Bottom));
		item.Points().Add(new System.Drawing.Point(area.Left, area.Bottom));
		return item;
	}

	/// <summary>
	/// Uses the same bar sampling and classification as DecodePatternCode with a different key. It
	/// accepts only 37, 52 or 67 bars, and its text must pass BarcodeCodec.IsValidCode.
	/// </summary>
	private static UnboundedBarcodeItem DecodeCodecCode(PointList barPoints, IntList runs, int limit, int threshold, ScanImage image, EdgeSide side)
	{
		int key = 8;
		Rectangle area;
		IntList totals = new IntList();
		IntList uppers = new IntList();
		IntList lowers = new IntList();
		PointList tops = new PointList(limit);
		PointList bottoms = new PointList(limit);
		System.Drawing.Point top, bottom;
		int index = 0;
		while (index < barPoints.Count && index < limit)
		{
			if (side == EdgeSide.Top || side == EdgeSide.Right)
			{
				top = PointGeometry.TraceDown(barPoints[index], -1, image, threshold);
				bottom = PointGeometry.TraceDown(barPoints[index], 1, image, threshold);
			}
			else
			{
				top = PointGeometry.TraceRight(barPoints[index], -1, image, threshold);
				bottom = PointGeometry.TraceRight(barPoints[index], 1, image, threshold);
			}
			tops.Add(top);
			bottoms.Add(bottom);
			int upper = (int)(PointGeometry.Distance(top, barPoints[index]) + 0.5) + 1;
			int lower = (int)(PointGeometry.Distance(bottom, barPoints[index]) + 0.5);
			int total = upper + lower;
			totals.Add(total);
			uppers.Add(upper);
			lowers.Add(lower);
			index += 2;
		}
		if (totals.Count != 67 && totals.Count != 37 && totals.Count != 52)
		{
			return null;
		}
		int[] heights = ClusterHeights(totals);
		if (heights == null)
		{
			return null;
		}
		StringBuilder pattern = new StringBuilder();
		int tolerance = heights[0] / 2;
		for (int i = 0; i < totals.Count; i++)
		{
			if (System.Math.Abs(heights[2] - totals.GetAt(i)) < tolerance)
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else if (System.Math.Abs(heights[0] - totals.GetAt(i)) < tolerance)
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else if (uppers.GetAt(i) <= lowers.GetAt(i))
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
		}
		bool expanded = false;
		string raw = pattern.ToString();
		// Decodes first with expanded false. If the text fails validation it decodes again with
		// expanded true. Whichever value produced the accepted text is passed to ComputeBounds.
		string text = BarcodeCodec.Decode(raw, expanded, image);
		if (text == null)
		{
			return null;
		}
		if (text.Trim() == "")
		{
			return null;
		}
		if (!BarcodeCodec.IsValidCode(text))
		{
			expanded = true;
			text = BarcodeCodec.Decode(raw, expanded, image);
		}
		if (text == null)
		{
			return null;
		}
		if (text.Trim() == "")
		{
			return null;
		}
		if (!BarcodeCodec.IsValidCode(text))
		{
			return null;
		}
		area = ComputeBounds(raw, tops, bottoms, barPoints, image, side, expanded);
		if (area.Height == 0)
		{
			return null;
		}
		UnboundedBarcodeItem item = new UnboundedBarcodeItem(text.ToCharArray(), EncodingMode.CodecCode);
		item.Points().Add(area.Location);
		item.Points().Add(new System.Drawing.Point(area.Right, area.Top));
		item.Points().Add(new System.Drawing.Point(area.Right, area.Bottom));
		item.Points().Add(new System.Drawing.Point(area.Left, area.Bottom));
		return item;
	}

	/// <summary>
	/// Reads a code whose bars differ only in length. Each bar from index 2 up to, but not
	/// including, the last two run starts is measured and marked L or H against the mean length.
	/// Groups of five marks are then looked up in StringHelper.SecondTable.
	/// </summary>
	private static UnboundedBarcodeItem DecodeHeightCodeA(PointList barPoints, IntList runs, int limit, int threshold, ScanImage image, EdgeSide side, PointList endPoints)
	{
		IntList heights = new IntList();
		int sum = 0;
		int last = 0;
		int index = 2;
		while (index < barPoints.Count - 2 && index < limit)
		{
			last = index;
			int height = MeasureBar(barPoints[index], image, side, threshold);
			sum += height;
			heights.Add(height);
			index += 2;
		}
		// Takes the bar after the last one measured as the end of the code when it exists. That
		// bar's run end point is preferred over its start point when one was recorded.
		if (last + 2 < barPoints.Count)
		{
			last += 2;
		}
		System.Drawing.Point corner = barPoints[last];
		if (last < endPoints.Count)
		{
			corner = endPoints[last];
		}
		// A bar shorter than the mean gives 'L' and any other bar gives 'H'. With lengths 10, 10,
		// 20 the mean is 13.3, giving L, L, H.
		float average = sum * 1f / heights.Count;
		StringBuilder text = new StringBuilder();
		StringBuilder group = new StringBuilder();
		int groupStart = 0;
		// A group starts only while more than five lengths remain after it. With 23 lengths,
		// groups start at 0, 5, 10 and 15, and lengths 20 to 22 are not read.
		while (groupStart < heights.Count - 5)
		{
			int position = groupStart;
			while (position < heights.Count && position < groupStart + 5)
			{
				group.Append(heights.GetAt(position) < average ? 'L' : 'H');
				position++;
			}
			string pattern = group.ToString();
			// One unknown group rejects the whole code, so a single misread bar yields null rather
			// than partial text.
			if (!StringHelper.SecondTable.Has(pattern))
			{
				return null;
			}
			text.Append(StringHelper.SecondTable.Get(pattern));
			group.Length = 0;
			groupStart += 5;
		}
		if (text.ToString().Trim() == "")
		{
			return null;
		}
		// The rectangle runs from the first run start to the chosen end bar, with its other
		// dimension taken from the first bar's traced length.
		Rectangle area = BoundsBetween(barPoints[0], corner, image, side, threshold);
		UnboundedBarcodeItem item = new UnboundedBarcodeItem(text.ToString().ToCharArray(), EncodingMode.HeightCodeA);
		item.Points().Add(area.Location);
		item.Points().Add(new System.Drawing.Point(area.Right, area.Top));
		item.Points().Add(new System.Drawing.Point(area.Right, area.Bottom));
		item.Points().Add(new System.Drawing.Point(area.Left, area.Bottom));
		return item;
	}

	/// <summary>
	/// Same measurement and grouping as DecodeHeightCodeA, but groups are looked up in
	/// StringHelper.FirstTable, and the item is tagged EncodingMode.HeightCodeB.
	/// </summary>
	private static UnboundedBarcodeItem DecodeHeightCodeB(PointList barPoints, IntList runs, int limit, int threshold, ScanImage image, EdgeSide side, PointList endPoints)
	{
		IntList heights = new IntList();
		int sum = 0;
		int last = 0;
		int index = 2;
		while (index < barPoints.Count - 2 && index < limit)
		{
			last = index;
			int height = MeasureBar(barPoints[index], image, side, threshold);
			sum += height;
			heights.Add(height);
			index += 2;
		}
		if (last + 2 < barPoints.Count)
		{
			last += 2;
		}
		System.Drawing.Point corner = barPoints[last];
		if (last < endPoints.Count)
		{
			corner = endPoints[last];
		}
		float average = sum * 1f / heights.Count;
		StringBuilder text = new StringBuilder();
		StringBuilder group = new StringBuilder();
		int groupStart = 0;
		while (groupStart < heights.Count - 5)
		{
			int position = groupStart;
			while (position < heights.Count && position < groupStart + 5)
			{
				group.Append(heights.GetAt(position) < average ? 'L' : 'H');
				position++;
			}
			string pattern = group.ToString();
			if (!StringHelper.FirstTable.Has(pattern))
			{
				return null;
			}
			text.Append(StringHelper.FirstTable.Get(pattern));
			group.Length = 0;
			groupStart += 5;
		}
		if (text.ToString().Trim() == "")
		{
			return null;
		}
		Rectangle area = BoundsBetween(barPoints[0], corner, image, side, threshold);
		UnboundedBarcodeItem item = new UnboundedBarcodeItem(text.ToString().ToCharArray(), EncodingMode.HeightCodeB);
		item.Points().Add(area.Location);
		item.Points().Add(new System.Drawing.Point(area.Right, area.Top));
		item.Points().Add(new System.Drawing.Point(area.Right, area.Bottom));
		item.Points().Add(new System.Drawing.Point(area.Left, area.Bottom));
		return item;
	}

	/// <summary>
	/// Same bar sampling and four-way classification as DecodePatternCode with its own key. It
	/// requires exactly 65 bars and expands the pattern through BarCodeTables. The result must pass
	/// IsValidCodeLength, with one retry using expanded true.
	/// </summary>
	private static UnboundedBarcodeItem DecodeTableCode(PointList barPoints, IntList runs, int limit, int threshold, ScanImage image, EdgeSide side)
	{
		int key = 1;
		Rectangle area;
		IntList totals = new IntList();
		IntList uppers = new IntList();
		IntList lowers = new IntList();
		PointList tops = new PointList(limit);
		PointList bottoms = new PointList(limit);
		System.Drawing.Point top, bottom;
		int index = 0;
		while (index < barPoints.Count && index < limit)
		{
			if (side == EdgeSide.Top || side == EdgeSide.Right)
			{
				top = PointGeometry.TraceDown(barPoints[index], -1, image, threshold);
				bottom = PointGeometry.TraceDown(barPoints[index], 1, image, threshold);
			}
			else
			{
				top = PointGeometry.TraceRight(barPoints[index], -1, image, threshold);
				bottom = PointGeometry.TraceRight(barPoints[index], 1, image, threshold);
			}
			tops.Add(top);
			bottoms.Add(bottom);
			int upper = (int)(PointGeometry.Distance(top, barPoints[index]) + 0.5) + 1;
			int lower = (int)(PointGeometry.Distance(bottom, barPoints[index]) + 0.5);
			int total = upper + lower;
			totals.Add(total);
			uppers.Add(upper);
			lowers.Add(lower);
			index += 2;
		}
		if (totals.Count != 65)
		{
			return null;
		}
		int[] heights = ClusterHeights(totals);
		if (heights == null)
		{
			return null;
		}
		StringBuilder pattern = new StringBuilder();
		int tolerance = heights[0] / 2;
		for (int i = 0; i < totals.Count; i++)
		{
			if (System.Math.Abs(heights[2] - totals.GetAt(i)) < tolerance)
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else if (System.Math.Abs(heights[0] - totals.GetAt(i)) < tolerance)
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else if (uppers.GetAt(i) <= lowers.GetAt(i))
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
			else
			{
				pattern.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
			}
		}
		if (pattern.ToString().Trim() == "")
		{
			return null;
		}
		bool expanded = false;
		string raw = pattern.ToString();
		string text = BarCodeTables.ExpandPattern(raw, expanded);
		if (text == null)
		{
			return null;
		}
		if (text.Trim() == "")
		{
			return null;
		}
		if (!BarCodeTables.IsValidCodeLength(text))
		{
			expanded = true;
			text = BarCodeTables.ExpandPattern(raw, expanded);
		}
		if (text == null)
		{
			return null;
		}
		if (text.Trim() == "")
		{
			return null;
		}
		if (!BarCodeTables.IsValidCodeLength(text))
		{
			return null;
		}
		area = ComputeBounds(raw, tops, bottoms, barPoints, image, side, expanded);
		if (area.Height == 0)
		{
			return null;
		}
		UnboundedBarcodeItem item = new UnboundedBarcodeItem(text.ToCharArray(), EncodingMode.TableCode);
		item.Points().Add(area.Location);
		item.Points().Add(new System.Drawing.Point(area.Right, area.Top));
		item.Points().Add(new System.Drawing.Point(area.Right, area.Bottom));
		item.Points().Add(new System.Drawing.Point(area.Left, area.Bottom));
		return item;
	}

	/// <summary>
	/// Builds an axis-aligned rectangle for a classified code. Its height is the traced length of
	/// the first bar classified 'F', and its length is the distance from the first run start to the
	/// start of the run just after the last classified bar. The corner comes from that bar's top
	/// end, shifted for right-to-left and bottom-up sweeps.
	/// </summary>
	private static Rectangle ComputeBounds(string pattern, PointList tops, PointList bottoms, PointList barPoints, ScanImage image, EdgeSide side, bool expanded)
	{
		System.Drawing.Point top, bottom;
		int height, length;
		System.Drawing.Point corner;
		int maxY, maxX;
		int first = -1;
		int index = 0;
		while (index < pattern.Length)
		{
			if (pattern[index] == 'F')
			{
				first = index;
				break;
			}
			index++;
		}
		// Returns an empty rectangle when no 'F' is present. Callers detect this through Height ==
		// 0.
		if (first == -1)
		{
			return new Rectangle(0, 0, 0, 0);
		}
		top = tops[first];
		bottom = bottoms[first];
		height = (int)(PointGeometry.Distance(top, bottom) + 0.5);
		// The pattern has one character per bar and bars sit at even run indices. So run start 2 *
		// Length − 1 is the light run after the last bar: for 65 bars, run start 129.
		length = (int)(PointGeometry.Distance(barPoints[0], barPoints[pattern.Length * 2 - 1]) + 0.5);
		corner = tops[first];
		// When the first bar is not 'F', the corner is moved onto the line through the first bar's
		// two traced ends. This places the left edge at the first bar, using the height reference
		// taken from the 'F' bar.
		if (pattern[0] != 'F' && tops[0] != bottoms[0])
		{
			LineSegment2 line = new LineSegment2(tops[0], bottoms[0]);
			corner = line.ProjectOnto(top);
		}
		// Right-to-left sweeps read bars from the far end, so the corner is moved back by the
		// code's length. Bottom-up sweeps move it up by the height.
		if (side == EdgeSide.Right)
		{
			corner.X = corner.X - length;
		}
		if (side == EdgeSide.Bottom)
		{
			corner.Y = corner.Y - height;
		}
		Rectangle heightBounds = image.Bounds();
		maxY = heightBounds.Height - 1;
		Rectangle widthBounds = image.Bounds();
		maxX = widthBounds.Width - 1;
		// Only the corner is clamped into the image. The width and height are returned unchanged,
		// so the rectangle can still extend past the right or bottom border.
		if (corner.X < 0)
		{
			corner.X = 0;
		}
		if (corner.X > maxX)
		{
			corner.X = maxX;
		}
		if (corner.Y < 0)
		{
			corner.Y = 0;
		}
		if (corner.Y > maxY)
		{
			corner.Y = maxY;
		}
		return new Rectangle(corner.X, corner.Y, length, height);
	}

	/// <summary>
	/// Builds a rectangle from one traced bar and the distance between start and end. Top sweeps
	/// trace the bar at start and Right sweeps the bar at end, both vertically. Left and Bottom
	/// sweeps do the same horizontally and swap which distance is width and which is height.
	/// </summary>
	private static Rectangle BoundsBetween(System.Drawing.Point start, System.Drawing.Point end, ScanImage image, EdgeSide side, int threshold)
	{
		System.Drawing.Point corner, opposite;
		int height, width;
		if (side == EdgeSide.Top)
		{
			corner = PointGeometry.TraceDown(start, -1, image, threshold);
			opposite = PointGeometry.TraceDown(start, 1, image, threshold);
			height = (int)(PointGeometry.Distance(corner, opposite) + 0.5);
			width = (int)(PointGeometry.Distance(start, end) + 0.5);
		}
		else if (side == EdgeSide.Right)
		{
			corner = PointGeometry.TraceDown(end, -1, image, threshold);
			opposite = PointGeometry.TraceDown(end, 1, image, threshold);
			height = (int)(PointGeometry.Distance(corner, opposite) + 0.5);
			width = (int)(PointGeometry.Distance(start, end) + 0.5);
		}
		else if (side == EdgeSide.Left)
		{
			corner = PointGeometry.TraceRight(start, -1, image, threshold);
			opposite = PointGeometry.TraceRight(start, 1, image, threshold);
			width = (int)(PointGeometry.Distance(corner, opposite) + 0.5);
			height = (int)(PointGeometry.Distance(start, end) + 0.5);
		}
		else
		{
			corner = PointGeometry.TraceRight(end, -1, image, threshold);
			opposite = PointGeometry.TraceRight(end, 1, image, threshold);
			width = (int)(PointGeometry.Distance(corner, opposite) + 0.5);
			height = (int)(PointGeometry.Distance(start, end) + 0.5);
		}
		return new Rectangle(corner.X, corner.Y, width, height);
	}

	/// <summary>
	/// Rounded pixel distance between the two ends of the bar through point. Column sweeps trace it
	/// horizontally, and row sweeps trace it vertically.
	/// </summary>
	private static int MeasureBar(System.Drawing.Point point, ScanImage image, EdgeSide side, int threshold)
	{
		if (side == EdgeSide.Top || side == EdgeSide.Right)
		{
			System.Drawing.Point upper = PointGeometry.TraceDown(point, -1, image, threshold);
			System.Drawing.Point lower = PointGeometry.TraceDown(point, 1, image, threshold);
			return (int)(PointGeometry.Distance(upper, lower) + 0.5);
		}
		else
		{
			System.Drawing.Point first = PointGeometry.TraceRight(point, -1, image, threshold);
			System.Drawing.Point second = PointGeometry.TraceRight(point, 1, image, threshold);
			return (int)(PointGeometry.Distance(first, second) + 0.5);
		}
	}

	/// <summary>
	/// Reduces a list of bar lengths to exactly three representative lengths, sorted ascending, or
	/// returns null. Distinct values are grouped when neighbours are close relative to the overall
	/// spread, and each group is replaced by its rounded mean.
	/// </summary>
	private static int[] ClusterHeights(IntList values)
	{
		CountTable counts = new CountTable();
		int spread = 0;
		int index;
		// Counts each distinct value, and for each value adds its mean absolute difference from
		// all values, so spread ends up as the mean pairwise difference. For 10, 10, 20, 20, 30,
		// 30 each value contributes 10, so spread is 10.
		for (index = 0; index < values.Count; index++)
		{
			if (counts.Has(values.GetAt(index)))
			{
				int count = (int)counts.Get(values.GetAt(index));
				count++;
				counts.Delete(values.GetAt(index));
				counts.Put((object)values.GetAt(index), (object)count);
			}
			else
			{
				counts.Put((object)values.GetAt(index), (object)1);
			}
			int deviation = 0;
			for (int other = 0; other < values.Count; other++)
			{
				deviation += System.Math.Abs(values.GetAt(index) - values.GetAt(other));
			}
			deviation = (int)(deviation * 1d / values.Count);
			spread += deviation;
		}
		spread = (int)(spread * 1d / values.Count);
		int[] distinct = new int[counts.GetCount()];
		counts.GetKeys().CopyTo(distinct, 0);
		System.Array.Sort<int>(distinct);
		IntList2 clusters = new IntList2();
		index = 0;
		while (index < distinct.Length)
		{
			int total = distinct[index];
			int members = 1;
			index++;
			// Neighbouring distinct values join a group while the gap is below spread / 3,
			// computed in integer arithmetic. With spread 10 the window is 3, so 10, 20 and 30
			// stay three separate clusters.
			while (index < distinct.Length && distinct[index - 1] + spread / 3 > distinct[index])
			{
				total += distinct[index];
				members++;
				index++;
			}
			// Each cluster becomes the rounded mean of its distinct values, not weighted by how
			// often each value occurred.
			clusters.Add((int)(total * 1d / members + 0.5));
		}
		// With more than three clusters, it keeps the clusters bordering the two widest gaps. For
		// clusters 10, 12, 20 and 30 the gaps are 2, 8 and 10, so 12, 20 and 30 are kept and 10 is
		// dropped.
		if (clusters.Count > 3)
		{
			IntList2 selected = new IntList2();
			int[] sorted = new int[clusters.Count];
			int[] gaps = new int[clusters.Count];
			int[] sortedGaps = new int[clusters.Count];
			clusters.CopyTo(sorted, 0);
			System.Array.Sort<int>(sorted);
			for (int k = 0; k < sorted.Length - 1; k++)
			{
				gaps[k] = System.Math.Abs(sorted[k] - sorted[k + 1]);
				sortedGaps[k] = gaps[k];
			}
			System.Array.Sort<int>(sortedGaps);
			// Pairs are scanned from the smallest cluster upward, and scanning stops once three or
			// more values are selected. Duplicates from adjacent pairs are removed next.
			for (int k = 0; k < gaps.Length - 1; k++)
			{
				if (gaps[k] == sortedGaps[sortedGaps.Length - 1] || gaps[k] == sortedGaps[sortedGaps.Length - 2])
				{
					selected.Add(sorted[k]);
					selected.Add(sorted[k + 1]);
				}
				if (selected.Count >= 3)
				{
					break;
				}
			}
			clusters.Clear();
			for (int k = 0; k < selected.Count; k++)
			{
				int value = selected.ValueAt(k);
				if (!clusters.Contains(value))
				{
					clusters.Add(value);
				}
			}
			// When the selection did not leave three values, the values are sorted as four and the
			// two nearest neighbours are merged into their rounded mean. For 10, 11, 20 and 30,
			// the closest pair 10 and 11 is merged, giving 20, 30 and 11.
			if (clusters.Count != 3)
			{
				int[] four = new int[4];
				clusters.CopyTo(four);
				System.Array.Sort<int>(four);
				int[] steps = new int[3];
				steps[0] = System.Math.Abs(four[0] - four[1]);
				steps[1] = System.Math.Abs(four[1] - four[2]);
				steps[2] = System.Math.Abs(four[2] - four[3]);
				System.Array.Sort<int>(steps);
				clusters.Clear();
				if (steps[0] == System.Math.Abs(four[0] - four[1]))
				{
					clusters.Add(four[2]);
					clusters.Add(four[3]);
					clusters.Add((int)(1d * (four[1] + four[0]) / 2d + 0.5));
				}
				else if (steps[0] == System.Math.Abs(four[1] - four[2]))
				{
					clusters.Add(four[0]);
					clusters.Add(four[3]);
					clusters.Add((int)(1d * (four[1] + four[2]) / 2d + 0.5));
				}
				else if (steps[0] == System.Math.Abs(four[2] - four[3]))
				{
					clusters.Add(four[0]);
					clusters.Add(four[1]);
					clusters.Add((int)(1d * (four[2] + four[3]) / 2d + 0.5));
				}
			}
		}
		// Any count other than three at this point means the bars could not be split into three
		// length classes.
		if (clusters.Count < 3)
		{
			return null;
		}
		if (clusters.Count > 3)
		{
			return null;
		}
		int[] result = new int[3];
		clusters.CopyTo(result);
		System.Array.Sort<int>(result);
		return result;
	}

	/// <summary>
	/// Fewer than 32 runs is too few to hold any of the codes read here.
	/// </summary>
	private static bool HasTooFewRuns(IntList runs)
	{
		return runs.Count < 32;
	}

	/// <summary>
	/// The evenly spaced section must reach at least run index 32.
	/// </summary>
	private static bool IsTooShort(int length)
	{
		return length < 32;
	}

	/// <summary>
	/// Walks the odd-indexed runs, the gaps of the opposite colour to the starting bar, two at a
	/// time from run 1. It stops at the first run that differs from the running mean by more than
	/// half of the smaller of that run and the mean. The returned index is that run's, or the
	/// position where the walk ran out of runs.
	/// </summary>
	private static int FindRegularEnd(IntList runs)
	{
		if (HasTooFewRuns(runs))
		{
			return -1;
		}
		int sum = 0;
		int count = 0;
		float mean = runs.GetAt(1);
		int index = 1;
		while (index < runs.Count - 2)
		{
			// With gaps 3, 3 and 4, the 4 passes (|4 − 3| = 1 ≤ min(4, 3) / 2 = 1.5) and the mean
			// becomes 3.33. A following gap of 8 fails (4.67 > 1.67), and its index is returned.
			float tolerance = Math.Min(runs.GetAt(index), mean) / 2f;
			if (!(Math.Abs(runs.GetAt(index) - mean) <= tolerance))
			{
				break;
			}
			sum = sum + runs.GetAt(index);
			count++;
			mean = sum * 1f / count;
			index = index + 2;
		}
		return index;
	}

	/// <summary>
	/// Counts how many runs from start, stepping two at a time, each stay close to the next one. It
	/// returns 0 when fewer than 2 * minimum − 1 runs remain from start.
	/// </summary>
	private static int CountRegularRuns(IntList runs, int start, int minimum)
	{
		float mean = 0;
		int count = 0;
		float sum = 0;
		if (start + 2 * minimum - 1 > runs.Count)
		{
			return 0;
		}
		sum = runs.GetAt(start);
		mean = runs.GetAt(start);
		count = 1;
		int index = start;
		while (index + 2 < runs.Count)
		{
			int current = runs.GetAt(index);
			int next = runs.GetAt(index + 2);
			// The allowed difference is the smaller of half the smaller run and half the running
			// mean, and it must be strictly exceeded to stop. Runs 3 and 4 pass (1 < 1.5), but 3
			// and 5 fail.
			float tolerance = Math.Min(current, next) / 2f;
			tolerance = Math.Min(tolerance, mean / 2f);
			if (!(Math.Abs(current - next) < tolerance))
			{
				break;
			}
			count++;
			sum = sum + next;
			mean = sum / count;
			index = index + 2;
		}
		return count;
	}

	/// <summary>
	/// Tells the helpers which sweep produced a candidate. Top and Right are row sweeps,
	/// left-to-right and right-to-left, and trace bars vertically. Left and Bottom are column
	/// sweeps, downward and upward, and trace bars horizontally.
	/// </summary>
	private enum EdgeSide
	{
		Top,
		Left,
		Right,
		Bottom
	}

}
