/*
 * Holds one border's four edge widths, an optional pattern and visible and bordered flags, each
 * read and written through a paired get and set method. Ordering uses the bottom width alone, and
 * GetHashCode2 hashes only the pattern, so neither looks at the other widths.
 */
using System;
using System.Runtime.CompilerServices;

internal class BorderSpec : IComparable
{
	private float topWidth;
	private float bottomWidth;
	private ushort? pattern;
	private float leftWidth;
	private float rightWidth;
	public float Scale;
	private bool isVisible;
	private bool isBordered;

	[SpecialName]
	public float GetTopWidth()
	{
		return topWidth;
	}

	[SpecialName]
	public void SetTopWidth(float value)
	{
		topWidth = value;
	}

	[SpecialName]
	public float GetBottomWidth()
	{
		return bottomWidth;
	}

	[SpecialName]
	public void SetBottomWidth(float value)
	{
		bottomWidth = value;
	}

	[SpecialName]
	public float GetLeftWidth()
	{
		return leftWidth;
	}

	[SpecialName]
	public void SetLeftWidth(float value)
	{
		leftWidth = value;
	}

	[SpecialName]
	public float GetRightWidth()
	{
		return rightWidth;
	}

	[SpecialName]
	public void SetRightWidth(float value)
	{
		rightWidth = value;
	}

	[SpecialName]
	public ushort? GetPattern()
	{
		return pattern;
	}

	[SpecialName]
	public void SetPattern(ushort? value)
	{
		pattern = value;
	}

	[SpecialName]
	public bool GetIsVisible()
	{
		return isVisible;
	}

	[SpecialName]
	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	[SpecialName]
	public bool GetIsBordered()
	{
		return isBordered;
	}

	[SpecialName]
	public void SetIsBordered(bool value)
	{
		isBordered = value;
	}

	[SpecialName]
	public bool HasPattern()
	{
		// True once a pattern has been set; a null pattern means none.
		return GetPattern().HasValue;
	}

	public int GetHashCode2()
	{
		// A null pattern hashes as 0, as Nullable does when it has no value.
		return GetPattern().GetHashCode();
	}

	public int CompareTo(object obj)
	{
		// A non-BorderSpec argument throws InvalidCastException here, and a null one fails at the
		// first member call below.
		BorderSpec obj2 = (BorderSpec)obj;
		// Equal bottom widths compare as equal.
		if (GetBottomWidth() == obj2.GetBottomWidth())
		{
			return 0;
		}
		// With unequal widths, a visible other always puts this instance first: 3 against a
		// visible 1 still gives -1.
		if (obj2.GetIsVisible())
		{
			return -1;
		}
		float num = GetBottomWidth();
		return num.CompareTo(obj2.GetBottomWidth());
	}
}
