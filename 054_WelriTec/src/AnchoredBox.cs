/// <summary>
/// An index range from start to end that also carries whether it is anchored.
/// </summary>
internal class AnchoredBox : IndexRange
{
	internal AnchoredBox(int start, int end, bool isAnchored) : base(start, end)
	{
		this.IsAnchored = isAnchored;
	}

	internal bool IsAnchored;
}
