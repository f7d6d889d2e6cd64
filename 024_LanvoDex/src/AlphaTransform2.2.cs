internal class AlphaTransform2 : ColorBase {

  public override ColorValue2 Apply(ColorValue2 color)
  {
    return new ColorValue2(color.Red(), color.Green(), color.Blue() + ByteConverter.ToInt(255.0 * Amount().Fraction()), color.Alpha());
  }

  protected override ColorBase CreateInstance()
  {
    return new AlphaTransform2();
  }
}
