// Rest of RecordParser4 (the .xls workbook reader), written from its callers for the .xls load.
using System;

internal partial class RecordParser4
{
	// A FullColorExt of an XFExt property (MS-XLS 2.5.155; RecordParser4.ParseRecordTree reads property types 4, 5, 7-11 and 13 with it):
	// xclrType (0 automatic, 1 indexed, 2 RGB, 3 theme, 4 not set), nTintShade, then xclrValue (index, LongRGBA or theme).
	private ColorValue2 ReadFullColor(byte[] data, int offset)
	{
		ColorValue2 color = new ColorValue2(false);
		color.Tint(BitConverter.ToInt16(data, offset + 2) / 32767d);
		switch (BitConverter.ToUInt16(data, offset))
		{
			case 0:
				color.IsSystem(true);
				break;
			case 1:
				color.SetColor(FormulaErrorKind.Indexed, BitConverter.ToInt32(data, offset + 4));
				break;
			case 2:
				color.SetColor(FormulaErrorKind.Rgb, (data[offset + 4] << 16) + (data[offset + 5] << 8) + data[offset + 6]);
				break;
			case 3:
				color.SetColor(FormulaErrorKind.Theme, BitConverter.ToInt32(data, offset + 4));
				break;
		}
		return color;
	}
}
