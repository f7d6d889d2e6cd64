/// <summary>
/// Builds record 513 from a SheetRegion. Byte 0 packs four flags into bits 1, 2, 4 and 8. The value
/// text, if any, is written from offset 2, and the buffer is 6 bytes plus two per character.
/// </summary>
internal class TextFlagsRecord : BiffRecord
{
	internal TextFlagsRecord(SheetRegion A_0)
	{
		base.recordId = 513;
		int num = 6;
		if (A_0.GetValueText() != null)
		{
			num += A_0.GetValueText().Length * 2;
		}
		base.data = new byte[num];
		byte b = 0;
		if (A_0.IsPinned())
		{
			b |= 1;
		}
		if (A_0.IsProtected())
		{
			b |= 2;
		}
		if (A_0.IsLinked())
		{
			b |= 4;
		}
		if (A_0.IsTemporary())
		{
			b |= 8;
		}
		base.data[0] = b;
		int index2 = 2;
		if (A_0.GetValueText() != null)
		{
			BinaryCodec.WriteString(base.data, ref index2, A_0.GetValueText());
		}
	}
}
