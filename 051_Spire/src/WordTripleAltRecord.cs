/// <summary>
/// Three ushort fields, 6 bytes, in default sequential order.
/// </summary>
internal struct WordTripleAltRecord
{
	public ushort Part1;

	public ushort Part2;

	public ushort Part3;
}
