/// <summary>
/// Record id 651 with a payload of 14 bytes plus two per character: a color at offset 2, then the
/// string from offset 10.
/// </summary>
internal class StringRecord : BiffRecord
{
	internal StringRecord()
	{
		this.recordId = 651;
	}

	internal void WriteStringValue(SheetContext context)
	{
		string text = context.jvp();
		int num = 14;
		if (text != null)
		{
			num += text.Length * 2;
		}
		this.payload = new byte[num];
		this.WriteColor(this.payload, 2, context.jsy());
		int num2 = 10;
		BinarySerializer.WriteString(this.payload, ref num2, text);
	}
}
