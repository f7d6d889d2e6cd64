/*
 * Plain mutable record of layout values: eight private integers reached only through Get/Set
 * pairs, and twelve internal fields (integers, a bool and a SegmentInfo) read and written
 * directly. CopyFrom and CreateArray are the only members that do more than return or assign one
 * field.
 */
using System;

internal class LayoutState2
{
	private int left;

	private int top;

	private int right;

	private int bottom;

	private int advance;

	private int ascent;

	private int descent;

	private int leading;

	internal int weight;

	internal int style;

	internal int flags;

	internal int size;

	internal bool bold;

	internal int index;

	internal int offset;

	internal int length;

	internal int count;

	internal int stride;

	internal int mode;

	internal SegmentInfo segment;

	internal LayoutState2()
	{
	}

	/// <summary>
	/// Assigns all twenty fields from other, so afterwards this instance matches it in every value;
	/// segment is assigned as it stands.
	/// </summary>
	internal void CopyFrom(LayoutState2 other)
	{
		left = other.left;
		top = other.top;
		right = other.right;
		bottom = other.bottom;
		advance = other.advance;
		ascent = other.ascent;
		descent = other.descent;
		leading = other.leading;
		weight = other.weight;
		style = other.style;
		flags = other.flags;
		size = other.size;
		bold = other.bold;
		index = other.index;
		offset = other.offset;
		length = other.length;
		count = other.count;
		stride = other.stride;
		mode = other.mode;
		segment = other.segment;
	}

	public int GetLeft()
	{
		return left;
	}

	public void SetLeft(int value)
	{
		left = value;
	}

	public int GetTop()
	{
		return top;
	}

	public void SetTop(int value)
	{
		top = value;
	}

	public int GetRight()
	{
		return right;
	}

	public void SetRight(int value)
	{
		right = value;
	}

	public int GetBottom()
	{
		return bottom;
	}

	public void SetBottom(int value)
	{
		bottom = value;
	}

	public int GetAdvance()
	{
		return advance;
	}

	public void SetAdvance(int value)
	{
		advance = value;
	}

	public int GetAscent()
	{
		return ascent;
	}

	public void SetAscent(int value)
	{
		ascent = value;
	}

	public int GetDescent()
	{
		return descent;
	}

	public void SetDescent(int value)
	{
		descent = value;
	}

	public int GetLeading()
	{
		return leading;
	}

	public void SetLeading(int value)
	{
		leading = value;
	}

	/// <summary>
	/// flags is the only internal field with a getter; there is no setter, so callers write the
	/// field directly.
	/// </summary>
	public int GetFlags()
	{
		return flags;
	}

	/// <summary>
	/// Fills each slot with a new instance so no entry is null; length 0 gives an empty array and a
	/// negative length throws.
	/// </summary>
	internal static LayoutState2[] CreateArray(int length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("ꩄ漆", 1));
		}
		LayoutState2[] array = new LayoutState2[length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = new LayoutState2();
		}
		return array;
	}
}
