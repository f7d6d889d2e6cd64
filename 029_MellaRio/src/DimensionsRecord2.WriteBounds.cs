// Written from its caller (ClientSession.SendSessionRequest): the font-basis record filled from the chart layout
// cursor LayoutCursor, the twin of ColumnBounds that WriteDimensions (DimensionsRecord2.WriteDimensions.cs) takes, field for field
// (width, height, text height, scale basis, font index). The body is the one of the out second copy of this class
// (DimensionsRecord2.cs, WriteBounds), which is its only rendering.
using System;

internal partial class DimensionsRecord2
{
	internal void WriteBounds(LayoutCursor cursor)
	{
		Array.Copy(BitConverter.GetBytes(cursor.OffsetX), 0, this.data, 0, 2);
		Array.Copy(BitConverter.GetBytes(cursor.OffsetY), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes(cursor.Extent), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes(cursor.Step), 0, this.data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.FontIndex), 0, this.data, 8, 2);
	}
}
