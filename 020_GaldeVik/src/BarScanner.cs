/*
 * Finds rectangular barcode regions in a grayscale image by testing every eighth row for a start
 * pattern and walking up to the topmost row where it appears. From there it measures bar height
 * from downward column traces, locates the end pattern and reads segments between the two.
 * Accepted regions are filtered for bad bounds, then regions with near-equal left edges are
 * merged.
 */
using System;
using System.Drawing;

internal class BarScanner
{
	/// <summary>
	/// Extra rows skipped below an accepted region, on top of RowStep.
	/// </summary>
	private const int RowGap = 2;
	private const int RowStep = 8;

	internal RegionList ScanBarRegions(GrayImage image)
	{
		RegionList regions = new RegionList();
		int height = image.GetBounds().Height;
		int y = 0;
		while (y < height)
		{
			Point start = FindEdge(y, true, 1, image);
			if (start.X >= 0 && start.Y >= 0)
			{
				// Walk upward while the start pattern is still found, so row ends one above the
				// topmost matching row, or at -1.
				int row = y;
				while (row >= 0)
				{
					Point probe = FindEdge(row, true, 1, image);
					if (probe.X < 0 || probe.Y < 0)
					{
						break;
					}
					row--;
				}
				// Re-confirm the start on three rows two pixels apart beginning at that top row;
				// one matching row alone is not accepted.
				start = FindEdge(row + 1, true, 3, image);
				if (start.X >= 0 && start.Y >= 0)
				{
					RegionTracer tracer = new RegionTracer(start.X, start.Y, start.X, height - 1, image, null);
					RunList runs = tracer.ComputeRow(tracer.Trace());
					RegionTracer tracer2 = new RegionTracer(start.X + 1, start.Y, start.X + 1, height - 1, image, null);
					RunList runs2 = tracer2.ComputeRow(tracer2.Trace());
					// The first run of a downward column trace is the bar's vertical extent; the
					// longer of two neighbouring columns wins, e.g. start.Y 100 with first runs 30
					// and 32 gives top.Y 132.
					Point top = new Point(start.X, Math.Max(start.Y + runs.ValueAt(0), start.Y + runs2.ValueAt(0)));
					Point edge = FindEdge(start.Y, false, 3, image);
					Point end = new Point(edge.X, top.Y);
					if (end.Y > y)
					{
						BarcodeSegment[] segments = ReadSegments(start, edge, image);
						if (segments != null && segments.Length >= 2)
						{
							Rectangle bounds = new Rectangle(start.X, start.Y, edge.X - start.X, end.Y - edge.Y);
							regions.Add(new BoundedRegion(bounds, segments));
							// With RowStep added below, scanning resumes ten rows under the
							// region's bottom.
							y = end.Y + RowGap;
						}
					}
				}
			}
			y += RowStep;
		}
		// Invalid bounds are dropped before merging so they cannot stretch a valid region.
		RemoveInvalid(regions);
		MergeAligned(regions);
		return regions;
	}

	/// <summary>
	/// Traces count rows two pixels apart, and each must have at least 21 runs. It finds the
	/// pattern position in each: ScanForPattern when scan is true, LocatePattern otherwise. Every
	/// position must lie within 2 of every other, else (-1,-1). For example, 40, 41 and 42 give
	/// (41, row).
	/// </summary>
	private Point FindEdge(int row, bool scan, int count, GrayImage image)
	{
		PathList paths = new PathList();
		for (int i = 0; i < count; i++)
		{
			int y = row + 2 * i;
			if (y >= image.GetBounds().Height)
			{
				break;
			}
			RegionTracer tracer = new RegionTracer(0, y, image.GetBounds().Width - 1, y, image, null);
			RunList runs = tracer.ComputeRow(tracer.Trace());
			if (runs.Count < 21)
			{
				break;
			}
			paths.Add(Normalize(runs, new Point(0, y), image));
		}
		if (paths.Count < count)
		{
			return new Point(-1, -1);
		}
		RunList positions = new RunList();
		for (int i = 0; i < count; i++)
		{
			int position;
			if (scan)
			{
				position = new PatternDetector().ScanForPattern(paths.PathAt(i), row + i * 2, image);
			}
			else
			{
				position = new PatternDetector().LocatePattern(paths.PathAt(i), row + i * 2, image);
			}
			if (position >= 0)
			{
				positions.Add(position);
			}
		}
		if (positions.Count < count)
		{
			return new Point(-1, -1);
		}
		for (int i = 0; i < positions.Count; i++)
		{
			for (int j = i + 1; j < positions.Count; j++)
			{
				if (Math.Abs(positions.ValueAt(i) - positions.ValueAt(j)) > 2)
				{
					return new Point(-1, -1);
				}
			}
		}
		return new Point(positions.Sum() / count, row);
	}

