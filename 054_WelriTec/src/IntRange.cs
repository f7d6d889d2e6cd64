/// <summary>
/// Stores an integer range with a start and an end that can be read and changed through getter and
/// setter methods, and tests whether a value falls inside it.
/// </summary>
internal class IntRange
{
	private int start;

	private int end;

	internal IntRange()
	{
	}

	internal IntRange(int A_0, int A_1)
	{
		start = A_0;
		end = A_1;
	}

	/// <summary>
	/// Half-open test, start inclusive and end exclusive: for start 2 and end 5, the values 2, 3
	/// and 4 match and 5 does not.
	/// </summary>
	internal bool Contains(int A_0)
	{
		if (A_0 >= start)
		{
			return A_0 < end;
		}
		return false;
	}

	internal bool IsEmpty()
	{
		return start == end;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Start()
	{
		return start;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Start(int A_0)
	{
		start = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int End()
	{
		return end;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void End(int A_0)
	{
		end = A_0;
	}

	/// <summary>
	/// Computed as end minus start with no ordering check, so start 5 and end 2 give -3, and
	/// IsEmpty is false for such a reversed range.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int Length()
	{
		return end - start;
	}
}
