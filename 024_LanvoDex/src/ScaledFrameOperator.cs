/// <summary>
/// Converts the input through ild(), multiplies the accumulator's aiyg() value by ild().aifa(), and
/// keeps the input's aaoa() part.
/// </summary>
internal class ScaledFrameOperator : ColorBase
{
  public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 A_0)
  {
    Accumulator2 accumulator = new Accumulator2((ColorValue2) this.ild().aifh(A_0));
    accumulator.aiye(accumulator.aiyg() * this.ild().aifa());
    return new ColorValue2(A_0.aaoa(), accumulator.aiyf());
  }

  protected override ColorBase __n4e07408562bedb8b60ce05c1()
  {
    // Returns a freshly constructed operator; it is not a copy of this instance.
    return new ScaledFrameOperator();
  }
}
