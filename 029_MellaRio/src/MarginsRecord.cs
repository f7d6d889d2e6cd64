/// <summary>
/// Stores page-setup sizes in a 16-byte record 4098 as points (value*72/dpi). Each 4-byte slot
/// holds a fraction scaled by 65535, then the integer part. Left and top are written only under
/// absolute placement. For example, 100 at 96 dpi gives 75: fraction 0, integer 75.
/// </summary>
internal class MarginsRecord : PacketBase
{
	internal MarginsRecord(Worksheet2 sheet)
	{
		SetRecordType((short)4098);
		SetSize(16);
		data = new byte[16];
		if (sheet.Document().GetPlacement() == ChartFlag.Absolute)
		{
			WriteDimension(sheet, sheet.PageSetup().GetLeft(), 0);
			WriteDimension(sheet, sheet.PageSetup().GetTop(), 4);
		}
		WriteDimension(sheet, sheet.PageSetup().GetWidth(), 8);
		WriteDimension(sheet, sheet.PageSetup().GetHeight(), 12);
	}

	internal void WriteDimension(Worksheet2 sheet, int value, int offset)
	{
		double num = value * 72f / sheet.Workbook().GetDpi();
		System.Array.Copy(System.BitConverter.GetBytes((ushort)num), 0, data, offset + 2, 2);
		num -= (int)num;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)(double)(num * 65535.0 + 0.5)), 0, data, offset, 2);
	}
}
