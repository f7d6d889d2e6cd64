/// <summary>
/// Holds one movable start point and a Tag; Transform and Offset change the point in place, and
/// Duplicate and Clone copy just the coordinates, leaving the new Tag null.
/// </summary>
internal class LineSegment4 : EntryItem
{
  //[x, y]
  double startX;
  double startY;
  TokenRuleCollection tag;

  public LineSegment4(double startX, double startY)
  {
    this.startX = startX;
    this.startY = startY;
  }

  public double StartX
  {
    get { return this.startX; }
    set { this.startX = value; }
  }

  public double StartY
  {
    get { return this.startY; }
    set { this.startY = value; }
  }

  public TokenRuleCollection Tag
  {
    get { return this.tag; }
    set { this.tag = value; }
  }

  public EntryItem Duplicate()
  {
    return new LineSegment4(this.startX, this.startY);
  }

  public void Transform(AffineMatrix matrix)
  {
    // X and Y arrive by value, so the out writes to the fields cannot disturb the inputs.
    matrix.Transform(this.startX, this.startY, out this.startX, out this.startY);
  }

  public void Offset(double dx, double dy)
  {
    this.startX += dx;
    this.startY += dy;
  }

  public object Clone()
  {
    return new LineSegment4(this.startX, this.startY);
  }
}
