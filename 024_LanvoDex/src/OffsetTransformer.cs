internal class OffsetTransformer : EffectBase
{
  public override ColorStop Transform(ColorStop stop)
  {
    OffsetCalculator offsetCalculator = new OffsetCalculator(stop);
    offsetCalculator.SetOffset(offsetCalculator.GetOffset() + this.GetOwner().GetOffset());
    return new ColorStop(stop.GetColor(), offsetCalculator.GetPosition());
  }

  protected override EffectBase CreateInstance()
  {
    return (EffectBase) new OffsetTransformer();
  }
}
