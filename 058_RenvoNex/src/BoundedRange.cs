/// <summary>
/// Extends CollectionItem with a maximum count that is fixed at construction and only read
/// afterwards.
/// </summary>
internal class BoundedRange : CollectionItem
{
	private int maxCount;

	public BoundedRange(int KeySize, int rounds, int maxCount) : base(KeySize, rounds)
	{
		this.maxCount = maxCount;
	}

	public int GetMaxCount()
	{
		return this.maxCount;
	}
}