	private BarcodeSegment[] ReadSegments(Point start, Point end, GrayImage image)
	{
		RegionTracer tracer = new RegionTracer(start.X, start.Y, end.X, end.Y, image, null);
		RunList runs = tracer.ComputeRow(tracer.Trace());
		if (runs.Count < 21)
		{
			return null;
		}
		RunList normalized = Normalize(runs, start, image);
		return new PatternDetector().SelectPatternTable(normalized);
	}

	/// <summary>
	/// Folds single-pixel runs that IsEdge marks as a vertical glitch into the previous run, or
	/// into the next one at index 0. For example, [3,1,4] becomes [4,4]. The input list is copied,
	/// not changed.
	/// </summary>
	private RunList Normalize(RunList runs, Point origin, GrayImage image)
	{
		RunList result = runs.Copy();
		for (int i = 0; i < result.Count; i++)
		{
			if (result.ValueAt(i) != 1)
			{
				continue;
			}
			int x;
			if (i == 0)
			{
				x = origin.X;
			}
			else
			{
				x = result.SumRange(0, i) + origin.X;
			}
			if (!IsEdge(new Point(x, origin.Y), image))
			{
				continue;
			}
			if (i != 0)
			{
				result.SetValue(i - 1, result.ValueAt(i - 1) + result.ValueAt(i));
			}
			else
			{
				result.SetValue(i + 1, result.ValueAt(i + 1) + result.ValueAt(i));
			}
			result.RemoveAt(i);
			// Re-check the same index, which now holds the following run.
			i--;
		}
		return result;
	}

	/// <summary>
	/// A pixel is dark below 128. It returns true when the pixel differs from the one above while
	/// the pixels above and below match, as with light, dark, light. Neighbours outside the image
	/// count as dark.
	/// </summary>
	private static bool IsEdge(Point point, GrayImage image)
	{
		bool current = image.GetPixel(point.X, point.Y) < 128;
		bool above = true;
		if (point.Y > 0)
		{
			above = image.GetPixel(point.X, point.Y - 1) < 128;
		}
		bool below = true;
		if (point.Y < image.GetBounds().Height - 1)
		{
			below = image.GetPixel(point.X, point.Y + 1) < 128;
		}
		if (current == above)
		{
			return false;
		}
		return above == below;
	}

	/// <summary>
	/// Merges later regions whose left edge is within 2 pixels into the earlier one. For example, Y
	/// 10 H 20 with Y 40 H 15 gives gap 10 and H 45, covering rows 10 to 55.
	/// </summary>
	private static void MergeAligned(RegionList regions)
	{
		for (int i = 0; i < regions.Count; i++)
		{
			BoundedRegion region = regions[i];
			for (int j = i + 1; j < regions.Count; j++)
			{
				BoundedRegion other = regions[j];
				if (Math.Abs(region.Bounds.X - other.Bounds.X) <= 2)
				{
					int gap = Math.Abs(other.Bounds.Y - (region.Bounds.Y + region.Bounds.Height));
					region.Bounds.Y = Math.Min(region.Bounds.Y, other.Bounds.Y);
					region.Bounds.Height += other.Bounds.Height + gap;
					regions.RemoveAt(j);
					j--;
				}
			}
		}
	}

	private static void RemoveInvalid(RegionList regions)
	{
		for (int i = 0; i < regions.Count; i++)
		{
			BoundedRegion region = regions[i];
			if (region.Bounds.X < 0 || region.Bounds.Y < 0 || region.Bounds.Width <= 0 || region.Bounds.Height <= 0)
			{
				regions.RemoveAt(i);
				i--;
			}
		}
	}

	public BarScanner()
	{
	}
}
