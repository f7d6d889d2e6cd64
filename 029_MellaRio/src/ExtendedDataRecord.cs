/*
 * Builds record 427 from a shape: WriteRegion fills the first 16 bytes from the shape's range and
 * the shape's data follows.
 */
using System;

internal class ExtendedDataRecord : BiffRecord
{
	internal ExtendedDataRecord(ShapeRecord shape)
	{
		this.recordId = 427;
		int num = shape.Data.Length;
		this.data = new byte[16 + num];
		BinaryCodec.WriteRegion(shape.Range, this.data, 0);
		Array.Copy(shape.Data, 0, this.data, 16, num);
	}
}
