/// <summary>
/// Shifts an amount by adding the inherited shift value to its adjuster offset, returning a new
/// amount that keeps the original unit.
/// </summary>
internal class PositionShifter : ScalerBase
{
  public PositionShifter()
  {
  }

  public override Amount Apply(Amount amount)
  {
    PointAdjuster adjuster = new PointAdjuster(amount);
    adjuster.SetOffset(adjuster.GetOffset() + this.GetShift().GetValue());
    return new Amount(amount.GetUnit(), adjuster.GetResult());
  }

  protected override ScalerBase CreateInstance()
  {
    return new PositionShifter();
  }
}
