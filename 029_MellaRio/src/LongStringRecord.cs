/// <summary>
/// Record 661 holding text, with a payload of 4 bytes plus two per character that WriteString fills
/// from offset 0.
/// </summary>
internal class LongStringRecord : BiffRecord
{
	internal LongStringRecord(string text)
	{
		base.recordId = 661;
		int num = text.Length;
		base.payload = new byte[4 + num * 2];
		int offset = 0;
		BinarySerializer.WriteString(base.payload, ref offset, text);
	}
}
