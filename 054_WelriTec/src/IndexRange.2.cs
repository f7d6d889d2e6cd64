/// <summary>
/// Half-open integer span [Start, End): Contains accepts Start but not End, Length is End minus
/// Start, and equal ends mean empty. For example, (3,5) holds 3 and 4 and has Length 2.
/// </summary>
internal class IndexRange
{
	private int start;

	private int end;

	internal int Length
	{
		get
		{
			return this.end - this.start;
		}
	}

	internal IndexRange()
	{
	}

	internal IndexRange(int start, int end)
	{
		this.start = start;
		this.end = end;
	}

	internal int Start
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

	internal int End
	{
		get
		{
			return this.end;
		}
		set
		{
			this.end = value;
		}
	}

	internal bool Contains(int index)
	{
		if (index < this.start)
		{
			return false;
		}
		return index < this.end;
	}

	internal bool IsEmpty()
	{
		return this.start == this.end;
	}
}
