/// <summary>
/// Width and height held as a path item, set once by the constructor with no check on sign.
/// </summary>
internal class Size2D : PathItem
{
  private double width;
  private double height;

  public Size2D(double width, double height)
  {
    this.width = width;
    this.height = height;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Width()
  {
    return this.width;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public double Height()
  {
    return this.height;
  }
}
