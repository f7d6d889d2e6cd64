/// <summary>
/// Builds record 651 for a sheet: the tab color at offset 2 and the tab name from offset 10. The
/// buffer is 14 bytes plus two per character, so "abc" gives 20.
/// </summary>
internal class StringWriter : BiffRecord
{
	internal StringWriter()
	{
		this.recordId = 651;
	}

	internal void WriteString(Worksheet2 sheet)
	{
		string smartTagName = sheet.TabName();
		int num = 14;
		if (smartTagName != null)
		{
			num += smartTagName.Length * 2;
		}
		this.data = new byte[num];
		base.WriteColor(this.data, 2, sheet.TabColor());
		int pos = 10;
		BinaryCodec.WriteString(this.data, ref pos, smartTagName);
	}
}
