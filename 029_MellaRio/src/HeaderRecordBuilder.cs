/*
 * Builds a record with id 426 whose first 17 bytes hold the shape's region, followed by the
 * shape's raw data.
 */
using System;

internal class HeaderRecordBuilder : BiffRecord
{
  internal HeaderRecordBuilder(ShapeRecord shape)
  {
    this.recordId = 426;
    int length = shape.Data.Length;
    this.data = new byte[17 + length];
    BinaryCodec.WriteRegion(shape.Range, this.data, 0);
    Array.Copy((Array) shape.Data, 0, (Array) this.data, 17, length);
  }
}
