/// <summary>
/// Holds a count and flag that are fixed at construction, where the shorter constructors chain to
/// the two-argument one, and formats them as a label, a slash, then the count.
/// </summary>
internal class EdgeStyle
{
	private readonly bool isFlagged;

	private readonly int count;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Flagged()
	{
		return this.isFlagged;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return this.count;
	}

	/// <summary>
	/// With no arguments the count is zero and the flag is off, so ToString gives "/0".
	/// </summary>
	internal EdgeStyle()
		: this(0, false)
	{
	}

	internal EdgeStyle(int count)
		: this(count, false)
	{
	}

	internal EdgeStyle(int count, bool flagged)
	{
		this.count = count;
		this.isFlagged = flagged;
	}

	public override string ToString()
	{
		if (this.Flagged())
		{
			return string.Format("{0}/{1}", "[East Asia]", this.Count());
		}
		return string.Format("{0}/{1}", "", this.Count());
	}
}
