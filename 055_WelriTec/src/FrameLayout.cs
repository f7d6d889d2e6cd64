/*
 * Holds a frame's position values (start, end, extent and others) and state flags, with derived
 * tests for wrapping and blankness. ComputeWidth and ComputeHeight turn the start-to-end and
 * start-to-extent distances into whole numbers and cache them on first call. CompareTo orders
 * frames by that cached width.
 */
using System;
using System.Runtime.CompilerServices;
using WelriTec.Fields.Shape;


internal class FrameLayout : IComparable
{
	private float start;
	private float end;
	private float spacing;
	private float padding;
	private float offset;
	private float extent;
	private float size;
	private int level;
	private bool isLocked;
	private bool isVisible;
	private bool isComplete;
	private bool isDirty;
	private bool isValid;
	/// <summary>
	/// int.MinValue marks a size not yet computed; Math.Abs never yields a negative result, so a
	/// computed size cannot collide with it.
	/// </summary>
	private int cachedWidth = int.MinValue;
	private int cachedHeight = int.MinValue;

	[SpecialName]
	public float GetPadding()
	{
		return padding;
	}

	[SpecialName]
	public void SetPadding(float value)
	{
		padding = value;
	}

	[SpecialName]
	public float GetOffset()
	{
		return offset;
	}

	[SpecialName]
	public void SetOffset(float value)
	{
		offset = value;
	}

	[SpecialName]
	public float GetExtent()
	{
		return extent;
	}

	[SpecialName]
	public void SetExtent(float value)
	{
		extent = value;
	}

	[SpecialName]
	public float GetSize()
	{
		return size;
	}

	[SpecialName]
	public void SetSize(float value)
	{
		size = value;
	}

	[SpecialName]
	public float GetStart()
	{
		return start;
	}

	[SpecialName]
	public void SetStart(float value)
	{
		start = value;
	}

	[SpecialName]
	public float GetEnd()
	{
		return end;
	}

	[SpecialName]
	public void SetEnd(float value)
	{
		end = value;
	}

	[SpecialName]
	public float GetSpacing()
	{
		return spacing;
	}

	[SpecialName]
	public void SetSpacing(float value)
	{
		spacing = value;
	}

	[SpecialName]
	public bool GetIsLocked()
	{
		return isLocked;
	}

	[SpecialName]
	public void SetIsLocked(bool value)
	{
		isLocked = value;
	}

	[SpecialName]
	public int GetLevel()
	{
		return level;
	}

	[SpecialName]
	public void SetLevel(int value)
	{
		level = value;
	}

	[SpecialName]
	public bool GetIsDirty()
	{
		return isDirty;
	}

	[SpecialName]
	public void SetIsDirty(bool value)
	{
		isDirty = value;
	}

	[SpecialName]
	public bool GetIsValid()
	{
		return isValid;
	}

	[SpecialName]
	public void SetIsValid(bool value)
	{
		isValid = value;
	}

	[SpecialName]
	public bool CanWrap()
	{
		if (isComplete)
		{
			return isComplete;
		}
		// Without the complete flag, a frame starting at or before zero wraps if its end is
		// positive; otherwise the span must exceed 1: start 2 and end 3.5 give 1.5 and wrap, while
		// end 3 gives exactly 1 and does not.
		if (GetStart() <= 0f)
		{
			return GetEnd() > 0f;
		}
		return GetEnd() - GetStart() > 1f;
	}

	[SpecialName]
	public void SetIsComplete(bool value)
	{
		isComplete = value;
	}

	[SpecialName]
	public bool IsBlank()
	{
		// Blank only when start, end and extent are all exactly zero.
		if (GetStart() != 0f)
		{
			return false;
		}
		if (GetEnd() != 0f)
		{
			return false;
		}
		return GetExtent() == 0f;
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
	internal int ComputeWidth()
	{
		// Computed once and then kept; the setters do not clear the cache, so start and end must
		// be set before the first call. The cast truncates: start 10.7 and end 3.2 give 7.5,
		// stored as 7.
		if (cachedWidth == int.MinValue)
		{
			cachedWidth = (int)Math.Abs(GetStart() - GetEnd());
		}
		return cachedWidth;
	}

	[SpecialName]
	internal int ComputeHeight()
	{
		if (cachedHeight == int.MinValue)
		{
			// Same caching as ComputeWidth, but measured from start to extent instead of to end.
			cachedHeight = (int)Math.Abs(GetStart() - GetExtent());
		}
		return cachedHeight;
	}

	public int CompareTo(object obj)
	{
		FrameLayout obj2 = (FrameLayout)obj;
		// Compares truncated widths, so spans of 7.2 and 7.9 compare as equal.
		return ComputeWidth().CompareTo(obj2.ComputeWidth());
	}
}
