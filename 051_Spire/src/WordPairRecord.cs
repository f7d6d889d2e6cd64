/// <summary>
/// Two ushort fields, 4 bytes, in default sequential order.
/// </summary>
internal struct WordPairRecord
{
	public ushort Low;

	public ushort High;
}
