/// <summary>
/// Three ushort fields, 6 bytes, in default sequential order.
/// </summary>
internal struct WordTripleRecord
{
	public ushort Left;

	public ushort Top;

	public ushort Width;
}
