/// <summary>
/// Record 167 holding text, with a payload of two bytes per character plus 4 that WriteString fills
/// from offset 0.
/// </summary>
internal class TextStringRecord : BiffRecord
{
	internal TextStringRecord(string text)
	{
		base.recordId = 167;
		int num = text.Length;
		base.payload = new byte[num * 2 + 4];
		int offset = 0;
		BinarySerializer.WriteString(base.payload, ref offset, text);
	}
}
