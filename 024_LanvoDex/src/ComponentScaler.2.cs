/// <summary>
/// Builds a new color whose second component is the parameter value times the old one, passed
/// through ColorMath.ToByte; the other three components are kept as they are.
/// </summary>
internal class ComponentScaler : ColorModifier {
  public override ColorValue Apply(ColorValue value) {
    return new ColorValue(value.GetFirst(), ColorMath.ToByte(value.GetSecond() * GetParameter().GetValue()), value.GetThird(), value.GetFourth());
  }

  protected override ColorModifier CreateInstance() {
    return new ComponentScaler();
  }
}
