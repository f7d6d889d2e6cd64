/*
 * Models a one-dimensional span from Start to Start + Length, and both the constructor and the
 * Length setter keep Length non-negative. Overlap is tested by placing each span on the vertical
 * side of a one-unit-wide RectangleF, and Union joins two overlapping spans into one span that
 * covers both.
 */
using System;
using System.Drawing;

using LanvoDex.Actions;



internal class Extent
{
	private float start;

	private float length;

	public Extent()
	{
	}

	public Extent(float start, float length)
	{

		if (length < 0f)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 13), length, PdfNamedAction.DecryptString("", 13));
		}
		this.Start = start;
		this.Length = length;
	}

	public float Start
	{
		get
		{
			return this.start;
		}
		set
		{
			this.start = value;
		}
	}

	public float Length
	{
		get
		{
			return this.length;
		}
		set
		{
			if (value < 0f)
			{
				throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 11), value, PdfNamedAction.DecryptString("", 11));
			}
			this.length = value;
		}
	}

	public static Extent Union(Extent first, Extent second)
	{
		if (first == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
		}
		if (second == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
		}
		// Spans that only touch do not count as intersecting. For example, (0,2) and (2,3) fail
		// the strict edge comparison, so Union throws for them.
		if (!first.IntersectsWith(second))
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 9));
		}
		Extent result = new Extent();
		float start = Math.Min(first.Start, second.Start);
		// Example: (2,3) and (4,5) give start 2 and end max(5, 9) = 9, so the length is 7.
		float length = Math.Max(first.Start + first.Length, second.Start + second.Length) - start;
		result.Start = start;
		result.Length = length;
		return result;
	}

	public bool IntersectsWith(Extent other)
	{
		if (other == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
		}
		RectangleF thisRect = new RectangleF(0f, this.Start, 1f, this.Length);
		RectangleF otherRect = new RectangleF(0f, other.Start, 1f, other.Length);
		return thisRect.IntersectsWith(otherRect);
	}
}
