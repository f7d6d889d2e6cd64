/*
 * Holds paragraph-style measurements (indents, spacing, leading and trailing space) and a set of
 * flags, and derives from them a wrap decision and two cached integer spans. CompareTo orders
 * instances by width span.
 */
using System;

internal class TextMetrics : IComparable
{
	public float GetLeftIndent()
	{
		return leftIndent;
	}

	public void SetLeftIndent(float A_0)
	{
		leftIndent = A_0;
	}

	public float GetRightIndent()
	{
		return rightIndent;
	}

	public void SetRightIndent(float A_0)
	{
		rightIndent = A_0;
	}

	public float GetBeforeSpacing()
	{
		return beforeSpacing;
	}

	public void SetBeforeSpacing(float A_0)
	{
		beforeSpacing = A_0;
	}

	public float GetAfterSpacing()
	{
		return afterSpacing;
	}

	public void SetAfterSpacing(float A_0)
	{
		afterSpacing = A_0;
	}

	public float GetLeadingSpace()
	{
		return leadingSpace;
	}

	public void SetLeadingSpace(float A_0)
	{
		leadingSpace = A_0;
	}

	public float GetTrailingSpace()
	{
		return trailingSpace;
	}

	public void SetTrailingSpace(float A_0)
	{
		trailingSpace = A_0;
	}

	public float GetFirstLineIndent()
	{
		return firstLineIndent;
	}

	public void SetFirstLineIndent(float A_0)
	{
		firstLineIndent = A_0;
	}

	public bool GetIsFloating()
	{
		return isFloating;
	}

	public void SetIsFloating(bool A_0)
	{
		isFloating = A_0;
	}

	public int GetOrder()
	{
		return order;
	}

	public void SetOrder(int A_0)
	{
		order = A_0;
	}

	public bool GetIsBordered()
	{
		return isBordered;
	}

	public void SetIsBordered(bool A_0)
	{
		isBordered = A_0;
	}

	public bool GetIsShaded()
	{
		return isShaded;
	}

	public void SetIsShaded(bool A_0)
	{
		isShaded = A_0;
	}

	/// <summary>
	/// Three cases, checked in order. With isComplete false, leading 0 and trailing 2, the first
	/// returns true. With leading 3 and trailing 5, the gap of 2 exceeds 1, so it returns true.
	/// With leading 3 and trailing 4, the gap is exactly 1, so isComplete decides.
	/// </summary>
	public bool NeedsWrap()
	{
		if (!isComplete && GetLeadingSpace() <= 0.0f && GetTrailingSpace() > 0.0f)
		{
			return true;
		}
		if (GetLeadingSpace() > 0.0f && GetTrailingSpace() - GetLeadingSpace() > 1.0f)
		{
			return true;
		}
		return isComplete;
	}

	public void SetIsComplete(bool A_0)
	{
		isComplete = A_0;
	}

	/// <summary>
	/// True only when leading space, trailing space and before spacing are all exactly zero.
	/// </summary>
	public bool HasNoBeforeSpacing()
	{
		if (leadingSpace != 0.0f || trailingSpace != 0.0f)
		{
			return false;
		}
		return GetBeforeSpacing() == 0.0f;
	}

	public bool GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	public bool GetIsCollapsed()
	{
		return isCollapsed;
	}

	public void SetIsCollapsed(bool A_0)
	{
		isCollapsed = A_0;
	}

	public bool GetIsReadOnly()
	{
		return isReadOnly;
	}

	public void SetIsReadOnly(bool A_0)
	{
		isReadOnly = A_0;
	}

	/// <summary>
	/// int.MinValue marks "not computed"; the span is computed once and is not refreshed if leading
	/// or trailing space change later. Leading 2.7 and trailing 5.0 give |−2.3|, which the int cast
	/// truncates to 2.
	/// </summary>
	internal int GetWidthSpan()
	{
		if (widthSpan == int.MinValue)
		{
			widthSpan = (int)Math.Abs(GetLeadingSpace() - GetTrailingSpace());
		}
		return widthSpan;
	}

	/// <summary>
	/// Cached the same way, but from leading space and before spacing.
	/// </summary>
	internal int GetHeightSpan()
	{
		if (heightSpan == int.MinValue)
		{
			heightSpan = (int)Math.Abs(GetLeadingSpace() - GetBeforeSpacing());
		}
		return heightSpan;
	}

	/// <summary>
	/// A non-TextMetrics argument throws InvalidCastException, and null throws
	/// NullReferenceException when its span is read.
	/// </summary>
	public int CompareTo(object A_0)
	{
		var other = (TextMetrics)A_0;
		return this.GetWidthSpan().CompareTo(other.GetWidthSpan());
	}

	private float leadingSpace;

	private float trailingSpace;

	private float firstLineIndent;

	private float leftIndent;

	private float rightIndent;

	private float beforeSpacing;

	private float afterSpacing;

	private int order;

	private bool isFloating;

	private bool isLocked;

	private bool isCollapsed;

	private bool isReadOnly;

	private bool isComplete;

	private bool isBordered;

	private bool isShaded;

	/// <summary>
	/// int.MinValue is the "not yet computed" marker used by GetWidthSpan and GetHeightSpan.
	/// </summary>
	private int widthSpan = int.MinValue;

	private int heightSpan = int.MinValue;
}
