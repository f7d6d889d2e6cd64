/*
 * Represents a vertical interval by its top and a non-negative height, and merges two overlapping
 * intervals into one covering both. Intersects tests overlap through one-unit-wide RectangleF
 * values, and Union calls it first, so only overlapping spans merge.
 */
using System;
using System.Drawing;

internal class VerticalSpan
{
	private float top;

	private float height;

	public float Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	public float Height
	{
		get
		{
			return height;
		}
		set
		{
			int key = 9;
			// Negative heights are rejected so Top + Height never lies above Top; zero is allowed.
			if (value < 0f)
			{
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), value, LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
			}
			height = value;
		}
	}

	public VerticalSpan()
	{
	}

	public VerticalSpan(float top, float height)
	{
		int key = 5;
		if (height < 0f)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), height, LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
		}
		Top = top;
		Height = height;
	}

	public static VerticalSpan Union(VerticalSpan first, VerticalSpan second)
	{
		int key = 6;
		if (first == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
		}
		if (second == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
		}
		if (!first.Intersects(second))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
		}
		VerticalSpan span = new VerticalSpan();
		float newTop = Math.Min(first.Top, second.Top);
		// The bottom is the larger end; for example, spans (0,10) and (5,10) give top 0 and height
		// 15.
		float newHeight = Math.Max(first.Top + first.Height, second.Top + second.Height) - newTop;
		span.Top = newTop;
		span.Height = newHeight;
		return span;
	}

	public bool Intersects(VerticalSpan other)
	{
		int key = 18;
		if (other == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", key));
		}
		// Edges are compared strictly, so spans that only touch, like (0,10) and (10,5), do not
		// intersect and Union throws for them.
		RectangleF value = new RectangleF(0f, Top, 1f, Height);
		RectangleF rect = new RectangleF(0f, other.Top, 1f, other.Height);
		return value.IntersectsWith(rect);
	}
}
