/*
 * Stores a one-dimensional span as a start and a non-negative length. It tests overlap by treating
 * each span as the height of a RectangleF, and merges two overlapping spans into one span that
 * covers both.
 */
using System;
using System.Drawing;

internal class Interval
{
	private float start;

	private float length;

	public float GetStart()
	{
		return start;
	}

	public void SetStart(float value)
	{
		start = value;
	}

	public float GetLength()
	{
		return length;
	}

	public void SetLength(float value)
	{
		if (value < 0f)
		{
			throw new ArgumentOutOfRangeException("size", value, "Height can not be less that zero");
		}
		length = value;
	}

	public Interval()
	{
	}

	public Interval(float start, float length)
	{
		if (length < 0f)
		{
			throw new ArgumentOutOfRangeException("size", length, "Height can not be less that zero");
		}
		SetStart(start);
		SetLength(length);
	}

	/// <summary>
	/// Both spans must overlap. For start 0 length 5 and start 3 length 4, the ends are 5 and 7, so
	/// the result starts at 0 with length 7.
	/// </summary>
	public static Interval Union(Interval first, Interval second)
	{
		if (first == null)
		{
			throw new ArgumentNullException("b1");
		}
		if (second != null)
		{
			if (first.Overlaps(second))
			{
				Interval result = new Interval();
				float newStart = Math.Min(first.GetStart(), second.GetStart());
				float newLength = Math.Max(first.GetStart() + first.GetLength(), second.GetStart() + second.GetLength()) - newStart;
				result.SetStart(newStart);
				result.SetLength(newLength);
				return result;
			}
			throw new ArgumentException("b2");
		}
		throw new ArgumentNullException("b2");
	}

	public bool Overlaps(Interval other)
	{
		if (other == null)
		{
			throw new ArgumentNullException("targetRange");
		}
		// IntersectsWith uses strict comparisons, so spans that only touch at an end, or that have
		// zero length, do not count as overlapping.
		RectangleF own = new RectangleF(0f, GetStart(), 1f, GetLength());
		RectangleF target = new RectangleF(0f, other.GetStart(), 1f, other.GetLength());
		return own.IntersectsWith(target);
	}
}
