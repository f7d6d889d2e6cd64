/*
 * Fits a straight line to the connected patch of pixels around a seed that share the seed's state
 * under an edge prober. FitLine marks the seed visited, and the recursive Walk then gathers
 * eight-connected neighbours into a region. FitLine fits slope and intercept to that region by
 * least squares and records the patch's extreme points. Walk shares the visited bit set with
 * FitLine and empties the region to signal an oversize patch, which makes FitLine return null.
 * CollectPoints later filters the stored region against the fitted line and caches the result.
 */
using System.Drawing;

internal class TracedLine : Line {
	private Point leftmost;
	private Point rightmost;
	private Point topmost;
	private Point bottommost;
	/// <summary>
	/// points holds the traced region; collectedPoints caches the CollectPoints result and stays
	/// null until its first call.
	/// </summary>
	private PointList points;
	private PointList collectedPoints;

	private TracedLine(Point leftmost, Point rightmost, Point topmost, Point bottommost, float slope, float intercept, PointList points) : base(slope, intercept)
	{
		this.leftmost = leftmost;
		this.rightmost = rightmost;
		this.topmost = topmost;
		this.bottommost = bottommost;
		this.points = points;
	}

	internal PointList Points {
		get { return this.points; }
	}

	internal static TracedLine FitLine(Point seed, int threshold, BinaryImage image, EdgeProber prober)
	{
		EdgeProber activeProber = prober;
		if (activeProber == null)
		{
			activeProber = new ThresholdComparer();
		}

		Rectangle bounds = image.GetBounds();
		// One bit per pixel, indexed width * y + x, shared across the whole recursive walk.
		BitSet visited = new BitSet(bounds.Width * bounds.Height, false);
		PointList region = new PointList(100);
		bool seedState = activeProber.IsBelowLimit(seed.X, seed.Y, threshold, image);
		visited.SetBit(bounds.Width * seed.Y + seed.X, true);
		region.Add(seed);
		Walk(seed, region, threshold, seedState, image, visited, activeProber);

		// Zero or one point, including a region that Walk emptied, yields no line.
		if (region.Count <= 1)
		{
			return null;
		}

		float sumX = 0f;
		float sumY = 0f;
		float sumXX = 0f;
		float sumXY = 0f;
		Point top = region[0];
		Point bottom = region[0];
		Point left = region[0];
		Point right = region[0];

		for (int i = 0; i < region.Count; i++)
		{
			Point point = region[i];
			if (point.Y < top.Y)
			{
				top = point;
			}
			if (point.Y > bottom.Y)
			{
				bottom = point;
			}
			if (point.X < left.X)
			{
				left = point;
			}
			if (point.X > right.X)
			{
				right = point;
			}
			sumY += point.Y;
			sumXX += point.X * point.X;
			sumX += point.X;
			sumXY += point.X * point.Y;
		}

		// Least squares example: for (0,0),(1,1),(2,2), n=3, sumX=3, sumXX=5, sumXY=5 and sumY=3.
		// The denominator is 6, the slope is 1 and the intercept is 0. If every x is equal the
		// denominator is 0, so the patch extent below flags the line as vertical.
		float denominator = region.Count * sumXX - sumX * sumX;
		float slope = (region.Count * sumXY - sumX * sumY) / denominator;
		float intercept = (sumXX * sumY - sumX * sumXY) / denominator;
		TracedLine line = new TracedLine(left, right, top, bottom, slope, intercept, region);

		// A nonzero slope over distinct X values is kept; otherwise the patch extent decides, e.g.
		// width 10 and height 2 gives a horizontal line at (top + bottom) / 2, rounded.
		if (slope != 0f && denominator != 0f)
		{
			return line;
		}

		int width = right.X - left.X;
		int height = bottom.Y - top.Y;
		if (height <= width)
		{
			line.IsHorizontal = true;
			line.HorizontalY = (int)((bottom.Y + top.Y) / 2f + 0.5f);
		}
		else
		{
			line.IsVertical = true;
			line.VerticalX = (int)((right.X + left.X) / 2f + 0.5f);
		}
		return line;
	}

	internal static void Walk(Point current, PointList region, int threshold, bool state, BinaryImage image, BitSet visited, EdgeProber prober)
	{
		// Past 300 points the region is cleared, and each caller returns once it sees the count at
		// zero.
		if (region.Count > 300)
		{
			region.Clear();
			return;
		}

		Rectangle bounds = image.GetBounds();
		if (!IsInside(current, bounds))
		{
			return;
		}

		for (int dy = -1; dy <= 1; dy++)
		{
			for (int dx = -1; dx <= 1; dx++)
			{
				if (dx == 0 && dy == 0)
				{
					continue;
				}
				Point neighbour = new Point(current.X + dx, current.Y + dy);
				if (!IsInside(neighbour, bounds))
				{
					continue;
				}
				int index = bounds.Width * neighbour.Y + neighbour.X;
				if (visited.GetBit(index))
				{
					continue;
				}
				// The pixel is marked before the state test, so a pixel of the other state is
				// probed only once.
				visited.SetBit(index, true);
				if (prober.IsBelowLimit(neighbour.X, neighbour.Y, threshold, image) != state)
				{
					continue;
				}
				region.Add(neighbour);
				Walk(neighbour, region, threshold, state, image, visited, prober);
				if (region.Count == 0)
				{
					return;
				}
			}
		}
	}

	private static bool IsInside(Point point, Rectangle bounds)
	{
		return point.X >= 0 && point.Y >= 0 && point.X < bounds.Width && point.Y < bounds.Height;
	}

	/// <summary>
	/// Keeps only points whose inverse projection lands on their own X, sorts them by Y and caches
	/// the list, so later flag changes on the line are not reflected.
	/// </summary>
	internal PointList CollectPoints()
	{
		if (this.collectedPoints != null)
		{
			return this.collectedPoints;
		}

		this.collectedPoints = new PointList();
		for (int i = 0; i < this.Points.Count; i++)
		{
			Point projected = this.ProjectInverse(this.Points[i]);
			if (projected.X == this.Points[i].X)
			{
				this.collectedPoints.Add(projected);
			}
		}
		this.collectedPoints.SortByY();
		return this.collectedPoints;
	}
}
