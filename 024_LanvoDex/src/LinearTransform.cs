/// <summary>
/// Stores a settable scale and offset; a new instance starts with scale 1.0 and offset 0.
/// </summary>
internal class LinearTransform : TransformBase
{
  private double offset;

  private double scale = 1.0;

  public double Scale
  {
    get
    {
      return this.scale;
    }
    set
    {
      this.scale = value;
    }
  }

  public double Offset
  {
    get
    {
      return this.offset;
    }
    set
    {
      this.offset = value;
    }
  }
}
