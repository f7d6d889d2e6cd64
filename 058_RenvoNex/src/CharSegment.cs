/*
 * A mutable view over part of a char array, held as array, offset and length without copying, with
 * trimming and case-lowered comparisons through CharClassifier.
 */
using System;
internal struct CharSegment
{
	private char[] array;

	private int offset;

	private int length;

	public static readonly CharSegment Empty;

	public CharSegment(char[] array, int offset, int length)
	{
		this.array = array;
		this.offset = offset;
		this.length = length;
	}

	public void Set(char[] array, int offset, int length)
	{
		this.array = array;
		this.offset = offset;
		this.length = length;
	}

	public char this[int position]
	{
		get
		{
			return this.array[this.offset + position];
		}
	}

	public char[] Array
	{
		get
		{
			return this.array;
		}
	}

	public int Offset
	{
		get
		{
			return this.offset;
		}
	}

	public int Length
	{
		get
		{
			return this.length;
		}
	}

	public CharSegment Slice(int start, int count)
	{
		return new CharSegment(this.array, this.offset + start, count);
	}

	/// <summary>
	/// Unlike Slice, changes this segment in place: offset moves relative to itself while length is
	/// replaced, so offset 10 with SetRange(2, 3) gives offset 12, length 3.
	/// </summary>
	public void SetRange(int start, int count)
	{
		this.offset += start;
		this.length = count;
	}

	/// <summary>
	/// Strips flagged chars from the front first; the back loop has no length guard because the
	/// first remaining char is unflagged and stops it.
	/// </summary>
	public void TrimEnd()
	{
		while (this.length != 0 && CharClassifier.IsCharFlagSet(this.array[this.offset]))
		{
			this.offset++;
			this.length--;
		}
		if (this.length == 0)
		{
			return;
		}
		int position = this.offset + this.length - 1;
		while (CharClassifier.IsCharFlagSet(this.array[position--]))
		{
			this.length--;
		}
	}

	/// <summary>
	/// Matches the whole segment, not a prefix: lengths must be equal and each lowered char must
	/// equal value's.
	/// </summary>
	public bool StartsWith(string value)
	{
		if (this.length != value.Length)
		{
			return false;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (CharClassifier.ToAsciiLower(this.array[this.offset + i]) != value[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares value against the start of the segment, needing only that the segment is at least
	/// as long.
	/// </summary>
	public bool EndsWith(string value)
	{
		if (this.length < value.Length)
		{
			return false;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (CharClassifier.ToAsciiLower(this.array[this.offset + i]) != value[i])
			{
				return false;
			}
		}
		return true;
	}

	public override string ToString()
	{
		// Empty, being default, has a null array and so yields null.
		if (this.array == null)
		{
			return null;
		}
		if (this.length == 0)
		{
			return string.Empty;
		}
		return new string(this.array, this.offset, this.length);
	}

	static CharSegment()
	{
		CharSegment.Empty = default(CharSegment);
	}
}
