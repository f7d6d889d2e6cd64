/// <summary>
/// Exposes the array given to the constructor without copying it.
/// </summary>
internal class IntArrayHolder : ResourceBase, IIntArraySource
{
	private readonly int[] values;

	public int[] Values
	{
		get
		{
			return values;
		}
	}

	public IntArrayHolder(int[] values)
	{
		this.values = values;
	}
}
