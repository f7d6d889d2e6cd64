/// <summary>
/// Holds six integer bounds with getters. Load fills them from entries 2 to 7 of a value list after
/// passing entries 0 and 1, with three factors, to Initialize. Before Load runs, left, right and
/// front read as int.MaxValue and top, bottom and back as zero.
/// </summary>
internal abstract class PatternBase : Element
{
	private int left = int.MaxValue;

	private int top;

	private int right = int.MaxValue;

	private int bottom;

	private int front = int.MaxValue;

	private int back;

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetLeft()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetTop()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetRight()
	{
		return right;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetBottom()
	{
		return bottom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFront()
	{
		return front;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetBack()
	{
		return back;
	}

	/// <summary>
	/// Initialize runs before any bound is assigned, and values must hold at least eight entries or
	/// the later GetAt calls go past its end.
	/// </summary>
	protected internal void Load(IntList values, float firstFactor, float secondFactor, float thirdFactor)
	{
		Initialize(values.GetAt(0), values.GetAt(1), firstFactor, secondFactor, thirdFactor);
		left = values.GetAt(2);
		top = values.GetAt(3);
		right = values.GetAt(4);
		bottom = values.GetAt(5);
		front = values.GetAt(6);
		back = values.GetAt(7);
	}
}
