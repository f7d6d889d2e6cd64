internal class StringRecord4 : BiffRecord
{
	internal StringRecord4(string text)
	{
		recordId = 632;
		payload = new byte[4 + text.Length * 2];
		int offset = 0;
		BinarySerializer.WriteString(payload, ref offset, text);
	}
}
