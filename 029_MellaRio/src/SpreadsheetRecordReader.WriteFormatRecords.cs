// Written from its callers (SpreadsheetRecordReader.ReadRecord/.ReadCell, Resources1436.bin.cs): the chart reader's AREAFORMAT
// (0x100A) reader of a chart element's fill, the reverse of ColorFormatRecord (the writer's record: foreground RGB at 0 and
// index at 12, background RGB at 4 and index at 14, pattern at 8, flags at 10: 1 automatic, 2 invert if negative), as the
// twin readers (SheetRecordReader.7 ReadStyleRecord, BiffSheetReader.9 ApplyFormat) read it; the date-axis base unit of
// AXCEXT (0 days, 1 months, 2 years, as CellFormatRecord2 writes it; twin SheetRecordReader.7 MapAlignment); an RGB colour
// of a record (twin SheetRecordReader.7 ReadRgbColor).
using System;
using System.Drawing;

internal partial class SpreadsheetRecordReader
{
	private void WriteFormatRecords(ShapeColorFormat format)
	{
		ReadPayload();
		format.IsDirty((recordData[10] & 2) != 0);
		if ((recordData[10] & 1) != 0)
		{
			format.ColorType(ColorKind.Automatic);
			return;
		}
		if (recordData[8] == 0)
		{
			format.ColorType(ColorKind.None);
			return;
		}
		format.ColorType(ColorKind.Custom);
		// Patterns 2..18 as ColorFormatRecord.WriteCellKind writes them; where it writes several patterns under one
		// code, the one named for the code (the grey percentages), else the first it lists.
		switch (recordData[8])
		{
		case 2: format.ColorInfo().SetUnderline(ColorPalette6.Percent50); break;
		case 3: format.ColorInfo().SetUnderline(ColorPalette6.Percent75); break;
		case 4: format.ColorInfo().SetUnderline(ColorPalette6.Percent25); break;
		case 5: format.ColorInfo().SetUnderline(ColorPalette6.DarkHorizontal); break;
		case 6: format.ColorInfo().SetUnderline(ColorPalette6.DarkVertical); break;
		case 7: format.ColorInfo().SetUnderline(ColorPalette6.DarkDownwardDiagonal); break;
		case 8: format.ColorInfo().SetUnderline(ColorPalette6.DarkUpwardDiagonal); break;
		case 9: format.ColorInfo().SetUnderline(ColorPalette6.Plaid); break;
		case 10: format.ColorInfo().SetUnderline(ColorPalette6.Trellis); break;
		case 11: format.ColorInfo().SetUnderline(ColorPalette6.LightHorizontal); break;
		case 12: format.ColorInfo().SetUnderline(ColorPalette6.LightVertical); break;
		case 13: format.ColorInfo().SetUnderline(ColorPalette6.LightDownwardDiagonal); break;
		case 14: format.ColorInfo().SetUnderline(ColorPalette6.LightUpwardDiagonal); break;
		case 15: format.ColorInfo().SetUnderline(ColorPalette6.SmallGrid); break;
		case 16: format.ColorInfo().SetUnderline(ColorPalette6.Percent30); break;
		case 17: format.ColorInfo().SetUnderline(ColorPalette6.Percent20); break;
		case 18: format.ColorInfo().SetUnderline(ColorPalette6.Percent05); break;
		}
		format.DisplayColor(ReadAreaColor(0, 12));
		format.Color(ReadAreaColor(4, 14));
	}

	// The RGB at rgbOffset, or the palette colour of the index at indexOffset when the RGB is empty and the index is a
	// palette one.
	private Color ReadAreaColor(int rgbOffset, int indexOffset)
	{
		int index = BitConverter.ToUInt16(recordData, indexOffset);
		if (BitConverter.ToInt32(recordData, rgbOffset) == 0 && index < 64)
		{
			return formats.LookupColor(index);
		}
		return ReadRgbColor(recordData, rgbOffset);
	}

	private AlignmentMode3 ClassifyAlignment(byte value)
	{
		switch (value)
		{
		case 1:
			return AlignmentMode3.Months;
		case 2:
			return AlignmentMode3.Years;
		}
		return AlignmentMode3.Days;
	}

	private Color ReadRgbColor(byte[] data, int offset)
	{
		return Color.FromArgb((int)data[offset], (int)data[offset + 1], (int)data[offset + 2]);
	}
}
