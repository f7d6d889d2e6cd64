/*
 * Copies a color's space, components and pattern, adding a byte value scaled from the filter
 * parameter.
 */
using LanvoDex.Annotations;
using LanvoDex.Widget;

internal class OpacityFilter : ColorFilter
{
  public override Color Apply(Color A_0)
  {
    // A parameter of 0.5 gives 127.5 before byte conversion.
    return new Color(A_0.GetColorSpace(), A_0.GetComponents(), A_0.GetPattern(), ByteConverter.ToByte(255.0 * GetParameter().GetValue()));
  }
  
  protected override ColorFilter Duplicate()
  {
    return new OpacityFilter();
  }
}
