/// <summary>
/// Builds record 355 from one string, sized two bytes per character plus four.
/// </summary>
internal class DefinedNameRecord2 : BiffRecord
{
	internal DefinedNameRecord2(string value)
	{
		recordId = 355;
		data = new byte[value.Length * 2 + 4];
		int offset = 0;
		BinaryCodec.WriteString(data, ref offset, value);
	}
}
