/// <summary>
/// Holds two integer values alongside an integer rank, each starting at zero.
/// </summary>
internal class RankedItem
{

	internal int FirstValue;
	internal int SecondValue;
	internal int Rank;

	public RankedItem()
	{
	}
}
