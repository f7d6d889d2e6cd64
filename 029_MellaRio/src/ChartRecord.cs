using System;

// Written from its caller: OLESIZE (222), the range of the workbook shown when it is embedded in another
// document, which SheetSerializer.WriteSheetRecords writes when the workbook holds one (WorkbookContext.RangeBounds(), set by
// the .xlsb reader with rfz). Body: 2 reserved bytes, first and last row (2 bytes each), first and last column (1 byte each);
// RangeBounds keeps the rows in FirstX/LastX and the columns in FirstY/LastY (as BinaryCodec.ReadRegion reads them).
internal class ChartRecord : PacketBase
{
	internal ChartRecord(RangeBounds bounds)
	{
		Tag(222);
		Size(8);
		data = new byte[8];
		Array.Copy(BitConverter.GetBytes((ushort)bounds.FirstX), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.LastX), 0, data, 4, 2);
		data[6] = (byte)bounds.FirstY;
		data[7] = (byte)bounds.LastY;
	}
}
