/// <summary>
/// Sets the third component to ColorMath.ToByte of 255 times the parameter value, so 0.5 gives
/// 127.5 before conversion; the other components pass through unchanged.
/// </summary>
internal class ComponentSetter : ColorModifier {
  public override ColorValue Apply(ColorValue value) {
    return new ColorValue(value.GetFirst(), value.GetSecond(), ColorMath.ToByte(255d * GetParameter().GetValue()), value.GetFourth());
  }

  protected override ColorModifier CreateInstance() {
    return new ComponentSetter();
  }
}
