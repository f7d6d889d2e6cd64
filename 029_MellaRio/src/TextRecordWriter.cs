/// <summary>
/// Writes record 147 for a worksheet: byte 0 is 201, byte 1 holds flag bits 1 and 4, the tab color
/// starts at offset 3, and bytes 11–18 are 0xFF.
/// </summary>
internal class TextRecordWriter : BiffRecord
{
	internal TextRecordWriter()
	{
		base.recordId = 147;
	}

	internal void WriteRecord(Worksheet2 A_0)
	{
		string text = A_0.TabDisplay();
		// 23 fixed bytes; each character of the tab text, written from 19, adds two.
		int num2 = 23;
		if (text != null)
		{
			num2 += text.Length * 2;
		}
		base.data = new byte[num2];
		int num = 0;
		if (!A_0.ActiveCell().IsPercentScale)
		{
			num |= 1;
		}
		if (A_0.IsFrozen())
		{
			num |= 4;
		}
		base.data[0] = 201;
		base.data[1] = (byte)num;
		WriteColor(base.data, 3, A_0.TabColor());
		for (int num3 = 11; num3 <= 18; num3++)
		{
			base.data[num3] = byte.MaxValue;
		}
		int num4 = 19;
		BinaryCodec.WriteString(base.data, ref num4, text);
	}
}
