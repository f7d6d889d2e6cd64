internal partial class UnicodeStringRecord3 : BiffRecord
{
	/// <summary>
	/// Builds record 661 from one string, sized two bytes per character plus four.
	/// </summary>
	internal UnicodeStringRecord3(string value)
	{
		recordId = 661;
		int length = value.Length;
		data = new byte[4 + length * 2];
		int offset = 0;
		BinaryCodec.WriteString(data, ref offset, value);
	}
}
