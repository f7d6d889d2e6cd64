/// <summary>
/// Builds record 562, holding the given text as a serialized string.
/// </summary>
internal class TitleRecord : BiffRecord
{
	internal TitleRecord(string text)
	{
		recordId = 562;
		payload = new byte[4 + text.Length * 2];
		int offset = 0;
		BinarySerializer.WriteString(payload, ref offset, text);
	}
}
