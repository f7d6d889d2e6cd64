/*
 * Writes a shape as its id, bounds and offset, followed by a 32-bit length of its style block,
 * then that block's contents, then an end endpoint with zero bit widths, under code 46.
 */
using System;
internal class ShapeRecord
{
  public ushort Id;
  public Point Bounds;
  public Point Offset;
  public SegmentList Fill;
  public ColorRangeList Outline;
  public Endpoints StartPoint;
  public Endpoints EndPoint;
  public ShapeRecord(ushort id)
  {
    this.Id = id;
    this.Bounds = new Point();
    this.Offset = new Point();
    this.Fill = new SegmentList();
    this.Outline = new ColorRangeList();
    this.StartPoint = new Endpoints();
    this.EndPoint = new Endpoints();
  }
  public void SetBounds(double xMin, double xMax, double yMin, double yMax)
  {
    this.Bounds.XMin = xMin;
    this.Bounds.XMax = xMax;
    this.Bounds.YMin = yMin;
    this.Bounds.YMax = yMax;
  }
  public void SetOffset(double xMin, double xMax, double yMin, double yMax)
  {
    this.Offset.XMin = xMin;
    this.Offset.XMax = xMax;
    this.Offset.YMin = yMin;
    this.Offset.YMax = yMax;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    writer.WriteBytes(this.Bounds.Serialize());
    writer.WriteBytes(this.Offset.Serialize());
    // A scratch writer builds the fill list, outline list and start endpoint only to measure their
    // combined size. The same three pieces are then serialized again into the main writer, so each
    // must yield identical bytes on both calls.
    BitWriter styles = new BitWriter();
    styles.WriteBytes(this.Fill.ToArray());
    styles.WriteBytes(this.Outline.ToArray());
    // The widths are set before the measuring pass, so the measured start endpoint and the written
    // one carry the same widths.
    this.StartPoint.FillBits = BitWriter.GetBitWidth(this.Fill.Count, 0u);
    this.StartPoint.LineBits = BitWriter.GetBitWidth(this.Outline.Count, 0u);
    styles.WriteBytes(this.StartPoint.Serialize());
    writer.WriteUInt32((uint) styles.Buffer.Count);
    writer.WriteBytes(this.Fill.ToArray());
    writer.WriteBytes(this.Outline.ToArray());
    writer.WriteBytes(this.StartPoint.Serialize());
    // The end endpoint always gets zero fill and line widths, overwriting whatever was set on it
    // before.
    this.EndPoint.FillBits = 0u;
    this.EndPoint.LineBits = 0u;
    writer.WriteBytes(this.EndPoint.Serialize());
    return BitWriter.EncodeVariableLength(46u, writer.Buffer);
  }
}
