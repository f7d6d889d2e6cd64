/*
 * Builds a ten-byte record, and WriteBounds fills the buffer allocated by the constructor from a
 * LayoutCursor as five consecutive little-endian two-byte fields.
 */
using System;

internal class DimensionsRecord2 : PacketBase
{
	#region Methods
	internal void WriteBounds(LayoutCursor cursor)
	{
		Array.Copy(BitConverter.GetBytes(cursor.OffsetX), 0, this.data, 0, 2);
		Array.Copy(BitConverter.GetBytes(cursor.OffsetY), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes(cursor.Extent), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes(cursor.Step), 0, this.data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cursor.FontIndex), 0, this.data, 8, 2);
	}
	#endregion

	#region Constructors
	internal DimensionsRecord2()
	{
		base.Tag = 4192;
		base.Size = 10;
		this.data = new byte[10];
	}
	#endregion
}
