/*
 * Two List<int> subclasses add array-style helpers: a Length property, minimum, maximum, sums over
 * the whole list or an inclusive index range, element-wise equality, counting, copying and
 * extracting subsequences. They differ only in their indexer. ExpandingIntBuffer pads itself with
 * zeros whenever an index past the end is read or written, while IntBuffer passes indices straight
 * to List<int> and keeps its bounds checks. Both hide the base indexer with new, so their own
 * methods that index through this use the replacement, whereas foreach walks the underlying list
 * directly. Range-check exceptions carry messages from BarCodeHtmlHelper.DecodeString.
 */
using System;

using System.Collections.Generic;

using GaldeVik.WebUI;


internal class ExpandingIntBuffer : List<int>
{
	// Methods
	internal ExpandingIntBuffer()
	{
	}

	internal ExpandingIntBuffer(int capacity) : base(capacity)
	{
	}

	/// <summary>
	/// Copies values in order, and a null array throws at the Length read.
	/// </summary>
	internal ExpandingIntBuffer(int[] values)
	{
		int index = 0;
		while (index < values.Length)
		{
			int item = values[index];
			base.Add(item);
			index++;
		}
	}

	/// <summary>
	/// Copies count items starting at start into a new buffer. List.CopyTo throws when that range
	/// runs past the end, so this method does not pad the way the indexer does.
	/// </summary>
	internal ExpandingIntBuffer CopyRange(int start, int count)
	{
		ExpandingIntBuffer result = new ExpandingIntBuffer(count);
		int[] buffer = new int[count];
		base.CopyTo(start, buffer, 0, count);
		result.AddRange(buffer);
		return result;
	}

	/// <summary>
	/// Reading or writing at or past Count first appends enough zeros to make index valid. With
	/// Count 3 and index 5, three zeros are added, Count becomes 6, and a read returns 0. A
	/// negative index reaches the base indexer unchanged and throws there.
	/// </summary>
	internal new int this[int index]
	{
		get
		{
			if (index >= base.Count)
			{
				base.AddRange(new int[(index - base.Count) + 1]);
			}
			return base[index];
		}
		set
		{
			if (index >= base.Count)
			{
				base.AddRange(new int[(index - base.Count) + 1]);
			}
			base[index] = this.ToInt(value);
		}
	}

	internal int[] ToIntArray()
	{
		return this.ToArray();
	}

	private int ToInt(object value)
	{
		return Convert.ToInt32(value);
	}

	internal int Length
	{
		get
		{
			return base.Count;
		}
	}

