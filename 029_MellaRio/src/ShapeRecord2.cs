/*
 * Fills a 29-byte payload for record 151 from the sheet's current layout: height and width as
 * doubles, left and top edges, alignment at byte 24, and bit 0 of byte 28 set when printing.
 */
using System;

internal class ShapeRecord2 : BiffRecord
{
	internal ShapeRecord2()
	{
		recordId = 151;
	}

	internal void FillShapeRecord(Worksheet2 sheet)
	{
		LineLayout layout = sheet.CurrentCells();
		data = new byte[29];
		Array.Copy(BitConverter.GetBytes((double)layout.GetHeight()), 0, data, 0, 8);
		Array.Copy(BitConverter.GetBytes((double)layout.GetWidth()), 0, data, 8, 8);
		Array.Copy(BitConverter.GetBytes(layout.GetLeftEdge()), 0, data, 16, 4);
		Array.Copy(BitConverter.GetBytes(layout.GetTopEdge()), 0, data, 20, 4);
		data[24] = layout.GetAlignment();
		if (sheet.IsPrinting())
		{
			data[28] = (byte)(data[28] | 1);
		}
	}
}
