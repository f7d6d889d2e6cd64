/*
 * Turns a scaled point list into closed contours collected in a BitmapData2, negating every y
 * unless invertY is false. Points flagged by ndd() or ndf() become single-point entries. Any other
 * point yields a BezierSegment2 through the previous point, itself and the next point, or through
 * a midpoint when the next point is not flagged either. A point flagged by nde() ends a contour,
 * and the saved start closes it.
 */
using System.Drawing;

internal class PathRenderer
{
	private const int UnitsPerEm = 1024;

	private readonly SegmentList2 segments;

	private PathPoint contourStart;

	public PathRenderer(int resolution)
	{
		// The scale is 1024 divided by resolution. For example, resolution 2048 gives 0.5, so each
		// coordinate is halved before rounding.
		this.segments = new SegmentList2(1024f / (float)resolution);
	}

	public SegmentList2 Path()
	{
		return this.segments;
	}

	public BitmapData2 Flatten()
	{
		return this.Flatten(true);
	}

	public BitmapData2 Flatten(bool invertY)
	{
		int num;
		if (invertY)
		{
			num = -1;
		}
		else
		{
			num = 1;
		}
		BitmapData2 result = new BitmapData2();
		ClipNode contour = new ClipNode();
		// At least one point is required: index 0 of an empty list returns null, and calling ndd
		// on it throws.
		this.contourStart = this.segments[0];
		this.contourStart.ndd(true);
		PathPoint previous = this.contourStart;
		contour.ets(new PathSegmentList(new float[]
		{
			this.contourStart.ndb(),
			(float)num * this.contourStart.ndc()
		}));
		int i = 1;
		// The loop runs one step past the last point. segments[Count] is null, so BeginContour
		// returns the current start without replacing it, closing the last contour back to its
		// first point.
		while (i <= this.segments.Count())
		{
			PathPoint current;
			if (i >= this.segments.Count() || previous.nde())
			{
				current = this.BeginContour(this.segments[i]);
			}
			else
			{
				current = this.segments[i];
			}
			if (current.ndd() || current.ndf())
			{
				contour.ets(new PathSegmentList(new float[]
				{
					current.ndb(),
					(float)num * current.ndc()
				}));
			}
			else
			{
				PathPoint next;
				if (i + 1 >= this.segments.Count() || current.nde())
				{
					next = this.BeginContour(this.segments[i + 1]);
				}
				else
				{
					next = this.segments[i + 1];
				}
				if (next.ndd())
				{
					contour.ets(new BezierSegment2(new PointF((float)previous.ndb(), (float)num * previous.ndc()), new PointF((float)current.ndb(), (float)num * current.ndc()), new PointF((float)next.ndb(), (float)num * next.ndc())));
					previous = current;
					current = next;
					// The next point was used as the curve's end, so i skips past it.
					i++;
				}
				else
				{
					// The distance to next is halved on each axis through AngleMath.wqf. If next
					// lies 20 units right of current, wqf receives 10.
					int width = AngleMath.wqf((float)(next.ndb() - current.ndb()) / 2f);
					int height = AngleMath.wqf((float)(next.ndc() - current.ndc()) / 2f);
					PathPoint middle = new PathPoint(width, height, current.ndb() + width, current.ndc() + height, true, false);
					contour.ets(new BezierSegment2(new PointF((float)previous.ndb(), (float)num * previous.ndc()), new PointF((float)current.ndb(), (float)num * current.ndc()), new PointF((float)middle.ndb(), (float)num * middle.ndc())));
					previous = current;
					current = middle;
				}
			}
			if (previous.nde())
			{
				contour = CloseContour(contour, result);
				if (i < this.segments.Count())
				{
					current = this.segments[i];
				}
			}
			previous = current;
			i++;
		}
		if (this.contourStart != null)
		{
			contour.ets(new PathSegmentList(new float[]
			{
				this.contourStart.ndb(),
				(float)num * this.contourStart.ndc()
			}));
		}
		CloseContour(contour, result);
		return result;
	}

	/// <summary>
	/// Callers must keep the returned fresh ClipNode, because it starts the next contour.
	/// </summary>
	private static ClipNode CloseContour(ClipNode contour, BitmapData2 result)
	{
		contour.hyv(true);
		result.ets(contour);
		return new ClipNode();
	}

	private PathPoint BeginContour(PathPoint point)
	{
		PathPoint previousStart = this.contourStart;
		if (point != null)
		{
			this.contourStart = point;
			this.contourStart.ndd(true);
		}
		return previousStart;
	}
}
