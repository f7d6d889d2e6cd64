/// <summary>
/// Pairs a text label with an unsigned 16-bit index.
/// </summary>
internal class LookupEntry
{
	public string Label;
	public ushort Index;
	public LookupEntry(string label, ushort index)
	{
		Index = index;
		Label = label;
	}
}
