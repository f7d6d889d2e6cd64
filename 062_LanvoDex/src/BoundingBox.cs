internal class BoundingBox {
  public long XMin;
  public long YMin;
  public long XMax;
  public long YMax;
}
