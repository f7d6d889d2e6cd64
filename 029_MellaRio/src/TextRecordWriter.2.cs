/// <summary>
/// Builds a record with id 147 whose byte 0 is 201. Byte 1 holds flags: 1 when juh().txl() is false
/// and 4 when jtj() is true. Color is written from 3, bytes 11–18 are set to 255, and text from 19,
/// in 23 bytes plus two per character.
/// </summary>
internal class TextRecordWriter : BiffRecord
{
	internal TextRecordWriter()
	{
		recordId = 147;
	}

	internal void WriteTextRecord(SheetContext context)
	{
		string text = context.jtl();
		int size = 23;
		if (text != null)
		{
			size += text.Length * 2;
		}
		payload = new byte[size];
		int flags = 0;
		if (!context.juh().txl())
		{
			flags |= 1;
		}
		if (context.jtj())
		{
			flags |= 4;
		}
		payload[0] = 201;
		payload[1] = (byte)flags;
		WriteColor(payload, 3, context.jsy());
		for (int position = 11; position <= 18; position++)
		{
			payload[position] = 255;
		}
		int startIndex = 19;
		BinarySerializer.WriteString(payload, ref startIndex, text);
	}
}
