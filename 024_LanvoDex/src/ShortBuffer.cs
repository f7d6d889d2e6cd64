/// <summary>
/// Indexer reads and writes straight into a public 64-element short array.
/// </summary>
internal class ShortBuffer
{
	public short this[int index]
	{
		get
		{
			return Values[index];
		}
		set
		{
			Values[index] = value;
		}
	}

	internal short[] Values = new short[64];
}
