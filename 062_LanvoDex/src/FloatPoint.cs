/// <summary>
/// Holds a two-dimensional point as a pair of float coordinates.
/// </summary>
struct FloatPoint
{
  // Fields
  public float X;
  public float Y;

  // Methods
  public FloatPoint(float x, float y)
  {
    X = x;
    Y = y;
  }
}
