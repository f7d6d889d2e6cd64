/*
 * Writes an id, the bounds, the fill and outline data, and then the endpoint data under code 32.
 */
using System;
internal class LineRecord
{
  public ushort Id;
  public Point Bounds;
  public Border Fill;
  public Padding Outline;
  public Endpoints Endpoints;
  public LineRecord(ushort id)
  {
    this.Id = id;
    this.Bounds = new Point();
    this.Fill = new Border();
    this.Outline = new Padding();
    this.Endpoints = new Endpoints();
  }
  public void SetBounds(double xMin, double xMax, double yMin, double yMax)
  {
    this.Bounds.XMin = xMin;
    this.Bounds.XMax = xMax;
    this.Bounds.YMin = yMin;
    this.Bounds.YMax = yMax;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    writer.WriteBytes(this.Bounds.Serialize());
    writer.WriteBytes(this.Fill.Serialize());
    writer.WriteBytes(this.Outline.Serialize());
    // The endpoint bit widths are recomputed here from the current Fill and Outline counts, so any
    // widths set earlier are overwritten. Both counts must be final before Serialize is called.
    this.Endpoints.FillBits = BitWriter.GetBitWidth(this.Fill.Count(), 0u);
    this.Endpoints.LineBits = BitWriter.GetBitWidth(this.Outline.Count(), 0u);
    writer.WriteBytes(this.Endpoints.Serialize());
    return BitWriter.EncodeVariableLength(32u, writer.Buffer);
  }
}
