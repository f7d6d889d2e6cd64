/*
 * Range starting at a given index whose capacity is fixed at construction and which never reports
 * itself empty.
 */
using System;

internal class LimitedIndex : RangeBase
{
	private Int32 capacity = 0;

	internal LimitedIndex(Int32 start, Int32 capacity) : base(start)
	{
		this.capacity = capacity;
	}

	internal override Boolean IsEmpty()
	{
		// Returns false whatever the capacity, including zero.
		return false;
	}

	internal override Int32 Capacity()
	{
		return capacity;
	}
}
