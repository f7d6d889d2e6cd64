/// <summary>
/// Holds an integer X and Y page position and compares two positions by value, treating them as
/// equal only when both coordinates match.
/// </summary>
internal struct PagePoint : ICoordinate
{
  public int X;
  public int Y;

  public PagePoint(int x, int y)
  {
    this.X = x;
    this.Y = y;
  }

  public static bool AreEqual(PagePoint left, PagePoint right)
  {
    if (left.X == right.X)
      return left.Y == right.Y;
    else
      return false;
  }

  public static bool AreNotEqual(PagePoint left, PagePoint right)
  {
    return !PagePoint.AreEqual(left, right);
  }
}