	/// <summary>
	/// Throws on an empty list. Otherwise the scan starts from int.MaxValue, so any element can
	/// replace it and the result is the smallest stored value.
	/// </summary>
	internal int Minimum()
	{
		if (base.Count == 0)
		{
			throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 5));
		}
		int minimum = int.MaxValue;
		foreach (int value in this)
		{
			if (minimum > value)
			{
				minimum = value;
			}
		}
		return minimum;
	}

	internal int Maximum()
	{
		if (base.Count == 0)
		{
			throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 2));
		}
		int maximum = int.MinValue;
		foreach (int value in this)
		{
			if (maximum < value)
			{
				maximum = value;
			}
		}
		return maximum;
	}

	/// <summary>
	/// Lengths are compared first, so the per-index loop never reads past either end, which on this
	/// type would pad a buffer.
	/// </summary>
	internal bool ContentEquals(ExpandingIntBuffer other)
	{
		if (other == null)
		{
			return false;
		}
		if (other.Count != base.Count)
		{
			return false;
		}
		for (int index = 0; index < other.Count; index++)
		{
			if (other[index] != this[index])
			{
				return false;
			}
		}
		return true;
	}

	internal int Sum()
	{
		int sum = 0;
		foreach (int value in this)
		{
			sum += value;
		}
		return sum;
	}

	/// <summary>
	/// Both indices must lie within 0..Count-1, but they may arrive in either order and the range
	/// is inclusive. For [2, 4, 6], SumRange(2, 0) swaps to 0..2 and returns 12, while SumRange(1,
	/// 1) returns 4.
	/// </summary>
	internal int SumRange(int first, int last)
	{
		if (first < 0 || last < 0 || first > (base.Count - 1) || last > (base.Count - 1))
		{
			throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("㝐ߑᓒ䯔泖敘㕚ଡ଼睞䳠䥢砤㭦⵨㑪湬” ⍮檰Ⱳ됴쥶糸", 2));
		}
		int low = first;
		int high = last;
		if (high == low)
		{
			return this[low];
		}
		if (high < low)
		{
			low = last;
			high = first;
		}
		int sum = 0;
		for (int index = low; index <= high; index++)
		{
			sum += this[index];
		}
		return sum;
	}

	/// <summary>
	/// Unlike SumRange, an out-of-range index yields null instead of an exception. Reversed indices
	/// are swapped, so (2, 0) on [2, 4, 6] gives a new buffer [2, 4, 6].
	/// </summary>
	internal ExpandingIntBuffer SubsequenceBetween(int first, int last)
	{
		if (first < 0 || last < 0)
		{
			return null;
		}
		if (first > (base.Count - 1) || last > (base.Count - 1))
		{
			return null;
		}
		if (last < first)
		{
			int temp = last;
			last = first;
			first = temp;
		}
		ExpandingIntBuffer result = new ExpandingIntBuffer();
		for (int index = first; index <= last; index++)
		{
			result.Add(this[index]);
		}
		return result;
	}

	internal int CountOf(int value)
	{
		int count = 0;
		foreach (int item in this)
		{
			if (item == value)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Builds an independent buffer with the same elements in the same order, so later changes to
	/// either buffer leave the other untouched.
	/// </summary>
	internal ExpandingIntBuffer Duplicate()
	{
		ExpandingIntBuffer copy = new ExpandingIntBuffer();
		foreach (int item in this)
		{
			copy.Add(item);
		}
		return copy;
	}
}

internal class IntBuffer : List<int>
{
	// Methods
	internal IntBuffer()
	{
	}

	internal IntBuffer(int capacity) : base(capacity)
	{
	}

	internal IntBuffer(int[] values)
	{
		int index = 0;
		while (index < values.Length)
		{
			int item = values[index];
			base.Add(item);
			index++;
		}
	}

	/// <summary>
	/// Unlike ExpandingIntBuffer, an index outside 0..Count-1 throws from the base indexer and
	/// nothing is appended.
	/// </summary>
	internal new int this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = this.ToInt(value);
		}
	}

	internal int[] ToIntArray()
	{
		return this.ToArray();
	}

	private int ToInt(object value)
	{
		return Convert.ToInt32(value);
	}

	internal int Length
	{
		get
		{
			return base.Count;
		}
	}

	internal int Minimum()
	{
		if (base.Count == 0)
		{
			throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 1));
		}
		int minimum = int.MaxValue;
		foreach (int value in this)
		{
			if (minimum > value)
			{
				minimum = value;
			}
		}
		return minimum;
	}

	internal int Maximum()
	{
		if (base.Count == 0)
		{
			throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("", 7));
		}
		int maximum = int.MinValue;
		foreach (int value in this)
		{
			if (maximum < value)
			{
				maximum = value;
			}
		}
		return maximum;
	}

	/// <summary>
	/// Uses the same length-then-elements comparison, and a null argument returns false.
	/// </summary>
	internal bool ContentEquals(IntBuffer other)
	{
		if (other == null)
		{
			return false;
		}
		if (other.Count != base.Count)
		{
			return false;
		}
		for (int index = 0; index < other.Count; index++)
		{
			if (other[index] != this[index])
			{
				return false;
			}
		}
		return true;
	}

	internal int Sum()
	{
		int sum = 0;
		foreach (int value in this)
		{
			sum += value;
		}
		return sum;
	}

	/// <summary>
	/// Follows the same rules as ExpandingIntBuffer.SumRange: the range is inclusive, the index
	/// order does not matter, and any index outside the list throws.
	/// </summary>
	internal int SumRange(int first, int last)
	{
		if (first < 0 || last < 0 || first > (base.Count - 1) || last > (base.Count - 1))
		{
			throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("㝐ߑᓒ䯔泖敘㕚ଡ଼睞䳠䥢砤㭦⵨㑪湬” ⍮檰Ⱳ됴쥶糸", 7));
		}
		int low = first;
		int high = last;
		if (high == low)
		{
			return this[low];
		}
		if (high < low)
		{
			low = last;
			high = first;
		}
		int sum = 0;
		for (int index = low; index <= high; index++)
		{
			sum += this[index];
		}
		return sum;
	}

	/// <summary>
	/// Returns null for any out-of-range index. Otherwise it copies the inclusive span into a new
	/// buffer in ascending order.
	/// </summary>
	internal IntBuffer SubsequenceBetween(int first, int last)
	{
		if (first < 0 || last < 0)
		{
			return null;
		}
		if (first > (base.Count - 1) || last > (base.Count - 1))
		{
			return null;
		}
		if (last < first)
		{
			int temp = last;
			last = first;
			first = temp;
		}
		IntBuffer result = new IntBuffer();
		for (int index = first; index <= last; index++)
		{
			result.Add(this[index]);
		}
		return result;
	}

	internal int CountOf(int value)
	{
		int count = 0;
		foreach (int item in this)
		{
			if (item == value)
			{
				count++;
			}
		}
		return count;
	}

	internal IntBuffer Duplicate()
	{
		IntBuffer copy = new IntBuffer();
		foreach (int item in this)
		{
			copy.Add(item);
		}
		return copy;
	}
}
