/*
 * Samples a traced path of the image into a byte list, then run-length encodes it by whether each
 * sample passes the matcher against a threshold. ComputeRow calls ComputeRegion, and both cache
 * their results on first use. With a mask, the path's points are kept too, so each sample index
 * can be mapped back to image coordinates and masked cells skipped.
 */
using System;
using System.Drawing;

internal class RegionScanner : RegionTracer
{
	internal RegionScanner(int x0, int y0, int x1, int y1, ScanContext context, ScanOptions2 options, BitSet mask, CellMatcher matcher) : base(x0, y0, x1, y1, context, options)
	{
		this.Setup(context, mask, matcher);
	}

	private void Setup(ScanContext context, BitSet mask, CellMatcher matcher)
	{
		this.width = context.ImageBounds.Width;
		this.height = context.ImageBounds.Height;
		bool flag = mask != null;
		if (flag)
		{
			// Points are only collected when a mask is given, since only the mask test needs them.
			this.points = new PointList4(Math.Max(context.ImageBounds.Width, context.ImageBounds.Height));
			this.hasMask = (mask != null);
			this.mask = mask;
		}
		bool flag2 = matcher != null;
		if (flag2)
		{
			this.matcher = matcher;
		}
		else
		{
			this.matcher = new LessThanComparer();
		}
	}

	internal override ByteSource ComputeRegion()
	{
		bool flag = this.ResultRegion != null;
		ByteSource result;
		if (flag)
		{
			result = this.ResultRegion;
		}
		else
		{
			// Pixel values come in enumerator order, which the run list and the point list both
			// rely on.
			SimpleByteList list = new SimpleByteList();
			this.Enumerator.Reset();
			while (this.Enumerator.MoveNext())
			{
				Point point = this.Enumerator.CurrentPoint();
				list.Add(this.Projection.GetPixel(point.X, point.Y));
				if (this.points != null)
				{
					this.points.Add(point);
				}
			}
			this.ResultRegion = new ArrayByteSource(list.ToByteArray());
			result = this.ResultRegion;
		}
		return result;
	}

	internal Point[] Points()
	{
		return this.points.ToPointArray();
	}

	internal override RunList ComputeRow(int threshold)
	{
		bool flag = this.CurrentRow != null;
		RunList result;
		if (flag)
		{
			result = this.CurrentRow;
		}
		else
		{
			// Runs alternate between the two matcher outcomes, starting with the outcome of the
			// first sample.
			RunList runs = new RunList(Math.Max(this.Projection.ImageBounds.Height, this.Projection.ImageBounds.Width));
			runs.Set(0, 0);
			int num = 0;
			bool flag2 = true;
			// Uses the configured matcher field.
			CellMatcher matcher = this.matcher;
			ByteSource source = this.ComputeRegion();
			if (source.Count() > 0)
			{
				flag2 = matcher.IsLess(source.ValueAt(0), threshold);
			}
			// Example: samples classed true,true,false,false,true give runs 2,2,1.
			for (int i = 0; i < source.Count(); i++)
			{
				bool masked = false;
				if (this.hasMask)
				{
					Point point = this.points.PointAt(i);
					masked = this.IsSet(point.X, point.Y);
				}
				// A masked sample never starts a new run; it only lengthens the current one.
				bool flag3 = !masked && matcher.IsLess(source.ValueAt(i), threshold) != flag2;
				if (flag3)
				{
					flag2 = !flag2;
					runs.Set(++num, 0);
				}
				runs.Set(num, runs.Get(num) + 1);
			}
			// Later calls return this cached row whatever threshold they pass.
			this.CurrentRow = runs;
			result = this.CurrentRow;
		}
		return result;
	}

	internal bool HasMask()
	{
		return this.hasMask;
	}

	internal bool IsSet(int x, int y)
	{
		// The mask is a row-major bit set over the image width.
		return this.mask.Get(this.width * y + x);
	}

	private PointList4 points;

	private BitSet mask;

	private int width;

	private int height;

	private CellMatcher matcher;

	private bool hasMask;
}
