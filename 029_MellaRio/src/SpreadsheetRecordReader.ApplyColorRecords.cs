// Written from its caller (Resources1436.bin.cs ReadRecord, the chart reader's data format block): the
// MARKERFORMAT (0x1009) reader of a series' or point's marker, the reverse of ColorRecord.WriteFillColor (the writer's
// record: fill RGB at 0 and index at 12, line RGB at 4 and index at 14, marker type at 8, flags at 10: 1 automatic,
// 16 no line, 32 no fill, size in twips at 16), in the order the twin reader BiffSheetReader.9 ApplyBorderFormat reads
// it (automatic: the marker keeps its defaults). The marker type (imk: 0 none, 1 square, 2 diamond, 3 triangle, 4 X,
// 5 star, 6 dow-jones, 7 std-dev, 8 circle, 9 plus) goes to the model's marker codes as the model's own tables give them:
// EnumTextConverter2.ParseTokenKind lists them in imk order 1..9, then none (Preset5, the kind ShapeStyle7.Kind shows with
// no fill and no line), picture and automatic; ShapeStyle7.UpdateAutoKind hands out the same codes in the automatic
// order (diamond, square, triangle, X, star, circle, plus, dow-jones, std-dev). (ColorRecord.ApplyKind writes the names
// FontWeight gives fresh values, which no marker code of the model reaches.)
using System;

internal partial class SpreadsheetRecordReader
{
	private void ApplyColorRecords(ShapeStyle7 style)
	{
		ReadPayload();
		if ((recordData[10] & 1) != 0)
		{
			return;
		}
		switch (recordData[8])
		{
		case 0: style.AssignKind(FontWeight.Preset5); break;
		case 1: style.AssignKind(FontWeight.Preset7); break;
		case 2: style.AssignKind(FontWeight.Preset3); break;
		case 3: style.AssignKind(FontWeight.Preset9); break;
		case 4: style.AssignKind(FontWeight.Preset10); break;
		case 5: style.AssignKind(FontWeight.Preset8); break;
		case 6: style.AssignKind(FontWeight.Preset4); break;
		case 7: style.AssignKind(FontWeight.Preset2); break;
		case 8: style.AssignKind(FontWeight.Preset1); break;
		case 9: style.AssignKind(FontWeight.Preset6); break;
		}
		style.FontSize = BitConverter.ToUInt16(recordData, 16) / 20;
		if ((recordData[10] & 16) != 0)
		{
			style.ApplyLineKind(ColorKind.None);
		}
		else
		{
			style.LineColor = ReadAreaColor(4, 14);
		}
		if ((recordData[10] & 32) != 0)
		{
			style.ApplyFillKind(ColorKind.None);
		}
		else
		{
			style.FillColor = ReadAreaColor(0, 12);
		}
	}
}
