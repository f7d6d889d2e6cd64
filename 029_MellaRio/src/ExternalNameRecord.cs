/// <summary>
/// Builds record 167 from one string, sized two bytes per character plus four.
/// </summary>
internal class ExternalNameRecord : BiffRecord
{
	internal ExternalNameRecord(string value)
	{
		recordId = 167;
		data = new byte[value.Length * 2 + 4];
		int offset = 0;
		BinaryCodec.WriteString(data, ref offset, value);
	}
}
