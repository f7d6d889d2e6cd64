/// <summary>
/// Builds record 632, whose payload is one serialized string.
/// </summary>
internal class SheetNameRecord : BiffRecord
{
	internal SheetNameRecord(string text)
	{
		recordId = 632;
		payload = new byte[4 + text.Length * 2];
		int offset = 0;
		BinarySerializer.WriteString(payload, ref offset, text);
	}
}
